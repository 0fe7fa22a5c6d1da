#pragma warning disable 1591

namespace GarriVel.CommandCenter.Controls {
    
    
    /// <summary>
    /// UpdateControl
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class UpdateControl : global::System.Windows.Controls.UserControl, global::System.Windows.Markup.IComponentConnector {
        
        private static global::System.Windows.Media.Animation.Storyboard newUpdateAnimation;
        
        internal global::GarriVel.CommandCenter.Controls.UpdateControl userControl;
        
        internal global::System.Windows.Controls.Grid LayoutRoot;
        
        internal global::System.Windows.Controls.Viewbox Saucer;
        
        internal global::System.Windows.Shapes.Path path;
        
        internal global::System.Windows.Shapes.Path path1;
        
        internal global::System.Windows.Shapes.Path path2;
        
        internal global::System.Windows.Controls.Viewbox Arrows;
        
        internal global::System.Windows.Shapes.Path right;
        
        internal global::System.Windows.Shapes.Path left;
        
        internal global::System.Windows.Controls.Label label;
        
        private bool _contentLoaded;
        
        public bool NewUpdateAvailable {
            get { return (bool)GetValue(newUpdateAvailableProperty); }
            set { SetValue(newUpdateAvailableProperty, value); }
        }
        
        public UpgradeService.UpdateController UpdateController { get; set; }
        
        public UpdateControl() {
            InitializeComponent();
            newUpdateAnimation = (global::System.Windows.Media.Animation.Storyboard)FindResource("NewUpdate");
            label.Content = global::GarriVel.CommandCenter.Properties.Resources.UpdateTitle;
        }
        
        private static void valueChanged(global::System.Windows.DependencyObject d, global::System.Windows.DependencyPropertyChangedEventArgs e) {
            if ((bool)e.NewValue) {
                newUpdateAnimation.Begin((global::System.Windows.FrameworkElement)d, true);
            } else {
                newUpdateAnimation.Stop((global::System.Windows.FrameworkElement)d);
                newUpdateAnimation.Seek(new global::System.TimeSpan(0L));
            }
        }
        
        private void userControl_MouseLeftButtonDown(object sender, global::System.Windows.Input.MouseButtonEventArgs e) {
            try {
                if (!NewUpdateAvailable) {
                    UpgradeService.UpdateOptionsView optionsView = UpgradeService.Classes.ObjectFactory.NewUpdateOptionsViewDlg(
                        global::System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(), false, false);
                    optionsView.ShowView();
                } else if (UpdateController != null && UpdateController.IsAvailableAcceptedAutomaticUpdate()) {
                    global::System.Windows.Application.Current.Shutdown();
                }
            } finally {
                NewUpdateAvailable = false;
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/CommandCenter;component/controls/updatecontrol.xaml", System.UriKind.Relative);
            
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.userControl = ((GarriVel.CommandCenter.Controls.UpdateControl)(target));
            
            this.userControl.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.userControl_MouseLeftButtonDown);
            
            return;
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.Saucer = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 4:
            this.path = ((System.Windows.Shapes.Path)(target));
            return;
            case 5:
            this.path1 = ((System.Windows.Shapes.Path)(target));
            return;
            case 6:
            this.path2 = ((System.Windows.Shapes.Path)(target));
            return;
            case 7:
            this.Arrows = ((System.Windows.Controls.Viewbox)(target));
            return;
            case 8:
            this.right = ((System.Windows.Shapes.Path)(target));
            return;
            case 9:
            this.left = ((System.Windows.Shapes.Path)(target));
            return;
            case 10:
            this.label = ((System.Windows.Controls.Label)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        private static readonly global::System.Windows.DependencyProperty newUpdateAvailableProperty =
            global::System.Windows.DependencyProperty.Register("NewUpdateAvailable", typeof(bool), typeof(UpdateControl),
                new global::System.Windows.PropertyMetadata(false, valueChanged));
    }
}

#pragma warning restore 1591
