using System;
using System.Threading;
using GarriVel.Tools.Classes;
namespace GarriVel.Keypad.Domain.Classes
{
    public class KeypadEventManagerClass : KeypadEventManager
    {
		#region Members
		private NamedEvent enterGoDarkEvent;
		private NamedEvent exitGoDarkEvent;
		private bool listening;
		private Thread eventsListener;
		private IntPtr[] events;
		#endregion
		#region Interface Methods
		public void StartMonitoring()
		{
			if (listening)
			{
				return;
			}
			this.listening = true;
			this.setupListenersForEvents();
		}

		public void StopMonitoring()
		{
			if (!this.listening)
			{
				return;
			}
			this.listening = false;
		}
		#endregion
		#region Event Listening Setup
		private void setupListenersForEvents()
		{
			// One slot per EventHandlerPosition; slot 0 is enter and slot 1 is exit, matching the
			// wait results handled below.
			this.events = new IntPtr[Enum.GetNames(typeof(EventHandlerPosition)).Length];
			if (enterGoDarkEvent == null)
			{
				this.enterGoDarkEvent = new NamedEvent("KEYPAD_ENTER_GODARK", false, true);
			}
			this.events[0] = this.enterGoDarkEvent.EventHnd;
			if (exitGoDarkEvent == null)
			{
				this.exitGoDarkEvent = new NamedEvent("KEYPAD_EXIT_GODARK", false, true);
			}
			this.events[1] = this.exitGoDarkEvent.EventHnd;
			// A new listener thread starts on each StartMonitoring; the previous one ends on its
			// own once listening is cleared.
			this.eventsListener = new Thread(this.startListeningForEvents);
			this.eventsListener.Name = "KeypadEventManager";
			this.eventsListener.Start();
		}

		private void startListeningForEvents()
		{
			while (this.listening)
			{
				// The 10 ms timeout lets the loop notice StopMonitoring promptly. Return values 0
				// and 1 are the index of the signalled event.
				uint signaledEvent = NamedEvent.WaitForMultipleObjects(this.events, 10, false);
				switch (signaledEvent)
				{
					case 0u:
					{
						// Handlers run on the listener thread, not the caller's thread.
						if (EnterGoDark != null)
						{
							EnterGoDark();
						}
						break;
					}
					case 1u:
					{
						if (ExitGoDark != null)
						{
							ExitGoDark();
						}
						break;
					}
				}
			}
		}
		#endregion
		#region Events
		public event Action EnterGoDark;
		public event Action ExitGoDark;
		#endregion
    }
}
