/*
 * Turns named system events into callbacks on a background thread. The constructor sets the
 * listening and monitoring flags, creates nine named events and stores their handles in eventsHnd
 * at the slots given by EventHandlerPosition, then starts a listener thread. That thread waits on
 * all the handles in a loop and uses the returned value as a slot index to pick what to raise.
 * Email and configuration slots are handled only while monitoringEvents is true. Controller, Go
 * Dark and QuickChange slots are always handled, with statusBeingProcessed gating repeats. The
 * static email notifier has its own start/stop pair, called from ControllerThemeManager.ReadXML.
 */
using System;
using System.Threading;
using GarriVel.GalraLix.Tools;

namespace GarriVel.GalraLix.Controller
{
    public class EventManager
    {
        #region Named Events

        /**
         * The unique named events that the event manager starts and stops on request.
         * Each named event block should define an enumeration, a member attribute and a
         * member method if the event has notification methods that define the semnantics of the notification.
         * 
         */

        #region NamedEventDeclaration

        private NamedEvent emailPendingOnEvent=null;
        private NamedEvent emailPendingOffEvent=null;
        /// <summary>
        /// Static, so one notifier is shared by all EventManager instances; null means email
        /// monitoring is off.
        /// </summary>
        private static NewEmailNotifier emailNotifier = null;
        private NamedEvent configurationUpdatedEvent = null;
        private NamedEvent enableControllerEvent = null;
        private NamedEvent disableControllerEvent = null;
        private NamedEvent enterGoDark = null;
        private NamedEvent exitGoDark = null;
        private NamedEvent enableQuickChangeEvent = null;
        private NamedEvent disableQuickChangeEvent = null;


        //Delegates & Events
        public event OnNewEmailEventHandler NewEmail;
        public event OnNoEmailsEventHandler NoEmails;
        public event RefreshControllerStatusHandler RefreshControllerStatus;
        /// <summary>
        /// Raised with true when entering Go Dark and false when leaving it.
        /// </summary>
        public event Action<bool> SetGoDarkStatus;

        /// <summary>
        /// Enumerations for the eventHanders 
        /// </summary>
        private enum EventHandlerPosition : uint
        {
            /// <summary>
            /// Each value is both the slot in eventsHnd and the status the listener switches on;
            /// the first switch uses the literals 0, 1 and 2, so renumbering these entries must be
            /// matched there.
            /// </summary>
            EmailPendingOff = 0,
            EmailPendingOn = 1,
            ConfigurationUpdated = 2,
            EnableController = 3,
            DisableController = 4,
            EnterGoDark = 5,
            ExitGoDark = 6,
            EnableQuickChange = 7,
            DisableQuickChange = 8
        }

        /// <summary>
        /// Disabled and GoDark can only be entered from None, and each goes back to None only
        /// through its own exit event, so the two states never overlap.
        /// </summary>
        private enum ControllerStatus
        {
            None,
            Disabled,
            GoDark
        }

        #endregion NamedEventDeclaration

        #endregion NamedEventDeclaration
        #region Local Variables

        //The monitor controller for the monitor task
        private bool monitoringEvents, listening;

        //Thread and event listener
        private Thread eventsListenerThread;
        /// <summary>
        /// Nine slots, one per EventHandlerPosition value, passed as a whole to the wait call.
        /// </summary>
        private IntPtr[] eventsHnd;

        //Controller status to avoid processing events for each application for the same action.
        ControllerStatus statusBeingProcessed;

        //The delegate to hand EmailDetection and others notifications of events
        public EventDetection EventDetectionHandler;

        //The delegate to hand ConfigurationUpdated notifications
        public EventHandler RefreshConfigurationHandler;

        #endregion Local Variables

        #region Event Manager Constructor, Lifecycle Methods, Property Accessors
        /// <summary>
        /// The listener thread starts before any caller can assign handlers, so events signaled
        /// that early find null handlers and are dropped by the null checks.
        /// </summary>
        public EventManager()
        {
            startMonitoring();
        }


        private void setupListenersForEvents()
        {
            //Find all the events needed
            //create event for pending off
            eventsHnd = new IntPtr[9];
            if (emailPendingOffEvent == null)
            {
                // ControllerThemeManager.SendActiveThemeNotification opens and sets
                // "CONFIGURATION_UPDATED", which arrives here as slot 2; the other names are
                // signaled outside this document.
                emailPendingOffEvent = new NamedEvent("EMAIL_PENDING_OFF", false, true);
                eventsHnd[(uint)EventHandlerPosition.EmailPendingOff] = emailPendingOffEvent.EventHnd;
            }

            if (emailPendingOnEvent == null)
            {
                //create an event for pending on
                emailPendingOnEvent = new NamedEvent("EMAIL_PENDING_ON", false, true);
                eventsHnd[(uint)EventHandlerPosition.EmailPendingOn] = emailPendingOnEvent.EventHnd;
            }

            if (configurationUpdatedEvent == null)
            {
                configurationUpdatedEvent = new NamedEvent("CONFIGURATION_UPDATED", false, true);
                eventsHnd[(uint)EventHandlerPosition.ConfigurationUpdated] = configurationUpdatedEvent.EventHnd;
            }

            if (enableControllerEvent == null)
            {
                enableControllerEvent = new NamedEvent("ENABLE_CONTROLLER", false, true);
                eventsHnd[(uint)EventHandlerPosition.EnableController] = enableControllerEvent.EventHnd;
            }

            if (disableControllerEvent == null)
            {
                disableControllerEvent = new NamedEvent("DISABLE_CONTROLLER", false, true);
                eventsHnd[(uint)EventHandlerPosition.DisableController] = disableControllerEvent.EventHnd;
            }

            if (enterGoDark == null)
            {
                enterGoDark = new NamedEvent("ENTER_GODARK", false, true);
                eventsHnd[(uint)EventHandlerPosition.EnterGoDark] = enterGoDark.EventHnd;
            }

            if (exitGoDark == null)
            {
                exitGoDark = new NamedEvent("EXIT_GODARK", false, true);
                eventsHnd[(uint)EventHandlerPosition.ExitGoDark] = exitGoDark.EventHnd;
            }

            if (enableQuickChangeEvent == null)
            {
                enableQuickChangeEvent = new NamedEvent("ENABLE_QUICKCHANGE", false, true);
                eventsHnd[(uint)EventHandlerPosition.EnableQuickChange] = enableQuickChangeEvent.EventHnd;
            }

            if (disableQuickChangeEvent == null)
            {
                disableQuickChangeEvent = new NamedEvent("DISABLE_QUICKCHANGE", false, true);
                eventsHnd[(uint)EventHandlerPosition.DisableQuickChange] = disableQuickChangeEvent.EventHnd;
            }

            //kick off thread
            eventsListenerThread = new Thread(startListeningForEvents)
            {
                Priority = ThreadPriority.Lowest
            };
            // The thread is not marked as a background thread, so it keeps the process alive until
            // StopMonitoring clears the listening flag and the loop ends.
            eventsListenerThread.Start();

        }

        private void startListeningForEvents()
        {
            // The flag is checked only between waits, so the loop ends at most one wait (timeout
            // argument 10) after turnOffListeners clears it.
            while (listening)
            {
                //wait for event to be signaled
                uint status = NamedEvent.WaitForMultipleObjects(eventsHnd, 10, false);

                // StopMonitoringEvents suppresses only this switch; the controller, Go Dark and
                // QuickChange slots in the second switch keep working.
                if (monitoringEvents)
                {
                    switch (status)
                    {
                        // NoEmails is raised only when EventDetectionHandler is also set, because
                        // it sits inside that null check.
                        case 0:
                            //pending email off event notification
                            if (EventDetectionHandler != null)
                            {
                                EventDetectionHandler(VisualizationType.NewEmail, "", false);
                                if (NoEmails != null)
                                    NoEmails();
                            }
                            break;
                        // Same shape as slot 0 with true: the detection handler runs first, then
                        // NewEmail.
                        case 1:
                            //pending email on event notification
                            if (EventDetectionHandler != null)
                            {
                                EventDetectionHandler(VisualizationType.NewEmail, "", true);
                                if (NewEmail != null)
                                    NewEmail();
                            }
                            break;
                        case 2:
                            //configuration update notification
                            if (RefreshConfigurationHandler != null)
                            {
                                // Called with a null sender and null event args; receivers must
                                // not depend on either.
                                RefreshConfigurationHandler(null, null);
                            }
                            break;
                        default:
                            break;
                    }
                }

                /*Following events should only do something with multiple applications. 
                 *Only process first notification, ignore the others until the status is disabled*/
                switch (status)
                {
                    // Slots 0 to 2 and any value outside 0 to 8, such as a timeout result, fall
                    // through to default here and do nothing.
                    case (uint)EventHandlerPosition.EnableController:
                        //enable controller enevt notification
                        if (statusBeingProcessed == ControllerStatus.Disabled)
                        {
                            // Fires only when leaving Disabled; an Enable signal while in None or
                            // GoDark is ignored.
                            if (RefreshControllerStatus != null)
                                RefreshControllerStatus(true);

                            ControllerMainForm.DisabledByEvent = false;
                            statusBeingProcessed = ControllerStatus.None;
                        }

                        break;
                    // Trace: None, Disable gives Disabled and raises false; a second Disable is
                    // ignored; EnterGoDark is ignored while Disabled; Enable raises true and
                    // returns to None.
                    case (uint)EventHandlerPosition.DisableController:
                        //disable controller event notification
                        if (statusBeingProcessed == ControllerStatus.None)
                        {
                            // The status is set before the callback, so the callback already sees
                            // the new state.
                            statusBeingProcessed = ControllerStatus.Disabled;
                            ControllerMainForm.DisabledByEvent = true;

                            if (RefreshControllerStatus != null)
                                RefreshControllerStatus(false);
                        }

                        break;
                    case (uint)EventHandlerPosition.EnterGoDark:
                        //Enter Go Dark event notification
                        if (statusBeingProcessed == ControllerStatus.None)
                        {
                            // Go Dark sets DisabledByEvent too, but it raises SetGoDarkStatus
                            // rather than RefreshControllerStatus.
                            statusBeingProcessed = ControllerStatus.GoDark;
                            ControllerMainForm.DisabledByEvent = true;

                            if (SetGoDarkStatus != null)
                                SetGoDarkStatus(true);
                        }
                        break;
                    case (uint)EventHandlerPosition.ExitGoDark:
                        //Exit Go Dark event notification
                        if (statusBeingProcessed == ControllerStatus.GoDark)
                        {
                            if (SetGoDarkStatus != null)
                                SetGoDarkStatus(false);

                            ControllerMainForm.DisabledByEvent = false;
                            statusBeingProcessed = ControllerStatus.None;
                        }
                        break;
                    // The QuickChange slots are not gated by statusBeingProcessed; each signal
                    // simply overwrites the flag, so the last one received wins.
                    case (uint)EventHandlerPosition.DisableQuickChange:
                        //Disable QuickChange Color event notification
                        ControllerMainForm.QuickChangeEnabledByEvent = false;
                        break;

                    case (uint)EventHandlerPosition.EnableQuickChange:
                        //Enable QuickChange Color event notification
                        ControllerMainForm.QuickChangeEnabledByEvent = true;
                        break;
                    default:
                        break;
                }
            }
            LogManager.Log(LogLevel.Normal, "Event ListenerThread", "EXITING " + DateTime.Now);
        }


        #endregion Event Manager Constructor, Lifecycle Methods, Property Accessors

        #region Monitor Command
         /// <summary>
      ///Stops listening for lighting events.
      /// </summary>
        public void StopMonitoringEvents()
        {
            // Only clears the flag; the thread keeps waiting and still handles the second switch.
            monitoringEvents = false;
        }

         /// <summary>
		///Start listening for lighting events.
		/// </summary>
        public void StartMonitoringEvents()
        {
            // Turning it back on takes effect from the next pass of the listener loop.
            if (!monitoringEvents)
                monitoringEvents = true;
        }

        /// <summary>
        /// Ends the listener loop; no method shown here restarts it, because startMonitoring is
        /// called only from the constructor.
        /// </summary>
        public void StopMonitoring()
        {
            //Stop whatever is monitoring. Usually on controlled shut down.
            turnOffListeners();
        }

        private void startMonitoring()
        {
            if (!listening)
            {
                //Starts listening for events
                listening = true;

                monitoringEvents = true;
                setupListenersForEvents();
            }
        }

        private void turnOffListeners()
        {
            // A second call returns here, so calling it twice closes nothing twice.
            if (!listening)
                return;
            
            //flag event monitoring as ended
            listening = false;
            //close all registered events
            if (emailPendingOffEvent != null)
                emailPendingOffEvent.CloseHandle();

            // Only the two email event handles are closed here; the other seven named events are
            // left open.
            if (emailPendingOnEvent != null)
                emailPendingOnEvent.CloseHandle();
        }

        /// <summary>
        /// ControllerThemeManager.ReadXML calls this when the theme has a NewEmail visualization
        /// with actions; the non-null check means repeated theme reloads keep the first notifier.
        /// </summary>
        public static void StartMonitoringEMail()
        {
            //one method for only-once startin email monitoring licecycle
            if (emailNotifier != null)
                return;

            emailNotifier = new NewEmailNotifier(true, 5000);
        }

        public static void StopMonitoringEMail()
        {
            if (emailNotifier == null)
                return;

            // After shutdown the field is cleared, so a later StartMonitoringEMail builds a fresh
            // notifier.
            emailNotifier.ShutdownOutlook();
            emailNotifier = null;
        }
            #endregion Controller Command
    }
}
