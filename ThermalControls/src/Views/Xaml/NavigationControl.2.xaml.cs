/*
 * Builds the navigation pane: one styled radio button per ViewType in Links, plus a system image
 * for the current model. Selecting a button stores its ViewType in ViewLinkSelected, which tells
 * the NavigationPresenter to switch views. Presenter and ModelImageRepository must be assigned
 * before the loading event fires, because loading calls the presenter and sets the repository's
 * image path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Domain.Models;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.Tools;
using GarriVel.Tools;
using GarriVel.ThermalControls.Tools.Classes;

using Values = GarriVel.ThermalControls.Tools.Helpers.ThermalValuesHelpers;
using GarriVel.Tools.Classes;
using GarriVel.ThermalControls.App.Resources;

namespace GarriVel.ThermalControls.App.Views.Xaml
{
	/// <summary>
	/// Interaction logic for NavigationControl.xaml
	/// </summary>
	public partial class NavigationControl : UserControl, NavigationView
	{
        private IList<ViewType> links;
        public IList<ViewType> Links
        {
            get { return links; }
            set
            {
                // Assigning a non-null list preselects its first entry, so CreateViewLinks creates
                // that button already checked.
                links = value;
                if (links != null)
                    viewlinkselected = links[0];
            }
        }
        private ViewType viewlinkselected;

		/// <summary>
		/// Setting this, including from a radio button's Checked event, calls
		/// Presenter.ChangeViewLinkSelected whenever a presenter is set.
		/// </summary>
		public ViewType ViewLinkSelected {
            get { return viewlinkselected; }
            set
            {
                viewlinkselected = value;
                if (Presenter != null)
                    Presenter.ChangeViewLinkSelected();
            }
		}

		public NavigationPresenter Presenter { get; set; }

		public ProfileService Model {
			get
			{
				return Presenter != null ? Presenter.Model : null;
			}
		}

		public NavigationControl()
		{
			InitializeComponent();
		}

		public void loading(object sender, RoutedEventArgs e)
		{
			// Presenter.load runs first, then the buttons are created, and the image path is set
			// before SetSystemImg looks up a path through the repository.
			Presenter.load();
			CreateViewLinks();
            ModelImageRepository.ImagesPath = ImagesPath;
            SetSystemImg();
		}

        private void SetSystemImg()
        {
            try
            {
                // Any exception from the path lookup or the decoding is swallowed and leaves
                // SystemIMG unchanged.
                SystemIMG.Source = GetImgSource(Model.Model);
            }
            catch
            {
            }
        }

		public void CreateViewLinks()
		{
			foreach (var link in Links)
			{
				var rdg = CreateViewLinkbyType(link);
				AddLinkToNavigationView(rdg);
			}
		}

		public RadioButton CreateViewLinkbyType(ViewType viewlinkItem)
		{
			var _style = (Style)FindResource("navigationRBT") as Style;
			// Name appends _RBT to the enum name, for example Thermal_RBT.
			var _rds = new RadioButton() {
				Tag = viewlinkItem,
				Name = viewlinkItem + "_RBT",
				Content = TranslationFor(viewlinkItem),
				Style = _style,
				Foreground = Brushes.White,
			};
			_rds.Checked += ViewLink_Checked;
			// Checked is subscribed before IsChecked is set, so checking the preselected button
			// raises ViewLink_Checked and notifies the presenter once more.
			_rds.IsChecked = (viewlinkItem == viewlinkselected);
			return _rds;
		}

        private void AddLinkToNavigationView(RadioButton NewLink)
        {
            Thickness margin = new Thickness(2, 7, 4, 0);
            NewLink.Margin = margin;
            // Buttons that share this parent and have no GroupName form one group, so checking one
            // unchecks the rest.
            ViewLinksContainer.Children.Add(NewLink);
        }


		
		private void ViewLink_Checked(object sender, RoutedEventArgs e)
		{
			var _rdb = (RadioButton)sender;
            ViewLinkSelected = (ViewType)_rdb.Tag;
		}

		private string TranslationFor(ViewType item)
		{
			switch (item)
			{
				case ViewType.Thermal: return Properties.Resources.ThermalViewLinkText;
				case ViewType.ActiveVenting: return Properties.Resources.ActiveVentingViewLinkText;
                case ViewType.ActiveOpen: return Properties.Resources.ActiveOpenViewLink;
				// Any other view type, such as Navigation itself, gets an empty label.
				default: return string.Empty;
			}
		}

		#region Navigation View implementation

		public ViewType Type
		{
			get { return ViewType.Navigation; }
		}

		#endregion

        private System.Windows.Media.ImageSource GetImgSource(string model)
        {
            string path = ModelImageRepository.GetModelSystemImagePath(model);
            return DecodeImageSource.For(path);
        }

        public ModelImageRepository ModelImageRepository { get; set; }

        public string ImagesPath
        {
            get { return @"Navigation/"; }
        }


    }
}
