/*
 * Assembles the touch pad presenter with its collaborators: the given view, a fresh command
 * container, a view repository backed by a view factory, and commands for restoring defaults and
 * persisting state.
 */
using GarriVel.TouchPad.App.Presenters;
using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.App.Views.Classes;
using GarriVel.TouchPad.Domain.Classes;

namespace GarriVel.TouchPad.App.Helpers
{
    public class AppObjectFactory
    {
        public static TouchPadPresenter NewTouchPadPresenter(TouchPadView view)
        {
            return new TouchPadPresenter
            {
                View = view,
                CommandContainer = new CommandContainerClass(),
                ViewRepository = NewViewRepository(),
                RestoreValues = ObjectFactory.NewRestoreDefaultCommand(),
                MakePersistent = ObjectFactory.NewPersistentStateCommand(),
            };
        }

        /// <summary>
        /// Each call returns a new repository with its own empty cache, so views are not shared
        /// between repositories.
        /// </summary>
        public static ViewRepository NewViewRepository()
        {
            return new ViewRepositoryClass { ViewFactory = new ViewFactoryClass() };
        }
    }
}
