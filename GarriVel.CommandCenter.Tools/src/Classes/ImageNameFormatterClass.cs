/*
 * Builds image file names from chassis color, model and image type; the shorter overloads read the
 * color through ColorReader on every call.
 */
namespace GarriVel.CommandCenter.Tools.Classes
{
	public class ImageNameFormatterClass : ImageNameFormatter 
	{
		const string ImageNameFormat = "{0}{1}{2}.png";

		public ChassisColorReader ColorReader
		{
			get; 
			set;
		}

		public string ToString(ImageType imageType, string model)
		{
			return ToString(imageType, model, ImageNameFormat);
		}

		public string ToString(ImageType imageType, string model, string pathFormat)
		{
			string color = ChassisColor;
			
			return ToString(imageType, model, color, pathFormat);
		}

		public string ToString(ImageType imageType, string model, string color, string pathFormat)
		{
			if (!string.IsNullOrEmpty(color))
			{
				// E.g. color "Red", model "M1" and an ImageType value named T give "redM1T.png"
				// with the default format.
				return string.Format(pathFormat, color.ToLower(), model, imageType);
			}

			// Without a color no name is built, so callers get an empty string.
			return string.Empty;
		}

		public virtual string ChassisColor
		{
			get
			{
				return ColorReader.ReadChassisColor();
			}
		}
	}
}
