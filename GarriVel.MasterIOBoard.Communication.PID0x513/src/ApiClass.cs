/*
 * Drives one HID board through 9-byte reports. Each command fills byte 1 with an action code and
 * the following bytes with its arguments, and SendCommand puts report ID 2 in byte 0 before
 * sending through the shared Hid. Queries send a request, then read the answer with GetReport
 * using report ID 1. Larger data goes out in 8-byte chunks, each preceded by a WriteStart packet
 * naming the data ID, and the transfer ends with one WriteEnd. Insertion events from the watcher
 * are queued and consumed on a background thread that reopens the device, except during S3
 * suspend. Firmware update parks the vents, enters the bootloader, flashes with retries, then
 * waits for the board to return under its application ID.
 */
using System;
using System.Collections.Generic;

using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.MasterIOBoard.Communication.PID0x513
{
    public class APIClass : MarshalByRefObject, API, LightsAPI, IDisposable, USBAPI, ThermalAPI, VentingAPI, AutomaticDoorAPI, FanCurveAPI
    {
        /// <summary>
        /// One report ID byte plus 8 data bytes; writeMultiplePackets uses REPORT_LENGTH - 1 = 8 as
        /// its chunk size.
        /// </summary>
        private const uint REPORT_LENGTH = 9;
        /// <summary>
        /// A command of exactly this length is treated as the explicit format and translated to the
        /// 9-byte form before sending.
        /// </summary>
        private const int EXPLICIT_FORMAT_LENGTH = 12;

        /// <summary>
        /// Delays in milliseconds; SET_FAN_MODE_DELAY also serves as the default SetReport timeout
        /// in the one-argument SendCommand.
        /// </summary>
        private const int SET_FAN_SPEED_DELAY = 300;
        private const int SET_FAN_MODE_DELAY = 500;
        private const int SET_FAN_SPEED_MAX_ITERATION = 3;
        private const int SET_FAN_MODE_MAX_ITERATION = 5;

        /// <summary>
        /// The board's product ID, the one its Hid was given (0x513 unless a repository of another
        /// board gives its own); in the bootloader the board shows the same ID with bit 15 set.
        /// </summary>
        private ushort APPLICATION_PID { get { return HIDevice.ApplicationPID; } }
        /// <summary>
        /// Taken from Hid like APPLICATION_PID; tryFindDevice searches for it after CallBootloader.
        /// </summary>
        private ushort BOOTLOADER_PID { get { return HIDevice.BootloaderPID; } }
        private const ushort DEVICE_VENDOR_ID = 0x187C;

        /// <summary>
        /// Milliseconds that both the event producer and the consumer thread wait for the queue
        /// lock.
        /// </summary>
        private const int lockTimeout = 5000;

        /// <summary>
        /// Static, so the flag is shared by every instance in the process; WriteFirmware sets it
        /// for the duration of the update.
        /// </summary>
        private static bool isWritingFirmware = false;

        /// <summary>
        /// Guarded by Monitor on the queue itself; watcher_DeviceInserted adds to it and
        /// consumeQueue takes from it.
        /// </summary>
        private readonly Queue<DeviceAction> queue = new Queue<DeviceAction>();
        /// <summary>
        /// Wakes the consumer thread when the queue is empty; signalled by the insert handler and
        /// by Dispose.
        /// </summary>
        private readonly System.Threading.AutoResetEvent threadDeviceActionWait = new System.Threading.AutoResetEvent(false);

        private System.Threading.Thread threadDeviceAction;
        /// <summary>
        /// Cleared by Dispose to end the consumer loop.
        /// </summary>
        private bool continueRunning = true;
        /// <summary>
        /// True between EnteringIntoS3 and ResumingFromS3; while it is set, ForceConnection returns
        /// Disconnected, so queued insert events do not reopen the device.
        /// </summary>
        private bool s3ModeInProgress = false;

        /// <summary>
        /// Must be assigned before RegisterForWatcherEvents, which does nothing while it is null.
        /// </summary>
        public HIDDeviceWatcher Watcher { private get; set; }
        public Hid HIDevice;

        public bool IsConnected
        {
            get
            {
                return HIDevice.isConnected;
            }
        }

        public DeviceStatus Status
        {
            get
            {
                // Returns Disconnected without querying the device when it is not connected.
                return (IsConnected == false) ? DeviceStatus.Disconnected : HIDevice.GetStatus();
            }
        }

        public bool IsWritingFirmware { get { return isWritingFirmware; } }

        public bool SupportAutomaticDoor
        {
            get
            {
                // Queries the device's chassis type on every read; only XPS_SFF9010 counts as
                // having an automatic door.
                return HIDevice.GetChassisType() == ChassisType.XPS_SFF9010;
            }
        }

        public bool OpenDoor()
        {
            // Short-circuits, so no door command is sent on other chassis types.
            return SupportAutomaticDoor && activateDoor(DoorAction.Open);
        }

        private bool activateDoor(DoorAction doorModifier)
        {
            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];

            // Byte 0 is left for SendCommand, which writes the report ID there.
            payload[1] = (byte)DataTypes.Action.DoorAction;
            payload[2] = (byte)doorModifier;

            return SendCommand(payload);
        }

        /// <summary>
        /// Connects only when needed and opens only when not already open. A device that opens but
        /// reports a PID other than the application one gives NotResponding. A device that never
        /// opens gives Disconnected.
        /// </summary>
        public DeviceStatus OpenDevice()
        {
            DeviceStatus responseStatus = DeviceStatus.Disconnected;

            bool connected = HIDevice.IsConnected;
            if (connected == false)
                connected = connect();

            if (connected && !HIDevice.IsOpen)
                HIDevice.OpenDevice();

            if (HIDevice.IsOpen)
            {
                var productId = HIDevice.GetPID();

                responseStatus = (productId != APPLICATION_PID) ? DeviceStatus.NotResponding : HIDevice.GetStatus();
            }

            return responseStatus;
        }

        private bool connect()
        {
            HIDevice.ConnectDevice();

            var connected = HIDevice.IsConnected;

            return connected;
        }

        /// <summary>
        /// Unlike OpenDevice, this always calls ConnectDevice and opens only when the found device
        /// reports the application PID; any other case returns Disconnected.
        /// </summary>
        private DeviceStatus forceOpenELCDevice()
        {
            var deviceStatus = DeviceStatus.Disconnected;

            HIDevice.ConnectDevice();

            var connected = HIDevice.IsConnected && HIDevice.GetPID() == APPLICATION_PID;

            if (connected)
            {
                HIDevice.OpenDevice();

                if (HIDevice.IsOpen)
                    deviceStatus = HIDevice.GetStatus();
            }

            return deviceStatus;
        }

        public bool SendCommand(byte[] command)
        {
            return SendCommand(command, SET_FAN_MODE_DELAY);
        }

        public bool SendCommand(byte[] command, int timeout)
        {
            if (!IsConnected)
                return false;

            // Any other length is sent unchanged, with REPORT_LENGTH bytes passed to SetReport.
            if (command.Length == EXPLICIT_FORMAT_LENGTH)
            {
                command = PackageTranslator.FromExplicit12CommandsToOptimized9CommandsFormat(command);
            }

            // A 5 ms pause before every report spaces out consecutive commands.
            System.Threading.Thread.Sleep(5);
            // Overwrites byte 0 of the caller's array, or of the translated array, with output
            // report ID 2.
            command[0] = 2;

            return HIDevice.SetReport(command, REPORT_LENGTH, timeout);
        }

        public DeviceStatus SendResetCommand(ResetModifiers resetModifier)
        {
            if (!IsConnected)
                return DeviceStatus.Disconnected;

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.OSReset;
            payload[2] = (byte)resetModifier;
            payload[3] = 0x00;
            payload[4] = 0x00;

            bool response = SendCommand(payload);
            if (response == false)
                return DeviceStatus.Disconnected;

            // DFUReset returns Ready right after a successful send without polling; every other
            // modifier waits for the board to report ready.
            if (resetModifier != ResetModifiers.DFUReset)
                return waitForReadyOrTimeout();

            return DeviceStatus.Ready;
        }

        /// <summary>
        /// Polls GetStatus up to 2000 times with no pause between polls. FactoryModeDetected counts
        /// as ready and is returned as Ready. When the limit is reached, the last status read is
        /// returned.
        /// </summary>
        private DeviceStatus waitForReadyOrTimeout()
        {
            const int MAX_STATUS_REQUESTS = 2000;

            var readyOrTimeout = false;
            var timeoutCounter = 0;
            DeviceStatus status = DeviceStatus.NotResponding;

            while (!readyOrTimeout && timeoutCounter < MAX_STATUS_REQUESTS)
            {
                status = HIDevice.GetStatus();

                readyOrTimeout = status == DeviceStatus.Ready || status == DeviceStatus.FactoryModeDetected;

                if (!readyOrTimeout)
                {
                  timeoutCounter++;
                }
            }

            if (!readyOrTimeout)
            {
                return status;
            }

            return DeviceStatus.Ready;
        }

        public bool SendStartCommand(bool overridePowerStatus)
        {
            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.OSStart;
            // Convert.ToByte on a bool gives 1 for true and 0 for false.
            payload[2] = Convert.ToByte(overridePowerStatus);

            return SendCommand(payload);
        }

        public bool SendTimingCommand(int timing)
        {
            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.OSBootTime;
            // Sends the low 16 bits of timing big-endian: 1000 (0x03E8) becomes bytes 0x03 and
            // 0xE8.
            payload[2] = (byte)((timing & 0xff00) >> 8);
            payload[3] = (byte)(timing & 0xff);

            return SendCommand(payload);
        }

        public bool WriteModel(string modelName)
        {
            if (!IsConnected)
                return false;

            byte[] characters = new System.Text.ASCIIEncoding().GetBytes(modelName);
            // ASCIIEncoding gives one byte per character, so this count matches the length of
            // characters.
            byte nbCharacterInBytes = (byte)modelName.Length;

            return writeMultiplePackets(DataID.Model, characters, nbCharacterInBytes);
        }

        public bool ReadModel(out string response)
        {
            ChassisType chassisType = HIDevice.GetChassisType();

            // The model is read back as the device's chassis type name; NoData gives an empty
            // string and false.
            response = chassisType == ChassisType.NoData ? "" : chassisType.ToString();

            return response != "";
        }

        public bool GetFirmwareVersion(out int version)
        {
            version = -1;

            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];
            payload[1] = (byte)DataTypes.Action.DataGetInfo;

            bool ret = SendCommand(payload);
            if (ret == false)
                return false;

            byte[] readPayload = new byte[REPORT_LENGTH];
            // Byte 0 carries input report ID 1 for the read.
            readPayload[0] = 0x01;

            ret = HIDevice.GetReport(APPLICATION_PID, readPayload, REPORT_LENGTH);

            if (ret == true)
            {
                // Data bytes 1 to 8 are parsed as ASCII decimal text; if parsing fails, TryParse
                // sets version to 0 and the method returns false.
                var response = System.Text.Encoding.ASCII.GetString(readPayload, 1, (int)REPORT_LENGTH - 1);
                ret = int.TryParse(response, out version);
            }

            return ret;
        }

        public bool ClearVisualization(DataID id)
        {
            if (!IsConnected)
                return false;

            // 640 zero bytes make 80 chunks of 8, each sent after its own WriteStart.
            byte[] newArray = new byte[640];

            return writeMultiplePackets(id, newArray, 640);
        }

        public bool WriteStart(DataID id)
        {
            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.WriteStart;
            payload[2] = (byte)id;

            return SendCommand(payload);
        }

        public bool WriteFinished()
        {
            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.WriteEnd;
            payload[2] = 0x00;

            return SendCommand(payload);
        }

        /// <summary>
        /// Sends ceil(arrayLength / 8) chunks, with at least one even for length 0; for example, 20
        /// gives 2 with remainder 4, so 3 turns. Each turn sends WriteStart with the id, then a
        /// packet carrying the next 8 bytes of dataArray, zero-padded once the array runs out. A
        /// failed send ends the loop and skips the final WriteEnd.
        /// </summary>
        private bool writeMultiplePackets(DataID id, byte[] dataArray, int arrayLength)
        {
            var payload = new byte[REPORT_LENGTH];

            int nbTurns;
            if (arrayLength <= REPORT_LENGTH - 1)
            {
                nbTurns = 1;
            }
            else
            {
                nbTurns = arrayLength / (int)(REPORT_LENGTH - 1);

                var remaining = arrayLength % (int)(REPORT_LENGTH - 1);
                if (remaining > 0)
                    nbTurns++;
            }

            bool response = true;

            int i = 0;

            for (; nbTurns > 0; nbTurns--)
            {
                // Clears bytes 1 to 8 so nothing from the previous packet leaks into this one.
                Array.Clear(payload, 1, payload.Length - 1);

                payload[1] = (byte)DataTypes.Action.WriteStart;
                payload[2] = (byte)id;

                response = SendCommand(payload);

                if (!response)
                {
                    break;
                }

                Array.Clear(payload, 1, payload.Length - 1);

                // i carries over between turns, so each data packet takes the next 8-byte slice of
                // dataArray.
                for (var index = 1; index < REPORT_LENGTH && i < dataArray.Length; index++)
                {
                    payload[index] = dataArray[i];
                    i++;
                }

                response = SendCommand(payload);
                if (!response)
                {
                    break;
                }
            }

            if (!response)
            {
                return false;
            }

            Array.Clear(payload, 1, payload.Length - 1);

            payload[1] = (byte)DataTypes.Action.WriteEnd;
            payload[2] = 0x00;

            return SendCommand(payload);
        }

        public bool WriteFirmware(string romFile, bool verify)
        {
            isWritingFirmware = true;

            var response = executeWriteFirmware(romFile);

            isWritingFirmware = false;

            return response;
        }

        private bool executeWriteFirmware(string romFile)
        {
            if (!IsConnected)
                return false;

            // The vents are parked, their power-on behaviour is set to park, and their trigger is
            // set to NoRef with 0xFFFF before the bootloader is entered. The first call alone
            // pauses 4 s.
            SetActiveVentingFixedPositionPersistent(VentsPosition.ParkPosition);
            SetActiveVentingPowerOnBehavior(VentsPosition.ParkPosition);
            SetActiveVentsTrigger(VentsReference.NoRef, 0xFFFF);
            System.Threading.Thread.Sleep(400);

            //Entering Bootloader
            BootloaderCommunication blc = new BootloaderCommunication(HIDevice);
            // After this call the board must reappear under BOOTLOADER_PID; tryFindDevice can take
            // up to 20 s to find it.
            blc.CallBootloader();

            if (!tryFindDevice(BOOTLOADER_PID))
            {
                return false;
            }

            HIDevice.OpenDevice();
            HIDevice.ConnectDevice();

            bool success = HIDevice.IsOpen;
            if (!success)
            {
                return false;
            }


            // Start upgrade an micro code
            blc.InitializeBuffers();
            success = blc.ParseHexFile(romFile);
            if (!success)
            {
                return false;
            }

            uint fwVersion;
            // The version read here decides whether the final CRC is checked below.
            blc.Send_BL_GetVersion(out fwVersion);

            // Up to 3 Upgrade attempts, with a 5 s pause after each failed attempt except the
            // last.
            byte nbiter = 3;
            success = false;
            while (!success)
            {
                success = blc.Upgrade();
                nbiter -= 1;

                if (nbiter == 0)
                    break;

                if (!success)
                {
                    System.Threading.Thread.Sleep(5000);
                }
            }

            if (!success)
                return false;

            byte errorcode = (byte)BootloaderError.GeneralError;
            // Only bootloader version 512 is asked for a final CRC; other versions skip it. Either
            // way, write validation must then return 0 for the update to succeed.
            if (fwVersion == 512)
            {
                errorcode = blc.Send_BL_GetFinalCRC();
            }
            else
            {
                errorcode = (byte)BootloaderError.NoError;
            }

            if (errorcode == (byte)BootloaderError.NoError)
            {
                errorcode = blc.Send_BL_WriteValidation();
                if (errorcode != 0)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            blc.ExitBootloader();

            //Search for 1299 device
            #region USB device 1299 !isConnected
            HIDevice.CloseElcDevice(HIDevice.GetDeviceHandle());

            int tryConnectionRequestTime = 0;
            const int MAX_RETRY_TIMEOUT = 6;
            bool isConnected = false;
            // Up to 6 searches, each up to 4 checks 5 s apart plus a 20 ms pause, so the board has
            // about two minutes to return.
            while (tryConnectionRequestTime++ < MAX_RETRY_TIMEOUT && !isConnected)
            {
              isConnected = tryFindDevice(APPLICATION_PID);

              if (!isConnected)
              {
                System.Threading.Thread.Sleep(20);
              }
            }

            if (!isConnected)
            {
              return false;
            }
            #endregion

            //region Open Device
            HIDevice.OpenDevice();
            HIDevice.ConnectDevice();
            success = HIDevice.IsOpen;

            if (!success)
            {
              return false;
            }

            //End of Procedure
            DeviceStatus status = SendResetCommand(ResetModifiers.NormalReset);

            return (status == DeviceStatus.Ready);
        }

        public bool RebootUSBAndConnect()
        {
          byte[] payload = new byte[REPORT_LENGTH];

          // Sends raw action code 0x0C and ignores the send result. It then waits 10 s before
          // reopening the device.
          payload[1] = 0x0C;
          SendCommand(payload);

          System.Threading.Thread.Sleep(10000);

          HIDevice.OpenDevice();
          HIDevice.ConnectDevice();

          return HIDevice.IsOpen;
        }

        private bool tryFindDevice(ushort device)
        {
            var isConnected = false;

            // The 5 s sleep comes before each check, so even a present device takes 5 s to find;
            // four checks make at most 20 s.
            for (var index = 0; !isConnected && index < 4; index++)
            {
                System.Threading.Thread.Sleep(5000);
                isConnected = HIDevice.FindDevice(DEVICE_VENDOR_ID, device);
            }

            return isConnected;
        }

        public void RegisterForWatcherEvents()
        {
            if (Watcher == null)
                return;

            // Drops leftover events; each call starts a new consumer thread.
            queue.Clear();

            threadDeviceAction = new System.Threading.Thread(consumeQueue);
            threadDeviceAction.Priority = System.Threading.ThreadPriority.Lowest;
            // A background thread, so that a program that never disposes the API still ends.
            threadDeviceAction.IsBackground = true;

            threadDeviceAction.Start();

            Watcher.DeviceInserted += new DeviceChangedEventHandle(watcher_DeviceInserted);
            Watcher.Start();
        }

        private void consumeQueue()
        {
            while (continueRunning)
            {
                if (queue.Count > 0)
                {
                    DeviceAction action = DeviceAction.None;

                    // If the lock is not taken within the timeout, action stays None and nothing
                    // runs. The loop then tries again because the queue is still not empty.
                    if (System.Threading.Monitor.TryEnter(queue, lockTimeout))
                    {
                        action = queue.Dequeue();
                        System.Threading.Monitor.Exit(queue);
                    }

                    switch (action)
                    {
                        // Connected is the only action handled; it reopens the device unless an S3
                        // suspend is in progress.
                        case DeviceAction.Connected:
                            ForceConnection();
                            break;
                    }
                }
                else
                    threadDeviceActionWait.WaitOne();
            }
        }

        private void watcher_DeviceInserted()
        {
            // If the lock cannot be taken within 5 s, the insertion event is dropped.
            if (System.Threading.Monitor.TryEnter(queue, lockTimeout) == false)
                return;

            queue.Enqueue(DeviceAction.Connected);

            System.Threading.Monitor.Exit(queue);

            // Signalled after the lock is released, so the woken consumer can take the lock at
            // once.
            threadDeviceActionWait.Set();
        }

        /// <summary>
        /// Stops the watcher, clears the run flag, and signals the event so a blocked consumer
        /// wakes, sees the flag and exits. Queued actions are not processed.
        /// </summary>
        public void Dispose()
        {
            if (Watcher != null)
                Watcher.Stop();

            continueRunning = false;
            threadDeviceActionWait.Set();
        }

        public List<uint> ReadLedColorDefaults()
        {
            // Always returns null.
            return null;
        }

        public DeviceStatus ForceConnection()
        {
            if (s3ModeInProgress == true)
                return DeviceStatus.Disconnected;

            return forceOpenELCDevice();
        }

        public bool SetActiveVentingFixedPositionPersistent(VentsPosition position)
        {
            if (!IsConnected)
                return false;

            // Pauses 4 s before writing.
            System.Threading.Thread.Sleep(4000);

            // An 8-byte block, so it fits in one chunk: byte 0 holds the position and the rest
            // stay zero.
            byte[] payload = new byte[8];
            payload[0] = (byte)position;

            bool response = writeMultiplePackets(DataID.VentsFixedPositionPersistentInRAM, payload, payload.Length);

            // Only after the persistent value is written is the vent move command sent.
            if (response)
                response = SetActiveVentingFixedPosition(position);

            return response;
        }
        public bool MoveVentsOnDemand()
        {

            if (!IsConnected)
                return false;

            // Pauses 4 s before the move command.
            System.Threading.Thread.Sleep(4000);

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.CaptainAction;
            payload[2] = (byte)DataTypes.ModifierCaptain.VentsMove;

            bool response = SendCommand(payload);

            return response;
        }
        public bool SetActiveVentingPowerOnBehavior(VentsPosition position)
        {
            // Unlike the other vent setters, this one has no IsConnected check or pause; the
            // IsConnected check in SendCommand makes writeMultiplePackets fail on its first send
            // when disconnected.
            byte[] payload = new byte[8];
            payload[0] = (byte)position;

            return writeMultiplePackets(DataID.VentsPowerOnBehavior, payload, payload.Length);
        }

        public bool SetActiveVentsTrigger(VentsReference elementID, UInt16 triggerValue)
        {
            if (!IsConnected)
                return false;

            System.Threading.Thread.Sleep(400);

            byte[] payload = new byte[8];
            payload[0] = (byte)elementID;
            // The trigger value goes big-endian in bytes 1 and 2 of the block; for example, 0xFFFF
            // gives 0xFF, 0xFF.
            payload[1] = (byte)((triggerValue & 0xFF00) >> 8);
            payload[2] = (byte)(triggerValue & 0xFF);

            return writeMultiplePackets(DataID.VentsTrigger, payload, payload.Length);
        }

        public ThermalConfiguration ReadThermalConfiguration()
        {
            return HIDevice.GetThermalConfiguration();
        }

        public ThermalElement ReadSensorTemperature(SensorID sensorID)
        {
            double celsiusDegrees = 0;

            byte[] commandPayload = new byte[REPORT_LENGTH];

            commandPayload[1] = (byte)DataTypes.Action.DataSensorValueRequested;
            // The sensor ID is masked to 7 bits, clearing bit 7.
            commandPayload[2] = (byte)((byte)sensorID & 0x7F);
            commandPayload[3] = 0x00;

            bool response = SendCommand(commandPayload);

            if (!response)
                return new SensorElement(0, false);

            // Waits 400 ms before reading the reply.
            System.Threading.Thread.Sleep(400);

            byte[] payload = new byte[REPORT_LENGTH];

            payload[0] = 0x01;

            response = HIDevice.GetReport(APPLICATION_PID, payload, REPORT_LENGTH);

            // The temperature is taken as a whole number from byte 0 of the reply; it stays 0 if
            // the read fails.
            if (response)
                celsiusDegrees = payload[0];

            // The reply echoes the requested ID in byte 1, and the result is checked only when it
            // matches the ID that was sent.
            bool isChecked = commandPayload[2] == payload[1];

            return new SensorElement(celsiusDegrees, isChecked);
        }

        public ThermalElement ReadRPMFan(FanID fanID)
        {
            var fanSpeed = 0;
            var RPMPercent = 0;

            byte[] commandPayload = new byte[REPORT_LENGTH];

            commandPayload[1] = (byte)DataTypes.Action.DataRPMSValueRequested;
            commandPayload[2] = (byte)((byte)fanID & 0x7F);
            commandPayload[3] = 0x00;

            bool response = SendCommand(commandPayload);

            if (!response)
                return new FanElement(0, 0, false);

            System.Threading.Thread.Sleep(400);

            byte[] payload = new byte[REPORT_LENGTH];

            payload[0] = 0x01;

            response = HIDevice.GetReport(APPLICATION_PID, payload, REPORT_LENGTH);

            if (response)
            {
                // Bytes 0 and 1 hold the RPM big-endian: 0x04, 0xB0 gives 1200. Byte 2 is a duty
                // value from 0 to 255 scaled to a percentage: 128 gives 50.2, rounded to 50.
                fanSpeed = payload[0];
                fanSpeed = fanSpeed << 8; // mSB byte First
                fanSpeed = fanSpeed | payload[1];

                RPMPercent = (int)Math.Round(((double)payload[2] / 255 * 100), 0);
            }

            // The reply echoes the fan ID in byte 3.
            bool isChecked = commandPayload[2] == payload[3];

            return new FanElement(fanSpeed, RPMPercent, isChecked);
        }

        public void SetFanControlMode(FanMode fanMode)
        {
            if (!IsConnected)
                return;

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.FanModeCommande;
            payload[2] = (byte)DataTypes.FanID.BothZones;
            payload[3] = (byte)fanMode;

            // Up to 5 tries: send, wait 500 ms, read the mode back, and stop once it matches. The
            // caller is not told whether it ever matched.
            for (int index = 0; index < SET_FAN_MODE_MAX_ITERATION; index++)
            {
                SendCommand(payload);
                System.Threading.Thread.Sleep(SET_FAN_MODE_DELAY);

                FanMode responseFanMode = HIDevice.GetFanMode();

                if (fanMode == responseFanMode)
                    break;
            }
        }

        public void SetFixedFanSpeed(FanID fanID, int perc)
        {
            if (!IsConnected)
                return;

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.FanFixedSpeedCommande;
            payload[2] = (byte)((byte)fanID & 0x7F);
            payload[3] = (byte)perc;

            // Sends the same command 3 times, 300 ms apart, without reading it back; perc is
            // truncated to a byte.
            for (int index = 0; index < SET_FAN_SPEED_MAX_ITERATION; index++)
            {
                System.Threading.Thread.Sleep(SET_FAN_SPEED_DELAY);
                SendCommand(payload);
            }
        }

        public void EnteringIntoS3()
        {
            // Set before Hid is told, so insert events from this point on do not reopen the
            // device.
            s3ModeInProgress = true;

            HIDevice.EnteringIntoS3();
        }

        public void ResumingFromS3()
        {
            HIDevice.ResumingFromS3();
            // Reopens the device before clearing the flag, so queued reconnects are still refused
            // until this call returns.
            forceOpenELCDevice();
            s3ModeInProgress = false;
        }

        public bool SetDimligths(DimLigthsMode mode, int brightness)
        {
            // Always returns false.
            return false;
        }

        public bool SetActiveVentingFixedPosition(VentsPosition position)
        {
            // Has no IsConnected check of its own; SendCommand returns false when disconnected.
            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.CaptainAction;
            payload[2] = (byte)DataTypes.ModifierCaptain.VentsProgrammedPosition;
            payload[3] = (byte)position;

            bool response = SendCommand(payload);

            return response;
        }

        public bool GetFanCurveDataCRC(out int crc)
        {
            crc = -1;

            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];
            payload[1] = (byte)DataTypes.Action.DataConfigHandling;
            // Sub-code 0x08 requests the CRC, which comes back big-endian in reply bytes 1 and 2:
            // 0x12, 0x34 gives 0x1234.
            payload[2] = 0x08;

            bool ret = SendCommand(payload);
            if (ret == false)
                return false;

            byte[] readPayload = new byte[REPORT_LENGTH];
            readPayload[0] = 0x01;

            ret = HIDevice.GetReport(APPLICATION_PID, readPayload, REPORT_LENGTH);

            if (ret == true)
                crc = (readPayload[1] << 8) + readPayload[2];

            return ret;
        }

        public bool GetFanCurveDataVersion(out int version)
        {
            version = -1;

            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];
            payload[1] = (byte)DataTypes.Action.DataConfigHandling;
            // Sub-code 0x07 requests the version, which comes back in reply byte 1.
            payload[2] = 0x07;

            bool ret = SendCommand(payload);
            if (ret == false)
                return false;

            byte[] readPayload = new byte[REPORT_LENGTH];
            readPayload[0] = 0x01;

            ret = HIDevice.GetReport(APPLICATION_PID, readPayload, REPORT_LENGTH);

            if (ret == true)
                version = readPayload[1];

            return ret;
        }

        public bool EraseFanCurveData()
        {

            if (!IsConnected)
                return false;

            byte[] payload = new byte[REPORT_LENGTH];

            payload[1] = (byte)DataTypes.Action.DataConfigHandling;
            payload[2] = 0x07;

            bool ret = SendCommand(payload);
            if (ret == false)
                return false;

            // The result only tells whether the send succeeded; no reply is read.
            return true;
        }
        /// <summary>
        /// Returning null gives this remoting object an infinite lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
