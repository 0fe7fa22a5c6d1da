/*
 * Hosts the main control in a window, passes system suspend and resume on to it, and lets it veto
 * closing. After load, a hook on the window's Win32 message loop sets mainControl.S3Mode true on
 * suspend and false on automatic resume. A close not started by UnloadingThermalControls asks
 * mainControl first, and an allowed close removes the hook and shuts the application down.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using GarriVel.Tools;
using GarriVel.CC_PlugIn;
using System.Windows.Interop;

namespace GarriVel.ThermalControls.App.Views.Xaml
{
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class Main : Window
    {
        const int WM_POWERBROADCAST = 0x0218;
        const int PBT_APMSUSPEND = 0x0004;
        const int PBT_APMRESUMEAUTOMATIC = 0x0012;

        /// <summary>
        /// Set by UnloadingThermalControls so Window_Closing closes without asking mainControl.
        /// </summary>
        bool isControlRequest = false;
        HwndSource source;
        IntPtr handle = IntPtr.Zero;

        public Main()
        {
            InitializeComponent();
        }

        private void closeClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void UnloadingThermalControls(CC_PlugIn.CommandCenter_UserControl uc)
        {
            isControlRequest = true;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // mainControl.Close(false) returning false cancels the close.
            if(!isControlRequest)
                e.Cancel = !mainControl.Close(false);

            if (e.Cancel)
                return;

            removeWndProc();
            // Closing this window ends the whole application.
            Application.Current.Shutdown();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Lets the window be dragged by holding the left button on any part that raises this
            // event.
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists once the window is loaded, so the hook is attached here.
            setWndProc();
        }

        private void getHandle()
        {
            handle = new WindowInteropHelper(this).Handle;
        }

        private void setWndProc()
        {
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
            switch (msg)
            {
                case WM_POWERBROADCAST:
                    {
                        switch (wParam.ToInt32())
                        {
                            case PBT_APMSUSPEND: setS3Mode(true); break;
                            case PBT_APMRESUMEAUTOMATIC: setS3Mode(false); break;
                        }
                    }
                    break;
            }
            // Returning zero with handled left false passes every message on to normal processing.
            return IntPtr.Zero;
        }

        private void setS3Mode(bool s3Mode)
        {
            this.mainControl.S3Mode = s3Mode;
        }
    }
}
