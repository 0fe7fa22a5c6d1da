using System;
using System.IO;
using System.Windows;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Xaml
{
    /// <summary>The shortcut dialog: a program, its arguments and folder; OK needs a program.</summary>
    public partial class AssignShortcutWindow : Window, ShortcutDataView
    {
        private SpecialKeysAction action;

        public SpecialKeysAction Shortcut { get; private set; }

        public event Func<string, string> BrowseClick;

        public AssignShortcutWindow()
        {
            InitializeComponent();
        }

        public void SetData(SpecialKeysAction action)
        {
            this.action = action;
            var shortcut = action as ShortcutActionClass;
            textBoxName.Text = action.Name;
            textBoxPath.Text = shortcut != null ? shortcut.Path : "";
            textBoxArguments.Text = shortcut != null ? shortcut.Arguments : "";
            textBoxWorkingDirectory.Text = shortcut != null ? shortcut.WorkingDirectory : "";
        }

        public void CleanData()
        {
            action = null;
            Shortcut = null;
        }

        private void browseClick(object sender, RoutedEventArgs e)
        {
            if (BrowseClick == null)
            {
                return;
            }
            string path = BrowseClick(textBoxPath.Text);
            if (path != textBoxPath.Text)
            {
                textBoxPath.Text = path;
                if (textBoxWorkingDirectory.Text.Trim().Length == 0)
                {
                    textBoxWorkingDirectory.Text = Path.GetDirectoryName(path);
                }
            }
        }

        private void okClick(object sender, RoutedEventArgs e)
        {
            string path = textBoxPath.Text.Trim();
            if (path.Length == 0)
            {
                return;
            }
            string name = textBoxName.Text.Trim().Length > 0 ? textBoxName.Text.Trim() : Path.GetFileNameWithoutExtension(path);
            Shortcut = new ShortcutActionClass(action.ID, new UniqueNameGeneratorClass().Generate(name, action.ID, 50),
                                               path, textBoxArguments.Text, textBoxWorkingDirectory.Text);
            DialogResult = true;
        }
    }
}
