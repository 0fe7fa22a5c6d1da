/*
 * Acts as the remotable hub for macro recording. Each public method raises its matching event by
 * invoking every subscriber separately. A subscriber that throws is unsubscribed, so later raises
 * skip it. InitializeLifetimeService returns null, so a remoted instance is not collected when a
 * lease expires.
 */
using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class MacroRecordingSynchronizerClass : MarshalByRefObject, MacroRecordingSynchronizer, MacroRecordingSynchronizerServer, MacroRecordingSynchronizerClient
	{
		/// <summary>
		/// Always true. The repository reads it through a remoting proxy to force a round trip and
		/// check that a remote instance is reachable.
		/// </summary>
		public bool DummyProperty {
			get { return true; }
		}
		
		public event Action StopSpecialKeysProcessingRequested;
		public event Action RestartSpecialKeysProcessingRequested;
		public event Action StartRecordingRequested;
		public event Action StopRecordingRequested;
		public event Action<ushort, int, short, ushort, int> AddKeyboardData;
		
		public void StopSpecialKeysProcessing() {
			if(StopSpecialKeysProcessingRequested != null) {
				// GetInvocationList returns a snapshot, so one failing handler does not stop the
				// others, and removing it inside the loop does not disturb the iteration.
				foreach(Action action in StopSpecialKeysProcessingRequested.GetInvocationList()) {
					try {
						action();
					} catch {
						StopSpecialKeysProcessingRequested -= action;
					}
				}
			}
		}
		
		public void RestartSpecialKeysProcessing() {
			if(RestartSpecialKeysProcessingRequested != null) {
				foreach(Action action in RestartSpecialKeysProcessingRequested.GetInvocationList()) {
					try {
						action();
					} catch {
						RestartSpecialKeysProcessingRequested -= action;
					}
				}
			}
		}
		
		public void StartRecording() {
			if(StartRecordingRequested != null) {
				foreach(Action action in StartRecordingRequested.GetInvocationList()) {
					try {
						action();
					} catch {
						StartRecordingRequested -= action;
					}
				}
			}
		}
		
		public void StopRecording() {
			if(StopRecordingRequested != null) {
				foreach(Action action in StopRecordingRequested.GetInvocationList()) {
					try {
						action();
					} catch {
						StopRecordingRequested -= action;
					}
				}
			}
		}
		
		public void AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra) {
			// With no listener for keyboard data, the event is not delivered. Instead
			// StopRecordingRequested is raised so recording ends.
			if(AddKeyboardData == null || AddKeyboardData.GetInvocationList().Length == 0) {
				StopRecording();
				return;
			}
			
			foreach(Action<ushort, int, short, ushort, int> action in AddKeyboardData.GetInvocationList()) {
				try {
					action(virtualKey, msg, scanCode, flags, extra);
				} catch {
					AddKeyboardData -= action;
				}
			}
		}
		
		/// <summary>
		/// A null lease keeps the object alive for as long as its application domain runs.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		}
	}
}
