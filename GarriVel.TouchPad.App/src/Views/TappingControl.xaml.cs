using System.Windows;
using System.Windows.Controls;
using GarriVel.TouchPad.App.Presenters;

namespace GarriVel.TouchPad.App.Views
{
    /// <summary>Page of the tapping settings: tap to click, drag, drag lock, off with a mouse.</summary>
    public partial class TappingControl : UserControl, TappingView
    {
        public TappingControl()
        {
            InitializeComponent();
            this.translate();
        }

        public TappingPresenter Presenter { get; set; }

        public ViewType Type { get { return ViewType.Tapping; } }

        public bool IsTapEnabled
        {
            get { return (bool)isTapEnabledCHK.IsChecked; }
            set { isTapEnabledCHK.IsChecked = value; }
        }

        public bool IsDragEnabled
        {
            get { return (bool)isDragEnabledCHK.IsChecked; }
            set { isDragEnabledCHK.IsChecked = value; }
        }

        public bool IsDragLockEnabled
        {
            get { return (bool)isDragLockEnabledCHK.IsChecked; }
            set { isDragLockEnabledCHK.IsChecked = value; }
        }

        public bool IsDisabledIfMouseAttached
        {
            get { return (bool)isDisabledIfMouseAttachedCHK.IsChecked; }
            set { isDisabledIfMouseAttachedCHK.IsChecked = value; }
        }

        public void refresh()
        {
            Presenter.refresh();
        }

        private void toggleIsTapEnabled(object sender, RoutedEventArgs e)
        {
            Presenter.toggleIsTapEnabled();
        }

        private void toggleIsDragEnabled(object sender, RoutedEventArgs e)
        {
            Presenter.toggleIsDragEnabled();
        }

        private void toggleIsDragLockEnabled(object sender, RoutedEventArgs e)
        {
            Presenter.toggleIsDragLockEnabled();
        }

        private void toggleIsDisabledIfMouseAttached(object sender, RoutedEventArgs e)
        {
            Presenter.toggleIsDisabledIfMouseAttached();
        }

        public void translate()
        {
            titleLBL.Content = Properties.Resources.TappingTitleText.ToUpper();
            isTapEnabledCHK.Content = Properties.Resources.IsTapEnabledText;
            isDragEnabledCHK.Content = Properties.Resources.IsDragEnabledText;
            isDragLockEnabledCHK.Content = Properties.Resources.IsDragLockEnabledText;
            isDisabledIfMouseAttachedCHK.Content = Properties.Resources.IsDisabledIfMouseAttachedText;
        }
    }
}
