/*
 * Builds each kind of view together with its presenter. The control is created first. A presenter
 * then receives the view, an EventTriggerClass wrapping that view, and a model or service from the
 * object factories. The presenter is stored back on the view, and most views are refreshed
 * afterwards. ViewRepositoryClass fills its cache through NewView, so any type that reaches the
 * default branch is stored as null.
 */
using GarriVel.ThermalControls.App.Models.Classes;
using GarriVel.ThermalControls.App.Presenters;
using GarriVel.ThermalControls.App.Views.Xaml;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using DomainProfilesFactory = GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;

namespace GarriVel.ThermalControls.App.Views.Classes
{
    public class ViewFactoryClass : ViewFactory
    {
        /// <summary>
        /// Unlisted view types return null instead of throwing.
        /// </summary>
        public View NewView(ViewType type)
        {
            switch (type)
            {
                case ViewType.Navigation: return NewNavigationView();
                case ViewType.Thermal: return NewThermalView();
                case ViewType.ActiveVenting: return NewActiveVentingView();
                case ViewType.ActiveOpen: return NewActiveOpenView();
                case ViewType.Profile: return NewProfileView();
                default: return null;
            }
        }

        public virtual NavigationView NewNavigationView()
        {
            // Unlike the other views, this one is not refreshed here.
            NavigationControl view = new NavigationControl() { ModelImageRepository = AppObjectFactory.NewModelImageRepository() };

            NavigationPresenter presenter = new NavigationPresenter()
            {
                View = view,
                Model = ProfileServiceFactory.ProfileService,
                EventTrigger = new EventTriggerClass(view)
            };

            view.Presenter = presenter;

            return view;
        }

        public virtual ThermalView NewThermalView()
        {
            ThermalControl view = new ThermalControl();

            ThermalPresenter presenter = new ThermalPresenter()
            {
                View = view,
                EventTrigger = new EventTriggerClass(view),
                Model = ObjectFactory.NewThermalService()
            };

            // The presenter has to be on the view before Refresh, because a view's Refresh calls
            // into its presenter; ActiveOpenControl.Refresh, for instance, calls
            // Presenter.refresh().
            view.Presenter = presenter;

            view.Refresh();

            return view;
        }

        public virtual ActiveVentingView NewActiveVentingView()
        {
            ActiveVentingControl view = new ActiveVentingControl() { ModelImageRepository = AppObjectFactory.NewModelImageRepository() };

            ActiveVentingPresenter presenter = new ActiveVentingPresenter()
            {
                View = view,
                EventTrigger = new EventTriggerClass(view),
                Model = ObjectFactory.NewActiveVentingService()
            };

            // Load runs on the presenter before the presenter is attached to the view, so it
            // happens ahead of the view's Refresh.
            presenter.Load();

            view.Presenter = presenter;

            view.Refresh();

            return view;
        }

        public virtual View NewActiveOpenView()
        {
            ActiveOpenControl view = new ActiveOpenControl() { ModelImageRepository = AppObjectFactory.NewModelImageRepository() };

            ActiveOpenPresenter presenter = new ActiveOpenPresenter()
            {
                View = view,
                EventTrigger = new EventTriggerClass(view),
                Model = ObjectFactory.NewActiveOpenService()
            };

            view.Presenter = presenter;

            view.Refresh();

            return view;
        }

        public virtual ProfileView NewProfileView()
        {
            ProfileControl view = new ProfileControl();

            // The repository, the importer and the exporter are each taken from or built on
            // ProfileRepositoryforAPP, so import and export work against the repository that
            // property provides.
            ProfilePresenter presenter = new ProfilePresenter()
            {
                View = view,
                EventTrigger = new EventTriggerClass(view),
                ProfileRepository = DomainProfilesFactory.ProfileRepositoryFactory.ProfileRepositoryforAPP,
                ProfileProcessor = ObjectFactory.NewProfileProcessor(),
                ProfileImporter = ProfileImporterFactory.NewProfileImporter(DomainProfilesFactory.ProfileRepositoryFactory.ProfileRepositoryforAPP),
                ProfileExporter = ProfileExporterFactory.NewProfileExporter(DomainProfilesFactory.ProfileRepositoryFactory.ProfileRepositoryforAPP)
            };

            view.Presenter = presenter;

            view.Refresh();

            return view;
        }
        
    }
}
