using System.Windows;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Xaml
{
    /// <summary>The text block dialog: the text the key types, with an optional delay per key.</summary>
    public partial class AssignTextBlockWindow : Window, TextblockDataView
    {
        private SpecialKeysAction action;

        public SpecialKeysAction TextblockAction { get; private set; }

        public bool UseDelay
        {
            get { return checkBoxUseDelay.IsChecked == true; }
        }

        public AssignTextBlockWindow()
        {
            InitializeComponent();
        }

        public void SetData(SpecialKeysAction action)
        {
            this.action = action;
            var textBlock = (TextBlockActionClass)action;
            textBoxName.Text = textBlock.Name;
            textBoxText.Text = textBlock.Text;
            checkBoxUseDelay.IsChecked = textBlock.Delay > 0;
            textBoxDelay.Text = textBlock.Delay.ToString();
            checkBoxUnicode.IsChecked = textBlock.UnicodePlayback;
        }

        public void CleanData()
        {
            action = null;
            TextblockAction = null;
        }

        private void okClick(object sender, RoutedEventArgs e)
        {
            int delay;
            if (textBoxText.Text.Length == 0 || (UseDelay && !int.TryParse(textBoxDelay.Text, out delay)))
            {
                return;
            }
            int.TryParse(textBoxDelay.Text, out delay);
            string name = textBoxName.Text.Trim().Length > 0 ? textBoxName.Text.Trim() : textBoxText.Text.Split('\r', '\n')[0];
            TextblockAction = new TextBlockActionClass(action.ID, new UniqueNameGeneratorClass().Generate(name, action.ID, 50),
                                                       textBoxText.Text, delay, checkBoxUnicode.IsChecked == true);
            DialogResult = true;
        }
    }
}
