/*
 * Stand-in for Excel (the Excel.Application COM server) and its interop assembly
 * Microsoft.Office.Interop.Excel, with the types and members the fan-curve tools (FanCurveToolsDomain) call:
 * Application (Workbooks, Quit), Workbooks (Open, Close), Workbook (Sheets, Close), Sheets (Count,
 * [index]), Worksheet (Name, Cells) and Range ([row, column], Cells, Value2). Open reads the real
 * .xlsx (or .xls) workbook through the ExcelDataReader package; Value2 gives a cell's value as
 * Excel does (a number as double, text as string, TRUE/FALSE as bool, an empty cell as null).
 *
 * The tools release Excel's objects with Marshal.ReleaseComObject, which takes COM objects only,
 * so the objects it releases are COM objects here too: managed classes deriving from a COM class,
 * whose IUnknown ExtensibleClassFactory makes (a plain managed object's) instead of CoCreateInstance.
 * Mono looks the COM class's constructor up as an internal call, so a no-op one is registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        Workbooks Workbooks { get; }
        void Quit();
    }

    public interface Workbooks : IEnumerable
    {
        void Close();
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad);
    }

    public interface _Workbook
    {
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
        Sheets Sheets { get; }
    }

    public interface Workbook : _Workbook { }

    public interface Sheets : IEnumerable
    {
        int Count { get; }
        [IndexerName("_Default")]
        object this[object Index] { get; }
    }

    public interface Worksheet
    {
        string Name { get; }
        Range Cells { get; }
    }

    public interface Range
    {
        [IndexerName("_Default")]
        object this[object RowIndex, object ColumnIndex] { get; }
        object Value2 { get; }
        Range Cells { get; }
    }

    /// <summary>The COM class Excel's released objects derive from.</summary>
    [ComImport, Guid("5A1E7C0D-3B2F-4E51-9C8A-0F6D2B7E4A13")]
    public class ComObject { }

    static class ComObjects
    {
        delegate void Constructor(IntPtr self);
        static readonly Constructor none = self => { };
        static bool registered;

        [DllImport("__Internal")]
        static extern void mono_add_internal_call(string name, IntPtr method);

        /// <summary>Called by each derived class's static constructor, as ExtensibleClassFactory asks.</summary>
        public static void Register()
        {
            if (!registered && Type.GetType("Mono.Runtime") != null)
                mono_add_internal_call(typeof(ComObject).FullName + "::.ctor", Marshal.GetFunctionPointerForDelegate(none));
            registered = true;
            ExtensibleClassFactory.RegisterObjectCreationCallback(aggregator => Marshal.GetIUnknownForObject(new object()));
        }
    }

    public class ApplicationClass : ComObject, Application
    {
        static ApplicationClass() { ComObjects.Register(); }

        readonly WorkbooksClass workbooks = new WorkbooksClass();
        public Workbooks Workbooks => workbooks;
        public void Quit() => workbooks.Close();
    }

    class WorkbooksClass : Workbooks
    {
        readonly List<Workbook> open = new List<Workbook>();

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            var sheets = new List<Worksheet>();
            using (var stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int column = 0; column < row.Length; column++) row[column] = reader.GetValue(column);
                        rows.Add(row);
                    }
                    sheets.Add(new WorksheetClass(reader.Name, rows));
                } while (reader.NextResult());
            }
            var workbook = new WorkbookClass(new SheetsClass(sheets));
            open.Add(workbook);
            return workbook;
        }

        public void Close() => open.Clear();
        public IEnumerator GetEnumerator() => open.GetEnumerator();
    }

    public class WorkbookClass : ComObject, Workbook
    {
        static WorkbookClass() { ComObjects.Register(); }

        readonly Sheets sheets;
        internal WorkbookClass(Sheets sheets) { this.sheets = sheets; }
        public Sheets Sheets => sheets;
        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }

    public class SheetsClass : ComObject, Sheets
    {
        static SheetsClass() { ComObjects.Register(); }

        readonly List<Worksheet> sheets;
        internal SheetsClass(List<Worksheet> sheets) { this.sheets = sheets; }
        public int Count => sheets.Count;
        /// <summary>Sheets count from 1, or are named.</summary>
        public object this[object Index] => Index is string name ? sheets.Find(s => s.Name == name) : sheets[Convert.ToInt32(Index) - 1];
        public IEnumerator GetEnumerator() => sheets.GetEnumerator();
    }

    public class WorksheetClass : ComObject, Worksheet
    {
        static WorksheetClass() { ComObjects.Register(); }

        readonly List<object[]> rows;
        internal WorksheetClass(string name, List<object[]> rows) { Name = name; this.rows = rows; }
        public string Name { get; }
        public Range Cells => new RangeClass(this, 1, 1);

        /// <summary>Rows and columns count from 1; a cell past the used ones is empty.</summary>
        internal object ValueAt(int row, int column)
        {
            if (row < 1 || row > rows.Count || column < 1 || column > rows[row - 1].Length) return null;
            object value = rows[row - 1][column - 1];
            return value is DBNull ? null : value;
        }
    }

    /// <summary>The sheet's cells from one cell on; its value is that cell's.</summary>
    class RangeClass : Range
    {
        readonly WorksheetClass sheet;
        readonly int row, column;

        public RangeClass(WorksheetClass sheet, int row, int column) { this.sheet = sheet; this.row = row; this.column = column; }

        public object this[object RowIndex, object ColumnIndex] =>
            new RangeClass(sheet, row + Convert.ToInt32(RowIndex) - 1, column + Convert.ToInt32(ColumnIndex) - 1);
        public Range Cells => this;
        public object Value2 => sheet.ValueAt(row, column);
    }
}
