/*
 * Code-behind for the Active Open control. The constructor fills its labels and checkbox from
 * localized resources. Refresh has the presenter refresh, points the image repository at the
 * ActiveOpen image folder, and then shows the picture for the model's PC model. The presenter and
 * the image repository are set from outside and must be assigned before Refresh.
 */
using System.Windows.Controls;
using GarriVel.Tools.Classes;
using GarriVel.ThermalControls.App.Resources;
using GarriVel.ThermalControls.App.Views.Classes;
using GarriVel.ThermalControls.Domain;
using System.Windows.Media;
using GarriVel.ThermalControls.App.Presenters;

namespace GarriVel.ThermalControls.App.Views.Xaml
{
    public partial class ActiveOpenControl : UserControl, ActiveOpenView
    {
        public ActiveOpenPresenter Presenter { get; set; }

        /// <summary>
        /// Null while no presenter is attached.
        /// </summary>
        public ActiveOpenService Model { get { return Presenter != null ? Presenter.Model : null; } }

        public ViewType Type { get { return ViewType.ActiveOpen; } }
        
        public string ImagesPath { get { return @"ActiveOpen/"; } }
        
        public ModelImageRepository ModelImageRepository { get; set; }

        public ActiveOpenControl()
        {
            InitializeComponent();

            Translate();
        }
        
        public void Translate()
        {
            mainTitleLBL.Content = Properties.Resources.ActiveOpenTitleText;

            mainDescriptionLBL.Text = Properties.Resources.ActiveOpenDescriptionText;

            helpBTT.Content = Properties.Resources.ActiveOpenTellMeMoreText;

            WhenAlienHeadPressedLBL.Content = Properties.Resources.WhenAlienHeadisPressedText;

            OpenDoorOnlyCHK.Content = Properties.Resources.OpenDoorOnlyText;
        }

        public void Refresh()
        {
            Presenter.refresh();

            // Must be set before SetSystemImg, because the repository builds image paths from
            // ImagesPath.
            ModelImageRepository.ImagesPath = ImagesPath;

            SetSystemImg();
        }

        /// <summary>
        /// Any exception from the lookup or the decoding is swallowed, which leaves the image
        /// source as it was.
        /// </summary>
        private void SetSystemImg()
        {
            try
            {
                ActiveOpenIMG.Source = GetImgSource(Model.PCModel);
            }
            catch { }
        }

        private ImageSource GetImgSource(string model)
        {
            string imgPath = ModelImageRepository.GetModelSystemImagePath(model);
            return DecodeImageSource.For(imgPath);
        }
    }
}
