/*
 * Reads an Excel workbook of register sheets and turns it into compact hex data files, in two
 * calls that must run in order. Read opens the workbook through Excel interop and turns each
 * worksheet into a FanCurveSetupDataClass holding model, configuration, version and the register
 * rows to keep, appending each one to the shared ListFanCurveSetup. Process then walks that list
 * and writes one text file per entry. Each file is a run of six-digit hex records (two address
 * bytes, one value byte) closed by a revision record. Both methods catch exceptions from their
 * main work and report through a bool result and an out message.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Excel = Microsoft.Office.Interop.Excel;
using System.Globalization;
using System.IO;

namespace FanCurveToolsDomain
{
    /// <summary>
    /// Holds the workbook and output paths plus the list that links Read to Process; the same
    /// instance must be used for both calls.
    /// </summary>
    public class ReaderFileClass : ReaderFile
    {
        #region variables

        /// <summary>
        /// Default workbook path, used by Read unless SourceFileName is set first.
        /// </summary>
        private string sourceFileName = "c:\\Deimos_ver2_SMSC_HEX_formatted.xlsx";        
        /// <summary>
        /// Template for output names: Process inserts model, configuration and version before its
        /// last dot, so the name must contain a dot or Insert throws and Process reports the error.
        /// </summary>
        private string dataFileName = "c:\\fancurvedata.dat";

        #endregion

        #region constants

        /// <summary>
        /// Column A marker, compared case-insensitively, after which rows are treated as register
        /// rows.
        /// </summary>
        private const string offset = "offset";
        private const string configuration = "configuration";
        private const string end = "end";

        /// <summary>
        /// Written as the address part of the closing revision record; as X4 it becomes "0400".
        /// </summary>
        private const int revisionOffset = 1024;

        #endregion

        #region properties

        public string SourceFileName
        {
            get
            {
                return sourceFileName;
            }
            set
            {
                sourceFileName = value;
            }
        }

        public string DataFileName
        {
            get
            {
                return dataFileName;
            }
            set
            {
                dataFileName = value;
            }
        }        

        #endregion
        /// <summary>
        /// Filled by Read with one entry per worksheet and consumed by Process; Read appends to it
        /// and never clears it.
        /// </summary>
        public List<FanCurveSetupDataClass> ListFanCurveSetup = new List<FanCurveSetupDataClass>();

        #region methods

        /// <summary>
        /// read the source excel file
        /// </summary>
        public bool Read(out string msg)
        {
            bool success = true;
            msg = string.Empty;

            Excel.Application excelApplObj = new Excel.Application();
            Excel.Workbook excelWorkbookObj = null;
            Excel.Sheets excelSheetsObj = null;
            Excel.Worksheet excelWorksheetObj = null;
            Excel.Range excelRng = null;

            // Per-sheet scan state: step is the 1-based row in column A, offsetFlag turns on at
            // the marker row and endFlag stops the row loop.
            int sheetIndex = 0;
            bool endFlag = false, offsetFlag = false;
            int step = 1;

            FanCurveSetupDataClass dataSetup;
            List<RegistryInfoClass> lstRegistryInfo;            

            try
            {
                excelWorkbookObj = (Excel.Workbook)excelApplObj.Workbooks.Open(sourceFileName,
                    Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing);

                excelSheetsObj = excelWorkbookObj.Sheets;

                // Excel sheet collections are 1-based, so the loop runs from 1 through Count
                // inclusive.
                for (sheetIndex = 1; sheetIndex <= excelSheetsObj.Count; sheetIndex++)
                {
                    excelWorksheetObj = (Excel.Worksheet)excelSheetsObj[sheetIndex];

                    // Reset for each sheet, so a marker found on one sheet does not carry over to
                    // the next.
                    endFlag = false;
                    offsetFlag = false;
                    step = 1;

                    dataSetup = new FanCurveSetupDataClass();
                    lstRegistryInfo = new List<RegistryInfoClass>();
                    // The lazy first group stops at the first underscore, so a sheet named
                    // "M1_Base_X" gives Model "M1" and Configuration "Base_X".
                    Match activeMatch = Regex.Match(excelWorksheetObj.Name, @"^(.*?)_(.*)$", RegexOptions.IgnoreCase);

                    if (activeMatch.Success && activeMatch.Groups.Count > 2)
                    {
                        dataSetup.Model = activeMatch.Groups[1].Value;
                        dataSetup.Configuration = activeMatch.Groups[2].Value;
                    }
                    else
                    {
                        msg = "Invalid worksheet name format, format must be <model>_<configuration>";
                        success = false;
                        // Stops at the first badly named sheet; sheets already read stay in
                        // ListFanCurveSetup and Read returns false.
                        break;
                    }

                    // Cells uses [row, column], so [3, 6] is row 3, column F.
                    excelRng = (Excel.Range)excelWorksheetObj.Cells[3, 6]; //F3

                    if (excelRng.Cells.Value2 != null)
                    {
                        int intValue = 0;
                        // A non-integer F3 value is stored as version -1 instead of failing the
                        // read.
                        dataSetup.Version = int.TryParse(excelRng.Cells.Value2.ToString(), out intValue) ? intValue : -1;
                    }
                    else
                    {
                        // Setting success false here also skips the column A scan below.
                        msg = "Missing version in the F3 cell place.";
                        success = false;
                    }

                    // The scan starts at row 1 whatever the version result; rows before the marker
                    // only advance step.
                    while (endFlag == false && success)
                    {
                        excelRng = (Excel.Range)excelWorksheetObj.Cells[step, 1]; //column A data

                        // A blank column A cell ends the sheet only after the marker, so blank
                        // rows above the marker are passed over.
                        if (excelRng.Cells.Value2 == null && offsetFlag)
                        {
                            endFlag = true;
                        }
                        else
                        {
                            var cellValue = (excelRng.Cells.Value2 == null)
                                ? string.Empty : excelRng.Cells.Value2.ToString().ToUpper();

                            if (cellValue.Length > 0)
                            {
                                if (offsetFlag == false)
                                {
                                    // Only the marker row itself sets the flag; that row is never
                                    // read as a register row.
                                    offsetFlag = (cellValue == offset.ToUpper());
                                }
                                else
                                {
                                    // Column D must read "RW" (any case) for the row to be kept.
                                    excelRng = (Excel.Range)excelWorksheetObj.Cells[step, 4];  //column D data

                                    var value = ((excelRng.Cells.Value2 == null)
                                            ? false : (excelRng.Cells.Value2.ToString().ToUpper() == "RW"));

                                    bool rwFlag = value;

                                    // Column F must read "TRUE" (any case); Excel booleans give
                                    // "True" from ToString, which also matches after ToUpper.
                                    excelRng = (Excel.Range)excelWorksheetObj.Cells[step, 6];  //column F data

                                    value = ((excelRng.Cells.Value2 == null)
                                            ? false : (excelRng.Cells.Value2.ToString().ToUpper() == "TRUE"));

                                    bool lastFlag = value;

                                    if (rwFlag)
                                    {
                                        if (lastFlag)
                                        {
                                            // A kept row stores the column A address text and the
                                            // column C value text unparsed; Process parses them
                                            // later.
                                            RegistryInfoClass registryRow = new RegistryInfoClass();
                                            registryRow.Registry = (((Excel.Range)excelWorksheetObj.Cells[step, 1]).Cells.Value2).ToString();
                                            registryRow.AWValue = (((Excel.Range)excelWorksheetObj.Cells[step, 3]).Cells.Value2).ToString();
                                            lstRegistryInfo.Add(registryRow);
                                        }
                                    }
                                }
                            }

                            // Advances only when the loop goes on, so the blank row that ended the
                            // scan is not counted.
                            step++;
                        }
                    }

                    // Every sheet that gets this far is added, even when no rows qualified and the
                    // list is empty.
                    dataSetup.RegistryList = lstRegistryInfo;
                    ListFanCurveSetup.Add(dataSetup);
                } //end for
            }
            catch (Exception ex)
            {
                // The full exception text replaces any earlier message.
                msg = ex.ToString();
                success = false;
            }

            // Cleanup runs whether or not the try failed, so Excel is closed and quit on both
            // paths.
            if (excelWorkbookObj != null) excelWorkbookObj.Close(null, null, null);
            if (excelApplObj != null)
            {
                if (excelApplObj.Workbooks != null) excelApplObj.Workbooks.Close();
                excelApplObj.Quit();
            }
            //release com objects to fully kill excel process from running in the background            
            if (excelApplObj != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(excelApplObj);
            if (excelWorkbookObj != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(excelWorkbookObj);
            if (excelWorksheetObj != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(excelWorksheetObj);
            if (excelSheetsObj != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(excelSheetsObj);

            //set COM objects to null
            excelWorksheetObj = null;
            excelWorkbookObj = null;
            excelApplObj = null;
            excelSheetsObj = null;

            //force garbage collector to run (slow release of com objects)
            GC.Collect();

            return success;
        }

        /// <summary>
        /// create the fancurve data file based on first entry
        /// </summary>
        /// <exception cref="System.IO.IOException">any file i/o operation exception</exception>
        public bool Process(out string msg)
        {
            // Read must have run with at least one sheet; otherwise nothing is written.
            if (ListFanCurveSetup.Count == 0)
            {
                msg = "The Fan curve data is empty.";
                return false;
            }
            else
            {
                msg = string.Empty;
            }

            bool success = true;
            TextWriter tw = null;
            string fileName;

            try
            {
                foreach (FanCurveSetupDataClass dataSetup in ListFanCurveSetup)
                {
                    // With the default template and Model "M1", Configuration "Base", Version 7
                    // this gives "c:\fancurvedata_M1_Base_7.dat", uppercased on the next line.
                    fileName = dataFileName.Insert(dataFileName.LastIndexOf('.'), "_" + dataSetup.Model + "_" + dataSetup.Configuration + "_" + dataSetup.Version);
                    fileName = fileName.ToUpper();

                    // The file is created or overwritten; the writer is closed at the end of each
                    // entry.
                    tw = new StreamWriter(fileName);

                    foreach (RegistryInfoClass info in dataSetup.RegistryList)
                    {
                        // An entry for which ContainsDoubleEntry is true carries a low and a high
                        // register, and the one with the smaller address is written first.
                        if (info.ContainsDoubleEntry)
                        {
                            // Only a lowercase "0x" prefix is removed, because AllowHexSpecifier
                            // accepts bare hex digits only.
                            int lowReg = int.Parse(info.LowRegistryEntry.Replace("0x", ""), NumberStyles.AllowHexSpecifier);
                            int highReg = int.Parse(info.HighRegistryEntry.Replace("0x", ""), NumberStyles.AllowHexSpecifier);

                            if (lowReg < highReg)
                            {
                                byte AWValue = byte.Parse(info.LowRegistryAWValue.Replace("0x", ""), NumberStyles.AllowHexSpecifier);
                                // Record format: address high byte, address low byte, then value,
                                // each as two uppercase hex digits; address 0x1A2B with value 0x05
                                // gives "1A2B05".
                                string aw = ((byte)((lowReg >> 8) & 0xFF)).ToString("X2") +
                                                        ((byte)(lowReg & 0xFF)).ToString("X2") +
                                                        AWValue.ToString("X2");

                                tw.Write(aw);

                                AWValue = byte.Parse(info.HighRegistryAWValue.Replace("0x", ""), NumberStyles.AllowHexSpecifier);
                                aw = ((byte)((highReg >> 8) & 0xFF)).ToString("X2") +
                                                        ((byte)(highReg & 0xFF)).ToString("X2") +
                                                        AWValue.ToString("X2");

                                tw.Write(aw);
                            }
                            else
                            {
                                // Reached when the high address is lower or the two are equal, so
                                // the high entry goes first here.
                                byte AWValue = byte.Parse(info.HighRegistryAWValue.Replace("0x", ""), NumberStyles.AllowHexSpecifier);
                                string aw = ((byte)((highReg >> 8) & 0xFF)).ToString("X2") +
                                                        ((byte)(highReg & 0xFF)).ToString("X2") +
                                                        AWValue.ToString("X2");

                                tw.Write(aw);

                                AWValue = byte.Parse(info.LowRegistryAWValue.Replace("0x", ""), NumberStyles.AllowHexSpecifier);
                                aw = ((byte)((lowReg >> 8) & 0xFF)).ToString("X2") +
                                                        ((byte)(lowReg & 0xFF)).ToString("X2") +
                                                        AWValue.ToString("X2");

                                tw.Write(aw);
                            }
                        }
                        else
                        {
                            // Addresses above 0xFFFF keep only their lower 16 bits in the record
                            // because of the byte masks.
                            int regr = int.Parse(info.Registry.Replace("0x", ""), NumberStyles.AllowHexSpecifier);
                            byte AWValue = byte.Parse(info.AWValue.Replace("0x", ""), NumberStyles.AllowHexSpecifier);
                            string aw = ((byte)((regr >> 8) & 0xFF)).ToString("X2") +
                                                    ((byte)(regr & 0xFF)).ToString("X2") +
                                                    AWValue.ToString("X2");

                            tw.Write(aw);
                        }
                    }

                    // Version 7 gives "0400" + "07" = "040007", appended after all register
                    // records.
                    string revision = revisionOffset.ToString("X4") + Convert.ToByte(dataSetup.Version).ToString("X2");

                    tw.Write(revision);

                    // msg collects one line per file written, each prefixed by a newline.
                    msg += Environment.NewLine + fileName;

                    tw.Close();
                }
            }
            catch (Exception ex)
            {
                // Closes the file that was being written when the error occurred; files completed
                // earlier stay on disk.
                if (tw != null)
                {
                    tw.Close();
                }

                msg = ex.ToString();
                success = false;
            }

            return success;
        }

        #endregion
    }
}
