/*
 * Defines what a host needs from a plug-in: descriptive metadata, an icon for the current state, a
 * running flag, and a view lifecycle. LoadView takes the IDataContext returned by GetToken. The
 * view can then be shown, hidden, closed through CloseActionRequested and released with
 * DisposeView.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace GarriVel.CC_PlugIn
{
    public interface ICommandCenterPlugIn : INotifyPropertyChanged
    {
        string PlugInName { get; }

        string Description { get; }

        string Version { get; }

        string Company { get; } 

        string UpdateLink { get; }   

        int MinOSVersionRequired { get; }        

        BitmapImage ActiveImage { get; }

        bool SupportsLiteUIMode { get; }   

        bool Running { get; set; }

        UserControl View { get; }

        UserControl LoadView(IDataContext data);

        IDataContext GetToken();

        bool CloseActionRequested(bool forced);

        void DisposeView();

        void HideView();

        void ShowView();

        bool IsViewVisible { get; }

        void SetMode(IPlugInMode mode);

    }
}
