/*
 * Wraps a kernel device opened for overlapped I/O and turns its pending control requests into
 * Eject and Load events. The constructor opens the handle and starts one background thread per
 * event kind. Each thread arms an attach request bound to its own manual-reset event, waits for
 * that event or its exit event, raises the managed event, sends the matching go request and then
 * arms again. Timeout reads and writes a 64-bit value through direct control calls on the same
 * handle. Dispose signals both exit events and joins the threads before it closes the handle.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace GarriVel.ThermalControls.OpticalDriver.Classes;

public class OpticalFilterDriver : FilterDriver
{
    /// <summary>
    /// Declared as short but compared against an nint, where -1 widens to the all-ones value that
    /// CreateFile returns on failure.
    /// </summary>
    const short INVALID_HANDLE_VALUE    = -1;
    /// <summary>
    /// Win32 error meaning an overlapped request was queued rather than completed; every control
    /// call here treats it as success.
    /// </summary>
    const int   ERROR_IO_PENDING        = 997;
    /// <summary>
    /// Pause after a failed cycle in either worker thread; the pause waits on the exit event, so
    /// Dispose can cut it short.
    /// </summary>
    const int   RETRY_DELAY_MS          = 1000;

    const uint  GENERIC_READ            = 0x80000000;
    const uint  GENERIC_WRITE           = 0x40000000;
    const uint  OPEN_EXISTING           = 3;
    const uint  FILE_FLAG_OVERLAPPED    = 0x40000000;
    /// <summary>
    /// Attach codes are waited on through the overlapped event, go codes follow each raised event,
    /// and the timeout pair carries one Int64.
    /// </summary>
    const uint IOCTL_AWOPFLT_ATTACH_EJECT = 0x0FBC6008;
    const uint IOCTL_AWOPFLT_ATTACH_LOAD = 0x0FBC600C;
    const uint IOCTL_AWOPFLT_GO_EJECT = 0x0FBC6010;
    const uint IOCTL_AWOPFLT_GO_LOAD = 0x0FBC6014;
    const uint IOCTL_AWOPFLT_SET_CRITICAL_TIMEOUT = 0x0FBCA018;
    const uint IOCTL_AWOPFLT_GET_CRITICAL_TIMEOUT = 0x0FBC601C;

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern IntPtr CreateFile(
            String  lpFileName, 
            UInt32  dwDesiredAccess, 
            UInt32  dwShareMode, 
            IntPtr  lpSecurityAttributes, 
            UInt32  dwCreationDisposition, 
            UInt32  dwFlagsAndAttributes, 
            IntPtr  hTemplateFile);

    /// <summary>
    /// Overload for the worker threads: no buffers are passed, and the NativeOverlapped carries the
    /// event that is signalled on completion, which is why pBytesReturned can be zero.
    /// </summary>
    [DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    public static extern bool DeviceIoControl
        ( IntPtr            hDevice
        , uint              dwIoControlCode
        , IntPtr            InBuffer
        , int               nInBufferSize
        , IntPtr            OutBuffer
        , int               nOutBufferSize
        , IntPtr            pBytesReturned
        , [In] ref NativeOverlapped   lpOverlapped
        );

    /// <summary>
    /// Overload for Timeout: each buffer is a single Int64 passed by reference, and lpOverlapped is
    /// IntPtr.Zero.
    /// </summary>
    [DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    public static extern bool DeviceIoControl
        (
        IntPtr hDevice,
        uint dwIoControlCode,
        ref Int64 InBuffer,
        int nInBufferSize,
        ref Int64 OutBuffer,
        int nOutBufferSize,
        ref int pBytesReturned,
        IntPtr lpOverlapped
        );

    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    static extern bool CloseHandle(IntPtr hHandle);

    /// <summary>
    /// At shutdown, CancelIoEx and GetOverlappedResult are used as a pair: cancel the pending
    /// attach request, then block until it has finished before the thread exits.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    static extern bool CancelIoEx(IntPtr hFile, ref NativeOverlapped lpOverlapped);

    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    static extern bool GetOverlappedResult(IntPtr hFile, ref NativeOverlapped lpOverlapped, out int lpNumberOfBytesTransferred, bool bWait);

    public event EjectEventHandler Eject;
    public event LoadEventHandler Load;

    /// <summary>
    /// The disposed flag makes dispose run only once; the handle returns to the invalid value once
    /// it is closed.
    /// </summary>
    bool                   disposed  = false;
    nint filterDeviceHandle = INVALID_HANDLE_VALUE;
                                    
    #region Initialize

    public OpticalFilterDriver ()
    {
        // Asks for read and write access with no sharing; FILE_FLAG_OVERLAPPED lets the worker
        // threads' requests stay pending while they wait.
        filterDeviceHandle    = CreateFile (@"\\.\AWOPFilterDriver"
                                         ,    GENERIC_READ
                                            | GENERIC_WRITE
                                         ,   0             // Sharing
                                         ,   IntPtr.Zero   // Default security settings
                                         ,   OPEN_EXISTING
                                         ,   FILE_FLAG_OVERLAPPED
                                         ,   IntPtr.Zero   // no template
                                         );
        // On failure the last Win32 error is thrown as an HRESULT exception, so no events or
        // threads are created.
        if (filterDeviceHandle == INVALID_HANDLE_VALUE)
        {
            Marshal.ThrowExceptionForHR (Marshal.GetHRForLastWin32Error());
        }

        // Each kind gets a signal event, handed to the kernel through the overlapped structure,
        // and an exit event; both exist before the thread starts because the thread reads them at
        // once.
        ejectEvent                 = new ManualResetEvent (false);
        ejectEventThreadExitEvent  = new ManualResetEvent (false);
        Thread thread = new Thread(ejectThread);
        thread.Name=  "ejectThread";
        // Background threads do not keep the process alive if Dispose is never called.
        thread.IsBackground = true;
        ejectEventThread = thread;
        ejectEventThread.Start();

        loadEvent = new ManualResetEvent (false);
        loadEventThreadExitEvent  = new ManualResetEvent (false);
        Thread thread2 = new Thread(loadThread);
        thread2.Name=  "loadThread";
        thread2.IsBackground = true;
        loadEventThread = thread2;
        loadEventThread.Start();

    }

    #endregion
    
    #region Properties

    public long Timeout {
        get {
            long timeout = 0;
            int bytesReturned = 0;
            // The same Int64 serves as input and output, with an input size of 0 and an output
            // size of 8, so the device writes the current timeout into it.
            bool success = DeviceIoControl(filterDeviceHandle, IOCTL_AWOPFLT_GET_CRITICAL_TIMEOUT, ref timeout, 0, ref timeout, 8, ref bytesReturned, IntPtr.Zero);
            if (!success && Marshal.GetLastWin32Error() != ERROR_IO_PENDING)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
            return timeout;
        }
        set {
            long timeout = value;
            long result = 0;
            int bytesReturned = 0;
            // Sends the 8-byte value with an output size of 0; result exists only to fill the
            // by-reference parameter.
            bool success = DeviceIoControl(filterDeviceHandle, IOCTL_AWOPFLT_SET_CRITICAL_TIMEOUT, ref timeout, 8, ref result, 0, ref bytesReturned, IntPtr.Zero);
            if (!success && Marshal.GetLastWin32Error() != ERROR_IO_PENDING)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }
    }

    #endregion

    ~OpticalFilterDriver()
    {
        // The finalizer path skips the threads and events and only closes the handle.
        dispose(disposing: false);
    }

    public void Dispose() 
    {
        dispose(disposing: true);
        System.GC.SuppressFinalize(this);
    }

    void dispose (bool disposing)
    {
		if (disposed) 
		{
		    return;
		}
		// Set before cleanup starts, so a repeated call or the finalizer returns early.
		disposed = true;

		 if (disposing) 
		 {
			 // The exit event is set before Join so the thread leaves its wait; the events are
			 // closed only after Join, so the thread never uses a closed handle.
			 ejectEventThreadExitEvent.Set();

			 ejectEventThread.Join();
			 ejectEventThreadExitEvent.Close();
				 
			 ejectEvent.Close();

			 loadEventThreadExitEvent.Set();

			 loadEventThread.Join();
			 loadEventThreadExitEvent.Close();

			 loadEvent.Close();
		 }


        if (filterDeviceHandle == INVALID_HANDLE_VALUE)
        {
            return;
        }

        // The handle is closed only after both threads have ended, so no request is issued on a
        // closed handle.
        CloseHandle(filterDeviceHandle);
        filterDeviceHandle = INVALID_HANDLE_VALUE;
    }


    private readonly Thread ejectEventThread;

    private readonly ManualResetEvent ejectEventThreadExitEvent;
    private readonly ManualResetEvent ejectEvent;

    private void ejectThread()
    {
        WaitHandle[] events = new WaitHandle[] {ejectEventThreadExitEvent, ejectEvent};
        NativeOverlapped nativeOverlapped = new NativeOverlapped();
        // The kernel signals ejectEvent through this raw handle when a request completes; the same
        // overlapped structure is reused for every request in the loop.
        nativeOverlapped.EventHandle = ejectEvent.SafeWaitHandle.DangerousGetHandle();

        while (true) {
            bool success;
            try {
                success = DeviceIoControl(filterDeviceHandle, IOCTL_AWOPFLT_ATTACH_EJECT, IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, ref nativeOverlapped);
                if (!success && Marshal.GetLastWin32Error() != ERROR_IO_PENDING)
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                }
                // Index 0 is the exit event, and WaitAny returns the lowest signalled index, so
                // shutdown wins when both events are set.
                int retVal = WaitHandle.WaitAny(events);
                if (retVal == 0)
                {
                    // thread will be shut down
                    CancelIoEx(filterDeviceHandle, ref nativeOverlapped);
                    GetOverlappedResult(filterDeviceHandle, ref nativeOverlapped, out _, true);
                    break;
                }
                
                // Handlers run on this worker thread; an exception from a handler lands in the
                // catch below and is treated like a device error.
                if (Eject != null)
                {
                    Eject();
                }                
                
                // Sends the go request after the handlers have run; its completion is not awaited
                // before the next attach.
                success = DeviceIoControl(filterDeviceHandle, IOCTL_AWOPFLT_GO_EJECT, IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, ref nativeOverlapped);
                if (!success && Marshal.GetLastWin32Error() != ERROR_IO_PENDING)
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                }
                
                // The manual-reset event has to be cleared before the next attach, or WaitAny
                // would return at once.
                ejectEvent.Reset();
            }
            catch 
            {
                // something didn't work out, retry
                ejectEvent.Reset();
                // Returns true if Dispose set the exit event, which ends the thread; false after
                // RETRY_DELAY_MS, which restarts the cycle at the attach request.
                if (ejectEventThreadExitEvent.WaitOne(RETRY_DELAY_MS))
                {
                    break;
                }
            }
        }
    }

    private readonly Thread loadEventThread;

    private readonly ManualResetEvent loadEventThreadExitEvent;
    private readonly ManualResetEvent loadEvent;

    /// <summary>
    /// Runs the same cycle as ejectThread with the load codes; Load receives this instance as its
    /// sender.
    /// </summary>
    private void loadThread()
    {
        WaitHandle[] events = new WaitHandle[] { loadEventThreadExitEvent, loadEvent };
        NativeOverlapped nativeOverlapped = new NativeOverlapped();
        nativeOverlapped.EventHandle = loadEvent.SafeWaitHandle.DangerousGetHandle();

        while (true)
        {
            bool success;
            try
            {
                success = DeviceIoControl(filterDeviceHandle, IOCTL_AWOPFLT_ATTACH_LOAD, IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, ref nativeOverlapped);
                if (!success && Marshal.GetLastWin32Error() != ERROR_IO_PENDING)
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                }
                int retVal = WaitHandle.WaitAny(events);
                if (retVal == 0)
                {
                    // thread will be shut down
                    CancelIoEx(filterDeviceHandle, ref nativeOverlapped);
                    GetOverlappedResult(filterDeviceHandle, ref nativeOverlapped, out _, true);
                    break;
                }

                if (Load != null)
                {
                    Load(this);
                }

                success = DeviceIoControl(filterDeviceHandle, IOCTL_AWOPFLT_GO_LOAD, IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, ref nativeOverlapped);
                if (!success && Marshal.GetLastWin32Error() != ERROR_IO_PENDING)
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                }

                loadEvent.Reset();
            }
            catch
            {
                // something didn't work out, retry
                loadEvent.Reset();
                // As in the eject loop, a set exit event ends the thread; otherwise the cycle
                // restarts after the delay.
                if (loadEventThreadExitEvent.WaitOne(RETRY_DELAY_MS))
                {
                    break;
                }
            }
        }
    }
}
