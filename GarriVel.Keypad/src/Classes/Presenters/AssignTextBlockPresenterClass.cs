/*
 * Lets the user assign a text block action to a special key through a modal window. The presenter
 * cleans up any previous window, then fills a new one with either the key's existing text block
 * action or a fresh empty one. Special key processing is paused while the dialog is open. Only
 * when the user confirms is the edited action written back to the key, with its delay cleared if
 * delays are turned off.
 */
namespace GarriVel.Keypad.Classes.Presenters
{
    using GarriVel.Keypad.Domain;
    using GarriVel.Keypad.Domain.Classes;
    using GarriVel.Keypad.Domain.Classes.Repositories;
    using GarriVel.Keypad.Xaml;
    using System;
    using System.Windows;

    public class AssignTextBlockPresenterClass : AssignTextBlockPresenter
    {
        #region Members

        private TextblockDataView textBlockView;

        private SpecialKeysData key;

        private MacroRecordingSynchronizerClient macroRecordingSynchronizer;

        #endregion // Members

        #region AssignTextBlockPresenter
        /// <summary>
        /// Returns true only when the dialog closed with OK. A null dialog result counts as cancel,
        /// and on cancel key.Action is left as it was.
        /// </summary>
        public bool AssignTextBlockToSpecialKey(SpecialKeysData specialKey, Window parentWindow)
        {
            cleanDataIfNeeded();
            initRecorderIfNeeded();

            key = specialKey;

            textBlockView = new AssignTextBlockWindow { Owner = parentWindow };
            textBlockView.SetData(getActionToSet(specialKey.Action));

            // Special key processing stays stopped for the whole modal session and is restarted
            // right after ShowDialog returns.
            macroRecordingSynchronizer.StopSpecialKeysProcessing();
            var textBlockViewResult = textBlockView.ShowDialog();
            macroRecordingSynchronizer.RestartSpecialKeysProcessing();

            var result = (textBlockViewResult.HasValue ? textBlockViewResult.Value : false);

            if (result)
            {
                processOkClick();
            }

            return result;
        }
        #endregion // AssignTextBlockPresenter

        #region Private Methods

        private void cleanDataIfNeeded()
        {
            if (textBlockView != null)
            {
                textBlockView.CleanData();
            }
        }

        /// <summary>
        /// Any key with no action, or with an action of another type, gets a new
        /// TextBlockActionClass. That action uses the next free action ID, two empty strings, 0 and
        /// false.
        /// </summary>
        private SpecialKeysAction getActionToSet(SpecialKeysAction action)
        {
            if (action == null || action.Type != ActionType.TextBlock) //no text block assigned to the special key
            {
                return new TextBlockActionClass(new IDFinderClass().GetNextActionIDAvailable(), "", "", 0, false);
            }
            else
            {
                return new ActionCopierClass().Copy(action);
            }
        }

        private void processOkClick()
        {
            // With delays turned off, the delay is forced to 0 whatever the view holds. The view's
            // action must be a TextBlockActionClass for this cast to work.
            if (!textBlockView.UseDelay)
            {
                var textBlockActionClass = (TextBlockActionClass)textBlockView.TextblockAction;
                textBlockActionClass.Delay = 0;
            }

            key.Action = textBlockView.TextblockAction; 
        }

        /// <summary>
        /// Initializes the recorder if it it's not already set
        /// </summary>
        private void initRecorderIfNeeded()
        {
            if (macroRecordingSynchronizer == null)
            {
                macroRecordingSynchronizer = MacroRecordingSynchronizerRepositoryClass.Client;
            }
        }
        #endregion // Private Methods
    }
}
