/*
 * Watches four named events from other processes on one low-priority thread and raises the
 * matching .NET event each time one of them is signalled. StartMonitoring sets the listening flag,
 * then creates the named events and the listener thread. StopMonitoring only clears the flag, and
 * the loop checks that flag after each wait returns. All handlers run on the listener thread, not
 * the UI thread, so subscribers that touch WPF objects must marshal their calls.
 */
namespace GarriVel.GalraLix.Editor {
    using System;
    using System.Data.SqlClient;
    using System.Data.SqlTypes;
    using System.Windows;
    using System.Windows.Controls;

using System.Threading;
using GarriVel.GalraLix.Tools;


    public class EditorEventManager
    {
        #region Types

        /// <summary>
        /// Each value is both the slot of an event handle in the events array and the index that
        /// the wait returns. A new member therefore needs a handle put in its slot in
        /// setupListenersForEvents.
        /// </summary>
        enum EventHandlerPosition : uint
        {
            UpdateSystemStarted                 = 0,
            UpdateSystemEnded                   = 1,
            UpdateControllerLoaded              = 2,
            UpdateQuickChangeActiveThemeSet     = 3
        };

        #endregion

        #region Members

        private NamedEvent               updateSystemStartedEvent          = null;
        private NamedEvent               updateSystemEndedEvent            = null;
        private NamedEvent               updateControllerLoadedEvent       = null;
        private NamedEvent               updateQuickChangeActiveThemeSetEvent = null;

        private bool                   listening                         = false;
        private Thread                 eventsListener                    = null;

        /// <summary>
        /// Handles in the order set by EventHandlerPosition, passed to the wait as a single array.
        /// </summary>
        private IntPtr[]               events                            = null;

        #endregion

        #region Events

        public  event EventHandler     UpdateSystemStartedArrived;
        public  event EventHandler     UpdateSystemEndedArrived;
        public  event EventHandler     UpdateControllerLoadedArrived;
        public  event EventHandler     UpdateQuickChangeActiveThemeSetArrived;

        #endregion

        #region Privates

        private void setupListenersForEvents()
        {
            // Sized from the enum's member count, which is four here.
            events = new IntPtr[Enum.GetNames(typeof(EventHandlerPosition)).Length];

            // The NamedEvent objects are kept across restarts and are only created the first time,
            // but the handle array is rebuilt on every start.
            if (updateSystemStartedEvent == null)
            {
                updateSystemStartedEvent = new NamedEvent("UPDATE_SYSTEM_STARTED", false, true);
            }

            events[(int)EventHandlerPosition.UpdateSystemStarted] = updateSystemStartedEvent.EventHnd;

            if (updateSystemEndedEvent == null)
            {
                updateSystemEndedEvent = new NamedEvent("UPDATE_SYSTEM_ENDED", false, true);
            }

            events[(int)EventHandlerPosition.UpdateSystemEnded] = updateSystemEndedEvent.EventHnd;

            if (updateControllerLoadedEvent == null)
            {
                updateControllerLoadedEvent = new NamedEvent("UPDATE_CONTROLLER_LOADED", false, true);
            }

            events[(int)EventHandlerPosition.UpdateControllerLoaded] = updateControllerLoadedEvent.EventHnd;

            if (updateQuickChangeActiveThemeSetEvent == null)
            {
                updateQuickChangeActiveThemeSetEvent = new NamedEvent("UPDATE_QUICKCHANGE_ACTIVETHEME_SET", false, true);
            }

            events[(int)EventHandlerPosition.UpdateQuickChangeActiveThemeSet] = updateQuickChangeActiveThemeSetEvent.EventHnd;

            // A new Thread is a foreground thread by default, so it keeps running until
            // StopMonitoring clears the flag and the current wait returns.
            eventsListener  = new Thread(startListeningForEvents) { Priority = ThreadPriority.Lowest };
            eventsListener.Start();
        }

        private void startListeningForEvents()
        {
            while (listening)
            {
                // Index values that match none of the four positions fall through the switch, and
                // the loop simply waits again.
                var index = NamedEvent.WaitForMultipleObjects(events, 10, false);

                switch (index)
                {
                    case (uint)EventHandlerPosition.UpdateSystemStarted:
                        // Handlers are checked for null just before they are invoked, so an event
                        // with no subscriber is consumed and dropped.
                        if (UpdateSystemStartedArrived != null)
                            UpdateSystemStartedArrived(this, EventArgs.Empty);
                        break;
                    case (uint)EventHandlerPosition.UpdateSystemEnded:
                        if (UpdateSystemEndedArrived != null)
                            UpdateSystemEndedArrived(this, EventArgs.Empty);
                        break;
                    case (uint)EventHandlerPosition.UpdateControllerLoaded:
                        if (UpdateControllerLoadedArrived != null)
                            UpdateControllerLoadedArrived(this, EventArgs.Empty);
                        break;
                    case (uint)EventHandlerPosition.UpdateQuickChangeActiveThemeSet:
                        if (UpdateQuickChangeActiveThemeSetArrived != null)
                            UpdateQuickChangeActiveThemeSetArrived(this, EventArgs.Empty);
                        break;
                }
            }
        }

        #endregion

        #region Publics

        public void StopMonitoring()
        {
            if (listening)
                listening = false;
        }

        public void StartMonitoring()
        {
            // Calling this twice has no extra effect: a second call while monitoring is running
            // does not start another thread.
            if (listening)
                return;

            listening       = true;

            setupListenersForEvents();
        }

        #endregion
    }

}
