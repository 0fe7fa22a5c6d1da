/*
 * Draws a captioned orb button whose Image and Caption are dependency properties, so they can be
 * set or bound from XAML, and recolors its label and outline on hover. The constructor looks up
 * the AlienBlue and AlienWhite brushes once; the mouse enter and leave overrides then swap the
 * label foreground and path stroke between them.
 */
namespace GarriVel.CommandCenter.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    ///     Displays an Alien Orb button with Caption and handles hover.
    /// </summary>
    public partial class OrbButtonControl : UserControl
    {
        /// <summary>
        /// Registered under the name Image; the Image property reads and writes through this key.
        /// </summary>
        private static readonly DependencyProperty imageProperty =
           DependencyProperty.Register(
              "Image", typeof(ImageSource), typeof(OrbButtonControl));

        private static readonly DependencyProperty captionProperty =
           DependencyProperty.Register(
              "Caption", typeof(string), typeof(OrbButtonControl));

        private readonly Brush blue;

        private readonly Brush white;

        public ImageSource Image
        {
            get
            {
                return (ImageSource)GetValue(imageProperty);
            }
            set
            {
                SetValue(imageProperty, value);
            }
        }

        public string Caption
        {
            get
            {
                return (string)GetValue(captionProperty);
            }
            set
            {
                SetValue(captionProperty, value);
            }
        }

        public OrbButtonControl()
        {
            InitializeComponent();

            // Exit out if inside VS designer, FindResource fails.
            bool designerView = DesignerProperties.GetIsInDesignMode(new DependencyObject());
            // In the designer the brushes stay null, and the hover overrides check for that and
            // leave the colors untouched.
            if (designerView)
            {
                return;
            }

            this.blue = (Brush)this.FindResource("AlienBlue");
            this.white = (Brush)this.FindResource("AlienWhite");
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (this.white == null)
            {
                return;
            }

            // Hover switches both the caption text and the orb outline to white; leaving restores
            // blue.
            this.label.Foreground = this.white;
            this.path.Stroke = this.white;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (this.blue == null)
            {
                return;
            }

            this.label.Foreground = this.blue;
            this.path.Stroke = this.blue;
        }
    }
}
