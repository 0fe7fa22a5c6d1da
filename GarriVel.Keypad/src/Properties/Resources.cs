namespace GarriVel.Keypad.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>The plug-in's texts, from Resources.resx.</summary>
    public class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        public static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("GarriVel.Keypad.Properties.Resources", typeof(Resources).Assembly)); }
        }

        public static CultureInfo Culture { get; set; }

        public static string Unassigned { get { return ResourceManager.GetString("Unassigned", Culture); } }
        public static string ColorSelection { get { return ResourceManager.GetString("ColorSelection", Culture); } }
        public static string CreateNewMacroMenu { get { return ResourceManager.GetString("CreateNewMacroMenu", Culture); } }
        public static string EditMacroMenu { get { return ResourceManager.GetString("EditMacroMenu", Culture); } }
        public static string MacroManagerMenu { get { return ResourceManager.GetString("MacroManagerMenu", Culture); } }
        public static string NewMacro { get { return ResourceManager.GetString("NewMacro", Culture); } }
    }
}
