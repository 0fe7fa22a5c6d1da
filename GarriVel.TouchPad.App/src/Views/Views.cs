using System.Collections.Generic;
using System.ComponentModel;

namespace GarriVel.TouchPad.App.Views
{
    public enum ViewType
    {
        Navigation,
        Tapping,
        Sensitivity,
        Virtual_Scrolling
    }

    public interface View
    {
        ViewType Type { get; }
    }

    /// <summary>A page of settings, shown beside the navigation.</summary>
    public interface ContentView : View
    {
        void refresh();
    }

    public interface NavigationView : View
    {
        ViewType ViewLinkSelected { get; }
        IList<ViewType> Links { get; set; }
    }

    public interface TouchPadView
    {
        bool IsDirty { get; set; }
        NavigationView NavigationView { get; set; }
        ContentView ActiveView { get; set; }
    }

    public interface TappingView : ContentView
    {
        bool IsTapEnabled { get; set; }
        bool IsDragEnabled { get; set; }
        bool IsDragLockEnabled { get; set; }
        bool IsDisabledIfMouseAttached { get; set; }
    }

    public interface SensitivityView : ContentView
    {
        int ContactArea { get; set; }
        int FingerPressure { get; set; }
    }

    /// <summary>The page's frames bind to its derived flags, so it tells of their changes.</summary>
    public interface VirtualScrollingView : ContentView, INotifyPropertyChanged
    {
        bool IsEnabledVerticalScrolling { get; set; }
        bool IsEnabledHorizontalScrolling { get; set; }
        bool IsEnabledCoasting { get; set; }
        bool IsEnabledEdgeMotion { get; set; }
        bool IsEnabledChiralMotion { get; set; }
        int ScrollingSpeed { get; set; }
        int VerticalScrollSize { get; set; }
        int HorizontalScrollSize { get; set; }
        bool ScrollItemUnderPointer { get; set; }
        bool ScrollSelectedItem { get; set; }
    }

    public interface ViewFactory
    {
        View newView(ViewType type);
    }

    public interface ViewRepository
    {
        View getByType(ViewType type);
        IList<ContentView> getAllContentViews();
    }
}
