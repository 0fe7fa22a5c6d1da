/*
 * Uploads a fan-curve hex file to the board, checks it, and reads the board's fan-curve version.
 * WriteFanCurve parses the file's first line into bytes and sends them in eight-byte commands. It
 * then resets persistent data and compares a CRC of the sent payload with the CRC the board
 * reports. Any failing step returns false.
 */
using System;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication.Core.Classes;
using System.IO;

namespace GarriVel.ThermalControls.Communication.PID0x519.Classes
{
    class FanCurveUpgraderClass : FanCurveUpgrader
    {
        public string FanCurveDataFile
        {
            get;
            set;
        }

        public API API { get; set; }

        public bool WriteFanCurve()
        {
            byte[] fanCurveDataBytesWithCRC = null;

            try
            {
                if (API.IsWritingFirmware)
                {
                    return false;
                }

                if (!File.Exists(FanCurveDataFile))
                {
                    return false;
                }

                var result=true;

                using (StreamReader streamReader = new StreamReader(FanCurveDataFile))
                {
                    string fanCurveDataLine;

                    try
                    {
                        var isValid = true;
                        if ((fanCurveDataLine = streamReader.ReadLine()) != null)
                        {
                            // Each byte takes two hex characters. An odd-length line throws on the
                            // last Substring, and the outer catch turns that into false.
                            fanCurveDataBytesWithCRC = new byte[fanCurveDataLine.Length / 2];

                            // Each outer pass opens a write, fills command bytes 1 to 8 (byte 0
                            // stays zero) and sends the command. Example: 20 hex characters give
                            // 10 bytes. The first command carries bytes 0-7; the second carries
                            // bytes 8-9 with its other six slots zero. Then i reaches 20 and the
                            // loop ends.
                            for (int i = 0, j = 0; i < fanCurveDataLine.Length && isValid != false; )
                            {
                                isValid = API.WriteStart(DataID.THERMAL);
                                
                                byte[] command = new byte[9];

                                for (int k = 1; k < 9 && isValid != false; k++)
                                {
                                    var byteString = fanCurveDataLine.Substring(i, 2);
                                    command[k] = fanCurveDataBytesWithCRC[j++] = Byte.Parse(byteString, System.Globalization.NumberStyles.AllowHexSpecifier);
                                    i += 2;
                                    // Turns false once the line is used up, which stops the
                                    // filling early. SendCommand's result then overwrites it, so a
                                    // short last chunk is still sent.
                                    isValid = (i < fanCurveDataLine.Length);
                                }

                                isValid = API.SendCommand(command);

                            }
                        }
                        
                        API.WriteFinished();

                        result=isValid;

                    }
                    catch
                    {
                        result=false;
                    }

                }

                if (!result) {
                    return false;
                }

                // The board must report Ready after the persistent-data reset before the CRC is
                // checked.
                result=API.SendResetCommand(ResetModifiers.PersistentData)==DeviceStatus.Ready;

                if (!result) {
                    return false;
                }

                // Null only when the file has no line at all; the result then rests on the reset
                // alone. Fewer than three parsed bytes gives a negative array size, which throws
                // and ends in false.
                if (fanCurveDataBytesWithCRC != null)
                {
                    byte[] bytes = new byte[fanCurveDataBytesWithCRC.Length - 3]; //"-3" removes last 3 bytes that contains the CRC
                    Array.Copy(fanCurveDataBytesWithCRC, bytes, fanCurveDataBytesWithCRC.Length - 3);                    
                    // The CRC is seeded with 0 and covers the payload without its trailing three
                    // bytes. It must equal the value the board reports.
                    var version=FanCurveDataHelper.ComputeCRC(0,bytes);                                        

                    var result2=0;                    
                    result = API.GetFanCurveDataCRC(out result2);
                    if (!result) {
                        return false;
                    }
                    result = version == result2;
                }

                return result;
            }
            catch { }

            return false;
        }

        public int GetFanCurveVersion()
        {

            var version = -1;

            API.GetFanCurveDataVersion(out version);

            // There is no firmware-write check or exception handling here. Board values of 255 or
            // more become -1, so 12 stays 12 and 255 gives -1.
            if (version >= byte.MaxValue)
            {
                version = -1;
            }

            return version;
        }
    }
}
