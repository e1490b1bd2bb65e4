using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

/// <summary>
/// Packed function-pointer table for a visual-actions collection: the base slots followed only by
/// CreateEnumerator.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmVisualActionsCollectionVTable {
	public BaseVTable baseVTable;
	public IntPtr CreateEnumerator;
}
