/*
 * Packed function-pointer table for a reverse-path item: the base slots, then Type and Id.
 */
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmReversePathItemVTable {
	public BaseVTable baseVTable;
	public IntPtr Type;
	public IntPtr Id;
}
