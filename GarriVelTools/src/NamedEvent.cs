using System;
using System.Collections.Generic;
using System.Threading;

namespace GarriVel.Tools.Classes
{
	/// <summary>
	/// A system-wide named event, on EventWaitHandle. The listening side creates it
	/// (new NamedEvent(name, false, true): auto reset, created when missing) and waits on its
	/// EventHnd with WaitForMultipleObjects; the signalling side opens it
	/// (new NamedEvent(name, manualReset, false)) and calls Set, which does nothing when no
	/// listener has created the event.
	/// </summary>
	public class NamedEvent
	{
		public const uint WAIT_TIMEOUT = 0x102;

		static readonly Dictionary<IntPtr, WaitHandle> handles = new Dictionary<IntPtr, WaitHandle>();

		EventWaitHandle waitHandle;

		public string Name { get; private set; }

		public IntPtr EventHnd { get; private set; }

		public NamedEvent(string name, bool manualReset, bool create)
		{
			Name = name;

			if (create)
			{
				waitHandle = new EventWaitHandle(false, manualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset, name);
			}
			else if (!EventWaitHandle.TryOpenExisting(name, out waitHandle))
			{
				return;
			}

			EventHnd = waitHandle.SafeWaitHandle.DangerousGetHandle();

			// Only the listening side waits; a signalling side that just opened the event is not
			// kept here, so its handle goes with it.
			if (create)
			{
				lock (handles)
				{
					handles[EventHnd] = waitHandle;
				}
			}
		}

		public bool Set()
		{
			return waitHandle != null && waitHandle.Set();
		}

		public bool Reset()
		{
			return waitHandle != null && waitHandle.Reset();
		}

		public void CloseHandle()
		{
			if (waitHandle == null)
			{
				return;
			}

			lock (handles)
			{
				handles.Remove(EventHnd);
			}

			waitHandle.Close();
			waitHandle = null;
			EventHnd = IntPtr.Zero;
		}

		/// <summary>
		/// Waits on the EventHnd values of NamedEvents, like the Win32 call: the index of the
		/// signalled event (0 for all when waitAll), or WAIT_TIMEOUT. A handle that is not (or no
		/// longer) an open NamedEvent is never signalled.
		/// </summary>
		public static uint WaitForMultipleObjects(IntPtr[] eventHandles, int milliseconds, bool waitAll)
		{
			var waitHandles = new List<WaitHandle>();
			var indexes = new List<uint>();

			lock (handles)
			{
				for (int i = 0; i < eventHandles.Length; i++)
				{
					WaitHandle handle;

					if (handles.TryGetValue(eventHandles[i], out handle) && !waitHandles.Contains(handle))
					{
						waitHandles.Add(handle);
						indexes.Add((uint) i);
					}
				}
			}

			if (waitHandles.Count == 0)
			{
				Thread.Sleep(milliseconds);
				return WAIT_TIMEOUT;
			}

			try
			{
				if (waitAll)
				{
					return WaitHandle.WaitAll(waitHandles.ToArray(), milliseconds) ? 0 : WAIT_TIMEOUT;
				}

				int index = WaitHandle.WaitAny(waitHandles.ToArray(), milliseconds);

				return index == WaitHandle.WaitTimeout ? WAIT_TIMEOUT : indexes[index];
			}
			catch (ObjectDisposedException)
			{
				// An event closed while waiting ends the wait as a timeout.
				return WAIT_TIMEOUT;
			}
		}
	}
}
