using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace GarriVel.Tools.Classes
{
	public class AppResourcesClass : AppResources
	{
		/// <summary>True when the pack URI names a resource of a loaded assembly.</summary>
		public bool ExistsResourceStream(Uri uri)
		{
			try
			{
				var info = Application.GetResourceStream(uri);

				if (info == null)
				{
					return false;
				}

				info.Stream.Dispose();
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}
	}

	public class ModelSystemImage
	{
		public string Model { get; set; }

		/// <summary>The image's file name, without extension.</summary>
		public string SystemImage { get; set; }
	}

	public class ModelImageMapperClass : ModelImageMapper
	{
		/// <summary>
		/// The entry whose Name equals the model, ignoring case, spaces and dashes; null when the
		/// list or the model is missing.
		/// </summary>
		public ModelSystemImage GetImageFor(string model, Stream xml)
		{
			if (xml == null || string.IsNullOrEmpty(model))
			{
				return null;
			}

			using (xml)
			{
				return XDocument.Load(xml).Root.Elements("Model")
				                .Where(e => Same((string) e.Attribute("Name"), model))
				                .Select(e => new ModelSystemImage { Model = model, SystemImage = (string) e.Attribute("SystemImage") })
				                .FirstOrDefault();
			}
		}

		static bool Same(string name, string model)
		{
			return name != null && string.Equals(Clean(name), Clean(model), StringComparison.OrdinalIgnoreCase);
		}

		static string Clean(string model)
		{
			return model.Replace("-", "").Replace(" ", "");
		}
	}

	public static class DecodeImageSource
	{
		/// <summary>The first frame of the PNG at the (pack or file) path; null for no path.</summary>
		public static ImageSource For(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}

			var decoder = new PngBitmapDecoder(new Uri(path, UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
			return decoder.Frames[0];
		}
	}

	public static class DesignerProperties
	{
		public static bool IsInDesignMode
		{
			get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
		}
	}
}
