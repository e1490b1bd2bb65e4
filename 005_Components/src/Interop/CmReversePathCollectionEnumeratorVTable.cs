/*
 * Packed function-pointer table for enumerating a reverse-path collection: the base slots, then
 * First, Next, Eof and Current.
 */
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmReversePathCollectionEnumeratorVTable {
	public BaseVTable baseVTable;
	public IntPtr First;
	public IntPtr Next;
	public IntPtr Eof;
	public IntPtr Current;
}
