#pragma warning disable 1591

namespace GarriVel.ThermalControls.App.Views.Xaml {
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    
    
    public partial class ActiveOpenControl : System.Windows.Controls.UserControl, GarriVel.ThermalControls.App.Views.Xaml.ActiveOpenView, GarriVel.ThermalControls.Domain.ContentView, GarriVel.ThermalControls.Domain.View, GarriVel.Tools.Translatable {
        
        public GarriVel.ThermalControls.App.Presenters.ActiveOpenPresenter Presenter {
            get;
            set;
        }
        
        public GarriVel.ThermalControls.Domain.ActiveOpenService Model {
            get {
                if ((Presenter != null)) {
                    return Presenter.Model;
                }
                else {
                    return null;
                }
            }
        }
        
        public GarriVel.ThermalControls.Domain.ViewType Type {
            get {
                return GarriVel.ThermalControls.Domain.ViewType.ActiveVenting;
            }
        }
        
        public string ImagesPath {
            get {
                return "ActiveOpen/";
            }
        }
        
        public GarriVel.ThermalControls.App.Resources.ModelImageRepository ModelImageRepository {
            get;
            set;
        }
        
        public ActiveOpenControl() {
            InitializeComponent();
            Translate();
        }
        
        public void Translate() {
            mainTitleLBL.Content = GarriVel.ThermalControls.App.Properties.Resources.ActiveOpenTitleText;
            mainDescriptionLBL.Text = GarriVel.ThermalControls.App.Properties.Resources.ActiveOpenDescriptionText;
            helpBTT.Content = GarriVel.ThermalControls.App.Properties.Resources.ActiveOpenTellMeMoreText;
            WhenAlienHeadPressedLBL.Content = GarriVel.ThermalControls.App.Properties.Resources.WhenAlienHeadisPressedText;
            OpenDoorOnlyCHK.Content = GarriVel.ThermalControls.App.Properties.Resources.OpenDoorOnlyText;
        }
        
        public void Refresh() {
            Presenter.refresh();
            ModelImageRepository.ImagesPath = ImagesPath;
            setSystemImg();
        }
        
        private void setSystemImg() {
            try {
                ActiveOpenIMG.Source = getImgSource(Model.PCModel);
            }
            catch (System.Exception ) {
            }
        }
        
        private ImageSource getImgSource(string model) {
            string path = ModelImageRepository.GetModelSystemImagePath(model);
            return GarriVel.Tools.Classes.DecodeImageSource.For(path);
        }
    }
}

#pragma warning restore 1591
