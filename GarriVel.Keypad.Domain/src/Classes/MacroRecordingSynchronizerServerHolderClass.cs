/*
 * Server-side counterpart of the client holder. AddKeyboardEvent forwards keyboard data into the
 * wrapped MacroRecordingSynchronizerServer. The constructor subscribes to the wrapped object's
 * four request events, and each On method re-raises one of them through this holder's own event.
 * Throwing subscribers are dropped from the holder's events only.
 */
using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class MacroRecordingSynchronizerServerHolderClass : MarshalByRefObject, MacroRecordingSynchronizerServer
	{
		/// <summary>
		/// Assigned only in the constructor and used both to forward keyboard data and as the
		/// source of the four request events.
		/// </summary>
		private MacroRecordingSynchronizerServer macroRecordingSynchronizer;
		
		public event Action StopSpecialKeysProcessingRequested;
		public event Action RestartSpecialKeysProcessingRequested;
		public event Action StartRecordingRequested;
		public event Action StopRecordingRequested;
		
		/// <summary>
		/// synchronizer must be non-null, since it is dereferenced for the four subscriptions.
		/// </summary>
		public MacroRecordingSynchronizerServerHolderClass(MacroRecordingSynchronizerServer synchronizer) {
			macroRecordingSynchronizer = synchronizer;
			macroRecordingSynchronizer.StopSpecialKeysProcessingRequested += OnStopSpecialKeysProcessingRequested;
			macroRecordingSynchronizer.RestartSpecialKeysProcessingRequested += OnRestartSpecialKeysProcessingRequested;
			macroRecordingSynchronizer.StartRecordingRequested += OnStartRecordingRequested;
			macroRecordingSynchronizer.StopRecordingRequested += OnStopRecordingRequested;
		}
		
		public void AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra) {
			if(macroRecordingSynchronizer != null) {
				macroRecordingSynchronizer.AddKeyboardEvent(virtualKey, msg, scanCode, flags, extra);
			}
		}
		
		public void OnStartRecordingRequested() {
			if(this.StartRecordingRequested != null) {
				// Iterating a snapshot of the invocation list means each handler runs in its own
				// try block. Removing one that throws leaves the rest of the loop unaffected.
				foreach(Action action in StartRecordingRequested.GetInvocationList()) {
					try {
						action();
					} catch {
						this.StartRecordingRequested -= action;
					}
				}
			}
		}
		
		/// <summary>
		/// Same per-handler fan-out as OnStartRecordingRequested, applied to stop requests.
		/// </summary>
		public void OnStopRecordingRequested() {
			if(this.StopRecordingRequested != null) {
				foreach(Action action in StopRecordingRequested.GetInvocationList()) {
					try {
						action();
					} catch {
						this.StopRecordingRequested -= action;
					}
				}
			}
		}
		
		/// <summary>
		/// Same per-handler fan-out, for requests to stop special key processing.
		/// </summary>
		public void OnStopSpecialKeysProcessingRequested() {
			if(this.StopSpecialKeysProcessingRequested != null) {
				foreach(Action action in StopSpecialKeysProcessingRequested.GetInvocationList()) {
					try {
						action();
					} catch {
						this.StopSpecialKeysProcessingRequested -= action;
					}
				}
			}
		}
		
		/// <summary>
		/// Same per-handler fan-out, for requests to restart special key processing.
		/// </summary>
		public void OnRestartSpecialKeysProcessingRequested() {
			if(this.RestartSpecialKeysProcessingRequested != null) {
				foreach(Action action in RestartSpecialKeysProcessingRequested.GetInvocationList()) {
					try {
						action();
					} catch {
						this.RestartSpecialKeysProcessingRequested -= action;
					}
				}
			}
		}
		
		/// <summary>
		/// A null lease keeps the holder alive for the life of its application domain.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		}
	}
}
