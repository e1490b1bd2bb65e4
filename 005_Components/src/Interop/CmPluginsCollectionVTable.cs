/*
 * Packed function-pointer table for a plugins collection: the base slots, then CreateEnumerator
 * and AddCmPlugin.
 */
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmPluginsCollectionVTable {
	public BaseVTable baseVTable;
	public IntPtr CreateEnumerator;
	public IntPtr AddCmPlugin;
}
