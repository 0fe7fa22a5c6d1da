using System;
using System.IO;
using System.Text;
using System.Threading;

namespace GarriVel.MasterIOBoard.Communication.PID0x513
{
    /// <summary>
    /// These Bootloader Commands are working with F34x CPU.
    /// </summary>
    public class BootloaderCommunication
    {
        //  In MCU
        const uint MEMORY_SIZE = 0x8000;          // 32 kBytes
        const uint PAGE_SIZE = 0x200;         // 512 bytes
        const byte APP_START_PAGE = 0x09;
        /// <summary>
        /// 0x1200 = APP_START_PAGE 9 * PAGE_SIZE 512. Parsed data below this address is rejected as
        /// outside application space.
        /// </summary>
        const uint APP_START_ADDR = 0x1200;
        const uint APP_STOP_PAGE = 0x3E;
        const byte FLASH_KEY0 = 0xA5;
        const byte FLASH_KEY1 = 0xF1;
        const byte REPORT_ID_CC = 0x01; // Command byte id
        const byte REPORT_ID_CCR = 0x81;  // Command-Response byte id
        const byte REPORT_CC_SIZE = 0x3C;
        const byte REPORT_CCR_SIZE = 0x3C;
        const byte REPORT_ID_RDSDATA = 0xFE;  // RDS Data packets. Must be integer in the range 2 - 254. Device should accept a packet size of up to 255 bytes.
        const byte REPORT_RDSDATA_SIZE = 0x08;  // Not used
        const byte REPORT_ID_BL = 0x02;  // Bootloader Command byte id
        const byte REPORT_ID_BLR = 0x82;  // Bootloader Command-Response byte id
        const byte REPORT_BL_SIZE = 0x3C;
        const byte REPORT_BLR_SIZE = 0x3C;
        // Bootloader protocol commands
        const byte BL_ErasePage = 0xF1;
        const byte BL_WriteBytes = 0xF2;
        const byte BL_CRCPage = 0xF3;       // FWRev 2.20 and newer
        const byte BL_WriteValidation = 0xF4;
        const byte BL_ExitBootload = 0xF5;
        const byte BL_BootloaderVersion = 0xF6;       // FWRev 2.20 and newer
        const byte BL_SetFlashKeyCodes = 0xF7;
        const byte BL_GenerateFinalCRC = 0xF8;  // FWRev 2.20 and newer
        // Bootloader Response commands
        const byte BLR_ErasePage = 0x71;
        const byte BLR_WriteBytes = 0x72;
        const byte BLR_CRCPage = 0x73;
        const byte BLR_WriteValidation = 0x74;
        const byte BLR_ExitBootload = 0x75;
        const byte BLR_BootloaderVersion = 0x76;
        const byte BLR_SetFlashKeyCodes = 0x77;
        const byte BLR_GenerateFinalCRC = 0x78;
        // Bootload commands sizes
        const byte BL_ErasePage_Size = 3;
        const byte BL_WriteBytes_Size = 3;
        const byte BL_CRCPage_Size = 3;
        const byte BL_WriteValidation_Size = 3;
        const byte BL_ExitBootload_Size = 1;
        const byte BL_BootloaderVersion_Size = 6;
        const byte BL_SetFlashKeyCodes_Size = 3;
        // Constants
        const ushort VID_Bootloader = 0x187C;       // Vendor ID
        /// <summary>
        /// A board shows up under its product ID in normal mode and under that ID with bit 15 set
        /// in bootloader mode (0x513 and 0x8513, 0x522 and 0x8522).
        /// </summary>
        ushort PID_Bootloader { get { return hid.BootloaderPID; } }       // ELC bootload mode
        const byte COMMAND_SUCCESS = 0x00;
        const byte COMMAND_FAIL = 0x01;
        const byte COMMAND_CRC_PASSED = 0xC0;       // Bootloader protocol CRC result
        const byte COMMAND_CRC_FAILED = 0xC1;
        const byte COMMAND_FLASH_ENABLED = 0x80;
        const byte COMMAND_FLASH_PROTECTED = 0x81;


        // MemoryImage array contents
        byte[] MemoryImage = new byte[MEMORY_SIZE];
        // PageFlags array holds the 64 page values for the above 32kB image map.
        byte[] PageFlags = new byte[MEMORY_SIZE / PAGE_SIZE];



        byte[] BootloaderVersion = new byte[4];
        byte BLR_CommandStatus = COMMAND_SUCCESS;
        const ushort F347_USERSPACE = 0x7DF8;         // Start of US
        const ushort F347_VALIDATION_ADDRESS = 0x7DFC;          // on 32k Flash device Address of FWRev Info
        ushort BLR_CRCreceived;
        ushort BLR_AddressReceived;

        bool FlashWriteProtected = false;

        uint BLversion = 0;

        /// <summary>
        /// The board's Hid, opened on the bootloader before the bootloader commands are sent.
        /// </summary>
        private readonly Hid hid;

        public BootloaderCommunication(Hid hid)
        {
            this.hid = hid;
        }

        #region Public Functions
        /// <summary>
        /// Send Bootloader command.
        /// </summary>
        public void CallBootloader()
        {
            Hid local = new Hid();

            // The device is looked up by its normal-mode ID; 0x187C is the same vendor as
            // VID_Bootloader.
            if (local.FindDevice(0x187C, hid.ApplicationPID))
            {
                local.OpenDevice();
                byte[] array = new byte[9];

                // Report ID 2 with the boot command in the next byte. BootMode is sent first, then
                // ForceBootMode, both on the same handle before closing.
                array[0] = 2;
                array[1] = (byte)OutputCommand.BootMode;
                IntPtr deviceHandle = local.GetDeviceHandle();
                local.SetReport(array, 9, 0);
                array[1] = (byte)OutputCommand.ForceBootMode;
                local.SetReport(array, 9, 0);
                local.CloseElcDevice(deviceHandle);
            }
        }



        /// <summary>
        /// Send the Bootloader Packet from the host.
        /// </summary>
        /// <param name="hHandle">Device Handle</param>
        /// <param name="Command">Command Data</param>
        /// <param name="PacketLength">Packet Length</param>
        /// <param name="Parameters">All the Parameters</param>
        /// <returns>Bool for error</returns>
        private bool SendBootloadCommand(IntPtr hHandle, byte Command, byte PacketLength, byte[] Parameters)
        {
            uint nRead;

            byte[] Buffer = new byte[REPORT_BL_SIZE + 1];
            // Prepare the command, of ELC report ID we choose Hid here and the total packet length are the outputs.
            Buffer[0] = REPORT_ID_BL;
            // PacketLength counts the command byte plus its parameters, so only PacketLength - 1
            // parameter bytes are copied. The Parameters array must hold at least that many bytes.
            Buffer[1] = PacketLength;   // Report size = Length + Command + parameters + CRC
            Buffer[2] = Command;        // 1st output = command

            for (byte i = 0; i < (PacketLength - 1); i++)
            {
                Buffer[i + 3] = Parameters[i];      // After report ID and packet size bytes are the Parameters
            }
            // Always sends the full report size plus the report ID byte, whatever PacketLength
            // says. Any unused tail of the buffer stays zero.
            bool flag = hid.SendReport(hHandle, Buffer, (REPORT_BL_SIZE + 1));        // Send the message to device

            if (!flag)      // If fail, early quit.
            {
                BLR_CommandStatus = COMMAND_FAIL;
                return flag;
            }

            // Exit gets no response read, so the wait for a reply is skipped and success is
            // assumed once the send works.
            if (Command == BL_ExitBootload) // Early quit if this is exit bootloader mode.
            {
                BLR_CommandStatus = COMMAND_SUCCESS;
                return flag;
            }

            if (Command == BL_CRCPage)      // Before reading CRC, wait a bit so something can happen inside the Chipset.
            {
                // The device needs time to compute the page CRC before it can answer. Reading
                // sooner would return before the result is ready.
                Thread.Sleep(100); // ~100ms delay is required here (2008-11-13)
            }

            nRead = 0;      // Read the new bytes in, if there are any.            
            flag = hid.ReceiveReport(hHandle, Buffer, REPORT_BLR_SIZE + 1, nRead);
            if (!flag)      // If fail, early quit.
            {
                BLR_CommandStatus = COMMAND_FAIL;
                return flag;
            }

            // A reply is accepted only when it carries the bootloader response report ID and its
            // command byte is the sent command minus 0x80 (0xF2 becomes 0x72). Any other reply
            // leaves BLR_CommandStatus and the received CRC, address and version fields as they
            // were, so callers see the previous status.
            if ((Buffer[0] == REPORT_ID_BLR) && (Buffer[2] == (Command - 0x80)))        // Parse the returned bytes
            {
                BLR_CommandStatus = Buffer[3];

                if (Buffer[2] == BLR_WriteBytes)
                {
                    // Multi-byte values come back low byte first: bytes 4,5 are the CRC and bytes
                    // 6,7 the flash address the device wrote to.
                    BLR_CRCreceived = (ushort)((Buffer[5] * 0x100) + Buffer[4]);
                    BLR_AddressReceived = (ushort)((Buffer[7] * 0x100) + Buffer[6]);
                }
                if ((Buffer[2] == BLR_CRCPage) || (Buffer[2] == BLR_GenerateFinalCRC))
                {
                    BLR_CRCreceived = (ushort)((Buffer[5] * 0x100) + Buffer[4]);
                }
                if (Buffer[2] == BLR_BootloaderVersion)
                {
                    BootloaderVersion[0] = Buffer[4];
                    BootloaderVersion[1] = Buffer[5];
                    BootloaderVersion[2] = Buffer[6];
                    BootloaderVersion[3] = Buffer[7];
                }
            }

            return flag;
        }


        /// <summary>
        /// Fills the memory with HEX 0xFF
        /// </summary>
        public void InitializeBuffers() // Fill with HEX 0xFF
        {
            // Erased flash reads 0xFF, so bytes not covered by the HEX file are sent and
            // CRC-checked as 0xFF.
            for (uint i = 0; i < MEMORY_SIZE; i++)
            {
                MemoryImage[i] = 0xFF;
            }

            for (uint j = 0; j < (MEMORY_SIZE / PAGE_SIZE); j++)      // 32 kB / 512 bytes = 64 pages
            {
                PageFlags[j] = 0;
            }
        }



        /// <summary>
        /// Parses the Hex file.
        /// </summary>
        /// <param name="filename">Filename</param>
        /// <returns>If the file was parsed fine, otherwise false.</returns>
        public bool ParseHexFile(string filename)
        {
            bool flag = true;

            FileStream readStream = File.OpenRead(filename);

            long StreamLength = readStream.Length;

            if (StreamLength == 0)        // Early exit.
            {
                readStream.Close();
                return false;
            }

            int BytesReadSoFar = 0;

            // Each field is read as two raw ASCII characters packed into a ushort (first char in
            // the high byte) and decoded afterwards by ConvertHexToByte. Example: ":10120000"
            // gives length 0x10, address 0x1200, type 0.
            while (BytesReadSoFar < StreamLength)        // keep looking for lines
            {
                byte ch = (byte)readStream.ReadByte();
                BytesReadSoFar += 1;

                // A byte other than ':' at a line start ends parsing. This is also how reading
                // stops after a line ending longer than two bytes.
                if (ch != 0x3A)                        // At the start of each line must be a colon char
                    break;
                byte local_zero = 0;
                byte current_byte = (byte)readStream.ReadByte();
                ushort RecordLength = Convert.ToUInt16(current_byte << 8);      // 2 HEX chars = 1 Byte Length
                BytesReadSoFar += 1;

                current_byte = (byte)readStream.ReadByte();
                RecordLength |= current_byte;                              // 2 HEX chars = 1 Byte Length

                BytesReadSoFar += 1;
                current_byte = (byte)readStream.ReadByte();
                BytesReadSoFar += 1;
                // Location32 holds four address characters; the high pair is decoded from bits
                // 31..16 and the low pair from bits 15..0.
                uint Location32 = Convert.ToUInt32(current_byte);                          // 2 bytes ADDRESS High
                Location32 <<= 24;

                current_byte = (byte)readStream.ReadByte();
                BytesReadSoFar += 1;
                Location32 |= (Convert.ToUInt32(current_byte) << 16);

                current_byte = (byte)readStream.ReadByte();
                BytesReadSoFar += 1;
                Location32 |= (Convert.ToUInt32(current_byte) << 8);                      // 2 bytes ADDRESS Low

                current_byte = (byte)readStream.ReadByte();
                BytesReadSoFar += 1;
                Location32 |= (Convert.ToUInt32(current_byte));

                current_byte = (byte)readStream.ReadByte();
                BytesReadSoFar += 1;
                ushort RecordType = Convert.ToUInt16(current_byte << 8);                    // 2 HEX chars = 1 Byte Record type

                current_byte = (byte)readStream.ReadByte();
                BytesReadSoFar += 1;
                RecordType |= current_byte;                             // 2 HEX chars = 1 Byte Record type

                if (BytesReadSoFar >= StreamLength)
                    break;          // safety

                // Despite its name, this holds the decoded record length. It is used as the data
                // byte count below.
                byte CumulativeChecksum = ConvertHexToByte(RecordLength);
                // Intel HEX checksum rule: the length, address high, address low, type, every data
                // byte and the checksum byte must sum to 0 mod 256. The byte addition wraps, so
                // local_zero ends at 0 for a valid line.
                local_zero += CumulativeChecksum;


                ushort Location16 = Convert.ToUInt16(ConvertHexToByte(Convert.ToUInt16(Location32 >> 16)) & 0xff);        // 2 HEX chars = 1 Byte ADDRESS High
                Location16 <<= 8;
                local_zero += Convert.ToByte(Location16 >> 8);

                ushort Location16low = Convert.ToUInt16((Location32 & 0xffff));
                Location16 |= Convert.ToUInt16(ConvertHexToByte(Location16low));                              // 2 HEX chars = 1 Byte ADDRESS Low
                local_zero += (byte)Location16;

                RecordType = ConvertHexToByte(RecordType);
                local_zero += Convert.ToByte(RecordType);

                if (RecordType == 0)        // Hex data line
                {
                    byte i;

                    for (i = 0; i < CumulativeChecksum; i++)
                    {
                        current_byte = (byte)readStream.ReadByte();
                        BytesReadSoFar += 1;
                        ushort tmp16 = Convert.ToUInt16(current_byte << 8);       // 2 HEX chars = 1 Byte

                        current_byte = (byte)readStream.ReadByte();
                        BytesReadSoFar += 1;
                        tmp16 |= current_byte;

                        if (BytesReadSoFar >= StreamLength)
                            break;
                            
                        // RecordType is reused here to hold the decoded data byte.
                        RecordType = ConvertHexToByte(tmp16);

                        // Every data byte must lie in 0x1200..0x7FFF. One byte outside this range
                        // fails the whole file.
                        if ((Location16 + i) < APP_START_ADDR || (Location16 + i) >= MEMORY_SIZE) // Check if it is in the Application space
                        {
                            flag = false;      // Quit, something wrong
                            break;          // Break out or for loop
                        }

                        MemoryImage[Location16 + i] = Convert.ToByte(RecordType);  // Copy data into Buffer
                        // Address >> 9 is the page number, because 512 = 2^9. Example: 0x1234 >> 9
                        // = 9.
                        PageFlags[((Location16 + i) >> 9)] = 1;         // 0x200 = 512
                        local_zero += Convert.ToByte(RecordType);
                    }

                    if (!flag)      // Something wrong, early exit
                        break;

                    if (BytesReadSoFar >= StreamLength)
                        break;

                    current_byte = (byte)readStream.ReadByte();
                    BytesReadSoFar += 1;
                    ushort tmpx16 = Convert.ToUInt16(current_byte << 8);           // 2 HEX chars = 1 Byte CRC

                    current_byte = (byte)readStream.ReadByte();
                    BytesReadSoFar += 1;
                    tmpx16 |= current_byte;

                    if (BytesReadSoFar >= StreamLength)
                        break;

                    byte crc = ConvertHexToByte(tmpx16);
                    local_zero += crc;

                    if (local_zero != 0)        // Checksum of the data line does not match. Error!
                    {
                        flag = false;      // Not correct
                        break;          // Break out or for loop
                    }

                    // The two bytes read here are taken to be the CR LF line ending; a second byte
                    // that is already the next line's colon is put back.
                    current_byte = (byte)readStream.ReadByte();
                    BytesReadSoFar += 1;
                    RecordType = Convert.ToUInt16(current_byte << 8);                // Line ending

                    if (BytesReadSoFar >= StreamLength)
                        break;

                    current_byte = (byte)readStream.ReadByte();
                    BytesReadSoFar += 1;
                    RecordType |= current_byte;
                    if (current_byte == 0x3A)       // Single-byte line ending: this is the next line's colon
                    {
                        readStream.Seek(-1, SeekOrigin.Current);
                        BytesReadSoFar -= 1;
                    }

                    if (BytesReadSoFar >= StreamLength)
                        break;
                }
                else                        // HEX file end record
                {
                    // Type 1 (end of file) stops parsing with success. Any other type besides 0
                    // makes the file fail.
                    if (RecordType == 1)
                        break;
                    else
                    {
                        flag = false;
                        break;
                    }
                }
            }

            // Reaching the end of the stream counts as failure. A valid file must still have bytes
            // left after its end record, such as its final line ending.
            if (BytesReadSoFar >= StreamLength)
                flag = false;

            readStream.Close();

            return flag;
        }


        /// <summary>
        /// Convert the 2 bytes of HEX text to 1 byte of data (binary)
        /// </summary>
        /// <param name="hex">HEX Text (2 chars)</param>
        /// <returns>Byte value</returns>
        static byte ConvertHexToByte(ushort hex)
        {
            byte my_hex = 0;            // expression variable

            // Only '0'-'9' and uppercase 'A'-'F' are decoded. Any other character, including
            // lowercase hex, adds 0 to that nibble without an error.
            int tmp = Convert.ToByte((byte)((hex >> 8) & 0xff));

            switch (tmp)                                // First byte
            {
                case '0':
                    my_hex |= 0x00;                   // same as =0x00; useful if need more clues what happens
                    break;
                case '1':
                    my_hex |= 0x01;
                    break;
                case '2':
                    my_hex |= 0x02;
                    break;
                case '3':
                    my_hex |= 0x03;
                    break;
                case '4':
                    my_hex |= 0x04;
                    break;
                case '5':
                    my_hex |= 0x05;
                    break;
                case '6':
                    my_hex |= 0x06;
                    break;
                case '7':
                    my_hex |= 0x07;
                    break;
                case '8':
                    my_hex |= 0x08;
                    break;
                case '9':
                    my_hex |= 0x09;
                    break;
                case 'A':
                    my_hex |= 0x0A;
                    break;
                case 'B':
                    my_hex |= 0x0B;
                    break;
                case 'C':
                    my_hex |= 0x0C;
                    break;
                case 'D':
                    my_hex |= 0x0D;
                    break;
                case 'E':
                    my_hex |= 0x0E;
                    break;
                case 'F':
                    my_hex |= 0x0F;
                    break;
            }

            my_hex <<= 4;                               // Shift the byte to left side

            // Second HEX chars part
            switch (hex & 0xff)                     // Second byte
            {
                case '0':
                    my_hex |= 0x00;                   // same as =0x00; useful if need more clues what happens
                    break;
                case '1':
                    my_hex |= 0x01;
                    break;
                case '2':
                    my_hex |= 0x02;
                    break;
                case '3':
                    my_hex |= 0x03;
                    break;
                case '4':
                    my_hex |= 0x04;
                    break;
                case '5':
                    my_hex |= 0x05;
                    break;
                case '6':
                    my_hex |= 0x06;
                    break;
                case '7':
                    my_hex |= 0x07;
                    break;
                case '8':
                    my_hex |= 0x08;
                    break;
                case '9':
                    my_hex |= 0x09;
                    break;
                case 'A':
                    my_hex |= 0x0A;
                    break;
                case 'B':
                    my_hex |= 0x0B;
                    break;
                case 'C':
                    my_hex |= 0x0C;
                    break;
                case 'D':
                    my_hex |= 0x0D;
                    break;
                case 'E':
                    my_hex |= 0x0E;
                    break;
                case 'F':
                    my_hex |= 0x0F;
                    break;
            }

            return my_hex;
        }


        /// <summary>
        /// Called by CRC check function to calculate the CRC
        /// Calculations done with 16-bit accumulator based on the CCITT-16 polynomial
        /// </summary>
        /// <param name="crc">CRC</param>
        /// <param name="nextbyte">Next byte</param>
        /// <returns>New CRC</returns>
        static ushort UpdateCRC(ushort crc, byte nextbyte)      // Get crc value and next byte, return new CRC
        {
            // This is the reflected CCITT form: it shifts right and XORs with 0x8408, which is
            // 0x1021 bit-reversed. Callers start from 0, and the result must match the device's
            // calculation bit for bit.
            crc ^= nextbyte;
            for (int count = 0; count < 8; count++)
            {
                if ((crc & 0x01) == 0x01)       // If LSB == 1
                {
                    crc = (ushort)(crc >> 1);
                    crc = (ushort)(crc ^ 0x8408);
                }
                else
                    crc = (ushort)(crc >> 1);
            }
            return crc;
        }

        #endregion

        #region Bootloader Send

        byte Send_BL_ErasePage(ushort EraseAddress)
        {
            IntPtr hHandle;
            byte[] BytesRead = new byte[3];     

            // Each flash command unlocks flash, sends, then locks again. After the lock,
            // FlashWriteProtected is true only if the lock command itself was sent.
            if (FlashWriteProtected)
            {
                WriteEnableFlashMemory(); // Ensure flash write/erase enabled
            }

            if (FlashWriteProtected) return COMMAND_FLASH_PROTECTED;

            BytesRead[0] = (byte)EraseAddress;    // Low byte
            BytesRead[1] = (byte)(EraseAddress >> 8);    // High byte

            hHandle = hid.GetDeviceHandle();

            SendBootloadCommand(hHandle, BL_ErasePage, BL_ErasePage_Size, BytesRead);
            WriteProtectFlashMemory();

            // The device status is returned only when flash was locked again afterwards. Otherwise
            // the result is reported as protected.
            if (FlashWriteProtected) return BLR_CommandStatus;
            else return COMMAND_FLASH_PROTECTED;

        }



        // Writes the validation bytes to flash
        public byte Send_BL_WriteValidation()       // Must be called per reflashing procedure
        {
            IntPtr hHandle;
            byte[] BytesRead = new byte[3];     

            if (FlashWriteProtected)
            {
                WriteEnableFlashMemory(); // Ensure flash write/erase enabled
            }

            if (FlashWriteProtected) return COMMAND_FLASH_PROTECTED;

            // These two bytes are the fixed parameters of the validation command.
            BytesRead[0] = 0xc2;
            BytesRead[1] = 0x3D;

            hHandle = hid.GetDeviceHandle();

            SendBootloadCommand(hHandle, BL_WriteValidation, BL_WriteValidation_Size, BytesRead);
            WriteProtectFlashMemory();

            // COMMAND_FLASH_ENABLED (0x80) is non-zero, so a failed re-lock reads as a failure to
            // callers that test against 0.
            if (!FlashWriteProtected) return COMMAND_FLASH_ENABLED;
            else return BLR_CommandStatus;

        }

        // Writes a block of bytes from the buffer to flash  (must Erase Page First)
        byte Send_BL_WriteBytes(ushort WriteAddress, byte BytesToWrite)
        {
            byte crc;
            byte i;
            IntPtr hHandle;

            if (FlashWriteProtected)
            {
                WriteEnableFlashMemory(); // Ensure flash write/erase enabled
            }

            if (FlashWriteProtected) return COMMAND_FLASH_PROTECTED;

            // The array is 3 + n long but holds 2 address bytes plus n data bytes. Packet length 3
            // + n makes SendBootloadCommand copy exactly those 2 + n. Example: n = 50 gives packet
            // length 53, which fits the 60-byte report.
            byte[] BytesRead = new byte[BL_WriteBytes_Size + BytesToWrite];

            BytesRead[0] = (byte)WriteAddress;    // Low address byte       // Sets address and bytes section
            BytesRead[1] = (byte)(WriteAddress >> 8);    // High address byte

            for (i = 0; i < BytesToWrite; i++)          // Sets the bytes array from memory + address area
            {
                BytesRead[i + 2] = MemoryImage[i + WriteAddress];
            }

            hHandle = hid.GetDeviceHandle();

            SendBootloadCommand(hHandle, BL_WriteBytes, (byte)(BL_WriteBytes_Size + BytesToWrite), BytesRead);
            WriteProtectFlashMemory();

            if (!FlashWriteProtected) return COMMAND_FLASH_ENABLED;

            crc = BLR_CommandStatus;

            // Check the device's reply against a CRC of the same bytes taken from MemoryImage,
            // starting from 0.
            if (BLR_CommandStatus == COMMAND_SUCCESS)
            {
                ushort CalculatedCRC = 0x00;
                for (int j = 0; j < BytesToWrite; j++)
                {
                    CalculatedCRC = UpdateCRC(CalculatedCRC, MemoryImage[j + WriteAddress]);
                }
                if (CalculatedCRC != BLR_CRCreceived)
                    crc = COMMAND_CRC_FAILED;      // used to error check writes

                // The echoed write address is compared only when the bootloader version parsed to
                // 0x200.
                if ((BLversion == PAGE_SIZE) && (BLR_AddressReceived != WriteAddress))
                    crc = COMMAND_FAIL;      // used to error check writes
            }

            return crc;
        }

        public void ExitBootloader()
        {
            Hid hidTemp = new Hid();

            byte[] Parameters = new byte[BL_ExitBootload_Size];
            IntPtr hHandle = hid.GetDeviceHandle();
            SendBootloadCommand(hHandle, BL_ExitBootload, BL_ExitBootload_Size, Parameters);
            hHandle = hid.GetDeviceHandle();
            // -1 is the invalid-handle value, so close is skipped when there is no open device.
            if (hHandle.ToInt32() != -1)
                hidTemp.CloseElcDevice(hHandle);
        }

        public bool Upgrade()
        {
            // Starting at page 9, find the last page that holds data. PageToLoad ends one past
            // it, so empty pages between data pages are erased as well.
            byte PageToLoad = APP_START_PAGE;
            /* Go past the last page in Buffer with contents */
            for (byte p = APP_START_PAGE; p < PageFlags.Length; p++)
                if (PageFlags[p] != 0)
                    PageToLoad = (byte)(p + 1);

            // The last data page may be at most 0x3E; otherwise the image is too large for
            // application flash.
            if ((APP_STOP_PAGE) < (PageToLoad - 1))
                return false;


            // Two pages past the data are also erased, unless that would run toward the top of
            // flash. Example: data in pages 9..11 gives PageToLoad 12 and then 14, so pages 9..13
            // are erased.
            if (PageToLoad < 0x3C)
                PageToLoad = (byte)(PageToLoad + 2); //Dont add 2 pages on the END


            // This must run before the loop, because BLversion decides whether the page CRC and
            // address checks run.
            Send_BL_GetVersion(out BLversion);

            // The validation page is erased first. Until validation is written again, the device
            // does not hold a complete validated image.
            Send_BL_ErasePage(F347_VALIDATION_ADDRESS);    // validation space (located in last page of flash)

            if (BLR_CommandStatus != COMMAND_SUCCESS)
                return false;
            // This for statement depends on if we retain 1st PageToLoad must be 0x09
            for (byte i = APP_START_PAGE; i < PageToLoad; i++)
            {
                ushort CurrentProgPageAddress;

                // The status is preset to fail, so a reply that is not accepted cannot carry over
                // an earlier success.
                BLR_CommandStatus = COMMAND_FAIL;

                CurrentProgPageAddress = (ushort)(i * PAGE_SIZE);   // Page Size = 512. So we got 9 * 512 = 4608 0x1200 Address

                Send_BL_ErasePage(CurrentProgPageAddress);

                /*	See if page was erased, exit if problem */
                if (BLR_CommandStatus != COMMAND_SUCCESS)
                    return false;


                /* If there is a program page to load, send/write it (512 bytes) */
                if (PageFlags[i] != 0)
                {
                    // Send the 500 bytes from buffer to chipset. No sleeps in between.
                    for (uint j = 0; j < 500; j += 50)          // We write 500 bytes + 12 = (512 one page).
                    {
                        byte state = Send_BL_WriteBytes((ushort)(CurrentProgPageAddress + j), 50);
                        // Any non-zero result (fail, CRC failed, flash enabled or protected)
                        // aborts the upgrade right away and leaves the device in bootloader mode.
                        if (state != COMMAND_SUCCESS) return false;           // Problem send byte
                    }

                    byte result = Send_BL_WriteBytes((ushort)(CurrentProgPageAddress + 500), 12);
                    if (result != COMMAND_SUCCESS) return false;              // Problem send byte

                    /*	Ensure bytes were written correctly; check CRC of the whole page
                        for V2.20 CRC_Update bootloader.
                    */
                    if (BLversion == PAGE_SIZE)
                    {
                        result = Send_BL_CRCPage(CurrentProgPageAddress);
                        // A page that passes returns COMMAND_CRC_PASSED (0xC0), not 0.
                        if (result != COMMAND_CRC_PASSED) return false;              // Problem send CRC
                    }
                }
            }
            return true;
        }


        // Re-enables flash write protection. A failure of the command sent before it stays in
        // BLR_CommandStatus rather than being overwritten by the lock's reply.
        void WriteProtectFlashMemory()
        {
            byte commandStatus = BLR_CommandStatus;
            byte[] BytesRead = new byte[2];
            // Zero key codes lock flash again. FLASH_KEY0 and FLASH_KEY1 unlock it.
            BytesRead[0] = 0x00;
            BytesRead[1] = 0x00;

            // The flag is preset to the opposite state and switched only after the key-code
            // command is sent. A failed send therefore leaves it showing as not protected.
            FlashWriteProtected = false;
            IntPtr hHandle = hid.GetDeviceHandle();
            bool bResult = SendBootloadCommand(hHandle, BL_SetFlashKeyCodes, BL_SetFlashKeyCodes_Size, BytesRead);
            if (bResult == true)
                FlashWriteProtected = true;
            if (commandStatus != COMMAND_SUCCESS)
                BLR_CommandStatus = commandStatus;
        }

        // Removes flash write protection
        void WriteEnableFlashMemory()
        {
            byte[] BytesRead = new byte[2];
            BytesRead[0] = FLASH_KEY0;    // Unlock code
            BytesRead[1] = FLASH_KEY1;   // Unlock code

            // Preset to protected, so a failed unlock makes callers return
            // COMMAND_FLASH_PROTECTED.
            FlashWriteProtected = true;

            IntPtr hHandle = hid.GetDeviceHandle();
            bool bResult = SendBootloadCommand(hHandle, BL_SetFlashKeyCodes, BL_SetFlashKeyCodes_Size, BytesRead);
            if (bResult == true)
                FlashWriteProtected = false;
        }

        private byte Send_BL_CRCPage(ushort PageAddress)
        {
            byte[] BytesRead = new byte[3];
            // The status is preset to fail, so a reply that is not accepted returns fail rather
            // than an earlier status.
            BLR_CommandStatus = COMMAND_FAIL;
            BytesRead[0] = (byte)PageAddress;     // Low byte      // Set Address arrays              
            BytesRead[1] = (byte)(PageAddress >> 8);     // High byte

            IntPtr hHandle = hid.GetDeviceHandle();

            SendBootloadCommand(hHandle, BL_CRCPage, BL_CRCPage_Size, BytesRead);


            if (BLR_CommandStatus == COMMAND_SUCCESS)
            {
                ushort CalculatedCRC = 0x0;
                for (uint ConsecutiveBytes = 0; ConsecutiveBytes < PAGE_SIZE; ConsecutiveBytes++)
                {
                    // The whole 512-byte page is checked, including bytes the HEX file left at
                    // 0xFF.
                    CalculatedCRC = UpdateCRC(CalculatedCRC, MemoryImage[ConsecutiveBytes + PageAddress]);
                }

                if (CalculatedCRC != (BLR_CRCreceived))
                    BLR_CommandStatus = COMMAND_CRC_FAILED;
                else
                    BLR_CommandStatus = COMMAND_CRC_PASSED;
            }

            return BLR_CommandStatus;

        }


        public byte Send_BL_GetFinalCRC()                                              // we Receive fresh CRC from device and we compare to BLR_CRCreceived
        {
            ushort CalculatedCRC = 0x00;
            uint Memory = MEMORY_SIZE;
            uint myPageUsed = 0;

            for (uint i = 0; i < (Memory / PAGE_SIZE); i++)      // Set number of pages based on MEMORY SIZE!
            {
                if (PageFlags[i] != 0)
                {
                    // One past the last page with data. It is then used as an upper page index.
                    myPageUsed = i + 1;	 // Locates the final [used] page in the space,
                }
            }

            // Two pages are added, in the same way as Upgrade, unless the value is already 0x3C or
            // more.
            if (myPageUsed < 0x3c)
                myPageUsed = myPageUsed + 0x02;

            byte[] Parameters = new byte[3]; // Address bytes index..

            Parameters[0] = 0x00;
            Parameters[1] = 0x00;

            IntPtr hHandle = hid.GetDeviceHandle();
            for (byte i = APP_START_PAGE; i < myPageUsed; i++)                       // Pages start from 0x0009 (4608_DEC)
            {
                 if (PageFlags[i] != 0)                              // If reached some page with data, then..
                {                                                   // Make the CRC... This calculation needs to be inside the loop..
                    ushort CurrentProgPageAddress =  (ushort) ( i * (PAGE_SIZE) );      // CurAddx

                    // One running CRC covers every flagged page in ascending order. The device
                    // must accumulate the same pages in the same order for the values to match.
                    for (ushort ConsecutiveBytes = 0; ConsecutiveBytes < PAGE_SIZE; ConsecutiveBytes++)
                    {
                        byte getByte = MemoryImage[CurrentProgPageAddress + ConsecutiveBytes];
                        CalculatedCRC = UpdateCRC(CalculatedCRC, getByte);
                    }
                }
            }
            SendBootloadCommand(hHandle, BL_GenerateFinalCRC, BL_CRCPage_Size, Parameters);

            if (BLR_CommandStatus == COMMAND_SUCCESS)
            {
                if (CalculatedCRC != BLR_CRCreceived)
                    BLR_CommandStatus = COMMAND_CRC_FAILED;
                else
                    BLR_CommandStatus = COMMAND_CRC_PASSED;
            }

            return BLR_CommandStatus;

        }


        public void Send_BL_GetVersion(out uint version)
        {
            byte[] Parameters = new byte[BL_BootloaderVersion_Size];

            IntPtr hHandle = hid.GetDeviceHandle();

            SendBootloadCommand(hHandle, BL_BootloaderVersion, BL_BootloaderVersion_Size, Parameters);

            // The version stays 0x100 when the command fails, when the second version byte is not
            // an ASCII digit, or when parsing throws.
            version = 0x100; // = 256 old PIC version and some F34x versions

            if (BLR_CommandStatus == COMMAND_SUCCESS)
            {
                try
                {
                    if ((BootloaderVersion[1] > 0x2f) && (BootloaderVersion[1] < 0x3a))
                    {
                        BootloaderVersion[0] -= 0x30;
                        BootloaderVersion[1] -= 0x30;
                        BootloaderVersion[2] -= 0x30;
                        BootloaderVersion[3] -= 0x30;

                        string sVersion = string.Concat(BootloaderVersion[0], BootloaderVersion[1], BootloaderVersion[2], BootloaderVersion[3]);
                        // The four characters are read as a hex number. For example, digits "0200"
                        // would give 0x200, which equals PAGE_SIZE and turns on the extra CRC
                        // checks.
                        version = Convert.ToUInt32(sVersion, 16);
                    }
                }
                catch { }
            }
        }
        #endregion

    }
}
