/*
 * Shows the license text in a dialog whose outcome is returned through DialogResult: true when
 * accepted, false when declined. The window can be dragged by pressing anywhere on it. When the
 * language is set, captions come from resources in upper case and the license text is rebuilt,
 * with the part between braces turned into a clickable link. Clicking that link opens a local RTF
 * copy through the shell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Diagnostics;

using GarriVel.Tools;

namespace GarriVel.ThermalControls.App.Dialogs
{
	public partial class EULAWindow : FXWindow
	{
		/// <summary>
		/// Reports itself as enabled whatever its host's state, so the inline hyperlink can still
		/// receive clicks.
		/// </summary>
		private class EnabledFlowDocument : FlowDocument
		{
			protected override bool IsEnabledCore
			{
				get
				{
					return true;
				}
			}
		}

		public EULAWindow()
		{
			InitializeComponent();
		}

		#region Eventhandlers
		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			this.Close();
		}

		private void buttonOk_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			this.Close();
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);

			// DragMove needs the left button held down, which holds inside this handler.
			DragMove();
		}

		protected override void SetCorrectLanguage()
		{
			this.buttonOk.Content = Properties.Resources.Accept.ToUpper();
			this.buttonCancel.Content = Properties.Resources.DoNotAccept.ToUpper();
			this.labelEULA.Content = Properties.Resources.EULA.ToUpper();

			this.Title = Properties.Resources.EULA.ToUpper();

			FormatEULA();
		}

		private void FormatEULA()
		{
			EnabledFlowDocument fd = new EnabledFlowDocument();
			Paragraph p = new Paragraph();

			string original = Properties.Resources.RealEULA;
			// Only the first '{' and first '}' are used, e.g. "Read {terms} now" gives "Read ",
			// "terms" and " now"; text without a '{' makes Substring throw.
			string beginning = original.Substring(0, original.IndexOf('{'));
			string middle = original.Substring(original.IndexOf('{') + 1, original.IndexOf('}') - original.IndexOf('{') - 1);
			string end = original.Substring(original.IndexOf('}') + 1);

			p.Inlines.Add(beginning);
			Hyperlink
				hl =
				new Hyperlink(new Run(middle));
			hl.NavigateUri = new Uri("http://www.google.com/");
			hl.Foreground = (Brush)FindResource("AlienBlue");
			hl.RequestNavigate += new RequestNavigateEventHandler(navHandler);
			p.Inlines.Add(hl);
			p.Inlines.Add(end);

			fd.Blocks.Add(p);

			richtextboxEULA.Document = fd;
		}

		private void navHandler(object sender, RequestNavigateEventArgs e)
		{
			// The event's URI is ignored. For culture "de-DE" the path is "<dir>\de\EULA.RTF",
			// falling back to "<dir>\EULA.RTF" if that file is absent.
			string location = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string lang = CultureInfo.CurrentUICulture.Name.Substring(0, 2);

			string path = string.Format("{0}\\{1}\\{2}", location, lang, "EULA.RTF");

			if (!File.Exists(path))
			{
				path = string.Format("{0}\\{1}", location, "EULA.RTF");
			}

			ProcessStartInfo psi = new ProcessStartInfo();
			// Shell execution opens the RTF file with whatever program is associated with it.
			psi.UseShellExecute = true;
			psi.FileName = path;

			Process opener = new Process();
			opener.StartInfo = psi;
			
			opener.Start();
		}

		#endregion
	}
}
