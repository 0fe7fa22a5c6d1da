using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections.Concurrent;
using Factories = GarriVel.Keypad.Domain.Classes.Factories;
namespace GarriVel.Keypad.Domain.Classes
{
    public abstract class RecordingProcessorClass : RecordingProcessor
    {
		#region Queue Logic
		private bool continueRunning = true;
		private readonly Queue<MacroEvent> queue = new Queue<MacroEvent>();
		private readonly AutoResetEvent wait = new AutoResetEvent(false);
		private Thread thread;
		public KeyboardInputConsumer InputConsumer
		{
			protected get;
			set;
		}

		public virtual void Start(bool recordDelays)
		{
			this.queue.Clear();
			this.continueRunning = true;
			this.thread = new Thread(this.consumeQueue);
			this.thread.Priority = ThreadPriority.Normal;
			this.thread.IsBackground = true;
			this.thread.Start();
		}

		public virtual void Stop()
		{
			this.continueRunning = false;
			this.wait.Set();
		}

		public void AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra)
		{
			// If the lock is not free within 100 ms, the event is dropped rather than blocking the
			// input hook.
			if (!Monitor.TryEnter(this.queue, 100))
			{
				return;
			}
			this.queue.Enqueue(new KeyboardEventClass(Guid.NewGuid(), virtualKey, msg, scanCode, flags, extra));
			Monitor.Exit(this.queue);
			this.wait.Set();
		}

		public virtual void ActionToDoWithKeyboardData(KeyboardEventClass data)
		{
		}

		private void consumeQueue()
		{
			// Keeps draining queued events after Stop until the queue is empty.
			while (this.continueRunning || this.queue.Count > 0)
			{
				if (this.queue.Count > 0)
				{
					KeyboardEventClass data = null;
					// A timed-out lock passes null, which overrides are expected to ignore.
					if (Monitor.TryEnter(this.queue, 100))
					{
						data = (this.queue.Dequeue() as KeyboardEventClass);
						Monitor.Exit(this.queue);
					}
					this.ActionToDoWithKeyboardData(data);
				}
				else
				{
					this.wait.WaitOne();
				}
			}
		}
		#endregion
    }
}
