/*
 * Describes the native function-pointer table of a plugin object: the shared base slots come
 * first, then one IntPtr for each plugin callback.
 */
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

/// <summary>
/// Sequential layout with Pack = 1 makes each slot's offset follow declaration order, so inserting,
/// removing or reordering a field shifts every later slot.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmPluginVTable {
	public BaseVTable baseVTable;
	public IntPtr GetTypeI;
	public IntPtr OnInitPlugin;
	public IntPtr OnPluginMessage;
	public IntPtr OnInitVisual;
	public IntPtr OnInitParamsVisual;
	public IntPtr OnObjectCreated;
	public IntPtr OnQueryCreateChild;
	public IntPtr OnQueryDeleteObject;
	public IntPtr OnQueryRemoveObject;
	public IntPtr OnQueryChangeParentObject;
	public IntPtr OnQueryImportChildren;
	public IntPtr OnPreParentChanged;
	public IntPtr OnParentChanged;
	public IntPtr IsSupportFeature;
	public IntPtr GetDefaultNewObjectParams;
	public IntPtr OnCommand;
	public IntPtr GetAdditionalIcons;
	public IntPtr GetAdditionalName;
	public IntPtr OverrideMainIcon;
	public IntPtr GetAdditionalContextMenu;
	public IntPtr GetSortName;
}
