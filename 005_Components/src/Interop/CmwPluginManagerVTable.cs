using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

/// <summary>
/// Packed function-pointer table for the plugin manager: the base slots, then GetPluginsCollection
/// and Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmwPluginManagerVTable {
	public BaseVTable baseVTable;
	public IntPtr GetPluginsCollection;
	public IntPtr Size;
}
