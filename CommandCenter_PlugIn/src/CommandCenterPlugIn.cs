/*
 * Hosts a CommandCenter_UserControl view for a plug-in and reports its running state through
 * PropertyChanged. A host gets a token from GetToken and passes it back to LoadView(IDataContext).
 * Only a token whose Token, after Unencripting, equals "Execute" reaches the protected LoadView,
 * which builds the view by reflection from ucPlugInType and passes this plug-in to its
 * constructor. ShowView and HideView change the view's Visibility, CloseActionRequested leaves the
 * decision to the view's Close, and DisposeView clears the running flag and drops the view.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;

namespace GarriVel.CC_PlugIn
{
    public abstract class CommandCenterPlugIn : ICommandCenterPlugIn, INotifyPropertyChanged
    {
        protected string plugInName = "";
        protected bool running;
        protected int minOSVersionRequired = 5;
        protected BitmapImage IconDisabled;
        protected BitmapImage IconEnabled;

        /// <summary>
        /// Must be set before loading. A null type makes Activator throw, which LoadView catches
        /// and returns false. A type not derived from CommandCenter_UserControl fails the 'as' cast
        /// and yields a null view.
        /// </summary>
        protected Type ucPlugInType;

        protected IPlugInParameter[] plugInParameters;
        protected CommandCenter_UserControl ucCommandCenterPlugIn;

        public CommandCenterPlugIn()
        {
        }

        /// <summary>
        /// The array is stored by reference, so later changes the caller makes to it show through
        /// plugInParameters.
        /// </summary>
        public CommandCenterPlugIn(IPlugInParameter[] parameters)
        {
            SetParameters(parameters);
        }

        public void SetParameters(IPlugInParameter[] parameters)
        {
            plugInParameters = parameters;
        }
        
        #region ICommandCenterPlugIn Members

        public string PlugInName  
        {
            get { return plugInName; }
            set { plugInName = value; }
        }

        public string Description  { get { return ""; } }

        public virtual string Version { get { return ""; } }

        public string Company  { get { return "Sample Vendor Inc."; } }

        public virtual string UpdateLink  { get { return "http:////www.vendor.example"; } }

        public virtual bool SupportsLiteUIMode { get { return false; } }

        /// <summary>
        /// Setting through this property raises PropertyChanged. LoadView writes the field
        /// directly, so that change raises no event.
        /// </summary>
        public bool Running  
        {
            get { return running; }
            set
            {
                running = value;
                OnPropertyChanged("");
            }
        }

        public BitmapImage ActiveImage 
        { 
            get 
            { 
                if (running) return IconDisabled;

                return IconEnabled; 
            }
        }

        public bool IsViewVisible { get { return ucCommandCenterPlugIn != null && ucCommandCenterPlugIn.Visibility == Visibility.Visible; } }

        public UserControl View 
        { 
            get { return ucCommandCenterPlugIn; } 
        }

        public int MinOSVersionRequired 
        {
            get { return minOSVersionRequired; }
            set { minOSVersionRequired = value; }
        }
       
        #endregion ICommandCenterPlugIn Members

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        
        }

        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// Wraps the "Execute" key, passed through Encripting, in a KeyData, which is the value
        /// LoadView(IDataContext) checks after Unencripting.
        /// </summary>
        public IDataContext GetToken()
        {
            return new KeyData(Encripting("Execute"));
        }

        /// <summary>
        /// Any exception during creation, such as no constructor that takes this plug-in, is caught
        /// and turned into false, and the previous view reference stays in place.
        /// </summary>
        protected bool LoadView()
        {
            bool result = true;

            try
            {
                running = true;

                ucCommandCenterPlugIn = System.Activator.CreateInstance(ucPlugInType, this) as CommandCenter_UserControl;
            }
            catch (Exception ex)
            {
                result = false;

                string message = ex.Message;
            }

            return result;
        }

        public void ShowView()
        {
            if (ucCommandCenterPlugIn != null) ucCommandCenterPlugIn.Visibility = Visibility.Visible;
        }

        public void HideView()
        {
            if (ucCommandCenterPlugIn != null) ucCommandCenterPlugIn.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Returns null for a null context, a token that does not match, or a failed creation. Each
        /// success builds a new view that replaces the earlier one.
        /// </summary>
        public virtual UserControl LoadView(IDataContext DataContext)
        {
            if (DataContext != null && Unencripting(DataContext.Token) == "Execute")
            {
                if (LoadView())
                {
                  return ucCommandCenterPlugIn;
                }
            }

            return null;
        }

        /// <summary>
        /// Going through Running tells listeners the plug-in has stopped. After this, ShowView and
        /// HideView do nothing and CloseActionRequested returns true.
        /// </summary>
        public virtual void DisposeView() 
        {
            Running = false;
            ucCommandCenterPlugIn = null;
        }

        /// <summary>
        /// With no view there is nothing to close, so this returns true. The base
        /// CommandCenter_UserControl.Close throws, so view types must override it.
        /// </summary>
        public bool CloseActionRequested(bool forced)
        {
            if (ucCommandCenterPlugIn == null) return true;

            return ucCommandCenterPlugIn.Close(forced);
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to react to a mode.
        /// </summary>
        public virtual void SetMode(IPlugInMode mode)
        {
        }

        #region Utils
 
        private string Encripting(string value)
        {
            
            return value;
        }

        private string Unencripting(string value)
        { 
            
            return value;
        }
   
        #endregion
        }
}
