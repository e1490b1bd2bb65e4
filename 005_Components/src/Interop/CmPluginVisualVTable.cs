/*
 * Packed sequential function-pointer table for a plugin visual: the base slots come first, then
 * one IntPtr for each visual callback. Offsets follow declaration order, so the fields must not be
 * reordered.
 */
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmPluginVisualVTable {
	public BaseVTable baseVTable;
	public IntPtr GetRevision;
	public IntPtr GetVersion;
	public IntPtr OnExitVisual;
	public IntPtr OnApply;
	public IntPtr OnDiscard;
	public IntPtr OnMsg;
	public IntPtr OnQueryDataChanged;
	public IntPtr GetWidget;
	public IntPtr OnVerification;
	public IntPtr OnSerialize;
	public IntPtr OnDeserialize;
}
