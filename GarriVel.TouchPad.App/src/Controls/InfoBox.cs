using System.Windows.Controls;
using System.Windows.Input;

namespace GarriVel.TouchPad.App.Controls
{
    /// <summary>A "more info" link beside a setting; its help text shows as the tool tip.</summary>
    public class InfoBox : Label
    {
        public InfoBox()
        {
            Cursor = Cursors.Help;
        }

        public string Text
        {
            get { return ToolTip as string; }
            set { ToolTip = value; }
        }

        public string Label
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }
}
