using GarriVel.ThermalControls.Domain;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GarriVel.ThermalControls.App.Controls
{
    public partial class GadgetControl : UserControl
    {
        #region Events
        /// <summary>
        /// Event launched when button to show graph is taped
        /// </summary>
        public event RoutedEventHandler ShowGraph;

        /// <summary>
        /// Event launched when Dettach sensor is being Attached
        /// </summary>
        public event RoutedEventHandler Attached;

        /// <summary>
        /// Event launched when Dettach sensor Dettach
        /// </summary>
        public event RoutedEventHandler Dettached;
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Dependency property of wether button to show graph is enabled or not
        /// </summary>
        private static readonly DependencyProperty ShownGraphButtonEnabledProperty =
             DependencyProperty.Register("ShownGraphButtonEnabled", typeof(bool), typeof(GadgetControl));

        /// <summary>
        /// Dependency property of button visibility to show graph
        /// </summary>
        private static readonly DependencyProperty IsGraphButtonVisibleProperty =
             DependencyProperty.Register("IsGraphButtonVisible", typeof(Visibility), typeof(GadgetControl));

        /// <summary>
        /// Dependency property for if sensor is attached to CIT
        /// </summary>
        private static readonly DependencyProperty IsAttachedProperty =
             DependencyProperty.Register("IsAttached", typeof(bool), typeof(GadgetControl));

        /// <summary>
        /// Dependency property for declaring wheter is a pump or fan info object
        /// </summary>
        private static readonly DependencyProperty IsPumpProperty =
             DependencyProperty.Register("IsPump", typeof(bool), typeof(GadgetControl));
        #endregion
        #region Constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        public GadgetControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Sets or gets whether the button to show information is enabled or not
        /// </summary>
        public bool ShownGraphButtonEnabled
        {
            get { return (bool)this.GetValue(ShownGraphButtonEnabledProperty); }
            set { this.SetValue(ShownGraphButtonEnabledProperty, value); }
        }

        /// <summary>
        /// Sets or gets whether the button for showing chart is visible or not
        /// </summary>
        public Visibility IsGraphButtonVisible
        {
            get { return (Visibility)this.GetValue(IsGraphButtonVisibleProperty); }
            set { this.SetValue(IsGraphButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Sets or gets whether the sensor is Attached to CIT or not
        /// </summary>
        public bool IsAttached
        {
            get { return (bool)this.GetValue(IsAttachedProperty); }
            set { this.SetValue(IsAttachedProperty, value); }
        }

        /// <summary>
        /// Sets or gets whether this sensor is a pump or a fan
        /// </summary>
        public bool IsPump
        {
            get { return (bool)this.GetValue(IsPumpProperty); }
            set { this.SetValue(IsPumpProperty, value); }
        }
    #endregion

        #region Events Handlers

        /// <summary>
        /// User Control Loaded event handler called on the Loaded event for this User Control
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event arguments</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            bool isControlInfo = this.DataContext is ThermalControlInformation;
            // Only control information (fans and pumps) gets a graph button. Status-only tiles
            // collapse it, so it takes no space.
            this.IsGraphButtonVisible = isControlInfo ? (Visibility)Visibility.Visible : (Visibility)Visibility.Collapsed;
            // The value box and the pump on/off box are mutually exclusive. They are chosen once
            // on load, so setting IsPump after the control has loaded does not swap them.
            this.valuesBOX.Visibility = this.IsPump ? Visibility.Hidden : Visibility.Visible;
            this.pumpOnOffBOX.Visibility = this.IsPump ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Event fired when the Button to show Graph is been pressed
        /// </summary>
        /// <param name="sender">Source of the Event</param>
        /// <param name="e">Event Arguments</param>
        private void buttonGraph_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Raising the event with no subscribers would throw, so it is raised only when someone
            // is listening.
            if (this.ShowGraph != null)
            {
                this.ShowGraph(sender, e);
            }
        }
        
        /// <summary>
        /// Handler to the event when the dettach check box is unchecked
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event arguments</param>
        private void checkboxDettach_Unchecked(object sender, RoutedEventArgs e)
        {
            if (this.Attached != null)
            {
                // The sender passed to subscribers is the sensor Id string, not this control.
                // Unchecking raises Attached and checking raises Dettached.
                this.Attached(this.getID(), e);
            }
        }

        /// <summary>
        /// Handler to the event when the dettach check box is checked
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Event arguments</param>
        private void checkboxDettach_Checked(object sender, RoutedEventArgs e)
        {
            if (this.Dettached != null)
            {
                this.Dettached(this.getID(), e);
            }
        }

        /// <summary>
        /// Gets the sensor ID
        /// </summary>
        private string getID()
        {
            // The DataContext must be either a ThermalControlInformation or a
            // ThermalStatusInformation. Any other type makes the cast yield null, and reading Id
            // then throws.
            if (! (this.DataContext is ThermalControlInformation))
            {
                return (this.DataContext as ThermalStatusInformation).Id;
            }
            return (this.DataContext as ThermalControlInformation).Id;
        }

        /// <summary>
        /// Event fired when the user control is mouseup
        /// </summary>
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click anywhere on the tile opens the graph, but only while the graph button is
            // enabled. Status tiles whose button is disabled therefore ignore clicks.
            if (this.ShowGraph != null && this.ShownGraphButtonEnabled)
            {
                this.ShowGraph(sender, e);
            }
        }

        /// <summary>
        /// Event to show the tooltip only when the label truncates it's contents
        /// </summary>
        private void nameLBL_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            String labelText = this.nameLBL.Content.ToString();

            // The measurement uses the label's own font, size and flow direction so that its width
            // can be compared directly with the label's rendered width.
            FormattedText formattedLabelText = new FormattedText(
                                                    labelText,
                                                    System.Globalization.CultureInfo.CurrentCulture,
                                                    this.nameLBL.FlowDirection,
                                                    new Typeface(this.nameLBL.FontFamily, this.nameLBL.FontStyle, this.nameLBL.FontWeight, this.nameLBL.FontStretch),
                                                    this.nameLBL.FontSize,
                                                    this.nameLBL.Foreground);
            if (formattedLabelText.Width <= nameLBL.RenderSize.Width)
            {
                // Marking the event handled cancels the tooltip, so it appears only when the name
                // is cut off. For example, text measuring 120 wide in a label rendered 100 wide
                // keeps the tooltip; at 90 wide it is suppressed.
                e.Handled = true;
            }
        } 
        #endregion
    }
}
