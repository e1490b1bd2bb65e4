/*
 * Lets code holding an Arg<CmProgressDialogMarshal> drive a progress dialog wrapper directly, and
 * supplies the custom marshaler that converts these wrappers to and from native pointers. Every
 * extension forwards unchanged to the same-named method on arg.marshalObject. Each method comes in
 * two forms: one without an error code, and one that returns the code through out Errc. When going
 * to native, the marshaler accepts either an Arg or a bare wrapper. Each pointer coming back from
 * native is wrapped in a new CmProgressDialogMarshal.
 */
using Drasazo;
using Components.Interop;
using System.Runtime.InteropServices;

namespace Components;
/// <summary>
/// Each pair mirrors one wrapper method, and no argument is checked or transformed here. Ranges,
/// call order and error handling are therefore exactly those of CmProgressDialogMarshal.
/// </summary>
public static class CmProgressDialogMarshalArgExtensions {
  public static void SetWindowTitleText(this Arg<CmProgressDialogMarshal> arg, string text) => arg.marshalObject.SetWindowTitleText(text);
  public static void SetWindowTitleText(this Arg<CmProgressDialogMarshal> arg, string text, out Errc ec) => arg.marshalObject.SetWindowTitleText(text, out ec);
  public static void SetLabelText(this Arg<CmProgressDialogMarshal> arg, string text) => arg.marshalObject.SetLabelText(text);
  public static void SetLabelText(this Arg<CmProgressDialogMarshal> arg, string text, out Errc ec) => arg.marshalObject.SetLabelText(text, out ec);
  public static void SetCancelButtonText(this Arg<CmProgressDialogMarshal> arg, string text) => arg.marshalObject.SetCancelButtonText(text);
  public static void SetCancelButtonText(this Arg<CmProgressDialogMarshal> arg, string text, out Errc ec) => arg.marshalObject.SetCancelButtonText(text, out ec);
  /// <summary>
  /// Nothing here compares minimum with maximum; both values go straight to the wrapper in a single
  /// call.
  /// </summary>
  public static void SetRange(this Arg<CmProgressDialogMarshal> arg, uint minimum, uint maximum) => arg.marshalObject.SetRange(minimum, maximum);
  public static void SetRange(this Arg<CmProgressDialogMarshal> arg, uint minimum, uint maximum, out Errc ec) => arg.marshalObject.SetRange(minimum, maximum, out ec);
  public static void SetMaximum(this Arg<CmProgressDialogMarshal> arg, uint maximum) => arg.marshalObject.SetMaximum(maximum);
  public static void SetMaximum(this Arg<CmProgressDialogMarshal> arg, uint maximum, out Errc ec) => arg.marshalObject.SetMaximum(maximum, out ec);
  public static void SetMinimum(this Arg<CmProgressDialogMarshal> arg, uint minimum) => arg.marshalObject.SetMinimum(minimum);
  public static void SetMinimum(this Arg<CmProgressDialogMarshal> arg, uint minimum, out Errc ec) => arg.marshalObject.SetMinimum(minimum, out ec);
  public static void SetValue(this Arg<CmProgressDialogMarshal> arg, uint value) => arg.marshalObject.SetValue(value);
  public static void SetValue(this Arg<CmProgressDialogMarshal> arg, uint value, out Errc ec) => arg.marshalObject.SetValue(value, out ec);
  public static void Show(this Arg<CmProgressDialogMarshal> arg) => arg.marshalObject.Show();
  public static void Show(this Arg<CmProgressDialogMarshal> arg, out Errc ec) => arg.marshalObject.Show(out ec);
  /// <summary>
  /// Exec is the only forwarder that returns a value: the uint produced by the wrapper's own Exec.
  /// </summary>
  public static uint Exec(this Arg<CmProgressDialogMarshal> arg) => arg.marshalObject.Exec();
  public static uint Exec(this Arg<CmProgressDialogMarshal> arg, out Errc ec) => arg.marshalObject.Exec(out ec);
  public static void Hide(this Arg<CmProgressDialogMarshal> arg) => arg.marshalObject.Hide();
  public static void Hide(this Arg<CmProgressDialogMarshal> arg, out Errc ec) => arg.marshalObject.Hide(out ec);
  public static void Close(this Arg<CmProgressDialogMarshal> arg) => arg.marshalObject.Close();
  public static void Close(this Arg<CmProgressDialogMarshal> arg, out Errc ec) => arg.marshalObject.Close(out ec);
  public static void Reset(this Arg<CmProgressDialogMarshal> arg) => arg.marshalObject.Reset();
  public static void Reset(this Arg<CmProgressDialogMarshal> arg, out Errc ec) => arg.marshalObject.Reset(out ec);
  public static void Cancel(this Arg<CmProgressDialogMarshal> arg) => arg.marshalObject.Cancel();
  public static void Cancel(this Arg<CmProgressDialogMarshal> arg, out Errc ec) => arg.marshalObject.Cancel(out ec);
  public static void HideCancelButton(this Arg<CmProgressDialogMarshal> arg) => arg.marshalObject.HideCancelButton();
  public static void HideCancelButton(this Arg<CmProgressDialogMarshal> arg, out Errc ec) => arg.marshalObject.HideCancelButton(out ec);
}
/// <summary>
/// Custom marshaler that lets interop signatures pass progress dialog wrappers as raw interface
/// pointers.
/// </summary>
public class CmProgressDialogMarshaler : ICustomMarshaler {
  private static ICustomMarshaler marshaler = new CmProgressDialogMarshaler();
  /// <summary>
  /// One shared instance serves every marshaling site, and the cookie string is ignored, so the
  /// marshaler holds no per-site state.
  /// </summary>
  public static ICustomMarshaler GetInstance(string cookie) => marshaler;
  /// <summary>
  /// Both clean-up hooks are empty, so after a call the marshaler releases no native reference and
  /// disposes no managed wrapper.
  /// </summary>
  public void CleanUpManagedData(object managedObj) { }
  public void CleanUpNativeData(IntPtr pNativeData) { }
  public int GetNativeDataSize() => throw new NotImplementedException();
  /// <summary>
  /// Sends the wrapper's InteropPtr, unwrapping an Arg first. Any other type makes the cast throw
  /// InvalidCastException. Null passes the cast and then throws NullReferenceException when
  /// InteropPtr is read.
  /// </summary>
  public IntPtr MarshalManagedToNative(object ManagedObj) {
    if (ManagedObj is Arg<CmProgressDialogMarshal> arg) return arg.marshalObject.InteropPtr;
    else return ((CmProgressDialogMarshal)ManagedObj).InteropPtr;
  }
  /// <summary>
  /// Every returned pointer becomes a fresh wrapper with no cache consulted, so two calls returning
  /// the same pointer give two distinct objects.
  /// </summary>
  public object MarshalNativeToManaged(IntPtr pNativeData) => new CmProgressDialogMarshal(pNativeData);
}
