/*
 * A button that spins an arrow through a RotateTransform in its template while Animate is true,
 * and eases the arrow back to zero when Animate turns false, also switching between the "Animated"
 * and "Stopped" visual states. Four image properties are pushed into named Image elements of the
 * template. Static property-change callbacks forward to instance methods. Before the template is
 * applied, the transform and the template children are not available, so those methods do nothing;
 * OnApplyTemplate then looks up the transform, re-applies all four images and starts the spin if
 * Animate is already true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Image = System.Windows.Controls.Image;

namespace GarriVel.CommandCenter.Controls
{
    // Main TemplatePart naming and visual states
    [TemplatePart(Name = "PART_arrowrotate", Type = typeof(RotateTransform))]
    [TemplateVisualState(Name = "Animated", GroupName = "UpdateStates")]
    [TemplateVisualState(Name = "Stopped", GroupName = "UpdateStates")]
    internal class RotationAnimatedButton : ButtonBase
    {
        #region Win / DP properties

        /// <summary>
        /// Rotation animation for the image
        /// </summary>
        RotateTransform arrowholderR;

        /// <summary>
        /// Whether the arrows are animating
        /// </summary>
        public static readonly DependencyProperty AnimateProperty;

        /// <summary>
        /// Image path for the background of the control
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty;

        /// <summary>
        /// Image path for the background of the control
        /// </summary>
        public static readonly DependencyProperty MouseOverImageProperty;

        /// <summary>
        /// Main image, white arrow
        /// </summary>
        public static readonly DependencyProperty ArrowNormalImageProperty;

        /// <summary>
        /// Main image, yellow arrow
        /// </summary>
        public static readonly DependencyProperty ArrowMouseOverImageProperty;

        /// <summary>
        /// clr wrapper for Animate property
        /// </summary>
        public bool Animate
        {
            get { return (bool)GetValue(AnimateProperty); }
            set { SetValue(AnimateProperty, value); }
        }

        /// <summary>
        /// clr wrapper for NormalImageProperty
        /// </summary>
        [Category("Images")]
        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }

        /// <summary>
		/// clr wrapper for MouseOverImageProperty
		/// </summary>
		[Category("Images")]
        public ImageSource MouseOverImage
        {
            get { return (ImageSource)GetValue(MouseOverImageProperty); }
            set { SetValue(MouseOverImageProperty, value); }
        }

        /// <summary>
        /// clr wrapper for ArrowNormalImageProperty
        /// </summary>
        [Category("Images")]
        public ImageSource ArrowNormalImage
        {
            get { return (ImageSource)GetValue(ArrowNormalImageProperty); }
            set { SetValue(ArrowNormalImageProperty, value); }
        }

        /// <summary>
        /// clr wrapper for ArrowMouseOverImageProperty
        /// </summary>
        [Category("Images")]
        public ImageSource ArrowMouseOverImage
        {
            get { return (ImageSource)GetValue(ArrowMouseOverImageProperty); }
            set { SetValue(ArrowMouseOverImageProperty, value); }
        }

        /// <summary>
        /// Constructs and initializes default properties.
        /// </summary>
        static RotationAnimatedButton()
        {
            // Animate defaults to false, so the spin only starts after something sets it to true;
            // WPF calls animateChanged only when the value actually changes.
            AnimateProperty = DependencyProperty.Register("Animate", typeof(bool), typeof(RotationAnimatedButton),
                new FrameworkPropertyMetadata(false, animateChanged));

            // All four image properties share one callback, which picks the target element by
            // e.Property.Name, so these registered names must match the case labels in
            // imageChanged.
            NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(RotationAnimatedButton),
                new FrameworkPropertyMetadata(null, imageChanged));

            MouseOverImageProperty = DependencyProperty.Register("MouseOverImage", typeof(ImageSource), typeof(RotationAnimatedButton),
                new FrameworkPropertyMetadata(null, imageChanged));

            ArrowNormalImageProperty = DependencyProperty.Register("ArrowNormalImage", typeof(ImageSource), typeof(RotationAnimatedButton),
                new FrameworkPropertyMetadata(null, imageChanged));

            ArrowMouseOverImageProperty = DependencyProperty.Register("ArrowMouseOverImage", typeof(ImageSource), typeof(RotationAnimatedButton),
                new FrameworkPropertyMetadata(null, imageChanged));

            // Makes WPF use the default style keyed by this type; that style's template must
            // supply PART_arrowrotate, or OnApplyTemplate throws.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RotationAnimatedButton),
                new FrameworkPropertyMetadata(typeof(RotationAnimatedButton)));
        }

        #endregion

        #region Control Constructors

        /// <summary>
        /// Both animations are created once per button and reused; start is fully set up in the
        /// constructor, while stop gets a new From and Duration on each stopArrows call.
        /// </summary>
        readonly DoubleAnimation start = new DoubleAnimation();
        readonly DoubleAnimation stop = new DoubleAnimation();

        /// <summary>
        /// Constructs and initializes the rotation animations
        /// </summary>
        public RotationAnimatedButton()
        {
            // The angle runs from 360 down to 0 every 3000 ms and repeats forever, so the arrow
            // turns one full circle every three seconds.
            start.From = 360;
            start.To = 0;
            start.Duration = TimeSpan.FromMilliseconds(3000);
            start.RepeatBehavior = RepeatBehavior.Forever;

            // The exponential ease-out makes the stop animation slow down as the arrow approaches
            // 0.
            var ease = new ExponentialEase() { EasingMode = EasingMode.EaseOut };
            stop.EasingFunction = ease;
            stop.To = 0;
        }

        /// <summary>
        /// Is called when a control template is applied. Throws if the template
        /// lacks the rotation part.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The "as" cast gives null both when the part is missing and when it is not a
            // RotateTransform; both cases reach the throw below.
            arrowholderR = GetTemplateChild("PART_arrowrotate") as RotateTransform;

            if (arrowholderR == null)
                throw new Exception("RotationAnimatedButton control template must contain a FrameworkElement called 'PART_arrowrotate'");

            // Images set before the template existed could not reach the template elements, so all
            // four are pushed again here.
            imageChanged("NormalImage", NormalImage);
            imageChanged("MouseOverImage", MouseOverImage);
            imageChanged("ArrowNormalImage", ArrowNormalImage);
            imageChanged("ArrowMouseOverImage", ArrowMouseOverImage);

            // If Animate became true before the template was applied, startArrows returned early,
            // so the spin is started here instead.
            if (Animate)
                startArrows();
        }

        /// <summary>
        /// startArrows and stopArrows need arrowholderR, which is set only in OnApplyTemplate.
        /// Before the template is applied they do nothing, and OnApplyTemplate starts the spin
        /// when Animate is already true.
        /// </summary>
        void startArrows()
        {
            if (arrowholderR == null)
                return;
            // Clearing the running animation first means start always begins a fresh turn at 360.
            arrowholderR.BeginAnimation(RotateTransform.AngleProperty, null);
            arrowholderR.BeginAnimation(RotateTransform.AngleProperty, start);
        }

        void stopArrows()
        {
            if (arrowholderR == null)
                return;
            // The current angle must be read before the animation is cleared on the next line,
            // because clearing it puts Angle back to its base value.
            stop.From = arrowholderR.Angle;
            arrowholderR.BeginAnimation(RotateTransform.AngleProperty, null);
            // The duration scales with the remaining angle at the same rate as the spin: at 180
            // degrees it is (180 / 360) * 3000 = 1500 ms, at 90 degrees 750 ms, and at 0 it is 0
            // ms.
            stop.Duration = TimeSpan.FromMilliseconds((stop.From.Value / 360) * 3000);
            arrowholderR.BeginAnimation(RotateTransform.AngleProperty, stop);
        }

        /// <summary>
        /// Handles image changing
        /// </summary>
        void imageChanged(string name, ImageSource value)
        {
            object image = null;
            // Each property name maps to one template element; any other name leaves image null,
            // and the source is not set.
            switch (name)
            {
                case "NormalImage":
                    image = GetTemplateChild("head_normal");
                    break;
                case "MouseOverImage":
                    image = GetTemplateChild("head_hover");
                    break;
                case "ArrowNormalImage":
                    image = GetTemplateChild("arrow_normal");
                    break;
                case "ArrowMouseOverImage":
                    image = GetTemplateChild("arrow_hover");
                    break;
            }
            // Also skips the assignment before the template is applied, when GetTemplateChild
            // finds nothing.
            if (image != null)
                (image as Image).Source = value;
        }

        #endregion

        #region Event Handlers

        static void animateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // True moves to the "Animated" state and starts the spin; false moves to "Stopped" and
            // eases the arrow back to 0.
            if ((bool)e.NewValue)
            {
                VisualStateManager.GoToState(d as FrameworkElement, "Animated", true);
                ((RotationAnimatedButton)d).startArrows();
            }
            else
            {
                VisualStateManager.GoToState(d as FrameworkElement, "Stopped", true);
                ((RotationAnimatedButton)d).stopArrows();
            }
        }

        /// <summary>
        /// Forwards to the instance overload with the registered property name, which selects the
        /// template element to update.
        /// </summary>
        static void imageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RotationAnimatedButton)d).imageChanged(e.Property.Name, e.NewValue as ImageSource);
        }

        #endregion
    }
}
