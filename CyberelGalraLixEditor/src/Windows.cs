using System.IO;
using System.Windows;
using System.Windows.Controls;
using GarriVel.CC_PlugIn;
using GarriVel.GalraLix.Tools;
using GarriVel.Tools;

namespace GarriVel.GalraLix.Editor
{
    /// <summary>
    /// The editor program's window: the editor page. Closing it asks the page (save the theme?);
    /// the page's Exit (or its refusal to load) closes it; either ends the program.
    /// </summary>
    public class EditorMainWindow : FXWindow
    {
        private readonly EditorCustomControl editor;
        private bool editorClosed;

        public EditorMainWindow()
        {
            Width = 1000;
            Height = 720;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = editor = new EditorCustomControl();
            editor.UnloadingControl += control =>
            {
                editorClosed = true;
                Close();
            };
            Closing += (sender, e) => e.Cancel = !editorClosed && !editor.Close(false);
            Closed += (sender, e) => Application.Current.Shutdown();
        }

        protected override void SetCorrectLanguage()
        {
            Title = Properties.Resources.EditorName;
        }
    }

    /// <summary>The lighting page of the Command Center.</summary>
    public class GalraLixPlugIn : CommandCenterPlugIn
    {
        public GalraLixPlugIn() : base() { Initialize(); }

        public GalraLixPlugIn(IPlugInParameter[] parameters) : base(parameters) { Initialize(); }

        protected void Initialize()
        {
            plugInName = ApplicationSettings.ProductName;
            ucPlugInType = typeof(EditorCustomControl);
        }

        public override bool SupportsLiteUIMode
        {
            get { return true; }
        }
    }

    /// <summary>A modal-looking window shown while the system (firmware) is being updated.</summary>
    public class UpdateAnimationWindow : FXWindow
    {
        public UpdateAnimationWindow(string title, string info)
        {
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Content = new StackPanel
                      {
                          Margin = new Thickness(20),
                          Children = { new TextBlock { Text = info }, new ProgressBar { IsIndeterminate = true, Height = 16, Margin = new Thickness(0, 12, 0, 0) } }
                      };
        }
    }

    /// <summary>
    /// The getting-started dialog: the tutorials (basic, advanced) to choose from and, when asked,
    /// whether it shows at start-up (ApplicationSettings.ShowGettingStartedDialog).
    /// </summary>
    public class GettingStartedWindow : FXWindow
    {
        public readonly ComboBox comboboxTutorials = new ComboBox { Margin = new Thickness(0, 8, 0, 8), SelectedValuePath = "Tag" };
        private readonly CheckBox checkBoxShowAtStartUp = new CheckBox();

        public GettingStartedWindow(bool showStartUpOption)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            comboboxTutorials.Items.Add(new ComboBoxItem { Content = Properties.Resources.Basic, Tag = WorkingMode.Basic.ToString() });
            comboboxTutorials.Items.Add(new ComboBoxItem { Content = Properties.Resources.Advanced, Tag = WorkingMode.Advanced.ToString() });
            comboboxTutorials.SelectedIndex = 0;
            checkBoxShowAtStartUp.IsChecked = ApplicationSettings.ShowGettingStartedDialog;
            checkBoxShowAtStartUp.Visibility = showStartUpOption ? Visibility.Visible : Visibility.Collapsed;
            var ok = new Button { Content = Properties.Resources.ShowTutorial, IsDefault = true, Margin = new Thickness(0, 0, 8, 0) };
            var cancel = new Button { Content = Properties.Resources.Cancel };
            ok.Click += (sender, e) => DialogResult = true;
            cancel.Click += (sender, e) => DialogResult = false;
            Closing += (sender, e) => ApplicationSettings.ShowGettingStartedDialog = checkBoxShowAtStartUp.IsChecked == true;
            Content = new StackPanel
                      {
                          Margin = new Thickness(16),
                          Children =
                          {
                              comboboxTutorials, checkBoxShowAtStartUp,
                              new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Children = { ok, cancel } }
                          }
                      };
        }

        protected override void SetCorrectLanguage()
        {
            Title = Properties.Resources.GettingStarted;
            checkBoxShowAtStartUp.Content = Properties.Resources.ShowTutorialDialogAtStartUp;
        }
    }

    /// <summary>Shows a tutorial: its page (&lt;name&gt;.htm) in the help file, the model's own first (&lt;Model&gt;_&lt;name&gt;.htm).</summary>
    public class TutorialLauncher
    {
        public Window ParentWindow { get; set; }
        public string Model { get; set; }

        public void Show(string name)
        {
            string help = Path.Combine(ApplicationSettings.StartupPath, "galralix.chm");
            if (!File.Exists(help))
                return;
            System.Windows.Forms.Help.ShowHelp(null, help, System.Windows.Forms.HelpNavigator.Topic, string.Format("{0}_{1}.htm", Model, name));
        }
    }
}
