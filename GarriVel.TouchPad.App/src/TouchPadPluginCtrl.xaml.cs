/*
 * Hosts the touch-pad settings page inside the command-center plug-in frame and forwards user
 * actions to a TouchPadPresenter. Construction builds the XAML tree, creates the presenter with
 * this control as its view, listens for command and view-activation events bubbling up from child
 * views, and sets localized button captions. The navigation and active content views are swapped
 * in by assigning them to two placeholders. On close, pending changes flagged by IsDirty are
 * applied rather than discarded.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GarriVel.CC_PlugIn;
using GarriVel.TouchPad.App.Helpers;
using GarriVel.TouchPad.App.Presenters;
using GarriVel.TouchPad.App.Views;

namespace GarriVel.TouchPad.App
{
    public partial class TouchPadPluginCtrl : CommandCenter_UserControl, Views.TouchPadView, INotifyPropertyChanged, Domain.Translatable
    {
        bool isDirty;

        #region Constructor

        public TouchPadPluginCtrl() 
        {
            Initialize();
        }

        public TouchPadPluginCtrl(ICommandCenterPlugIn plugIn) : base(plugIn)
        {
            Initialize();
        }

        /// <summary>
        /// Both constructors share this. The order matters: the presenter must exist before any
        /// routed-event handler can call it, and translate needs the named buttons that
        /// InitializeComponent creates.
        /// </summary>
        void Initialize()
        {
            InitializeComponent();
            this.Presenter = AppObjectFactory.NewTouchPadPresenter(this);
            this.addCustomEventHandlers();
            this.translate();
        }
        #endregion

        public TouchPadPresenter Presenter { get; set; }

        #region Navigation View Property

        public NavigationView NavigationView
        {
            get { return this.NavigationPlaceholder.Child as NavigationView; }
            // A value that is not a UIElement leaves the placeholder empty.
            set { this.NavigationPlaceholder.Child = value as UIElement; }
        }
        #endregion

        #region IsDirty property
        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }
            set
            {
                // PropertyChanged is raised only on a real change, so setting IsDirty to its
                // current value notifies nobody.
                if (value != this.isDirty)
                {
                    this.isDirty = value;
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsDirty"));
                }
            }
        }
        #endregion

        #region ActiveView property

        public ContentView ActiveView
        {
            get { return this.ActiveViewPlaceholder.Child as ContentView; }
            set { this.ActiveViewPlaceholder.Child = value as UIElement; }
        }

        #endregion

        private void addCustomEventHandlers()
        {
            // Passing true makes these handlers run even for events that a child already marked
            // handled.
            this.AddHandler(CustomRoutedEvents.CommandEvent, new RoutedEventHandler(this.addCommand), true);
            this.AddHandler(CustomRoutedEvents.ViewActivatedEvent, new RoutedEventHandler(this.activateView), true);
        }

        #region Event Handlers

        private void activateView(object sender, RoutedEventArgs e)
        {
            // The cast expects the event to carry ViewActivatedEventArgs; only the requested view
            // type is handed to the presenter.
            CustomRoutedEvents.ViewActivatedEventArgs tmp = e as CustomRoutedEvents.ViewActivatedEventArgs;
            this.Presenter.activate(tmp.viewtype);
        }

        private void addCommand(object sender, RoutedEventArgs e)
        {
            CustomRoutedEvents.CommandEventArgs tmp = e as CustomRoutedEvents.CommandEventArgs;
            this.Presenter.receive(tmp.equatableCommand);
        }

        private void loaded(object sender, RoutedEventArgs e)
        {
            this.Presenter.load();
        }

        private void apply(object sender, RoutedEventArgs e)
        {
            this.Presenter.apply();
        }

        private void cancel(object sender, RoutedEventArgs e)
        {
            this.Presenter.cancel();
        }

        private void restore(object sender, RoutedEventArgs e)
        {
            this.Presenter.restore();
        }

        private void callHelp(object sender, RoutedEventArgs e)
        {
            HelpFile.Show();
        }
        #endregion

        #region TouchPadView Implementation

        /// <summary>
        /// Starting with an empty delegate lets IsDirty raise the event without a null check. new
        /// hides an inherited member of the same name.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Closing is never vetoed: true is returned whether or not there were changes, after
        /// applying them if IsDirty is set.
        /// </summary>
        public override bool Close(bool force)
        {
            if (this.IsDirty)
                saveChanges();

            return true;
        }

        void saveChanges()
        {
            // Reuses the Apply button's handler with null arguments, which apply ignores.
            this.apply(null, null);
        }
        #endregion


        public void translate()
        {
            // The Apply and Cancel captions are upper-cased; the restore caption keeps its
            // resource casing.
            ApplyBTT.Content = Properties.Resources.Apply.ToUpper();
            CancelBTT.Content = Properties.Resources.Cancel.ToUpper();
            restoreBTT.Content = Properties.Resources.RestoreDefaults;
        }
    }
}
