/*
 * Hosts the main window, which passes system suspend and resume notifications to
 * mainControl.S3Mode and shuts the application down when it closes. Loading installs a
 * window-procedure hook on the window's native handle, and closing removes it again. A close that
 * mainControl did not itself request first asks mainControl.Close(false) whether it may go ahead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System;

using GarriVel.Tools;
using GarriVel.Tools.Communication;
using GarriVel.ThermalControls.Models;
using GarriVel.ThermalControls.Profiles;
using GarriVel.ThermalControls.Tools.Helpers;
using GarriVel.ThermalControls.Tools.Announcements;
using GarriVel.ThermalControls.App.Helpers;
using GarriVel.CC_PlugIn;

namespace GarriVel.ThermalControls.App.Views.Xaml
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class Main : Window
    {
        /// <summary>
        /// Power-broadcast event code for an automatic resume, compared against wParam in WndProc
        /// alongside Messages.PBT_APMSUSPEND.
        /// </summary>
        private const int PBT_APMRESUMEAUTOMATIC = 0x0012;

        /// <summary>
        /// Set by UnloadingThermalControls so that Window_Closing skips asking mainControl for
        /// permission to close.
        /// </summary>
        private bool isControlRequest = false;
        private IntPtr handle = IntPtr.Zero;
        private System.Windows.Interop.HwndSource source;

        public Main()
        {
            InitializeComponent();
        }

        private void closeClick(Object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UnloadingThermalControls(CommandCenter_UserControl uc)
        {
            isControlRequest = true;
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If mainControl.Close returns false the close is cancelled, so the hook stays
            // installed and the application keeps running.
            if (!isControlRequest)
                e.Cancel = !mainControl.Close(false);

            if (e.Cancel)
                return;
            removeWndProc();

            Application.Current.Shutdown();
        }
        
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) 
		{ 
			base.OnMouseLeftButtonDown(e); 
			// Lets the user drag the window on any left-button press that reaches the window.
			DragMove(); 
		}

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            setWndProc();
        }

        private void getHandle()
        {
            WindowInteropHelper wih = new WindowInteropHelper(this);
            handle = wih.Handle;
        }

        private void setWndProc()
        {
            // The handle is fetched lazily; by the time Loaded fires the window has its native
            // handle, so WindowInteropHelper returns a nonzero value.
            if (handle == IntPtr.Zero)
                getHandle();
            source = HwndSource.FromHwnd(handle);
            source.AddHook(new HwndSourceHook(WndProc));
        }

        private void removeWndProc()
        {
            if (source != null)
                source.RemoveHook(new HwndSourceHook(WndProc));
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Messages.WM_POWERBROADCAST)
            {
                switch (wParam.ToInt32())
                {
                    case Messages.PBT_APMSUSPEND:
                        setS3Mode(true);
                        break;
                    case PBT_APMRESUMEAUTOMATIC:
                        setS3Mode(false);
                        break;
                }
            }
            // handled stays false and zero is returned, so the message still reaches other hooks
            // and default processing.
            return IntPtr.Zero;
        }

        private void setS3Mode(bool s3Mode)
        {
            mainControl.S3Mode = s3Mode;
        }
    }
}
