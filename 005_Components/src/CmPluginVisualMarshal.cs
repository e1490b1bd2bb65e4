/*
 * Wraps a native plugin-visual object behind ICmPluginVisual. The constructor binds the object's
 * function table to managed delegates once, and each call then goes through them with the native
 * instance pointer as its first argument. Every operation comes in two forms: one returns the
 * native error code through an out Errc, and the other passes that code to Errc.ThrowError before
 * returning. An extension class exposes the same operations on Arg<CmPluginVisualMarshal>. A
 * custom marshaler converts between the wrapper, or its Arg, and the raw interop pointer at the
 * interop boundary.
 */
using Drasazo;
using Components.Interop;
using System;
using System.Runtime.InteropServices;

namespace Components;

public class CmPluginVisualMarshal : BaseMarshal, ICmPluginVisual
{
    /// <summary>
    /// These eleven delegates, one per function-table slot, are bound in the constructor and reused
    /// for every call, so the function table is read only once per wrapper.
    /// </summary>
    private CmPluginVisualMethodsTable.GetRevisionDelegate _getRevisionDelegate;
    private CmPluginVisualMethodsTable.GetVersionDelegate _getVersionDelegate;
    private CmPluginVisualMethodsTable.OnExitVisualDelegate _onExitVisualDelegate;
    private CmPluginVisualMethodsTable.OnApplyDelegate _onApplyDelegate;
    private CmPluginVisualMethodsTable.OnDiscardDelegate _onDiscardDelegate;
    private CmPluginVisualMethodsTable.OnMsgDelegate _onMsgDelegate;
    private CmPluginVisualMethodsTable.OnQueryDataChangedDelegate _onQueryDataChangedDelegate;
    private CmPluginVisualMethodsTable.GetWidgetDelegate _getWidgetDelegate;
    private CmPluginVisualMethodsTable.OnVerificationDelegate _onVerificationDelegate;
    private CmPluginVisualMethodsTable.OnSerializeDelegate _onSerializeDelegate;
    private CmPluginVisualMethodsTable.OnDeserializeDelegate _onDeserializeDelegate;

    public CmPluginVisualMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // The base constructor must already have set _interop, because its VTable pointer is
        // copied into a CmPluginVisualVTable struct here; each field of that struct is then turned
        // into a typed delegate.
        var vTable = Marshal.PtrToStructure<CmPluginVisualVTable>(_interop.VTable);
        _getRevisionDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.GetRevisionDelegate>(vTable.GetRevision);
        _getVersionDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.GetVersionDelegate>(vTable.GetVersion);
        _onExitVisualDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.OnExitVisualDelegate>(vTable.OnExitVisual);
        _onApplyDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.OnApplyDelegate>(vTable.OnApply);
        _onDiscardDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.OnDiscardDelegate>(vTable.OnDiscard);
        _onMsgDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.OnMsgDelegate>(vTable.OnMsg);
        _onQueryDataChangedDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.OnQueryDataChangedDelegate>(vTable.OnQueryDataChanged);
        _getWidgetDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.GetWidgetDelegate>(vTable.GetWidget);
        _onVerificationDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.OnVerificationDelegate>(vTable.OnVerification);
        _onSerializeDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.OnSerializeDelegate>(vTable.OnSerialize);
        _onDeserializeDelegate = Marshal.GetDelegateForFunctionPointer<CmPluginVisualMethodsTable.OnDeserializeDelegate>(vTable.OnDeserialize);
    }

    /// <summary>
    /// Out-Errc form: it calls the native function with the instance pointer and gives the error
    /// code to the caller unchecked, so the caller must inspect ec before trusting the return
    /// value.
    /// </summary>
    public UInt32 GetRevision(out Errc ec)
    {
        return _getRevisionDelegate(_interop.instance, out ec);
    }

    /// <summary>
    /// Throwing form: it runs the out-Errc overload and passes the code to Errc.ThrowError before
    /// returning the value; every other paired method below follows this pattern.
    /// </summary>
    public UInt32 GetRevision()
    {
        Errc ec;
        var rval = GetRevision(out ec);
        Errc.ThrowError(ec);
        return rval;
    }

    public StringMarshal GetVersion(out Errc ec)
    {
        return _getVersionDelegate(_interop.instance, out ec);
    }

    public StringMarshal GetVersion()
    {
        Errc ec;
        var rval = GetVersion(out ec);
        Errc.ThrowError(ec);
        return rval;
    }

    public void OnExitVisual(out Errc ec)
    {
        _onExitVisualDelegate(_interop.instance, out ec);
    }

    public void OnExitVisual()
    {
        Errc ec;
        OnExitVisual(out ec);
        Errc.ThrowError(ec);
    }

    public void OnApply(out Errc ec)
    {
        _onApplyDelegate(_interop.instance, out ec);
    }

    public void OnApply()
    {
        Errc ec;
        OnApply(out ec);
        Errc.ThrowError(ec);
    }

    public void OnDiscard(out Errc ec)
    {
        _onDiscardDelegate(_interop.instance, out ec);
    }

    public void OnDiscard()
    {
        Errc ec;
        OnDiscard(out ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Only the underlying MsgMarshal from the Arg wrapper goes to native code, not the Arg itself.
    /// </summary>
    public void OnMsg(Arg<MsgMarshal> msg, out Errc ec)
    {
        _onMsgDelegate(_interop.instance, msg.marshalObject, out ec);
    }

    public void OnMsg(Arg<MsgMarshal> msg)
    {
        Errc ec;
        OnMsg(msg, out ec);
        Errc.ThrowError(ec);
    }

    public bool OnQueryDataChanged(out Errc ec)
    {
        return _onQueryDataChangedDelegate(_interop.instance, out ec);
    }

    public bool OnQueryDataChanged()
    {
        Errc ec;
        var rval = OnQueryDataChanged(out ec);
        Errc.ThrowError(ec);
        return rval;
    }

    public WidgetPtr GetWidget(out Errc ec)
    {
        return _getWidgetDelegate(_interop.instance, out ec);
    }

    public WidgetPtr GetWidget()
    {
        Errc ec;
        var rval = GetWidget(out ec);
        Errc.ThrowError(ec);
        return rval;
    }

    public bool OnVerification(out Errc ec)
    {
        return _onVerificationDelegate(_interop.instance, out ec);
    }

    public bool OnVerification()
    {
        Errc ec;
        var rval = OnVerification(out ec);
        Errc.ThrowError(ec);
        return rval;
    }

    /// <summary>
    /// The managed Guid is explicitly converted to GuidMarshal before the native call; the returned
    /// CmSerializationMarshal comes straight from the delegate.
    /// </summary>
    public CmSerializationMarshal OnSerialize(Guid id,out Errc ec)
    {
        return _onSerializeDelegate(_interop.instance, (GuidMarshal)id, out ec);
    }

    public CmSerializationMarshal OnSerialize(Guid id)
    {
        Errc ec;
        var rval = OnSerialize(id, out ec);
        Errc.ThrowError(ec);
        return rval;
    }

    /// <summary>
    /// The id is converted the same way as in OnSerialize, and the serialization object is
    /// unwrapped from its Arg before the call.
    /// </summary>
    public void OnDeserialize(Guid id, Arg<CmSerializationMarshal> serialization, out Errc ec)
    {
        _onDeserializeDelegate(_interop.instance, (GuidMarshal)id,serialization.marshalObject, out ec);
    }

    public void OnDeserialize(Guid id, Arg<CmSerializationMarshal> serialization)
    {
        Errc ec;
        OnDeserialize(id,serialization,out ec);
        Errc.ThrowError(ec);
    }

}

/// <summary>
/// Lets code that holds an Arg&lt;CmPluginVisualMarshal&gt; call each operation directly, in both
/// throwing and out-Errc forms. Every method here only forwards to the wrapped marshalObject.
/// </summary>
public static class CmPluginVisualMarshalArgExtensions
{
    public static System.UInt32 GetRevision(this Arg<CmPluginVisualMarshal> arg)
    {
        return arg.marshalObject.GetRevision();
    }

    public static System.UInt32 GetRevision(this Arg<CmPluginVisualMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetRevision(out ec);
    }

    public static Drasazo.StringMarshal GetVersion(this Arg<CmPluginVisualMarshal> arg)
    {
        return arg.marshalObject.GetVersion();
    }

    public static Drasazo.StringMarshal GetVersion(this Arg<CmPluginVisualMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetVersion(out ec);
    }

    public static void OnExitVisual(this Arg<CmPluginVisualMarshal> arg)
    {
        arg.marshalObject.OnExitVisual();
    }

    public static void OnExitVisual(this Arg<CmPluginVisualMarshal> arg, out Errc ec)
    {
        arg.marshalObject.OnExitVisual(out ec);
    }

    public static void OnApply(this Arg<CmPluginVisualMarshal> arg)
    {
        arg.marshalObject.OnApply();
    }

    public static void OnApply(this Arg<CmPluginVisualMarshal> arg, out Errc ec)
    {
        arg.marshalObject.OnApply(out ec);
    }

    public static void OnDiscard(this Arg<CmPluginVisualMarshal> arg)
    {
        arg.marshalObject.OnDiscard();
    }

    public static void OnDiscard(this Arg<CmPluginVisualMarshal> arg, out Errc ec)
    {
        arg.marshalObject.OnDiscard(out ec);
    }

    public static void OnMsg(this Arg<CmPluginVisualMarshal> arg, Arg<MsgMarshal> msg)
    {
        arg.marshalObject.OnMsg(msg);
    }

    public static void OnMsg(this Arg<CmPluginVisualMarshal> arg, Arg<MsgMarshal> msg, out Errc ec)
    {
        arg.marshalObject.OnMsg(msg, out ec);
    }

    public static bool OnQueryDataChanged(this Arg<CmPluginVisualMarshal> arg)
    {
        return arg.marshalObject.OnQueryDataChanged();
    }

    public static bool OnQueryDataChanged(this Arg<CmPluginVisualMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.OnQueryDataChanged(out ec);
    }

    public static WidgetPtr GetWidget(this Arg<CmPluginVisualMarshal> arg)
    {
        return arg.marshalObject.GetWidget();
    }

    public static WidgetPtr GetWidget(this Arg<CmPluginVisualMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetWidget(out ec);
    }

    public static bool OnVerification(this Arg<CmPluginVisualMarshal> arg)
    {
        return arg.marshalObject.OnVerification();
    }

    public static bool OnVerification(this Arg<CmPluginVisualMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.OnVerification(out ec);
    }

    public static CmSerializationMarshal OnSerialize(this Arg<CmPluginVisualMarshal> arg, Guid id)
    {
        return arg.marshalObject.OnSerialize(id);
    }

    public static CmSerializationMarshal OnSerialize(this Arg<CmPluginVisualMarshal> arg, Guid id, out Errc ec)
    {
        return arg.marshalObject.OnSerialize(id, out ec);
    }

    public static void OnDeserialize(this Arg<CmPluginVisualMarshal> arg, Guid id, Arg<CmSerializationMarshal> serialization)
    {
        arg.marshalObject.OnDeserialize(id, serialization);
    }

    public static void OnDeserialize(this Arg<CmPluginVisualMarshal> arg, Guid id, Arg<CmSerializationMarshal> serialization, out Errc ec)
    {
        arg.marshalObject.OnDeserialize(id, serialization, out ec);
    }
}

public class CmPluginVisualMarshaler : ICustomMarshaler
{
    /// <summary>
    /// A single shared instance is handed out for every cookie, since the marshaler keeps no
    /// per-use state.
    /// </summary>
    static ICustomMarshaler marshaler = new CmPluginVisualMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    /// <summary>
    /// MarshalManagedToNative returns an existing interop pointer rather than allocating anything,
    /// so neither cleanup method has anything to free.
    /// </summary>
    public void CleanUpManagedData(object managedObj)
    {
        // do nothing
    }

    public void CleanUpNativeData(IntPtr pNativeData)
    {
        // do nothing
    }

    public int GetNativeDataSize()
    {
        // -1 signals that there is no fixed native size, because what crosses the boundary is a
        // pointer to an object, not a value type.
        return -1;
    }

    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        // Both the Arg wrapper and a bare CmPluginVisualMarshal are accepted. Any other type fails
        // the cast below. A null object passes that cast and then fails when InteropPtr is read.
        if (ManagedObj is Arg<CmPluginVisualMarshal>)
        {
            return (ManagedObj as Arg<CmPluginVisualMarshal>).marshalObject.InteropPtr;
        }
        else
        {
            return ((CmPluginVisualMarshal)ManagedObj).InteropPtr;
        }

    }

    public object MarshalNativeToManaged(IntPtr pNativeData)
    {
        // addRef is left at its default of false, so no extra reference is requested when the
        // incoming pointer is wrapped.
        return new CmPluginVisualMarshal(pNativeData);
    }
}
