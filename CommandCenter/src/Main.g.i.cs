using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;


namespace GarriVel.CommandCenter {
    /// <summary>
    /// TestPIContainer
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class TestPIContainer : System.Windows.Controls.UserControl, GarriVel.CommandCenter.Domain.ApplicationContainer, System.Windows.Markup.IComponentConnector {
        
        internal GarriVel.CC_PlugIn.ICommandCenterPlugIn currentPlugIn;
        
        internal GarriVel.CommandCenter.TestPIContainer UserControl;
        
        internal System.Windows.Controls.Canvas CanvasPI;
        
        private bool _contentLoaded;
        
        public TestPIContainer() {
            InitializeComponent();
        }
        
        public bool AddApplication(GarriVel.CC_PlugIn.ICommandCenterPlugIn PlugIn) {
            if (currentPlugIn != null) {
                currentPlugIn.HideView();
                currentPlugIn = null;
            }
            
            if (PlugIn != null && PlugIn.View != null) {
                if (CanvasPI.Children.Contains((System.Windows.UIElement)PlugIn.View)) {
                    PlugIn.ShowView();
                } else {
                    CanvasPI.Children.Add((System.Windows.UIElement)PlugIn.View);
                }
                
                PlugIn.View.Focusable = true;
                PlugIn.View.Focus();
                currentPlugIn = PlugIn;
            }
            
            return true;
        }
        
        public bool RemoveApplication(GarriVel.CC_PlugIn.ICommandCenterPlugIn plugin) {
            if (plugin != null && plugin.View != null && CanvasPI.Children.Contains((System.Windows.UIElement)plugin.View)) {
                CanvasPI.Children.Remove((System.Windows.UIElement)plugin.View);
                
                if (currentPlugIn == plugin) {
                    currentPlugIn = null;
                    
                    if (CanvasPI.Children.Count > 0) {
                        GarriVel.CC_PlugIn.CommandCenter_UserControl firstView = CanvasPI.Children[0] as GarriVel.CC_PlugIn.CommandCenter_UserControl;
                        if (firstView != null) {
                            currentPlugIn = firstView.PlugIn;
                            currentPlugIn.ShowView();
                        } else {
                            currentPlugIn = null;
                        }
                    }
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/CommandCenter;component/testpicontainer.xaml", System.UriKind.Relative);
            
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.UserControl = ((GarriVel.CommandCenter.TestPIContainer)(target));
            return;
            case 2:
            this.CanvasPI = ((System.Windows.Controls.Canvas)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
