/*
 * Static creation methods that build helpers and presenters and return each one as its abstract
 * type, so callers depend only on that type. The navigation, create-power-plan and power-plan-info
 * methods also set the view's Presenter to the new object before returning it, so view and
 * presenter are linked in one call. The AlienFusion and PowerPlan presenter methods leave the
 * view's Presenter untouched.
 */
using System.Windows;

namespace GarriVel.AlienFusion.Classes.Factories
{
    using Controls;
    using Presenters;

    public class ObjectFactory
    {
        public static AppResources NewAppResources()
        {
            return new Helpers.AppResourcesClass();
        }

        /// <summary>
        /// The wrapper built here is what the navigation and create-power-plan presenters take, so
        /// one instance can be handed to both.
        /// </summary>
        public static Helpers.PowerPlanManagerWrapper NewPowerPlanManagerWrapper(Domain.IPowerPlanManager model)
        {
            return new Helpers.PowerPlanManagerWrapper(model);
        }

        public static AlienFusionPresenter NewAlienFusionPresenterClass(AlienFusionPluginControl view)
        {
            return new AlienFusionPresenterClass(view);
        }

        public static PowerPlanPresenter NewPowerPlanPresenterClass(PowerPlanView view, Domain.IPowerPlanManager model)
        {
            return new PowerPlanPresenterClass(view, model);
        }

        public static NavigationPresenter NewNavigationPresenterClass(NavigationView view, Helpers.PowerPlanManagerWrapper powerPlanManagerWrapper)
        {
            var presenter = new NavigationPresenterClass(view, powerPlanManagerWrapper);
            // Set only after the constructor returns, so view.Presenter is not yet this presenter
            // while the constructor runs.
            view.Presenter = presenter;
            return presenter;
        }

        public static CreatePowerPlanPresenter NewCreatePowerPlanPresenterClass(CreatePowerPlanView view, Helpers.PowerPlanManagerWrapper powerPlanManagerWrapper, Domain.IPowerPlan powerPlanSelected)
        {
            var presenter = new CreatePowerPlanPresenterClass(view, powerPlanManagerWrapper, powerPlanSelected);
            view.Presenter = presenter;
            return presenter;
        }

        public static PowerPlanInfoPresenter NewPowerPlanInfoPresenterClass(PowerPlanInfoView view, Domain.IPowerPlanManager model)
        {
            var presenter = new PowerPlanInfoPresenterClass(view, model);
            view.Presenter = presenter;
            return presenter;
        }
    }
}
