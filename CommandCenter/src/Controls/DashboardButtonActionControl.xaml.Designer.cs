#pragma warning disable 1591

namespace GarriVel.CommandCenter.Controls {
    
    
    /// <summary>
    /// DashboardButtonActionControl
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class DashboardButtonActionControl : global::System.Windows.Controls.UserControl, global::GarriVel.CommandCenter.Controls.DashboardButtonAction, global::System.Windows.Markup.IComponentConnector {
        
        internal global::GarriVel.CommandCenter.Controls.DashboardButtonActionControl userControl;
        
        internal global::System.Windows.Controls.Grid LayoutRoot;
        
        internal global::System.Windows.Controls.Label label;
        
        internal global::System.Windows.Controls.ComboBox dashboardButtonActionComboBox;
        
        private bool _contentLoaded;
        
        public global::GarriVel.CommandCenter.Presenters.DashboardButtonActionPresenter Presenter { get; set; }
        
        public DashboardButtonActionControl() {
            InitializeComponent();
            label.Content = global::GarriVel.CommandCenter.Properties.Resources.OnLaunchTitle;
        }
        
        public void Refresh() {
            Presenter.Refresh();
        }
        
        public void ClearDashboardButtonActionDropDown() {
            dashboardButtonActionComboBox.Items.Clear();
        }
        
        public void AddDashboardButtonAction(string plugInName, global::GarriVel.CC_PlugIn.ICommandCenterPlugIn plugIn) {
            dashboardButtonActionComboBox.Items.Add(new global::GarriVel.CommandCenter.Classes.PlugInData {
                Name = string.Format(global::GarriVel.CommandCenter.Properties.Resources.OnLaunchShowModuleTitle, plugInName),
                PlugIn = plugIn
            });
        }
        
        public void SetDefaultDashboardButtonAction(string plugInName) {
            foreach (object item in dashboardButtonActionComboBox.Items) {
                global::GarriVel.CommandCenter.Classes.PlugInData data = item as global::GarriVel.CommandCenter.Classes.PlugInData;
                if (data != null && data.PlugIn != null && string.Compare(data.PlugIn.PlugInName, plugInName, true) == 0) {
                    dashboardButtonActionComboBox.SelectedValue = item;
                    break;
                }
            }
        }
        
        private void dashboardButtonActionComboBox_SelectionChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e) {
            global::GarriVel.CommandCenter.Classes.PlugInData data = dashboardButtonActionComboBox.SelectedItem as global::GarriVel.CommandCenter.Classes.PlugInData;
            if (data != null && data.PlugIn != null) {
                Presenter.SetCommandCenterDefaultApplication(data.PlugIn.PlugInName);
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
            System.Uri resourceLocater = new System.Uri("/CommandCenter;component/controls/dashboardbuttonactioncontrol.xaml", System.UriKind.Relative);
            
            global::System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.userControl = ((GarriVel.CommandCenter.Controls.DashboardButtonActionControl)(target));
            return;
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.label = ((System.Windows.Controls.Label)(target));
            return;
            case 4:
            this.dashboardButtonActionComboBox = ((System.Windows.Controls.ComboBox)(target));
            
            this.dashboardButtonActionComboBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.dashboardButtonActionComboBox_SelectionChanged);
            
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
