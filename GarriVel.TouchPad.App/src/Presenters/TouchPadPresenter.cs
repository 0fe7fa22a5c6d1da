/*
 * Coordinates the touch pad settings window. Edits arrive as commands and are queued until apply
 * runs them and persists state, cancel discards them, and restore resets to defaults after the
 * user confirms. The view's dirty flag mirrors whether the queue holds anything. Collaborators
 * arrive through write-only properties and must all be set, as AppObjectFactory does, before any
 * other member is used.
 */
using GarriVel.TouchPad.App.Properties;
using GarriVel.TouchPad.App.Views;
using GarriVel.TouchPad.App.Views.Classes;
using GarriVel.TouchPad.Domain;
using GarriVel.Tools;

namespace GarriVel.TouchPad.App.Presenters
{
    public class TouchPadPresenter
    {
        public static readonly ViewType DefaultView = ViewType.Tapping;

        private TouchPadView view;
        public TouchPadView View
        {
            set { view = value; }
        }

        private ViewRepository viewRepository;
        public ViewRepository ViewRepository
        {
            set { viewRepository = value; }
        }

        private CommandContainer commandContainer;
        public  CommandContainer CommandContainer
        {
            set { commandContainer = value; }
        }

        private Command restoreValues;
        public Command RestoreValues
        {
            set { restoreValues = value; }
        }

        private Command makePersistent;
        public Command MakePersistent
        {
            set { makePersistent = value; }
        }

        /// <summary>
        /// Clean means no pending commands, so nothing has changed since the last apply, cancel or
        /// restore.
        /// </summary>
        public bool IsClean { get { return commandContainer.IsEmpty; } }
        public bool IsDirty { get { return !IsClean; } }
        
        public void receive(EquatableCommand equatableCommand)
        {
            // Queuing does not change any setting yet; the dirty flag is updated right after so
            // the view follows the queue.
            commandContainer.add(equatableCommand);
            view.IsDirty = IsDirty;
        }

        public void load()
        {
            // The cast yields null if the repository returns a view that is not a NavigationView.
            view.NavigationView = viewRepository.getByType(ViewType.Navigation) as NavigationView;
        }

        public void activate(ViewType type)
        {
            view.ActiveView = viewRepository.getByType(type) as ContentView;
        }

        public void apply()
        {
            // Commands run in container order, and state is persisted only after all of them have
            // run; if one throws, the queue is kept and the view stays dirty.
            foreach (EquatableCommand equatableCommand in commandContainer.Commands)
                equatableCommand.execute();
            makePersistent.execute();

            clearModelAndView();
        }

        private void clearModelAndView()
        {
            commandContainer.clear();
            view.IsDirty = false;
        }

        public void cancel()
        {
            clearModelAndView();
            // Only content views the repository has already created are refreshed, because
            // getAllContentViews reads its cache.
            refreshAllContentViews();
        }

        private void refreshAllContentViews()
        {
            foreach (ContentView contentView in viewRepository.getAllContentViews())
                contentView.refresh(); 
        }       
       
        public void restore()
        {
	        // Cancel leaves pending edits untouched; on OK, pending edits are discarded first,
	        // then defaults are applied, views refreshed and the result persisted.
	        if (MsgBox.Show(Resources.ApplicationName.ToUpper(), Resources.RestoreDefaultValuesQuestion,
	                        MsgBoxIcon.Warning, MsgBoxButtons.OKCancel) == MsgBoxResult.Cancel) return;
	        clearModelAndView();
	        restoreValues.execute();
	        refreshAllContentViews();
	        makePersistent.execute();
        }
    }
}
