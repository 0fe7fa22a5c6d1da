/*
 * Static factory methods that the UI calls to get presenters and the application controller as
 * their interface types. Each call builds a new instance. The controller is the one product that
 * needs setup: the required application is launched first, then the controller is wired to the
 * shared profile manager repository instance.
 */
namespace GarriVel.Keypad.Classes.Factories
{
    using GarriVel.Keypad.Classes.Presenters;
    using GarriVel.Keypad.Controls;
    using GarriVel.Keypad.Domain.Classes;
    using GarriVel.Keypad.Domain.Classes.Repositories;

    public class ObjectFactory
    {
        /// <summary>
        /// The launch call runs before the controller is built. The controller's
        /// ProfileManagerHolder is set from ProfileManagerRepositoryClass.Instance, so every
        /// controller it returns shares one profile manager.
        /// </summary>
        public static ApplicationController NewApplicationControllerClass(KeypadPluginControlClass view)
        {
            KeypadRequiredAppLauncherClass.LaunchRequiredApplication();
            var resultApplicationController = new ApplicationControllerClass();
            resultApplicationController.ProfileManagerHolder = ProfileManagerRepositoryClass.Instance;
            return resultApplicationController;
        }

        public static AssignKeystrokePresenter NewAssignKeystrokePresenter()
        {
            return new AssignKeystrokePresenterClass();
        }

        public static AssignFunctionPresenter NewAssignFunctionPresenter()
        {
            return new AssignFunctionPresenterClass();
        }

        public static AssignShortcutPresenter NewAssignShortcutPresenter()
        {
            return new AssignShortcutPresenterClass();
        }

        public static AssignTextBlockPresenter NewAssignTextBlockPresenter()
        {
            return new AssignTextBlockPresenterClass();
        }

        public static MacroManagerPresenter NewMacroManagerPresenter()
        {
            return new MacroManagerPresenterClass();
        }

        /// <summary>
        /// Of these presenters, only the color wheel takes a constructor argument: the model from
        /// KeypadSystemsModelProviderClass.
        /// </summary>
        public static ColorWheelPresenter NewColorWheelPresenter()
        {
            return new ColorWheelPresenterClass(KeypadSystemsModelProviderClass.Model);
        }
    }
}
