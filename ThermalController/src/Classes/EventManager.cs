/*
 * Listens on a background thread for the named event "REFRESH_PROFILE_CONTROLLER" and calls
 * RefreshProfileHandler whenever the wait reports it signalled. Construction starts monitoring at
 * once. StartMonitoring raises the listening flag, then setupListenersForEvents opens the event,
 * stores its handle and starts the thread. StopMonitoring clears the flag and closes the handle,
 * so the loop ends once its current wait returns.
 */
namespace GarriVel.ThermalControls.Controller.Classes
{
    #region Usings

    using System;
    using System.Threading;
    using GarriVel.ThermalControls.Tools.Classes;
    using GarriVel.Tools.Classes;

    #endregion

    /// <summary>
    /// Thermal Controller application event manager 
    /// </summary>
    public class EventManager
    {
        #region Nested Classes

        /// <summary>
        /// Index of each event handle in _eventsHnd, which is also the value the wait returns when
        /// that handle is signalled.
        /// </summary>
        private enum EventHandlerPosition : uint
        {
            RefreshProfile = 0
        }

        #endregion

        #region Fields
        private NamedEvent refreshProfileControler_Event;
        /// <summary>
        /// Indicates if event listening is going
        /// </summary>
        private bool listening;

        /// <summary>
        /// Events listener thread.
        /// </summary>
        private Thread _eventsListener_Thread;

        /// <summary>
        /// Events listener handles.
        /// </summary>
        private IntPtr[] _eventsHnd;

        #endregion

        #region Events

        /// <summary>
        /// Raised when user change profile.
        /// </summary>
        public EventHandler RefreshProfileHandler;

        /// <summary>
        /// Occurs when [RefreshProfileController].
        /// </summary>
        public event RefreshProfileControllerHandler RefreshProfileController;       

        #endregion

        #region Constructors

        public EventManager()
        {
            StartMonitoring();
        }


        #endregion

        #region Methods

        private void setupListenersForEvents()
        {
            // One slot per EventHandlerPosition member.
            _eventsHnd = new IntPtr[1];
            if (refreshProfileControler_Event == null)
            {
                refreshProfileControler_Event = new NamedEvent(@"REFRESH_PROFILE_CONTROLLER", false, true);
                _eventsHnd[(uint)EventHandlerPosition.RefreshProfile] = refreshProfileControler_Event.EventHnd;
            }

            _eventsListener_Thread = new Thread(new ThreadStart(startListeningForEvents));
            _eventsListener_Thread.Start();
        }

        private void startListeningForEvents()
        {
            while (listening)
            {
                // Waits on the handle array with a timeout of 10 and returns the index of the
                // signalled slot. Any other result, such as a timeout, falls through the switch,
                // and the loop checks listening again.
                uint res = NamedEvent.WaitForMultipleObjects(_eventsHnd, 10, false);

                switch (res)
                {
                    case (uint)EventHandlerPosition.RefreshProfile:
                        if (RefreshProfileHandler != null)
                        {
                            // Runs on the listener thread, not the caller's, with null sender and
                            // arguments, so handlers that touch UI objects need to dispatch to
                            // their own thread.
                            RefreshProfileHandler(null, null);
                        }
                        break;
                 
                }
            }
        }

        private void turnOffListeners()
        {
            if (!listening)
            {
                return;
            }

            // Cleared before the handle is closed so the loop stops at its next check instead of
            // waiting again.
            listening = false;

            if (refreshProfileControler_Event != null)
            {
                refreshProfileControler_Event.CloseHandle();
            }         
        }

        public void StopMonitoring()
        {
            turnOffListeners();
        }

        private void StartMonitoring()
        {
            if (listening)
            {
                return;
            }

            // Set before the thread starts, because the loop tests it first and would otherwise
            // exit at once.
            listening = true;
            setupListenersForEvents();
        }

        #endregion
    }
}
