/*
 * Code-behind for a draggable gadget window that hides itself from the task manager and re-raises
 * its child control's Attached event. When it loads, it takes its placement and pump flag from a
 * GadgetData object in Tag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GarriVel.Tools;
using GarriVel.ThermalControls.Tools.Classes;
using GarriVel.ThermalControls.App.Controls;

namespace GarriVel.ThermalControls.Controller
{   
    public partial class GadgetWindow : Window
    {
        public event RoutedEventHandler Attached;

        #region Constructors

        public GadgetWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Lets a left-button press anywhere on the window drag it.
            DragMove();
        }

        private void control_Attached(object sender, RoutedEventArgs e)
        {
            if (Attached != null)
            {
                // Re-raised with this window as the sender.
                Attached(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Tag must hold a GadgetData before Loaded fires, or the placement and pump flag are left
        /// as they are.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setInvisibleToTaskManager();
            setLocation();
            setGadgetControlIsPumpProperty();
        }

        #region Private Methods

        private void setInvisibleToTaskManager()
        {
            WindowsPropertiesSetter propSetter = new WindowsPropertiesSetter();
            propSetter.SetInvisibleToTaskManager(this);
        }

        private void setLocation()
        {
            GadgetData data = Tag as GadgetData;
            if (data == null)
            {
                return;
            }

            // A saved location of (0,0) is treated as unset, so the window keeps its default
            // position.
            if (data.Location.X == 0 && data.Location.Y == 0)
            {
                return;
            }

            this.Left = data.Location.X;
            this.Top = data.Location.Y;
        }

        private void setGadgetControlIsPumpProperty()
        {
            GadgetData data = Tag as GadgetData;
            if (data == null)
            {
                return;
            }

            control.IsPump = data.IsPump;
        }

        #endregion
    }
}
