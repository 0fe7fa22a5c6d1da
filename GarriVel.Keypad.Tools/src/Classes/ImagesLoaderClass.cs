using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace GarriVel.Keypad.Tools.Classes
{
    /// <summary>Makes an icon of an image embedded in the calling assembly; null when it has none of that name.</summary>
    public class ImagesLoaderClass : ImagesLoader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Icon LoadIcon(string resourceName)
        {
            using (Stream stream = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var bitmap = new Bitmap(stream))
                {
                    return Icon.FromHandle(bitmap.GetHicon());
                }
            }
        }
    }
}
