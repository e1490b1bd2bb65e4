/*
 * Packed function-pointer table for a reverse-path collection: the base slots, then an enumerator
 * factory and the tree id and name.
 */
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmReversePathCollectionVTable {
	public BaseVTable baseVTable;
	public IntPtr CreateEnumerator;
	public IntPtr GetTreeId;
	public IntPtr GetTreeName;
}
