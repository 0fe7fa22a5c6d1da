/*
 * Wraps a MacroRecordingSynchronizerClient in a MarshalByRefObject. The four request methods
 * forward to the wrapped synchronizer. Keyboard data raised by the wrapped object is re-raised
 * through this holder's own AddKeyboardData, and subscribers that throw are dropped.
 */
using System;

namespace GarriVel.Keypad.Domain.Classes
{
	public class MacroRecordingSynchronizerClientHolderClass : MarshalByRefObject, MacroRecordingSynchronizerClient
	{
		private readonly MacroRecordingSynchronizerClient macroRecordingSynchronizer;
		
		public event Action<ushort, int, short, ushort, int> AddKeyboardData;
		
		public MacroRecordingSynchronizerClientHolderClass(MacroRecordingSynchronizerClient synchronizer) {
			macroRecordingSynchronizer = synchronizer;
			// synchronizer must be non-null, since it is dereferenced here. Because
			// addKeyboardData never throws, the holder stays subscribed, so the wrapped
			// synchronizer's AddKeyboardData always has at least one handler.
			macroRecordingSynchronizer.AddKeyboardData += addKeyboardData;
		}
		
		public void StopSpecialKeysProcessing() {
			if(macroRecordingSynchronizer != null) {
				macroRecordingSynchronizer.StopSpecialKeysProcessing();
			}
		}
		
		public void RestartSpecialKeysProcessing() {
			if(macroRecordingSynchronizer != null) {
				macroRecordingSynchronizer.RestartSpecialKeysProcessing();
			}
		}
		
		public void StartRecording() {
			if(macroRecordingSynchronizer != null) {
				macroRecordingSynchronizer.StartRecording();
			}
		}
		
		public void StopRecording() {
			if(macroRecordingSynchronizer != null) {
				macroRecordingSynchronizer.StopRecording();
			}
		}
		
		/// <summary>
		/// Reached by every keyboard event from the wrapped synchronizer. When this holder has no
		/// subscribers, the data is simply not passed on.
		/// </summary>
		public void addKeyboardData(ushort virtualKey, int msg, short scanCode, ushort flags, int extra) {
			if(AddKeyboardData != null) {
				foreach(Action<ushort, int, short, ushort, int> action in AddKeyboardData.GetInvocationList()) {
					try {
						action(virtualKey, msg, scanCode, flags, extra);
					} catch {
						AddKeyboardData -= action;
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
