/*
 * Packed sequential function-pointer table that CmProgressDialogMethodsTable fills and pins for
 * native callers. Each slot's offset follows declaration order, so the fields must not be
 * reordered.
 */
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
unsafe public struct CmProgressDialogVTable {
	public BaseVTable baseVTable;
	public IntPtr SetWindowTitleText;
	public IntPtr SetLabelText;
	public IntPtr SetCancelButtonText;
	public IntPtr SetRange;
	public IntPtr SetMaximum;
	public IntPtr SetMinimum;
	public IntPtr SetValue;
	public IntPtr Show;
	public IntPtr Exec;
	public IntPtr Hide;
	public IntPtr Close;
	public IntPtr Reset;
	public IntPtr Cancel;
	public IntPtr HideCancelButton;
}
