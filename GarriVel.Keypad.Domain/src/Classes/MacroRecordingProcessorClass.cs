/*
 * Extends RecordingProcessorClass so that a recording session also drives a MacroRecorder. Start
 * creates the recorder once through ObjectFactory and starts it before the base start. Stop halts
 * it before the base stop. Each keyboard event received is appended to the recorder, and its
 * current macro is passed on to InputConsumer.
 */
using System;
using GarriVel.Keypad.Domain.Classes.Factories;

namespace GarriVel.Keypad.Domain.Classes
{
	public class MacroRecordingProcessorClass : RecordingProcessorClass
	{
		private MacroRecorder macroRecorder;
		
		public override void Start(bool recordDelays)
		{
			initMacroRecorder(recordDelays);
			base.Start(recordDelays);
		}
		private void initMacroRecorder(bool recordDelays) {
			// The recorder is created only on the first Start and reused by later sessions.
			if(macroRecorder == null) {
				macroRecorder = ObjectFactory.NewMacroRecorderClass();
			}
			macroRecorder.Start(recordDelays);
		}
		
		public override void Stop()
		{
			stopMacroRecorder();
			base.Stop();
		}
		private void stopMacroRecorder() {
			if(macroRecorder != null) {
				macroRecorder.Stop();
			}
		}
		
		public override void ActionToDoWithKeyboardData(KeyboardEventClass data)
		{
			if(data != null) {
				// Start must have run first, because macroRecorder is assigned only in
				// initMacroRecorder.
				macroRecorder.AddKeyboardEvent(data.VirtualKey, data.Msg, data.ScanCode, data.Flags, data.Extra);
				if(InputConsumer != null) {
					InputConsumer.ProcessInput(macroRecorder.Macro);
				}
			}
		}
	}
}
