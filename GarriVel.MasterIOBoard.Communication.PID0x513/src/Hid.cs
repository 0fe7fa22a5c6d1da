/*
 * Finds, opens and queries a HID board with vendor ID 0x187c through hid.dll, SetupAPI and
 * kernel32 calls. ConnectDevice asks FindDevice for the application PID and then the bootloader
 * PID. FindDevice walks the present HID interfaces, briefly opens each to read its attributes, and
 * leaves the matching path for OpenDevice, which opens the handle that later report calls use.
 * Each status query sends the same nine-byte Get Status output report (ID 2), reads input report
 * ID 1 back into the same buffer, then decodes a different byte. Public report methods take the
 * instance lock themselves; the private ones count on their caller already holding it.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

namespace GarriVel.MasterIOBoard.Communication.PID0x513
{
    /// <summary>
    /// Each instance keeps the handle, IDs and flags of its own board (ApplicationPID), so the
    /// boards of several APIClass instances can be open at once. While s3ModeInProgress, which the
    /// system's sleep sets for all, is set, every operation returns its neutral value without
    /// touching the device.
    /// </summary>
    public class Hid
    {
        private const uint FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        private const uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        private const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;


        /// <summary>
        /// It is compared with a handle's ToInt32 value; the short widens to the int -1, which is
        /// how CreateFile and SetupDiGetClassDevs report failure.
        /// </summary>
        public const short INVALID_HANDLE_VALUE = -1;
        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint OPEN_EXISTING = 3;
        private const int FILE_SHARE_READ = 1;
        private const int FILE_SHARE_WRITE = 2;
        /// <summary>
        /// Used only for the short probing opens in FindDevice and ReportHidDeviceInserted, whose
        /// handles serve just HidD_GetAttributes before being closed.
        /// </summary>
        private const uint FILE_FLAG_OVERLAPPED = 0x40000000;
        public const int WM_DEVICECHANGE = 0x219;
        public const int DEVICE_ARRIVAL = 0x8000;
        public const int DEVICE_REMOVECOMPLETE = 0x8004;
        public const int DBT_DEVNODES_CHANGED = 0x0007;
        public const int DEVTYP_DEVICEINTERFACE = 5;
        protected const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        private const int DIGCF_PRESENT = 0x2;
        private const int DIGCF_DEVICEINTERFACE = 0x10;


        /// <summary>
        /// Serializes ConnectDevice and the locked report traffic on this instance; each taker
        /// waits a bounded time with Monitor.TryEnter and gives up rather than block.
        /// </summary>
        private readonly object criticalSection = new object();

        /// <summary>
        /// isConnected and isELC are cleared at the start of every ConnectDevice and both set when
        /// either PID is found; isOpen is set by OpenDevice.
        /// </summary>
        public bool isConnected;
        public bool isOpen;
        public bool isELC;

        /// <summary>
        /// It is 0 until ConnectDevice finds a board, then 0x187c, and is reset to 0 at the start
        /// of each ConnectDevice.
        /// </summary>
        ushort vendorId;
        /// <summary>
        /// The board looked for: 0x513 unless the repository of another board sets its own. In
        /// the bootloader the board shows the same ID with bit 15 set.
        /// </summary>
        public ushort ApplicationPID = 0x513;
        /// <summary>
        /// Example: ApplicationPID 0x513 gives 0x8000 | 0x0513 = 0x8513.
        /// </summary>
        public ushort BootloaderPID { get { return (ushort)(0x8000 | ApplicationPID); } }

        /// <summary>
        /// Holds the PID that ConnectDevice matched, or 0 if none. The status methods skip device
        /// I/O when it equals BootloaderPID; a device opened without ConnectDevice keeps 0 and is
        /// queried normally.
        /// </summary>
        ushort productId;

        /// <summary>
        /// FindDevice leaves here the path of the
        /// last interface it examined, which is the match when it returns true. OpenDevice opens
        /// this path, so it must run on the same instance after a successful search.
        /// </summary>
        String deviceName;
        /// <summary>
        /// Handle for all report calls; IntPtr.Zero after a failed open.
        /// </summary>
        IntPtr hDevice;

        /// <summary>
        /// Static, so one EnteringIntoS3 call on any instance silences every instance until
        /// ResumingFromS3 runs on any instance.
        /// </summary>
        static bool s3ModeInProgress = false;

        [DllImport("kernel32.dll")]
        public static extern int CancelIo(IntPtr hFile);

        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int CreateEvent(ref SECURITY_ATTRIBUTES SecurityAttributes, int bManualReset, int bInitialState, String lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern IntPtr CreateFile(String lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, IntPtr lpSecurityAttributes, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr hHandle);

        [DllImport("kernel32.dll")]
        private static extern bool ReadFile(IntPtr hFile, Byte[] lpBuffer, UInt32 nNumberOfBytesToRead, out UInt32 lpNumberOfBytesRead, [In] IntPtr lpOverlapped);

        [DllImport("kernel32.dll")]
        private static extern bool WriteFile(IntPtr hFile, Byte[] lpBuffer, UInt32 nNumberOfBytesToWrite, out UInt32 lpNumberOfBytesWritten, [In] IntPtr lpOverlapped);

        [DllImport("kernel32.dll")]
        public static extern Int32 WaitForSingleObject(Int32 hHandle, UInt32 dwMilliseconds);

        [DllImport("kernel32.dll")]
        private static extern UInt32 GetLastError();

        [DllImport("Kernel32.dll", SetLastError = true)]
        private static extern uint FormatMessage(uint dwFlags, IntPtr lpSource, uint dwMessageId, uint dwLanguageId, ref IntPtr lpBuffer, uint nSize, IntPtr pArguments);

        [DllImport("hid.dll", SetLastError = true)]
        private static extern UInt32 HidD_GetHidGuid(out Guid HidGuid);

        [DllImport("hid.dll")]
        public static extern bool HidD_GetManufacturerString(Int32 HidDeviceObject, ref Byte Buffer, Int32 BufferLength);

        [DllImport("hid.dll", SetLastError = true)]
        private static extern UInt32 HidD_GetProductString(out StringBuilder str);

        [DllImport("hid.dll", SetLastError = true)]
        private static extern bool HidD_GetAttributes(IntPtr hDevice, ref HIDD_ATTRIBUTES Attributes);

        [DllImport("hid.dll", SetLastError = true)]
        public static extern bool HidD_GetInputReport(IntPtr hDevice, IntPtr lpReportBuffer, Int32 ReportBufferLength);

        [DllImport("hid.dll")]
        public static extern bool HidD_SetOutputReport(IntPtr hDevice, IntPtr lpReportBuffer, Int32 ReportBufferLength);

        /// <summary>
        /// ANSI entry point; it takes only a GUID, null pointers and flags here, so no string width
        /// is involved.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevsA(ref Guid ClassGuid, IntPtr sEnumerator, IntPtr hWndParent, UInt32 dwFlags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInterfaces(IntPtr hDevInfo, IntPtr pDeviceInfoData, ref Guid guid, UInt32 dw, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        /// <summary>
        /// W entry point; the detail struct's CharSet.Auto marshals DevicePath as UTF-16 on
        /// Windows, matching it.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiGetDeviceInterfaceDetailW(IntPtr hDevInfo, ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData, ref SP_DEVICE_INTERFACE_DETAIL_DATA DeviceInterfaceDetailData, UInt32 dwDeviceInterfaceDetailDataSize, ref UInt32 dwRequiredSize, IntPtr DeviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiGetDeviceRegistryPropertyA(IntPtr hDevInfo, ref SP_DEVINFO_DATA DevInfoData, UInt32 dwProperty, ref UInt32 dwPropertyRefDataType, ref byte[] bPropertyBuffer, UInt32 dwPropertyBufferSize, ref UInt32 dwRequiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr hDevInfo);

        [DllImport("User32.dll", SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, DEV_BROADCAST_DEVICEINTERFACE NotificationFilter, uint Flags);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int CallWindowProc(IntPtr wndProc, IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DEV_BROADCAST_HDR
        {
            public Int32 dbch_size;
            public Int32 dbch_devicetype;
            public Int32 dbch_reserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public uint dbcc_size;
            public uint dbcc_devicetype;
            public uint dbcc_reserved;
            public Guid dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
            public string dbcc_name;
        }

        public struct OVERLAPPED
        {
            public int Internal;
            public int InternalHigh;
            public int Offset;
            public int OffsetHigh;
            public int hEvent;
        }

        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public int lpSecurityDescriptor;
            public int bInheritHandle;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SP_DEVICE_INTERFACE_DATA
        {
            public UInt32 cbSize;
            public Guid InterfaceClassGuid;
            public UInt32 Flags;
            public IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            public UInt32 cbSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4096)]
            public string DevicePath;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct HIDD_ATTRIBUTES
        {
            public UInt32 Size;
            public UInt16 VendorID;
            public UInt16 ProductID;
            public UInt16 VersionNumber;
        }

        /// <summary>
        /// It reads false during sleep even when isConnected is still true; IsOpen has no such
        /// check.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return isConnected && !Hid.s3ModeInProgress;
            }
        }

        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
        }

        public ushort GetVID()
        {
            return vendorId;
        }

        public ushort GetPID()
        {
            return productId;
        }

        public IntPtr GetDeviceHandle()
        {
            return hDevice;
        }

        /// <summary>
        /// Decides which PID, if any, the board currently presents. It does not open the device, so
        /// OpenDevice must follow a successful call. If the lock is not free within 500 ms it
        /// returns at once and leaves the previous state untouched.
        /// </summary>
        public void ConnectDevice()
        {
            if (Hid.s3ModeInProgress)
            {
                return;
            }

            if (!Monitor.TryEnter(criticalSection, 500))
            {
                return;
            }

            try
            {
                // Example: with ApplicationPID 0x513 and a board in its bootloader, the first
                // search fails and the second finds 0x8513, so productId, isConnected and isELC
                // become 0x8513, true and true.
                var default_PID = ApplicationPID;
                var connectedPID = default_PID;
                // State is cleared before searching, so a failed search or an exception leaves the
                // instance reported as not connected.
                vendorId = 0;
                productId = 0;
                isConnected = false;
                isELC = false;

                // Check for the default PID first
                var deviceFound = FindDevice(0x187c, default_PID);

                if (!deviceFound)
                {
                    // Fall back to the alternative PID
                    var alternativePID = BootloaderPID;
                    deviceFound = FindDevice(0x187c, (ushort)alternativePID);
                    connectedPID = (ushort)alternativePID;
                }

                if (deviceFound)
                {
                    vendorId = 0x187c;
                    productId = connectedPID;
                    isConnected = true;
                    isELC = true;
                }
            }
            catch
            {
            }
            // Reached after the empty catch as well, so the lock is released even when the body
            // throws.
            Monitor.Exit(criticalSection);
        }

        /// <summary>
        /// Walks the present HID interfaces in enumeration order and stops at the first whose
        /// attributes match both IDs. Each probing handle that opens is closed, and the device list
        /// is destroyed on both normal exits. Exceptions are swallowed and bFound is returned as it
        /// stood.
        /// </summary>
        public bool FindDevice(ushort VendorId, ushort ProductId)
        {
            if (Hid.s3ModeInProgress)
            {
                return false;
            }

            bool bFound = false;

            try
            {
                Guid g;

                // Get HID GUID
                HidD_GetHidGuid(out g);

                // Get device info for all connected HID devices supported by HID Win API driver
                IntPtr hDevInfo = SetupDiGetClassDevsA(ref g, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);

                if (hDevInfo.ToInt32() == INVALID_HANDLE_VALUE)
                { 
                    return false;
                }

                // Example: interface 0 from another vendor is opened, checked and closed;
                // interface 1 reporting 0x187c/0x513 sets bFound, the loop ends, and the list is
                // destroyed below.
                UInt32 nIndex = 0;
                SP_DEVICE_INTERFACE_DATA ifcData = new SP_DEVICE_INTERFACE_DATA();
                ifcData.cbSize = (UInt32)Marshal.SizeOf(ifcData);

                SP_DEVICE_INTERFACE_DETAIL_DATA ifcDetailData = new SP_DEVICE_INTERFACE_DETAIL_DATA();
                // Header size that Win32 expects for SP_DEVICE_INTERFACE_DETAIL_DATA_W: a DWORD
                // plus one WCHAR, which is 6 bytes on 32-bit and padded to 8 on 64-bit. Another
                // value makes the detail call fail.
                ifcDetailData.cbSize = (UInt32)(IntPtr.Size == 4 ? 6 : 8);

                bool bLoop;
                const UInt32 reqSize = 0x1000 + 4; // DevicePath string buffer + room for the cbSize

                while (!bFound)
                {
                    // Get next HID device in list
                    bLoop = SetupDiEnumDeviceInterfaces(hDevInfo, IntPtr.Zero, ref g, nIndex, ref ifcData);

                    if (!bLoop)
                    {
                        UInt32 nRet = GetLastError();

                        // No more items were found, so we're finished
                        SetupDiDestroyDeviceInfoList(hDevInfo);
                        return false;
                    }
                    // Advanced before the detail call, so an interface whose detail or open fails
                    // is skipped instead of retried forever.
                    nIndex++;
                    UInt32 nRequiredSize = 0;

                    // Get device interface detail data, which contains path to the device's interface, e.g. \\?\hid#vid_0f3d&pid_008d#7&2fdc9c16&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}
                    bLoop = SetupDiGetDeviceInterfaceDetailW(hDevInfo, ref ifcData, ref ifcDetailData, reqSize, ref nRequiredSize, IntPtr.Zero);
                    if (bLoop)
                    {
                        deviceName = ifcDetailData.DevicePath;

                        // Open acceess to device, so that we can get information about it - note share access so that more applications can get the same access to device
                        IntPtr hDevice_Data = CreateFile(deviceName, (UInt32)(GENERIC_READ | GENERIC_WRITE), (uint)(FILE_SHARE_READ | FILE_SHARE_WRITE), IntPtr.Zero, OPEN_EXISTING, (UInt32)(FILE_FLAG_OVERLAPPED), IntPtr.Zero);

                        // Interfaces that cannot be opened for read and write are passed over
                        // without ending the search.
                        if (hDevice_Data.ToInt32() != INVALID_HANDLE_VALUE)
                        {
                            // Retrieve the information from Device Descriptor
                            HIDD_ATTRIBUTES attr = new HIDD_ATTRIBUTES();
                            attr.Size = 10; //10=sizeof(attr);

                            if (HidD_GetAttributes(hDevice_Data, ref attr))
                            {
                                if (attr.VendorID == VendorId && attr.ProductID == ProductId)
                                {
                                    bFound = true;
                                }
                                CloseHandle(hDevice_Data);
                            }
                            else
                            {
                                CloseHandle(hDevice_Data);
                            }
                        }
                        else
                        {
                            UInt32 nRet = GetLastError();
                        }
                    }
                }
                // Reached only after a match, since the no-more-items branch destroys the list and
                // returns on its own.
                SetupDiDestroyDeviceInfoList(hDevInfo);
            }
            catch
            { }

            return bFound;
        }

        /// <summary>
        /// Opens the path FindDevice left in deviceName. FILE_FLAG_OVERLAPPED is not set, so
        /// ReadFile and WriteFile with a null OVERLAPPED run synchronously on this handle. The
        /// handle goes into hDevice; on failure it is reset to IntPtr.Zero and isOpen
        /// ends false.
        /// </summary>
        public void OpenDevice()
        {
            if (Hid.s3ModeInProgress)
            {
                return;
            }

            // Open read/write sharing
            hDevice = CreateFile(deviceName, (uint)(GENERIC_READ | GENERIC_WRITE), (uint)(FILE_SHARE_READ | FILE_SHARE_WRITE), IntPtr.Zero, OPEN_EXISTING, (uint)(0), IntPtr.Zero);

            isOpen = true;

            if (hDevice.ToInt32() != INVALID_HANDLE_VALUE)
            {
                return;
            }
            hDevice = IntPtr.Zero;
            isOpen = false;
        }

        /// <summary>
        /// Closes the handle it is given without clearing hDevice or isOpen, so the status methods
        /// still treat the instance as open afterwards.
        /// </summary>
        public bool CloseElcDevice(IntPtr handle)
        {
            if (Hid.s3ModeInProgress)
            {
                return false;
            }

            return CloseHandle(handle);
        }

        /// <summary>
        /// In bootloader mode it answers Good without any I/O. Otherwise one Get Status exchange
        /// runs under the lock, and the first byte of the returned buffer is cast to DeviceStatus.
        /// A busy lock, a failed write or a failed read gives Unknown.
        /// </summary>
        public DeviceStatus GetStatus()
        {
            if (Hid.s3ModeInProgress)
            {
                return DeviceStatus.Unknown;
            }

            if (!isOpen)
            {
                return DeviceStatus.Unknown;
            }

            if (productId == BootloaderPID)
            {
                // Firmware for this PID is end of life, so the status is always reported as good
                return DeviceStatus.Good;
            }
            else
            {
                // Bytes 3 to 8 stay zero from allocation, and the same buffer later receives the
                // input report.
                byte[] abReport = new byte[9];
                abReport[0] = 0x02; // Report Id
                abReport[1] = 0x06; // Get Status
                abReport[2] = 0x00; // Not used for GetStatus
                if (!Monitor.TryEnter(criticalSection, 500))
                {
                    return DeviceStatus.Unknown;
                }

                bool bRet = false;
                try
                {
                    bRet = setReport(abReport, 9, false, 0);
                    if (!bRet)
                    {
                        // Returning inside try still runs finally, so the lock is released on this
                        // path too.
                        return DeviceStatus.Unknown;
                    }

                    // Byte 0 is set to the input report ID before reading, since
                    // HidD_GetInputReport uses it to pick which report to return.
                    abReport[0] = 0x01; // Report Id
                    bRet = getReport(abReport, 9, false);
                }
                catch
                {
                }
                finally
                {
                    Monitor.Exit(criticalSection);
                }
                if (!bRet)
                {
                    return DeviceStatus.Unknown;
                }
                return (DeviceStatus)abReport[0];
            }
        }

        /// <summary>
        /// Public entry that takes the lock itself, waiting timeout ms, or 500 ms when timeout is
        /// 0.
        /// </summary>
        public bool SetReport(byte[] abReport, uint reportLength, int timeout)
        {
            return setReport(abReport, reportLength, true, timeout);
        }

        /// <summary>
        /// With externalCall false the caller must already hold criticalSection; the status methods
        /// call it that way inside their own lock. reportLength must not exceed abReport.Length,
        /// because the native call reads that many bytes from the pinned start of the array.
        /// </summary>
        private bool setReport(byte[] abReport, uint reportLength, bool externalCall, int timeout)
        {
            if (Hid.s3ModeInProgress)
            {
                return false;
            }

            if (externalCall)
            {
                if (!Monitor.TryEnter(criticalSection, timeout == 0 ? 500 : timeout))
                {
                    return false;
                }
            }

            bool bRet = false;

            // Pinning keeps the array from moving while the native call uses its address; the pin
            // is released right after the call.
            try
            {
                // Get a handle for the output data buffer
                GCHandle hndl = GCHandle.Alloc(abReport, GCHandleType.Pinned);
                IntPtr bufferPtr = hndl.AddrOfPinnedObject();

                bRet = HidD_SetOutputReport(hDevice, bufferPtr, (int)reportLength);
                hndl.Free();
            }
            catch
            {
            }

            if (externalCall)
            {
                Monitor.Exit(criticalSection);
            }

            return bRet;
        }

        /// <summary>
        /// Reads into abData through hDevice, taking the lock with a fixed 500 ms wait; abData[0]
        /// must hold the wanted input report ID.
        /// </summary>
        public bool GetReport(int ProductID, byte[] abData, UInt32 ReportLength)
        {
            return getReport(abData, ReportLength, true);
        }

        /// <summary>
        /// Follows the same lock contract as setReport: externalCall false means the caller holds
        /// criticalSection. The native call writes up to ReportLength bytes into the pinned abData,
        /// so ReportLength must not exceed its length.
        /// </summary>
        private bool getReport(byte[] abData, UInt32 ReportLength, bool externalCall)
        {
            if (Hid.s3ModeInProgress)
            {
                return false;
            }

            if (externalCall)
            {
                if (!Monitor.TryEnter(criticalSection, 500))
                {
                    return false;
                }
            }

            bool bRet = false;

            try
            {
                // Get a handle abData input data buffer
                GCHandle hndl = GCHandle.Alloc(abData, GCHandleType.Pinned);
                IntPtr bufferPtr = hndl.AddrOfPinnedObject();

                bRet = HidD_GetInputReport(hDevice, bufferPtr, (int)ReportLength);
                hndl.Free();
            }
            catch
            {
            }

            if (externalCall)
            {
                Monitor.Exit(criticalSection);
            }
            return bRet;
        }

        /// <summary>
        /// Writes through the handle passed in, not hDevice, and takes no lock. On failure
        /// GetErrorMessage is called and false is returned.
        /// </summary>
        public bool SendReport(IntPtr hDevice, Byte[] abReport, UInt32 nReportLength)
        {
            if (Hid.s3ModeInProgress)
            {
                return false;
            }

            bool bRet;

            UInt32 nBytesWritten;

            bRet = WriteFile(hDevice, abReport, nReportLength, out nBytesWritten, IntPtr.Zero);

            if (!bRet)
            {
                GetErrorMessage();
            }

            return bRet;
        }

        /// <summary>
        /// Reads through this instance's hDevice with ReadFile, taking the lock with a 500 ms wait,
        /// and returns the ReadFile result.
        /// </summary>
        public bool ReceiveReport(IntPtr handle, Byte[] abData, uint nReportLength, uint BytesReturned)
        {
            return ReceiveReport(abData, nReportLength, true);
        }
        private bool ReceiveReport(Byte[] abData, uint nReportLength, bool externalCall)
        {
            if (Hid.s3ModeInProgress)
            {
                return false;
            }

            if (externalCall)
            {
                if (!Monitor.TryEnter(criticalSection, 500))
                {
                    return false;
                }
            }

            bool bRet = false;

            try
            {
                UInt32 nBytesRead;
                bRet = ReadFile(hDevice, abData, nReportLength, out nBytesRead, IntPtr.Zero);
            }
            catch { }

            if (externalCall)
            {
                Monitor.Exit(criticalSection);
            }

            return bRet;
        }

        /// <summary>
        /// Turns the calling thread's last Win32 error into system text. FormatMessage binds to its
        /// ANSI form by default and allocates the buffer itself into lpMsgBuf, so the text is read
        /// back as ANSI. If formatting fails, lpMsgBuf stays zero and the result is null.
        /// </summary>
        public static string GetErrorMessage()
        {
            var msg = GetLastError();
            IntPtr lpMsgBuf = new IntPtr();
            FormatMessage(FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS,
                            IntPtr.Zero, msg, 0, ref lpMsgBuf,
                            0, IntPtr.Zero);
            return Marshal.PtrToStringAnsi(lpMsgBuf);
        }

        /// <summary>
        /// Returns the PID of the first vendor-0x187c interface that enumeration reaches. It
        /// returns 0 when none is present, when the list cannot be built, or during sleep. Example:
        /// a board in its bootloader with ApplicationPID 0x513 is reported as 0x8513, which a
        /// watcher comparing against 0x513 does not accept. Unlike FindDevice it has no try/catch,
        /// so exceptions reach the caller.
        /// </summary>
        public static ushort ReportHidDeviceInserted()
        {
            if (Hid.s3ModeInProgress)
            {
                return 0;
            }

            bool bFound = false;
            // This local hides the field, which this static method cannot see.
            ushort productId = 0;

            Guid g;

            // Get HID GUID
            HidD_GetHidGuid(out g);

            // Get device info for all connected HID devices supported by HID Win API driver
            IntPtr hDevInfo = SetupDiGetClassDevsA(ref g, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);

            if (hDevInfo.ToInt32() == INVALID_HANDLE_VALUE)
                return 0;

            UInt32 nIndex = 0;
            SP_DEVICE_INTERFACE_DATA ifcData = new SP_DEVICE_INTERFACE_DATA();
            ifcData.cbSize = (UInt32)Marshal.SizeOf(ifcData);

            SP_DEVICE_INTERFACE_DETAIL_DATA ifcDetailData = new SP_DEVICE_INTERFACE_DETAIL_DATA();
            ifcDetailData.cbSize = (UInt32)(IntPtr.Size == 4 ? 6 : 8);

            bool bLoop;
            const UInt32 reqSize = 0x1000 + 4; // DevicePath string buffer + room for the cbSize

            while (!bFound)
            {
                // Get next HID device in list
                bLoop = SetupDiEnumDeviceInterfaces(hDevInfo, IntPtr.Zero, ref g, nIndex, ref ifcData);

                if (!bLoop)
                {
                    // No more items were found, so we're finished
                    SetupDiDestroyDeviceInfoList(hDevInfo);
                    return 0;
                }
                nIndex++;
                UInt32 nRequiredSize = 0;

                // Get device interface detail data, which contains path to the device's interface, e.g. \\?\hid#vid_0f3d&pid_008d#7&2fdc9c16&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}
                bLoop = SetupDiGetDeviceInterfaceDetailW(hDevInfo, ref ifcData, ref ifcDetailData, reqSize, ref nRequiredSize, IntPtr.Zero);
                if (bLoop)
                {
                    string path = ifcDetailData.DevicePath;

                    // Open acceess to device, so that we can get information about it - note share access so that more applications can get the same access to device
                    IntPtr hDevice_Data = CreateFile(path, (UInt32)(GENERIC_READ | GENERIC_WRITE), (uint)(FILE_SHARE_READ | FILE_SHARE_WRITE), IntPtr.Zero, OPEN_EXISTING, (UInt32)(FILE_FLAG_OVERLAPPED), IntPtr.Zero);
                    if (hDevice_Data.ToInt32() != INVALID_HANDLE_VALUE)
                    {
                        // Retrieve the information from Device Descriptor
                        HIDD_ATTRIBUTES attr = new HIDD_ATTRIBUTES();
                        attr.Size = 10; //10=sizeof(attr);

                        if (HidD_GetAttributes(hDevice_Data, ref attr))
                        {
                            // Only the vendor is checked here, and the first vendor match ends the
                            // loop through bFound.
                            if (attr.VendorID == 0x187c)
                            {
                                bFound = true;
                                productId = attr.ProductID;
                            }
                        }

                        CloseHandle(hDevice_Data);
                    }
                }
            }
            // Reached only after a match; the empty-list branch above destroys the list and
            // returns on its own.
            SetupDiDestroyDeviceInfoList(hDevInfo);
            return productId;
        }

        /// <summary>
        /// Uses the same guards and Get Status exchange as GetStatus, with Unknown for every
        /// failure and for bootloader mode. The chassis type is the low nibble of byte 1, so 0x23
        /// gives 3.
        /// </summary>
        public ChassisType GetChassisType()
        {
            if (Hid.s3ModeInProgress)
            {
                return ChassisType.Unknown;
            }

            if (!isOpen)
            {
                return ChassisType.Unknown;
            }

            if (productId == BootloaderPID)
            {
                return ChassisType.Unknown;
            }
            var report = new Byte[9];
            report[0] = 0x02; // Report Id
            report[1] = 0x06; // Get Status
            report[2] = 0x00; // Not used for GetStatus
            if (!Monitor.TryEnter(criticalSection, 500))
            {
                return ChassisType.Unknown;
            }

            bool bRet = false;
            try
            {
                bRet = setReport(report, 9, false, 0);
                if (!bRet)
                {
                    return ChassisType.Unknown;
                }

                report[0] = 0x01; // Report Id
                bRet = getReport(report, 9, false);
            }
            catch { }
            finally
            {
                Monitor.Exit(criticalSection);
            }

            if (!bRet)
            {
                return ChassisType.Unknown;
            }
            return (ChassisType)((byte)report[1] & 0x0F);
        }

        /// <summary>
        /// Runs the Get Status exchange but tries the read up to three times, sleeping 500 ms
        /// before each attempt while holding the lock. A call can therefore keep the lock about 1.5
        /// s, and other callers' 500 ms TryEnter may give up meanwhile. Byte 5 decodes as 1 for
        /// Automatic, 2 for Manual, and anything else for Unknown.
        /// </summary>
        public FanMode GetFanMode()
        {
            if (Hid.s3ModeInProgress)
            {
                return FanMode.Unknown;
            }

            if (!isOpen)
            {
                return FanMode.Unknown;
            }

            if (productId == BootloaderPID)
            {
                return FanMode.Unknown;
            }
            byte[] report = new byte[9];
            report[0] = 0x02; // Report Id
            report[1] = 0x06; // Get Status
            report[2] = 0x00; // Not used for GetStatus
            if (!Monitor.TryEnter(criticalSection, 500))
            {
                return FanMode.Unknown;
            }

            bool ret = false;

            try
            {
                ret = setReport(report, 9, false, 0);
                if (!ret)
                {
                    return FanMode.Unknown;
                }

                // If all three reads fail, ret stays false and the result is Unknown.
                for (int retryCount = 0; retryCount < 3; retryCount++)
                {
                    Thread.Sleep(500);
                    report[0] = 0x01; // Report Id
                    ret = getReport(report, 9, false);
                    if (ret == true)
                        break;
                }
            }
            catch { }
            finally
            {
                Monitor.Exit(criticalSection);
            }

            if (!ret)
            {
                return FanMode.Unknown;
            }
            byte mode = report[5];
            switch (mode)
            {
                case 1: return FanMode.Automatic;
                case 2: return FanMode.Manual;
                default: return FanMode.Unknown;
            }
        }

        /// <summary>
        /// Uses the same guards and exchange as GetStatus; the configuration is the low nibble of
        /// byte 4, so 0x12 gives 2.
        /// </summary>
        public ThermalConfiguration GetThermalConfiguration()
        {
            if (Hid.s3ModeInProgress)
            {
                return ThermalConfiguration.Unknown;
            }

            if (!isOpen)
            {
                return ThermalConfiguration.Unknown;
            }

            if (productId == BootloaderPID)
            {
                return ThermalConfiguration.Unknown;
            }

            byte[] report = new byte[9];
            report[0] = 0x02; // Report Id
            report[1] = 0x06; // Get Status
            report[2] = 0x00; // Not used for GetStatus
            if (!Monitor.TryEnter(criticalSection, 500))
            {
                return ThermalConfiguration.Unknown;
            }

            bool ret = false;
            try
            {
                ret = setReport(report, 9, false, 0);
                if (!ret)
                {
                    return ThermalConfiguration.Unknown;
                }

                report[0] = 0x01; // Report Id
                ret = getReport(report, 9, false);
            }
            catch { }
            finally
            {
                Monitor.Exit(criticalSection);
            }

            if (!ret)
            {
                return ThermalConfiguration.Unknown;
            }
            return (ThermalConfiguration)((byte)report[4] & 0x0F);
        }

        /// <summary>
        /// Every guard and failure returns true, so a board that cannot be read counts as closed;
        /// otherwise bit 0 of byte 2 decides. Example: 0x05 gives true and 0x04 gives false.
        /// </summary>
        public bool IsDoorClosed()
        {
            if (Hid.s3ModeInProgress)
            {
                return true;
            }

            if (!isOpen)
            {
                return true;
            }
            if(productId == BootloaderPID)
            {
                return true;
            }

            var report = new Byte[9];
            report[0] = 0x02; // Report Id
            report[1] = 0x06; // Get Status
            report[2] = 0x00; // Not used for GetStatus
            if (!Monitor.TryEnter(criticalSection, 500))
            {
                return true;
            }

            bool ret = false;
            try
            {
                ret = setReport(report, 9, false, 0);
                if (!ret)
                {
                    return true;
                }

                report[0] = 0x01; // Report Id
                ret = getReport(report, 9, false);
            }
            catch { }
            finally
            {
                Monitor.Exit(criticalSection);
            }

            if (!ret)
            {
                return true;
            }
            return (report[2] & 0x01) > 0;
        }

        /// <summary>
        /// Sets the shared static flag but closes no handles, so hDevice and isOpen are kept for
        /// use after ResumingFromS3.
        /// </summary>
        public void EnteringIntoS3()
        {
            Hid.s3ModeInProgress = true;
        }

        public void ResumingFromS3()
        {
            Hid.s3ModeInProgress = false;
        }
    }
}
