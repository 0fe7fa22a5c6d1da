/*
 * Builds the side navigation of view links and a profile menu, and turns clicks into calls on a
 * NavigationPresenter. loading calls Presenter.Load, then createNavigation rebuilds the panel from
 * Links and Profiles and stores the Thermal, Active Venting, profile and export items in fields
 * that later handlers use. Checking a view link sets ViewLinkSelected, which asks the presenter to
 * switch views. Profile clicks and the CurrentProfile setter go through changeActiveProfile, which
 * first offers to save when IsDirty is set. Creating a profile opens a dialog from the view
 * factory and rebuilds the navigation after a confirmed result.
 */
using System;
using System.Collections.Generic;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.App.Views.Classes.Navigation;
using System.Windows.Controls;
using System.ComponentModel;
using GarriVel.Tools;
using System.Windows;
using GarriVel.ThermalControls.App.Views.Classes;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.App.Resources;
using System.Windows.Media;
using GarriVel.Tools.Classes;
using GarriVel.ThermalControls.App.Properties;
using GarriVel.ThermalControls.App.Views;
using System.Collections.ObjectModel;


namespace GarriVel.ThermalControls.App.Views.Xaml
{
    /// <summary>
    /// Interaction logic for NavigationControl.xaml
    /// </summary>
    public partial class NavigationControl : UserControl, NavigationView
    {
        /// <summary>
        /// Set through Links; createNavigation builds one item per entry, in order, and throws if
        /// it is still null.
        /// </summary>
        IList<ViewType> links;
        ViewType viewlinkselected;
        bool isDirty;
        /// <summary>
        /// Filled by createNavigation; they stay null when Links lacks the matching entry, and the
        /// handlers check for that.
        /// </summary>
        NavigationItem profilesNavigationItem;
        NavigationItem thermalNavigationItem;
        NavigationItem activeVentingNavigationItem;
        NavigationItem exportProfileNavigationItem;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };


        public NavigationControl()
        {
            InitializeComponent();
        }

        public IList<ViewType> Links
        {
            get { return links; }
            set
            {
                links = value;
                // Preselects the first link, so a non-null list needs at least one entry; for
                // {Thermal, ActiveVenting, Profile} Thermal starts selected. This bypasses the
                // ViewLinkSelected setter, so the presenter is not told.
                if (links != null)
                    viewlinkselected = links[0];
            }
        }

        public ViewType ViewLinkSelected
        {
            get { return viewlinkselected; }
            set
            {
                viewlinkselected = value;
                if (Presenter != null)
                    Presenter.ChangeViewLinkSelected();
            }
        }

        public bool IsDirty
        {
            get { return isDirty; }
            set
            {
                // PropertyChanged is raised only on a real change.
                if (value == isDirty) return;
                isDirty = value;
                PropertyChanged(this, new PropertyChangedEventArgs("IsDirty"));
            }
        }

        public bool ThermalControlSettingChange 
        
        {
            get
            {
                // Passes straight through to the presenter, which must already be set.
                return Presenter.ThermalControlSettingChange;
     
            }
            set
            
            {
                Presenter.ThermalControlSettingChange = value;
            }
        }

        public Profile CurrentProfile
        {
            get
            {
                return Presenter.GetCurrentProfile();
            }
            set
            {
                // Setting goes through the same save prompt as a click on a profile item.
                changeActiveProfile(value);
            }
        }

        public NavigationPresenter Presenter { get; set; }
       
        public ProfileService Model
        {
            get
            {
                return (Presenter == null) ? null : Presenter.Model;
            }
        }

        public ViewType Type { get { return ViewType.Navigation; } }

        public string ImagesPath
        {
            get
            {
                return "Navigation/";
            }
        }

        public ModelImageRepository ModelImageRepository { get; set; }

        public ObservableCollection<Profile> Profiles { get; set; }

        public void Refresh()
        {
            Presenter.Refresh();
            // Navigation is rebuilt only after a first build that included a Profile link, since
            // only that sets profilesNavigationItem.
            if (profilesNavigationItem != null)
                createNavigation();
        }

        private void createNavigation()
        {
            // Each call discards the old items and builds a fresh set, reassigning the stored item
            // fields.
            stackPanelViewLinks.Children.Clear();
            Classes.Navigation.Navigation navigation = new Classes.Navigation.Navigation()
            {
                Margin = new Thickness(0, 0, 0, 0),
            };

            foreach (ViewType item in links)
            {
                // The ViewType itself becomes the item's Tag, which viewLink_Checked casts back.
                NavigationItem navItem = createNavigationItem(translationFor(item), item);
                navigation.Items.Add(navItem);

                if (item != ViewType.Profile)
                {
                    if (item == ViewType.Thermal)
                        thermalNavigationItem = navItem;

                    if (item == ViewType.ActiveVenting)
                        activeVentingNavigationItem = navItem;

                    // A click checks (or, checked, unchecks) a view link.
                    navItem.IsCheckable = true;
                    navItem.Checked += viewLink_Checked;
                    navItem.Unchecked += viewLink_Unchecked;

                    // Marks the item for the current selection, which Links preselects as the
                    // first entry.
                    if (item == viewlinkselected)
                        navItem.IsChecked = true;

                }
                else
                {
                    profilesNavigationItem = navItem;
                    // The profile link gets child items instead of check behavior.
                    createProfileNavigation(profilesNavigationItem);
                }
            }

            stackPanelViewLinks.Children.Add(navigation);

            // Runs after the whole menu exists so check marks and the export item match the
            // current profile.
            updateProfilesNavigationSelection();
        }

        private void createProfileNavigation(NavigationItem navItem)
        {
            navItem.Items.Add(createNavigationItem(Properties.Resources.CreateNewProfileText, null, createNewProfile_Click));
            navItem.Items.Add(createNavigationItem(Properties.Resources.ImportProfileText, null, importProfile_Click));
            exportProfileNavigationItem = createNavigationItem(Properties.Resources.ExportCurrentProfileText, null, exportProfile_Click);
            navItem.Items.Add(exportProfileNavigationItem);
            // The separator and one item per profile, tagged with the Profile, follow the three
            // action items only when profiles exist.
            if (Profiles != null && Profiles.Count > 0)
            {
                navItem.Items.Add(new NavigationSeparator());
                foreach (Profile profile in Profiles)
                {
                    NavigationItem profileItem = createNavigationItem(profile.Name, profile, profileNavigation_Click);
                    navItem.Items.Add(profileItem);
                }
            }
        }

        private NavigationItem createNavigationItem(string header, object tag , RoutedEventHandler routedEventHandler = null)
        {
            NavigationItem navItem = new NavigationItem() 
            {
                Tag = tag,
                Header = header,
                Foreground = Brushes.White
            };

            // Items without a handler, such as view links, react only through their check events.
            if (routedEventHandler != null)
                navItem.Click += routedEventHandler;

            return navItem;
        }

        private void updateProfilesNavigationSelection()
        {
            if (profilesNavigationItem != null)
            {
                Profile currentProfile = Presenter.GetCurrentProfile();

                foreach (var item in profilesNavigationItem.Items)
                {
                    var navItem = item as NavigationItem;
                    // The separator fails the cast and is skipped; action items have a null Tag
                    // and end unchecked, and a profile item is checked only when its Tag is the
                    // same object as the current profile, since == on object compares references.
                    if (navItem != null)
                        navItem.IsChecked = navItem.Tag != null && navItem.Tag == currentProfile;
                }
                // The default profile cannot be exported; with no current profile the export item
                // keeps its previous state.
                if(currentProfile != null)
                    exportProfileNavigationItem.IsEnabled = !currentProfile.IsDefault; 
            }
        }

        private void setSystemImage()
        {
            try
            {
                // Any failure, including a null Model or repository, leaves the system image
                // unchanged.
                imageSystem.Source = GetImgSource(Model.Model);
            }
            catch
            {
                
            }
        }

        public void MakeCurrentasActive()
        {
            Presenter.MakeCurrentasActive();
        }

        public void VentingExecute()
        {
            Presenter.VentingExecute();
        }

        public void SaveProfile()
        {
            Presenter.SaveProfileto();
        }

        public void SetActiveProfile()
        {
            // Applies the repository's active profile through the usual save prompt.
            changeActiveProfile(Presenter.ProfileRepository.ActiveProfile);
        }

        private string translationFor(ViewType item)
        {
            switch (item)
            {
                case ViewType.Thermal: return Properties.Resources.ThermalViewLinkText;
                case ViewType.ActiveVenting: return Properties.Resources.ActiveVentingViewLinkText;
                case ViewType.ActiveOpen: return Properties.Resources.ActiveOpenViewLink;
                case ViewType.Profile: return Properties.Resources.ProfilesViewLinkText;
                default: return String.Empty;
            }
        }
        private ImageSource GetImgSource(string model)
        {
            string path = ModelImageRepository.GetModelSystemImagePath(model);
            

            return DecodeImageSource.For(path);
        }

        public void loading(object sender, RoutedEventArgs e)
        {
            // Presenter.Load runs before the navigation is built and before ImagesPath is handed
            // to the repository that supplies the system image path.
            Presenter.Load();
            createNavigation();
            ModelImageRepository.ImagesPath = ImagesPath;
            setSystemImage();
        }

        private void viewLink_Unchecked(object sender, RoutedEventArgs e)
        {

            NavigationItem item = (NavigationItem)sender;
            // Unchecking Thermal checks Active Venting and unchecking Active Venting checks
            // Thermal; if the other link is absent the item is checked again, so at least one of
            // the two stays checked, while other links such as ActiveOpen get no such handling.
            if(thermalNavigationItem != null && item == thermalNavigationItem)
            {
                if(activeVentingNavigationItem != null)
                    activeVentingNavigationItem.IsChecked = true;
                else
                    thermalNavigationItem.IsChecked = true;
            }

            if (activeVentingNavigationItem != null && item == activeVentingNavigationItem)
            {
                if(thermalNavigationItem != null)
                    thermalNavigationItem.IsChecked = true;
                else
                    activeVentingNavigationItem.IsChecked = true;
            }         
        }

        private void viewLink_Checked(object sender, RoutedEventArgs e)
        {
            NavigationItem item = (NavigationItem)sender;

            // Tag holds the ViewType set in createNavigation; assigning it notifies the presenter.
            ViewLinkSelected = (ViewType)(item).Tag;
        }

        private void profileNavigation_Click(object sender, RoutedEventArgs e)
        {
            Profile profile;
            NavigationItem item = (NavigationItem)sender;

            profile = item.Tag as Profile; 
            if (profile != null)
                changeActiveProfile(profile);
        }

        private void changeActiveProfile(Profile profile)
        {
            // Yes saves the pending changes and Cancel aborts the switch; any other answer calls Presenter.Cancel.
            if (IsDirty)
            {
                MsgBoxResult result = MsgBox.Show(Properties.Resources.ChangeProfileText, string.Format(Properties.Resources.Doyouwanttosavethechangesto, Presenter.GetCurrentProfileName()), MsgBoxIcon.Question, MsgBoxButtons.YesNoCancel);
                if (result == MsgBoxResult.Yes)
                    Presenter.SaveProfile();
                else if (result == MsgBoxResult.Cancel)
                    return;
                else
                    Presenter.Cancel();
            }

            // A null profile still gets the save prompt but causes no switch.
            if (profile != null)
            {
                Presenter.RefreshCurrentProfile(profile);
                Presenter.RefreshViews();
                // Flags the switch as a setting change; IsDirty is not cleared by this method.
                Presenter.ThermalControlSettingChange = true;
                updateProfilesNavigationSelection();
            }
        }

        private void createNewProfile_Click(object sender, RoutedEventArgs e)
        {
            // Ignore stands for no prompt, so a clean view goes straight to the dialog.
            MsgBoxResult result = MsgBoxResult.Ignore;
            if (IsDirty)
            {
                result = MsgBox.Show(Properties.Resources.CreateNewProfileText, string.Format(Properties.Resources.Doyouwanttosavethechangesto, Presenter.GetCurrentProfileName()), MsgBoxIcon.Question, MsgBoxButtons.YesNo);
                // Only Yes saves and clears IsDirty; No opens the dialog with changes still
                // pending.
                if (result == MsgBoxResult.Yes)
                {
                    Presenter.SaveProfile();
                    IsDirty = false;
                }
            }

            if (result != MsgBoxResult.Cancel)
            {
                ViewFactory factory = new ViewFactoryClass();
                Window window = factory.NewView(ViewType.ProfileCreateView) as Window;
                // Nothing opens when the factory does not return a Window.
                if (window != null)
                {
                    bool? response = window.ShowDialog();
                    // A null or false dialog result leaves everything unchanged; true refreshes
                    // the presenter and views, reloads the current profile, clears IsDirty and
                    // rebuilds the menu from Profiles.
                    if (response.HasValue && response.Value)
                    {
                        Presenter.Refresh();
                        Presenter.RefreshViews();
                        Presenter.RefreshCurrentProfile();
                        IsDirty = false;
                        createNavigation();
                    }
                }
            }
        }

        private void importProfile_Click(object sender, RoutedEventArgs e)
        {
            Presenter.ImportProfile();
        }

        private void exportProfile_Click(object sender, RoutedEventArgs e)
        {
            Presenter.ExportProfile();
        }
    }
}
