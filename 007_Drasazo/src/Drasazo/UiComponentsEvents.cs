/*
 * Wraps a native UI event sink with two calls, OnEvent and FetchData, each taking one string that
 * is passed to native code unchanged. The marshal class binds both delegates from the vtable in
 * its constructor and calls them with the native instance pointer. Each call has a form that
 * returns the error code and one that passes it to Errc.ThrowError. Extension methods forward the
 * same calls from an Arg wrapper, and the custom marshaler converts between the wrapper and the
 * native pointer.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

[Guid("5159FCA4-D1E1-3E33-8EE0-4787249CFBB0")]
public interface IUiComponentsEvents : IBase, IDisposable
{
    public void OnEvent(string evJson, out Errc ec);

    public void FetchData(string fetchJson, out Errc ec);


    static public Guid Iid() {
        // Reads this interface's Guid attribute; Guid.Empty is returned only if the attribute is
        // missing.
        GuidAttribute? ga = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IUiComponentsEvents), typeof(GuidAttribute));
        if (ga != null)
        {
            return Guid.Parse(ga.Value);
        }
        return Guid.Empty;
    }
}



public class UiComponentsEventsMarshal : BaseMarshal, IUiComponentsEvents
{
    private UiComponentsEventsMethodsTable.OnEventDelegate? _onEventDelegate;
    private UiComponentsEventsMethodsTable.FetchDataDelegate? _fetchDataDelegate;


    public UiComponentsEventsMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // Both delegates are bound here from one copy of the vtable.
        UiComponentsEventsVTable vt = Marshal.PtrToStructure<UiComponentsEventsVTable>(_interop.VTable);

        _onEventDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsEventsMethodsTable.OnEventDelegate>(
            vt.OnEvent);

        _fetchDataDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsEventsMethodsTable.FetchDataDelegate>(
            vt.FetchData);
    }

    public void OnEvent(string evJson, out Errc ec)
    {
        // No check is made on evJson here; whatever string the caller gives, including null,
        // reaches the delegate.
        _onEventDelegate.Invoke(_interop.instance, evJson, out ec);
    }

    // Check Error Wrapper Version
    public void OnEvent(string evJson)
    {
        Errc ec;
        this.OnEvent(evJson, out ec);
        Errc.ThrowError(ec);
    }
    public void FetchData(string fetchJson, out Errc ec)
    {
        _fetchDataDelegate.Invoke(_interop.instance, fetchJson, out ec);
    }

    // Check Error Wrapper Version
    public void FetchData(string fetchJson)
    {
        Errc ec;
        this.FetchData(fetchJson, out ec);
        Errc.ThrowError(ec);
    }
}

/// <summary>
/// Every method unwraps arg.marshalObject and calls the matching overload, so error handling
/// matches the marshal class.
/// </summary>
public static class UiComponentsEventsMarshalArgExtensions {
    public static void OnEvent(this Arg<UiComponentsEventsMarshal> arg, string evJson) {
        arg.marshalObject.OnEvent(evJson);
    }

    public static void OnEvent(this Arg<UiComponentsEventsMarshal> arg, string evJson, out Errc ec) {
        arg.marshalObject.OnEvent(evJson, out ec);
    }

    public static void FetchData(this Arg<UiComponentsEventsMarshal> arg, string fetchJson) {
        arg.marshalObject.FetchData(fetchJson);
    }

    public static void FetchData(this Arg<UiComponentsEventsMarshal> arg, string fetchJson, out Errc ec) {
        arg.marshalObject.FetchData(fetchJson, out ec);
    }
}







public class UiComponentsEventsMarshaler : ICustomMarshaler
{
    static ICustomMarshaler marshaler = new UiComponentsEventsMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        // Same static instance for every caller; the cookie is not read.
        return marshaler;
    }

    public void CleanUpManagedData(object managedObj)
    {
    }

    public void CleanUpNativeData(nint pNativeData)
    {
    }

    public int GetNativeDataSize()
    {
        throw new NotImplementedException();
    }

    public nint MarshalManagedToNative(object ManagedObj)
    {
        // Accepts an Arg wrapper or a bare UiComponentsEventsMarshal; anything else fails the cast
        // below.
        Arg<UiComponentsEventsMarshal>? arg = ManagedObj as Arg<UiComponentsEventsMarshal>;
        if (arg != null)
        {
            return arg.marshalObject.InteropPtr;
        }
        UiComponentsEventsMarshal m = (UiComponentsEventsMarshal)ManagedObj;
        return m.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        UiComponentsEventsMarshal m = new UiComponentsEventsMarshal(pNativeData);
        return m;
    }
}
