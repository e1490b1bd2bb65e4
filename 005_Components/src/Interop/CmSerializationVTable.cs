/*
 * Packed sequential function-pointer table that CmSerializationMethodsTable fills. Slot offsets
 * follow declaration order, so the fields must not be reordered.
 */
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmSerializationVTable {
	public BaseVTable baseVTable;
	public IntPtr GetSourceType;
	public IntPtr GetSourceId;
	public IntPtr GetData;
	public IntPtr SetSourceId;
	public IntPtr SetSourceType;
	public IntPtr SetData;
}
