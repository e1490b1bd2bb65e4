/*
 * Exposes managed progress-dialog objects to native code through a table of C-callable function
 * pointers. Static delegate fields wrap each static forwarding method, interopTable stores their
 * function pointers, and interopTablePtr is the address of a pinned copy of that table. Each
 * native call passes a GCHandle as nint. The forwarder resolves it to its ICmProgressDialog target
 * and calls the matching interface method, which reports errors through the out Errc. Static
 * fields initialize in textual order, so the delegates, the table and the pointer must stay
 * declared in that sequence.
 */
using Drasazo;
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Components.Interop;

public unsafe static class CmProgressDialogMethodsTable {

	/// <summary>
	/// Each delegate is held in a static field so it stays reachable. A pointer from
	/// GetFunctionPointerForDelegate is valid only while its delegate has not been collected.
	/// </summary>
	public static BaseMethods.IidDelegate _iid = Iid;
	public static BaseMethods.ReferenceDelegate _addReference = AddReference;
	public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;
	public static SetWindowTitleTextDelegate _setWindowTitleText = SetWindowTitleText;
	public static SetLabelTextDelegate _setLabelText = SetLabelText;
	public static SetCancelButtonTextDelegate _setCancelButtonText = SetCancelButtonText;
	public static SetRangeDelegate _setRange = SetRange;
	public static SetMaximumDelegate _setMaximum = SetMaximum;
	public static SetMinimumDelegate _setMinimum = SetMinimum;
	public static SetValueDelegate _setValue = SetValue;
	public static ShowDelegate _show = Show;
	public static ExecDelegate _exec = Exec;
	public static HideDelegate _hide = Hide;
	public static CloseDelegate _close = Close;
	public static ResetDelegate _reset = Reset;
	public static CancelDelegate _cancel = Cancel;
	public static HideCancelButtonDelegate _hideCancelButton = HideCancelButton;

	/// <summary>
	/// Must be declared after the delegate fields. Declared before them, those fields would still
	/// be null here and GetFunctionPointerForDelegate would throw. Slots are assigned by name, so
	/// their order in this initializer doesn't matter; only the field order in
	/// CmProgressDialogVTable does.
	/// </summary>
	public static CmProgressDialogVTable interopTable = new() {
		baseVTable = new() {
			Iid = Marshal.GetFunctionPointerForDelegate(_iid),
			AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
			ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
		},
		SetWindowTitleText = Marshal.GetFunctionPointerForDelegate(_setWindowTitleText),
		SetLabelText = Marshal.GetFunctionPointerForDelegate(_setLabelText),
		SetCancelButtonText = Marshal.GetFunctionPointerForDelegate(_setCancelButtonText),
		SetRange = Marshal.GetFunctionPointerForDelegate(_setRange),
		SetMaximum = Marshal.GetFunctionPointerForDelegate(_setMaximum),
		SetMinimum = Marshal.GetFunctionPointerForDelegate(_setMinimum),
		SetValue = Marshal.GetFunctionPointerForDelegate(_setValue),
		Show = Marshal.GetFunctionPointerForDelegate(_show),
		Exec = Marshal.GetFunctionPointerForDelegate(_exec),
		Hide = Marshal.GetFunctionPointerForDelegate(_hide),
		Close = Marshal.GetFunctionPointerForDelegate(_close),
		Reset = Marshal.GetFunctionPointerForDelegate(_reset),
		Cancel = Marshal.GetFunctionPointerForDelegate(_cancel),
		HideCancelButton = Marshal.GetFunctionPointerForDelegate(_hideCancelButton),
	};

	/// <summary>
	/// Converts the interface's identifier to GuidMarshal for the base Iid slot. It takes no
	/// handle, so it answers for the type rather than an instance.
	/// </summary>
	public static GuidMarshal Iid()
		=> (GuidMarshal)ICmProgressDialog.Iid();

	/// <summary>
	/// i is an IntPtr made from a GCHandle to the managed dialog. If the handle's target isn't an
	/// ICmProgressDialog, the cast throws.
	/// </summary>
	public static uint AddReference(nint i)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).AddReference();

	public static uint ReleaseReference(nint i)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).ReleaseReference();

	/// <summary>
	/// Native callers pass the text as a null-terminated UTF-8 string, which is marshaled into a
	/// managed string before the forwarder runs. The label and cancel-button setters work the same
	/// way.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetWindowTitleTextDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string text, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetLabelTextDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string text, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetCancelButtonTextDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string text, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetRangeDelegate(nint interop, uint minimum, uint maximum, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetMaximumDelegate(nint interop, uint maximum, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetMinimumDelegate(nint interop, uint minimum, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void SetValueDelegate(nint interop, uint value, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void ShowDelegate(nint interop, out Errc ec);

	/// <summary>
	/// Unlike the other dialog calls, Exec hands a uint result back to the native caller as well as
	/// the error code.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate uint ExecDelegate(nint interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void HideDelegate(nint interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void CloseDelegate(nint interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void ResetDelegate(nint interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void CancelDelegate(nint interop, out Errc ec);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void HideCancelButtonDelegate(nint interop, out Errc ec);

	/// <summary>
	/// Each forwarder below resolves the handle the same way AddReference does and leaves setting
	/// the out Errc to the interface method.
	/// </summary>
	public static void SetWindowTitleText(nint i, string text, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).SetWindowTitleText(text, out ec);
	public static void SetLabelText(nint i, string text, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).SetLabelText(text, out ec);
	public static void SetCancelButtonText(nint i, string text, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).SetCancelButtonText(text, out ec);
	public static void SetRange(nint i, uint minimum, uint maximum, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).SetRange(minimum, maximum, out ec);
	public static void SetMaximum(nint i, uint maximum, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).SetMaximum(maximum, out ec);
	public static void SetMinimum(nint i, uint minimum, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).SetMinimum(minimum, out ec);
	public static void SetValue(nint i, uint value, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).SetValue(value, out ec);
	public static void Show(nint i, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).Show(out ec);
	public static uint Exec(nint i, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).Exec(out ec);
	public static void Hide(nint i, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).Hide(out ec);
	public static void Close(nint i, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).Close(out ec);
	public static void Reset(nint i, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).Reset(out ec);
	public static void Cancel(nint i, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).Cancel(out ec);
	public static void HideCancelButton(nint i, out Errc ec)
		=> ((ICmProgressDialog)GCHandle.FromIntPtr(i).Target).HideCancelButton(out ec);

	/// <summary>
	/// GCHandle.Alloc boxes interopTable, so the pinned memory is a copy taken at this point, and
	/// later writes to interopTable don't reach native callers. The handle isn't stored, so the
	/// copy stays pinned for the life of the process.
	/// </summary>
	private static nint MakeTablePtr()
		=> GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

	/// <summary>
	/// Declared last so interopTable is already built when MakeTablePtr runs. Declared earlier, it
	/// would pin a table whose slots are all zero.
	/// </summary>
	public static nint interopTablePtr = MakeTablePtr();
}
