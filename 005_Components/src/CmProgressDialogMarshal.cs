/*
 * Wraps a native progress-dialog object behind a managed interface by turning its native function
 * table into cached delegates. The constructor copies the function-pointer table that BaseMarshal
 * exposes through _interop.VTable and builds one delegate per entry, once per wrapper. Every call
 * then passes _interop.instance as the first native argument, so the native code knows which
 * dialog to act on. Each operation comes in two forms: one hands back the native error code
 * through an out Errc, and an overload without it calls that form and passes the code on to
 * Errc.ThrowError.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Components;
using Components.Interop;

namespace Components {


    /// <summary>
    /// Iid reads this GuidAttribute back at run time, so changing the GUID here changes the
    /// identifier that every caller of ICmProgressDialog.Iid receives. The interface declares only
    /// the out-Errc forms; the overloads without an error code exist only on
    /// CmProgressDialogMarshal.
    /// </summary>
    [Guid("3E999D89-A601-39C0-9ABA-A188AE1BF8DD")]
    public interface ICmProgressDialog : IBase {

       void SetWindowTitleText(string text, out Errc ec);

       void SetLabelText(string text, out Errc ec);

       void SetCancelButtonText(string text, out Errc ec);

       /// <summary>
       /// Both bounds go to the native side in one call, while SetMaximum and SetMinimum below
       /// change one bound each. The values are passed as given, and the managed side does not
       /// check minimum against maximum.
       /// </summary>
       void SetRange(uint minimum, uint maximum, out Errc ec);

       void SetMaximum(uint maximum, out Errc ec);

       void SetMinimum(uint minimum, out Errc ec);

       void SetValue(uint  value, out Errc ec);

       void Show(out Errc ec);

       /// <summary>
       /// Exec is the only dialog operation here that returns a value, and the uint comes straight
       /// from the native call.
       /// </summary>
       uint Exec(out Errc ec);

       void Hide(out Errc ec);

       void Close(out Errc ec);

       void Reset(out Errc ec);

       void Cancel(out Errc ec);

       void HideCancelButton(out Errc ec);
       /// <summary>
       /// Iid gets the GuidAttribute through reflection and parses its string, so removing the
       /// attribute makes it return Guid.Empty rather than throw. Being static, it is called on the
       /// interface type itself, for example ICmProgressDialog.Iid().
       /// </summary>
       public static new Guid Iid() {
          GuidAttribute attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICmProgressDialog), typeof(GuidAttribute));
          if (attr != null) 
            return Guid.Parse(attr.Value);
          else return Guid.Empty;
       }
    }

    /// <summary>
    /// Holds fourteen delegate fields, one per native entry, and every public method goes through
    /// one of them.
    /// </summary>
    public class CmProgressDialogMarshal : BaseMarshal, ICmProgressDialog { 
    
        
        /// <summary>
        /// Each delegate field is assigned once in the constructor and not reassigned, so a method
        /// call costs only the delegate invocation and not a new table lookup.
        /// </summary>
        CmProgressDialogMethodsTable.SetWindowTitleTextDelegate _setWindowTitleTextDelegate;
        CmProgressDialogMethodsTable.SetLabelTextDelegate _setLabelTextDelegate;
        CmProgressDialogMethodsTable.SetCancelButtonTextDelegate _setCancelButtonTextDelegate;
        CmProgressDialogMethodsTable.SetRangeDelegate _setRangeDelegate;
        CmProgressDialogMethodsTable.SetMaximumDelegate _setMaximumDelegate;
        CmProgressDialogMethodsTable.SetMinimumDelegate _setMinimumDelegate;
        CmProgressDialogMethodsTable.SetValueDelegate _setValueDelegate;
        CmProgressDialogMethodsTable.ShowDelegate _showDelegate;
        CmProgressDialogMethodsTable.ExecDelegate _execDelegate;
        CmProgressDialogMethodsTable.HideDelegate _hideDelegate;
        CmProgressDialogMethodsTable.CloseDelegate _closeDelegate;
        CmProgressDialogMethodsTable.ResetDelegate _resetDelegate;
        CmProgressDialogMethodsTable.CancelDelegate _cancelDelegate;
        CmProgressDialogMethodsTable.HideCancelButtonDelegate _hideCancelButtonDelegate;

        /// <summary>
        /// The table must be turned into delegates before any method runs, since every method uses
        /// one of these fields. PtrToStructure makes a managed copy of the table, so the delegates
        /// use the function pointers that were present when the wrapper was built.
        /// </summary>
        public CmProgressDialogMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) {
            var vTable = Marshal.PtrToStructure<CmProgressDialogVTable>(_interop.VTable);
            _setWindowTitleTextDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.SetWindowTitleTextDelegate>(vTable.SetWindowTitleText);
            _setLabelTextDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.SetLabelTextDelegate>(vTable.SetLabelText);
            _setCancelButtonTextDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.SetCancelButtonTextDelegate>(vTable.SetCancelButtonText);
            _setRangeDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.SetRangeDelegate>(vTable.SetRange);
            _setMaximumDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.SetMaximumDelegate>(vTable.SetMaximum);
            _setMinimumDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.SetMinimumDelegate>(vTable.SetMinimum);
            _setValueDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.SetValueDelegate>(vTable.SetValue);
            _showDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.ShowDelegate>(vTable.Show);
            _execDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.ExecDelegate>(vTable.Exec);
            _hideDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.HideDelegate>(vTable.Hide);
            _closeDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.CloseDelegate>(vTable.Close);
            _resetDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.ResetDelegate>(vTable.Reset);
            _cancelDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.CancelDelegate>(vTable.Cancel);
            _hideCancelButtonDelegate = Marshal.GetDelegateForFunctionPointer<CmProgressDialogMethodsTable.HideCancelButtonDelegate>(vTable.HideCancelButton);
        }

        /// <summary>
        /// The managed string goes straight to the native delegate; how it is converted is set by
        /// the delegate declaration in CmProgressDialogMethodsTable.
        /// </summary>
        public void SetWindowTitleText(string text, out Errc ec) {
            _setWindowTitleTextDelegate(_interop.instance, text, out ec); 
        }

        /// <summary>
        /// Every overload without an error code follows this shape: declare ec, call the out-Errc
        /// form, then pass ec to Errc.ThrowError and discard it.
        /// </summary>
        public void SetWindowTitleText(string text) {
          Errc ec;
          SetWindowTitleText(text, out ec); 
          Errc.ThrowError(ec); }


        public void SetLabelText(string text, out Errc ec) {
            _setLabelTextDelegate(_interop.instance, text, out ec); 
        }

        public void SetLabelText(string text) {
          Errc ec;
          SetLabelText(text, out ec); 
          Errc.ThrowError(ec); }


        public void SetCancelButtonText(string text, out Errc ec) {
            _setCancelButtonTextDelegate(_interop.instance, text, out ec); 
        }

        public void SetCancelButtonText(string text) {
          Errc ec;
          SetCancelButtonText(text, out ec); 
          Errc.ThrowError(ec); }


        /// <summary>
        /// SetRange sends minimum and maximum together, so a caller moving both bounds needs one
        /// native call instead of two.
        /// </summary>
        public void SetRange(uint minimum, uint maximum, out Errc ec) {
            _setRangeDelegate(_interop.instance, minimum, maximum, out ec); 
        }

        public void SetRange(uint minimum, uint maximum) {
          Errc ec;
          SetRange(minimum, maximum, out ec); 
          Errc.ThrowError(ec); }


        public void SetMaximum(uint maximum, out Errc ec) {
            _setMaximumDelegate(_interop.instance, maximum, out ec); 
        }

        public void SetMaximum(uint maximum) {
          Errc ec;
          SetMaximum(maximum, out ec); 
          Errc.ThrowError(ec); }


        public void SetMinimum(uint minimum, out Errc ec) {
            _setMinimumDelegate(_interop.instance, minimum, out ec); 
        }

        public void SetMinimum(uint minimum) {
          Errc ec;
          SetMinimum(minimum, out ec); 
          Errc.ThrowError(ec); }


        /// <summary>
        /// SetValue passes the position unchanged; whether a value outside the range is clamped or
        /// refused is decided by the native side.
        /// </summary>
        public void SetValue(uint value, out Errc ec) {
            _setValueDelegate(_interop.instance, value, out ec); 
        }

        public void SetValue(uint value) {
          Errc ec;
          SetValue(value, out ec); 
          Errc.ThrowError(ec); }


        public void Show(out Errc ec) {
            _showDelegate(_interop.instance, out ec); 
        }

        public void Show() {
          Errc ec;
          Show(out ec); 
          Errc.ThrowError(ec); }


        public uint Exec(out Errc ec) {
            return _execDelegate(_interop.instance, out ec); 
        }

        /// <summary>
        /// ThrowError runs before the return, so the caller gets the native result only after the
        /// error code has been handed to it.
        /// </summary>
        public uint Exec() {
          Errc ec;
          var ret = Exec(out ec); 
          Errc.ThrowError(ec);
          return ret; }


        public void Hide(out Errc ec) {
            _hideDelegate(_interop.instance, out ec); 
        }

        public void Hide() {
          Errc ec;
          Hide(out ec); 
          Errc.ThrowError(ec); }


        public void Close(out Errc ec) {
            _closeDelegate(_interop.instance, out ec); 
        }

        public void Close() {
          Errc ec;
          Close(out ec); 
          Errc.ThrowError(ec); }


        public void Reset(out Errc ec) {
            _resetDelegate(_interop.instance, out ec); 
        }

        public void Reset() {
          Errc ec;
          Reset(out ec); 
          Errc.ThrowError(ec); }


        public void Cancel(out Errc ec) {
            _cancelDelegate(_interop.instance, out ec); 
        }

        public void Cancel() {
          Errc ec;
          Cancel(out ec); 
          Errc.ThrowError(ec); }


        public void HideCancelButton(out Errc ec) {
            _hideCancelButtonDelegate(_interop.instance, out ec); 
        }

        /// <summary>
        /// This interface declares no call that shows the cancel button again once it has been
        /// hidden.
        /// </summary>
        public void HideCancelButton() {
          Errc ec;
          HideCancelButton(out ec); 
          Errc.ThrowError(ec); }
    
    }
}
