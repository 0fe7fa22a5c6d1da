using System;
using Factories = GarriVel.Keypad.Domain.Classes.Factories;
namespace GarriVel.Keypad.Domain.Classes
{
    public class KeystrokeRecordingProcessorClass : RecordingProcessorClass
    {
		#region Overwritten Methods
		public override void Start(bool recordDelays)
		{
			// The recorder has to be ready before the base class starts the consumer thread that
			// feeds it.
			this.initKeystrokeRecorder();
			base.Start(recordDelays);
		}

        public override void Stop()
        {
			this.stopKeystrokeRecorder();
			base.Stop();
        }

		public override void ActionToDoWithKeyboardData(KeyboardEventClass data)
		{
			if (data == null || this.InputConsumer == null)
			{
				return;
			}
			// Consumers get the full current chord after each accepted key, not just the new
			// event.
			if (keystrokeRecorder.AddKeyboardEvent(data.VirtualKey, data.Msg, data.ScanCode, data.Flags, data.Extra))
			{
				this.InputConsumer.ProcessInput(keystrokeRecorder.Keystroke);
			}
		}
		#endregion
		#region KeystrokeRecorder
		private KeystrokeRecorder keystrokeRecorder;

		private void initKeystrokeRecorder()
		{
			if (this.keystrokeRecorder == null)
			{
				this.keystrokeRecorder = Factories::ObjectFactory.NewKeystrokeRecorderClass();
			}
			this.keystrokeRecorder.Start();
		}

		private void stopKeystrokeRecorder()
		{
			if (this.keystrokeRecorder != null)
			{
				this.keystrokeRecorder.Stop();
			}
		}
		#endregion
    }
}
