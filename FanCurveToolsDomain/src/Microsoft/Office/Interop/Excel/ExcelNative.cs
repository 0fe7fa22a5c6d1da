/*
 * Declares local COM interfaces that the runtime matches to Excel's own interfaces by Guid,
 * holding a small set of members for working with workbooks, sheets and cells. Workbooks.Open
 * yields a Workbook, whose Sheets property yields Sheets. The Sheets indexer returns an untyped
 * dispatch object, and Range.Cells yields a Range that is indexed by row and column.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// TypeIdentifier with this Guid makes the runtime treat this interface as equivalent to
	/// Excel's interface of the same identity.
	/// </summary>
	[ComImport,  
	 Guid("000208DA-0000-0000-C000-000000000046"), 
	 TypeIdentifier]
	public interface _Workbook
	{
		/// <summary>
		/// LCIDConversion(3) makes the runtime pass the locale identifier as a fourth argument,
		/// after the three optional variants.
		/// </summary>
		[DispId(277), LCIDConversion(3)]
		void Close([In, Optional, MarshalAs(UnmanagedType.Struct)] object SaveChanges, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object RouteWorkbook);
		Sheets Sheets { [DispId(485)] [return: MarshalAs(UnmanagedType.Interface)] get; }
	}
	
	[ComImport,  
	 DefaultMember("_Default"), 
	 Guid("000208DB-0000-0000-C000-000000000046"), 
	 TypeIdentifier]
	public interface Workbooks : IEnumerable
	{
		/// <summary>
		/// With LCIDConversion(0), the locale identifier is the only argument passed.
		/// </summary>
		[DispId(277), LCIDConversion(0)]
		void Close();
		/// <summary>
		/// LCIDConversion(15) places the locale identifier after CorruptLoad, the fifteenth
		/// declared parameter; omitted optional arguments can be passed as Type.Missing.
		/// </summary>
		[DispId(1923), LCIDConversion(15)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Workbook Open([In, MarshalAs(UnmanagedType.BStr)] string Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object UpdateLinks, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Format, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Origin, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Delimiter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Editable, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Notify, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Converter, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CorruptLoad);
	}

	[ComImport,  
	 Guid("00020846-0000-0000-C000-000000000046"), 
	 InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
	 TypeIdentifier]
	public interface Range
	{
		/// <summary>
		/// DispId(0) marks the default member, so this indexer reads or writes a cell by row and
		/// column index.
		/// </summary>
		[IndexerName("_Default")]
		object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object RowIndex, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
		{
			[MethodImpl(MethodImplOptions.PreserveSig), DispId(0)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.PreserveSig), DispId(0)]
			[param: In, Optional, MarshalAs(UnmanagedType.Struct)]
			set;
		}
		object Value2
		{
			[MethodImpl(MethodImplOptions.PreserveSig), DispId(1388)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[MethodImpl(MethodImplOptions.PreserveSig), DispId(1388)]
			[param: In, MarshalAs(UnmanagedType.Struct)]
			set;
		}
		Range Cells
		{
			[MethodImpl(MethodImplOptions.PreserveSig), DispId(238)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport,  
	Guid("000208D7-0000-0000-C000-000000000046"), 
	TypeIdentifier]
	public interface Sheets : IEnumerable
	{
		int Count { [DispId(118)] get; } 
		/// <summary>
		/// The getter marshals the sheet as a plain dispatch object, which callers must cast to a
		/// concrete sheet type.
		/// </summary>
		[IndexerName("_Default")]
		object this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}
	}
}
