using System;
using System.IO;
using System.Windows;
using GarriVel.Tools.Classes;

namespace GarriVel.Tools
{
	/// <summary>
	/// Base of the suite's windows: each sets its texts in SetCorrectLanguage, called once the
	/// window is loaded.
	/// </summary>
	public class FXWindow : Window
	{
		public FXWindow()
		{
			Loaded += (sender, e) => SetCorrectLanguage();
		}

		protected virtual void SetCorrectLanguage()
		{
		}
	}

	/// <summary>A view that sets its texts from its resources.</summary>
	public interface Translatable
	{
		void Translate();
	}

	public interface AppResources
	{
		bool ExistsResourceStream(Uri uri);
	}

	/// <summary>
	/// Finds a model's system image in an XML list
	/// (&lt;ModelSystemImages&gt;&lt;Model Name="..." SystemImage="..."/&gt;...).
	/// </summary>
	public interface ModelImageMapper
	{
		ModelSystemImage GetImageFor(string model, Stream xml);
	}
}
