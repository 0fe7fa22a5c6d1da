/*
 * Builds the navigation panel's radio-button links from a list of view types and reports the
 * chosen one to a NavigationPresenter. When the control loads, the presenter is loaded first and
 * then one styled radio button is created per entry in Links. The button matching the current
 * selection is pre-checked. Checking any button stores its view type through ViewLinkSelected,
 * which notifies the presenter. Presenter must be assigned before the Loaded event fires.
 */
#region Using Directives

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GarriVel.TouchPad.App.Presenters;
using GarriVel.TouchPad.App.Properties;
using GarriVel.Tools;
using GarriVel.TouchPad.Domain;

#endregion

namespace GarriVel.TouchPad.App.Views.Xaml
{
    public partial class NavigationControl : NavigationView
    {

        #region attributes

        private IList<ViewType> links;
        /// <summary>
        /// Set to the first entry when Links is assigned and updated whenever a link is checked.
        /// </summary>
        private ViewType viewlinkselected;

        #endregion

        #region getter setters

        public NavigationPresenter Presenter { get; set; }

        public string PCModel
        {
            get { return SystemInfo.PCModel; }
        }

        public IList<ViewType> Links
        {
            get { return links; }
            set
            {
                links = value;
                // A non-null list must hold at least one entry, since its first entry becomes the
                // selection; assigning the field directly here does not notify the presenter.
                if (links != null)
                {
                    viewlinkselected = links[0];
                }
            }
        }
        
        public ViewType Type
        {
            get { return ViewType.Navigation; }
        }

        public ViewType ViewLinkSelected
        {
            get { return viewlinkselected; }
            set
            {
                // Stored before notifying, so the presenter reads the new selection.
                viewlinkselected = value;
                if (Presenter != null)
                {
                    Presenter.changeViewLinkSelected();
                }
            }
        }
        #endregion

        public NavigationControl()
        {
            InitializeComponent();
            translate();
        }

        #region event handlers

        private void Loading(object sender, RoutedEventArgs e)
        {
            // LOAD can only be fired once view is initialized
            // Can't be fired in the constructor
            Presenter.load();
            // Runs after load, and iterates links, so Links must be non-null by this point.
            CreateViewLinks();
        }

        private void CreateViewLinks()
        {
           foreach(ViewType item in links)
           {
                RadioButton NewLink = createViewLinkbyType(item);               
                addLinkToNavigationView(NewLink);
            }
        }

        private RadioButton createViewLinkbyType(ViewType viewlinkItem)
        {
            Style style = (Style)FindResource("navigationRBT");
            // The name is the enum name plus a suffix, e.g. Tapping_RBT.
            RadioButton rbt = new RadioButton
            {
                Tag = viewlinkItem,
                Name = viewlinkItem + "_RBT",
                Content = translationFor(viewlinkItem),
                Style = style,
                Foreground = Brushes.White
            };         
            rbt.Checked += ViewLink_Checked;
            // Set after the handler is attached, so checking the selected link fires
            // ViewLink_Checked during creation and the presenter is notified once at build time.
            // The buttons share a parent and no GroupName, so checking one unchecks the others.
            rbt.IsChecked = viewlinkItem == viewlinkselected;
            return rbt;
        }

        private void addLinkToNavigationView(RadioButton NewLink)
        {
            Thickness margin = new Thickness(2, 7, 4, 0);
            NewLink.Margin = margin;
            ViewLinksContainer.Children.Add(NewLink);           
        }

        #endregion

        private void ViewLink_Checked(object sender, RoutedEventArgs e)
        {
            var item = (RadioButton)sender;
            ViewLinkSelected = (ViewType)item.Tag;
        }

        public void translate()
        {
        }

        private string translationFor(ViewType item)
        {
            switch (item)
            {
                case ViewType.Tapping:
                    return Properties.Resources.TappingViewLinkText;
                case ViewType.Sensitivity:
                    return Properties.Resources.SensitivityViewLinkText;
                case ViewType.Virtual_Scrolling:
                    return Properties.Resources.VirtualScrollingViewLinkText;
            }
            // View types with no case, such as Navigation, get an empty label.
            return string.Empty;
        }        
    }
}
