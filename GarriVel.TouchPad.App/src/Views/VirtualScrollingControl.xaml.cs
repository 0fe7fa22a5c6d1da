/*
 * Binds the virtual-scrolling settings page. Each option property reads or writes a check box, a
 * radio button, a value box or the scrolling-region box directly, so the controls themselves hold
 * the state. User actions go through handlers that call the matching VirtualScrollingPresenter
 * method, and most of them expect Presenter to be assigned. The two computed flags,
 * IsScrollingEnabled and IsScrollingEnabledAndChiralMotionDisabled, have no storage, so every
 * setter or handler that changes one of their inputs also raises PropertyChanged for them.
 * translate fills all captions and help texts from the resource strings.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using GarriVel.TouchPad.App.Presenters;
using GarriVel.TouchPad.App.Properties;

namespace GarriVel.TouchPad.App.Views
{
    public partial class VirtualScrollingControl : UserControl, VirtualScrollingView
    {

        #region Contructors

        public VirtualScrollingControl()
        {
            InitializeComponent();
            this.translate();
        }

        #endregion


        #region Properties

        public bool IsEnabledVerticalScrolling
        {
            // The bool cast requires IsChecked to hold true or false; an indeterminate (null)
            // state would throw here.
            get { return (bool)isEnabledVerticalScrollingCHK.IsChecked; }
            set
            {
                isEnabledVerticalScrollingCHK.IsChecked = value;
                OnPropertyChanged("IsEnabledVerticalScrolling");
                // IsScrollingEnabled and the combined flag are computed from this value, so
                // bindings to them must be told to re-read.
                OnPropertyChanged("IsScrollingEnabled");
                OnPropertyChanged("IsScrollingEnabledAndChiralMotionDisabled");
            }
        }

        public bool IsEnabledHorizontalScrolling
        {
            get { return (bool)isEnabledHorizontalScrollingCHK.IsChecked; }
            set
            {
                isEnabledHorizontalScrollingCHK.IsChecked = value;
                OnPropertyChanged("IsEnabledHorizontalScrolling");
                OnPropertyChanged("IsScrollingEnabled");
                OnPropertyChanged("IsScrollingEnabledAndChiralMotionDisabled");
            }
        }

        public bool IsScrollingEnabled
        {
            // For example, vertical off and horizontal on gives true; only both off gives false.
            get { return this.IsEnabledVerticalScrolling || this.IsEnabledHorizontalScrolling; }
        }

        public bool IsScrollingEnabledAndChiralMotionDisabled
        {
            // With vertical scrolling on and chiral motion on this is false; it is true only when
            // some scrolling is enabled and chiral motion is off.
            get { return this.IsScrollingEnabled && (!IsEnabledChiralMotion); }
        }

        public bool IsEnabledCoasting
        {
            // Coasting and edge motion feed no computed property, so their setters raise no
            // notification.
            get { return (bool) isEnabledCoastingCHK.IsChecked; }
            set { isEnabledCoastingCHK.IsChecked = value; }
        }

        public bool IsEnabledEdgeMotion
        {
            get { return (bool)isEnabledEdgeMotionCHK.IsChecked; }
            set { isEnabledEdgeMotionCHK.IsChecked = value; }
        }

        public bool IsEnabledChiralMotion
        {
            get { return (bool)isEnabledChiralMotionCHK.IsChecked; }
            set
            {
                isEnabledChiralMotionCHK.IsChecked = value;
                // Chiral motion affects only the combined flag and not IsScrollingEnabled, so that
                // is the one extra notification.
                OnPropertyChanged("IsScrollingEnabledAndChiralMotionDisabled");
            }
        }

        public int ScrollingSpeed
        {
            get { return (int)scrollingSpeedBOX.Value; }
            set { scrollingSpeedBOX.Value = value; }
        }

        public int VerticalScrollSize
        {
            // Both scroll sizes live in the scrolling-region box; these properties only pass them
            // through.
            get { return scrollingRegionsBOX.VerticalSize ; }
            set { scrollingRegionsBOX.VerticalSize = value; }
        }

        public int HorizontalScrollSize
        {
            get { return scrollingRegionsBOX.HorizontalSize; }
            set { scrollingRegionsBOX.HorizontalSize = value; }
        }

        public bool ScrollItemUnderPointer
        {
            get { return (bool)scrollItemUnderPointerRBT.IsChecked; }
            set { scrollItemUnderPointerRBT.IsChecked = value; }
        }

        public bool ScrollSelectedItem
        {
            get { return (bool)scrollSelectedItemRBT.IsChecked; }
            set { scrollSelectedItemRBT.IsChecked = value; }
        }
        #endregion


        #region ContentView implementation

        public ViewType Type { get { return ViewType.Tapping; } }

        public VirtualScrollingPresenter Presenter { get; set; }

        public void refresh()
        {
            // Delegates to the presenter, so Presenter must be set before a refresh.
            this.Presenter.refresh();
        }

        #endregion


        #region EventHandlers


        private void toggleIsEnabledVerticalScrolling(object sender, RoutedEventArgs e)
        {
            // A user click changes the check box without going through the property setter. After
            // the presenter call, the same three notifications the setter would raise are sent so
            // that bindings see the new state.
            Presenter.toggleIsEnabledVerticalScrolling();
            OnPropertyChanged("IsEnabledVerticalScrolling");
            OnPropertyChanged("IsScrollingEnabled");
            OnPropertyChanged("IsScrollingEnabledAndChiralMotionDisabled");
        }

        private void toggleIsEnabledHorizontalScrolling(object sender, RoutedEventArgs e)
        {
            Presenter.toggleIsEnabledHorizontalScrolling();
            OnPropertyChanged("IsEnabledHorizontalScrolling");
            OnPropertyChanged("IsScrollingEnabled");
            OnPropertyChanged("IsScrollingEnabledAndChiralMotionDisabled");
        }

        private void toggleIsEnabledCoasting(object sender, RoutedEventArgs e)
        {
            Presenter.toggleIsEnabledCoasting();
        }

        private void toggleIsEnabledEdgeMotion(object sender, RoutedEventArgs e)
        {
            Presenter.toggleIsEnabledEdgeMotion();
        }
        
        private void toggleIsEnabledChiralMotion(object sender, RoutedEventArgs e)
        {
            Presenter.toggleIsEnabledChiralMotion();
            OnPropertyChanged("IsEnabledChiralMotion");
            OnPropertyChanged("IsScrollingEnabledAndChiralMotionDisabled");
        }

        private void toggleScrollItemUnderPointer(object sender, RoutedEventArgs e)
        {
            // Returns early while Presenter is still null, so an event raised before a presenter
            // is assigned is ignored.
            if (this.Presenter == null)
                return;
            Presenter.toggleScrollItemUnderPointer();
        }

        public void SetScrollingRegion(Point start , Point end)
        {
            // Both corners are passed unchanged to the region box's OriginPoint and EndPoint.
            this.scrollingRegionsBOX.OriginPoint = start;
            this.scrollingRegionsBOX.EndPoint = end;
        }

        public void SetCrosshairLocation(Point location)
        {
            this.scrollingRegionsBOX.CrosshairLocation = location;
        }

        public void ShowCrosshair(bool show)
        {
            this.scrollingRegionsBOX.ShowCrosshair(show);
        }

        private void setScrollingSpeed(object sender, RoutedEventArgs e)
        {
            if (this.Presenter == null)
                return;
            // The call passes no value; the new speed is left for the presenter to obtain from the
            // view.
            Presenter.setScrollingSpeed();
        }

        private void setVerticalValueChanged(object sender, RoutedEventArgs e)
        {
            // Like the speed handler, this passes no value, and it has no null guard for
            // Presenter.
            Presenter.setVerticalScrollSize();
        }

        private void setHorizontalValueChanged(object sender, RoutedEventArgs e)
        {
            Presenter.setHorizontalScrollSize();
        }
        #endregion


        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string property)
        {
            // The check covers the case of no subscribers, because this event starts out null.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #region Translatable implementation

        public void translate()
        {
            // Section titles are upper-cased, while check box captions and help texts keep their
            // resource casing.
            titleLBL.Content = Properties.Resources.VirtualScrollingTitleText.ToUpper();
            isEnabledVerticalScrollingCHK.Content = Properties.Resources.IsEnabledVerticalScrollingText;
            isEnabledVerticalScrollingHLP.Text = Properties.Resources.IsEnabledVerticalScrollingHelp;

            isEnabledHorizontalScrollingCHK.Content = Properties.Resources.IsEnabledHorizontalScrollingText;
            isEnabledHorizontalScrollingHLP.Text = Properties.Resources.IsEnabledHorizontalScrollingHelp;

            longDistanceTitleLBL.Content = Properties.Resources.LongDistanceTitleText.ToUpper();
            isEnabledCoastingCHK.Content = Properties.Resources.IsEnabledCoastingText;
            isEnabledCoastingHLP.Text = Properties.Resources.IsEnabledCoastingHelp;
            isEnabledEdgeMotionCHK.Content = Properties.Resources.IsEnabledEdgeMotionText;
            isEnabledEdgeMotionHLP.Text = Properties.Resources.IsEnabledEdgeMotionHelp;

            isEnabledChiralMotionCHK.Content = Properties.Resources.IsEnabledChiralMotionText;
            isEnabledChiralMotionHLP.Text = Properties.Resources.IsEnabledChiralMotionHelp;


            scrollingSpeedBOX.Title = Properties.Resources.ScrollingSpeedTitle.ToUpper();
            scrollingSpeedBOX.Description = Properties.Resources.ScrollingSpeedHelp;
            scrollingSpeedBOX.LowValueDescription = Properties.Resources.ScrollingSpeedMinText;
            scrollingSpeedBOX.HighValueDescription = Properties.Resources.ScrollingSpeedMaxText;


            scrollingRegionTitleLBL.Content = Properties.Resources.ScrollingRegionTitleText.ToUpper();
            scrollingRegionTitleHLP.Text = Properties.Resources.ScrollingRegionTitleHelp;

            scrollingSelectionTitleLBL.Content = Properties.Resources.ScrollingRegionTitleText.ToUpper();
            scrollingSelectionTitleHLP.Text = Properties.Resources.ScrollingSelectionTitleHelp;

            this.scrollItemUnderPointerRBT.Content = Properties.Resources.ScrollItemUnderPointerText;
            this.scrollSelectedItemRBT.Content = Properties.Resources.ScrollSelectedItemText;


            // The chained assignment gives all seven help blocks the same caption from
            // MoreInfoText.
            isEnabledVerticalScrollingHLP.Label = isEnabledHorizontalScrollingHLP.Label 
                = isEnabledCoastingHLP.Label = isEnabledEdgeMotionHLP.Label
                = scrollingRegionTitleHLP.Label = scrollingSelectionTitleHLP.Label 
                = isEnabledChiralMotionHLP.Label
                = Properties.Resources.MoreInfoText;

        }
        #endregion
    }
}
