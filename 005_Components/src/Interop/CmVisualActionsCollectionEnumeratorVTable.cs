using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

/// <summary>
/// Packed function-pointer table for enumerating a visual-actions collection: the base slots, then
/// First, Next, Eof and Current.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmVisualActionsCollectionEnumeratorVTable {
	public BaseVTable baseVTable;
	public IntPtr First;
	public IntPtr Next;
	public IntPtr Eof;
	public IntPtr Current;
}
