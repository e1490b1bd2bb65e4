using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

/// <summary>
/// Packed function-pointer table for a visual action: the base slots, then name, icon path, command
/// and shortcuts.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmVisualActionVTable {
	public BaseVTable baseVTable;
	public IntPtr Name;
	public IntPtr IconPath;
	public IntPtr Command;
	public IntPtr Shortcuts;
}
