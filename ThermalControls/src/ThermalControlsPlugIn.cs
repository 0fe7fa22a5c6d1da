/*
 * Loads the plug-in's name, icon and control type at construction and passes S3Mode changes to the
 * hosted control. AppObjectFactory builds the presenter and image repository with their
 * collaborators. Each call builds new objects, apart from the profile repository, which comes from
 * a static property.
 */
using System;

using GarriVel.CC_PlugIn;
using GarriVel.ThermalControls.App.Views.Xaml;

using System.Windows.Media.Imaging;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.App.Views;
using GarriVel.CommandCenter.Tools.Classes;

using GarriVel.ThermalControls.App.Resources;
using GarriVel.Tools;
using GarriVel.ThermalControls.App.Views.Classes;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Tools;
using GarriVel.Tools.Classes;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;


namespace GarriVel.ThermalControls.App
{
    /// <summary>Thermal Controls plug-in for Command Center.</summary>
    public class ThermalControlsPlugIn : CommandCenterPlugIn
    {
        /// <summary>Set up image file paths and C# class.</summary>
        public ThermalControlsPlugIn() : base() { Initialize(); }
        /// <summary>Set up image file paths and C# class.</summary>
        public ThermalControlsPlugIn(IPlugInParameter[] parameters) : base(parameters) { Initialize(); }

        /// <summary>Set up image file paths.</summary>
        protected void Initialize()
        {
            // Set up file paths for images.
            plugInName = "Thermal Controls";
            // Any exception from loading the icon or resolving the type is swallowed, so
            // construction still finishes. If the image load throws, the type lookup below is
            // skipped.
            try
            {
                IconEnabled = new BitmapImage(new Uri("pack://application:,,,/ThermalControls;component/Media/ThermalPlugInButton.png", UriKind.Absolute));
                // The same image serves both states, so the icon looks the same whether the
                // plug-in is enabled or not.
                IconDisabled = IconEnabled;

                // A name without an assembly is looked up only in the calling assembly and the
                // core library. If no type matches, the result is null.
                ucPlugInType = Type.GetType("GarriVel.ThermalControls.App.Views.Xaml.ThermalControlsPluginCtrl");
            }
            catch { }
        }

        protected virtual void RefreshS3Mode() { }

        /// <summary>Version string.</summary>
        public override string Version
        {
            get { return ""; }
        }

        /// <summary>Link to additional information about Thermal Controls.</summary>
        public override string UpdateLink
        {
            get { return "http://www.vendor.example"; }
        }

        /// <summary>
        /// Notification of a change of mode.
        /// </summary>
        public override void SetMode(IPlugInMode mode)
        {
            // A null mode is dropped here, before the base class ever sees it.
            if (mode == null)
                return;

            // The base class receives every non-null mode, not just S3Mode.
            base.SetMode(mode);

            if (mode.ValueName != "S3Mode")
                return;

            // The mode is applied only once the control exists, and it must be a
            // ThermalControlsPluginCtrl. Any non-zero value turns S3Mode on: 2 gives true, 0 gives
            // false.
            if (ucCommandCenterPlugIn != null)
                ((ThermalControlsPluginCtrl)ucCommandCenterPlugIn).S3Mode = (mode.Value == 0) ? false : true;
        }
    }
    public class AppObjectFactory
    {
        public static ThermalControlsPresenter NewThermalControlsPresenter(ThermalControlsView view)
        {
            // Each call builds a presenter with a new command container, view repository,
            // communication service and monitor holder.
            return new ThermalControlsPresenter
            {
                View = view,
                CommandContainer = new CommandContainerClass(),
                ViewRepository = NewViewRepository(),
                CommunicationService = Domain.ObjectFactory.NewCommunicationService(),
                ThermalMonitorHolder = Domain.ObjectFactory.NewThermalMonitorHolder(),
                ProfileRepository = ProfileRepositoryFactory.ProfileRepositoryforAPP
            };
        }

        private static ViewRepository NewViewRepository()
        {
            return new ViewRepositoryClass { ViewFactory = new ViewFactoryClass() };
        }

        public static ModelImageRepository NewModelImageRepository()
        {
            // Each call returns a new repository that holds its own formatter, resources and
            // mapper.
            return new ModelImageRepositoryClass
            {
                ImageNameFormatter = CommandCenter.Tools.Classes.ObjectFactory.NewImageNameFormatter(),
                AppResources = GarriVel.Tools.Classes.ObjectFactory.NewAppResources(),
                ModelImageMapper = new ModelImageMapperClass()
            };
        }        
    }
}
