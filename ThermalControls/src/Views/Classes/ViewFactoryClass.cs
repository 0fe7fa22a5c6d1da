/*
 * Builds each view type as a control paired with its presenter. Each method creates the control
 * and builds the presenter with its model or services. It then sets view.Presenter and calls
 * view.Refresh last, so Refresh runs only after the presenter is attached. Views given an
 * EventTrigger get an EventTriggerClass built around that same view. The profile-related
 * presenters all read ProfileRepositoryFactory.ProfileRepositoryforAPP, and their importer and
 * exporter are created over that same property.
 */
using GarriVel.ThermalControls.App.Models.Classes;
using GarriVel.ThermalControls.App.Resources;
using GarriVel.ThermalControls.App.Views.Xaml;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Profiles.Classes;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;

namespace GarriVel.ThermalControls.App.Views.Classes
{
    public class ViewFactoryClass : ViewFactory
    {
        /// <summary>
        /// Unlisted types return null, and ViewRepositoryClass caches that null like any other
        /// view.
        /// </summary>
        public View NewView(ViewType type)
        {
            switch (type)
            {
                case ViewType.Navigation: 
                    return NewNavigationView();
                case ViewType.Thermal:
                    return NewThermalView();
                case ViewType.ActiveVenting:
                    return NewActiveVentingView();
                case ViewType.ActiveOpen:
                    return NewActiveOpenView();
                case ViewType.ProfileCreateView:
                    return NewProfileCreateView();
                case ViewType.Profile:
                    return NewProfileView();
                default: return null;
            }
        }

        public virtual NavigationView NewNavigationView()
        {
            // The navigation control gets its own model image repository for system pictures.
            var view = new NavigationControl { ModelImageRepository = AppObjectFactory.NewModelImageRepository() };
            // ProfileProcessor comes from ObjectFactory.NewProfileProcessor.
            // NavigationPresenter.VentingExecute casts it to VentingProfileProcessor.
            var presenter = new NavigationPresenter
            {
                View = view,
                Model = ProfileServiceFactory.ProfileService,
                ProfileRepository = ProfileRepositoryFactory.ProfileRepositoryforAPP,
                ProfileProcessor = ObjectFactory.NewProfileProcessor(),
                ProfileImporter = Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories.ProfileImporterFactory.NewProfileImporter(ProfileRepositoryFactory.ProfileRepositoryforAPP),
                ProfileExporter = Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories.ProfileExporterFactory.NewProfileExporter(ProfileRepositoryFactory.ProfileRepositoryforAPP),
                EventTrigger = new EventTriggerClass(view)
            };
            view.Presenter = presenter;
            view.Refresh();
            return view;
            
        }

        public virtual ThermalView NewThermalView()
        {
            // The thermal presenter gets a new ThermalService, so this view owns its own model
            // instance.
            var view = new ThermalControl();
            var presenter = new ThermalPresenter { View = view, EventTrigger = new EventTriggerClass(view),
              Model = ObjectFactory.NewThermalService() };
            view.Presenter = presenter;
            view.Refresh();
            return view;
        }

        public virtual ActiveVentingView NewActiveVentingView()
        {
            var view = new ActiveVentingControl { ModelImageRepository = AppObjectFactory.NewModelImageRepository() };
            var presenter = new ActiveVentingPresenter
            {
                View = view,
                EventTrigger = new EventTriggerClass(view),
                Model = ObjectFactory.NewActiveVentingService()
            };
            // This is the only factory method that calls presenter.Load. It does so before the
            // view is linked to the presenter and before Refresh.
            presenter.Load();
            view.Presenter = presenter;
            view.Refresh();
            return view;
        }

        public virtual View NewActiveOpenView()
        {
            var view = new ActiveOpenControl { ModelImageRepository = AppObjectFactory.NewModelImageRepository() };
            var presenter = new ActiveOpenPresenter
            {
                View = view,
                EventTrigger = new EventTriggerClass(view),
                Model = ObjectFactory.NewActiveOpenService()
            };
            view.Presenter = presenter;
            view.Refresh();
            return view;
        }
        public virtual ProfileCreateView NewProfileCreateView()
        {
          // The profile-create dialog's presenter gets no EventTrigger, only the view and the
          // repository.
          var view = new ProfileCreateDialog();
          var presenter = new ProfileCreatePresenter{View=view, ProfileRepository=ProfileRepositoryFactory.ProfileRepositoryforAPP};
          view.Presenter = presenter;
          view.Refresh();
          return view;
        }
    
        public virtual ProfileView NewProfileView()
        {
            var view = new ProfileControl();
            // Built with the same import and export wiring as the navigation presenter, but with
            // no ProfileService model.
            var presenter = new ProfilePresenter
            {
                View = view,
                EventTrigger = new EventTriggerClass(view),
                ProfileRepository = ProfileRepositoryFactory.ProfileRepositoryforAPP,
                ProfileProcessor = ObjectFactory.NewProfileProcessor(),
                ProfileImporter = Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories.ProfileImporterFactory.NewProfileImporter(ProfileRepositoryFactory.ProfileRepositoryforAPP),
                ProfileExporter = Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories.ProfileExporterFactory.NewProfileExporter(ProfileRepositoryFactory.ProfileRepositoryforAPP)
            };
            view.Presenter = presenter;
            view.Refresh();
            return view;
        }
    }
}
