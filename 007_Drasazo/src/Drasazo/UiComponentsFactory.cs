/*
 * Wraps a native UI component factory so .NET code can lay out components, create and update them,
 * answer fetch requests, attach file streams, schedule callables and query modality and font. The
 * constructor copies the native vtable once and binds fourteen delegates. Every public method
 * calls one of them with the native instance pointer and the caller's arguments. Each method comes
 * in two forms: one returns the native error code through an out parameter and one passes that
 * code to Errc.ThrowError. Arguments wrapped in Arg are unwrapped to their marshal object before
 * the call.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

[Guid("AD3451C1-73EF-3F22-8668-D8DEB18F9D5D")]
public interface IUiComponentsFactory : IBase, IDisposable
{
    public void BeginLayout(out Errc ec);

    public void EndLayout(out Errc ec);

    public void Create(string id, int type, string meta, out Errc ec);

    public void Append(string appendJson, out Errc ec);

    public void Update(string updJson, out Errc ec);

    public void BufferUpdate(string updJson, nint buff, ulong size, out Errc ec);

    public void FetchResponse(string responseJson, out Errc ec);

    public bool Modality(string id, out Errc ec);

    public void SetFileStream(string id, Arg<FileStreamMarshal> stream, out Errc ec);

    public void Post(Arg<LoopCallableMarshal> func, out Errc ec);

    public void Dispatch(Arg<LoopCallableMarshal> func, out Errc ec);

    public void CreateAction(string id, out Errc ec);

    public void UpdateAction(string updJson, out Errc ec);

    public StringMarshal Font(out Errc ec);


    static public Guid Iid() {
        // Parses the Guid attribute declared on this interface, falling back to Guid.Empty when it
        // is absent.
        GuidAttribute? ga = (GuidAttribute?)Attribute.GetCustomAttribute(typeof(IUiComponentsFactory), typeof(GuidAttribute));
        if (ga != null)
        {
            return Guid.Parse(ga.Value);
        }
        return Guid.Empty;
    }
}



public class UiComponentsFactoryMarshal : BaseMarshal, IUiComponentsFactory
{
    /// <summary>
    /// Each of these fourteen fields is assigned once, in the constructor, and only read afterwards
    /// by the matching method.
    /// </summary>
    private UiComponentsFactoryMethodsTable.BeginLayoutDelegate? _beginLayoutDelegate;
    private UiComponentsFactoryMethodsTable.EndLayoutDelegate? _endLayoutDelegate;
    private UiComponentsFactoryMethodsTable.CreateDelegate? _createDelegate;
    private UiComponentsFactoryMethodsTable.AppendDelegate? _appendDelegate;
    private UiComponentsFactoryMethodsTable.UpdateDelegate? _updateDelegate;
    private UiComponentsFactoryMethodsTable.BufferUpdateDelegate? _bufferUpdateDelegate;
    private UiComponentsFactoryMethodsTable.FetchResponseDelegate? _fetchResponseDelegate;
    private UiComponentsFactoryMethodsTable.ModalityDelegate? _modalityDelegate;
    private UiComponentsFactoryMethodsTable.SetFileStreamDelegate? _setFileStreamDelegate;
    private UiComponentsFactoryMethodsTable.PostDelegate? _postDelegate;
    private UiComponentsFactoryMethodsTable.DispatchDelegate? _dispatchDelegate;
    private UiComponentsFactoryMethodsTable.CreateActionDelegate? _createActionDelegate;
    private UiComponentsFactoryMethodsTable.UpdateActionDelegate? _updateActionDelegate;
    private UiComponentsFactoryMethodsTable.FontDelegate? _fontDelegate;


    /// <summary>
    /// addRef defaults to false and is passed to BaseMarshal together with the pointer before any
    /// delegate is bound.
    /// </summary>
    public UiComponentsFactoryMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // Every slot read below comes from this one copy; a zero slot makes
        // GetDelegateForFunctionPointer throw ArgumentNullException, so construction fails rather
        // than a later call.
        UiComponentsFactoryVTable vt = Marshal.PtrToStructure<UiComponentsFactoryVTable>(_interop.VTable);

        _beginLayoutDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.BeginLayoutDelegate>(
            vt.BeginLayout);

        _endLayoutDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.EndLayoutDelegate>(
            vt.EndLayout);

        _createDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.CreateDelegate>(
            vt.Create);

        _appendDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.AppendDelegate>(
            vt.Append);

        _updateDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.UpdateDelegate>(
            vt.Update);

        _bufferUpdateDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.BufferUpdateDelegate>(
            vt.BufferUpdate);

        _fetchResponseDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.FetchResponseDelegate>(
            vt.FetchResponse);

        _modalityDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.ModalityDelegate>(
            vt.Modality);

        _setFileStreamDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.SetFileStreamDelegate>(
            vt.SetFileStream);

        _postDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.PostDelegate>(
            vt.Post);

        _dispatchDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.DispatchDelegate>(
            vt.Dispatch);

        _createActionDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.CreateActionDelegate>(
            vt.CreateAction);

        _updateActionDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.UpdateActionDelegate>(
            vt.UpdateAction);

        _fontDelegate = Marshal.GetDelegateForFunctionPointer<UiComponentsFactoryMethodsTable.FontDelegate>(
            vt.Font);
    }

    public void BeginLayout(out Errc ec)
    {
        // Takes no arguments beyond the instance pointer, and the out code is the only result.
        _beginLayoutDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public void BeginLayout()
    {
        Errc ec;
        // Shared pattern for each wrapper: call the out form, then pass ec to Errc.ThrowError.
        this.BeginLayout(out ec);
        Errc.ThrowError(ec);
    }
    public void EndLayout(out Errc ec)
    {
        _endLayoutDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public void EndLayout()
    {
        Errc ec;
        this.EndLayout(out ec);
        Errc.ThrowError(ec);
    }
    public void Create(string id, int type, string meta, out Errc ec)
    {
        // type is an int passed through unchanged; no check is made on it or on id and meta before
        // the native call.
        _createDelegate.Invoke(_interop.instance, id, type, meta, out ec);
    }

    // Check Error Wrapper Version
    public void Create(string id, int type, string meta)
    {
        Errc ec;
        this.Create(id, type, meta, out ec);
        Errc.ThrowError(ec);
    }
    public void Append(string appendJson, out Errc ec)
    {
        _appendDelegate.Invoke(_interop.instance, appendJson, out ec);
    }

    // Check Error Wrapper Version
    public void Append(string appendJson)
    {
        Errc ec;
        this.Append(appendJson, out ec);
        Errc.ThrowError(ec);
    }
    public void Update(string updJson, out Errc ec)
    {
        // Update and Append each pass a single string, and neither this class nor its wrappers
        // inspect its contents.
        _updateDelegate.Invoke(_interop.instance, updJson, out ec);
    }

    // Check Error Wrapper Version
    public void Update(string updJson)
    {
        Errc ec;
        this.Update(updJson, out ec);
        Errc.ThrowError(ec);
    }
    public void BufferUpdate(string updJson, nint buff, ulong size, out Errc ec)
    {
        // buff is a raw address and size a 64-bit count, both passed on without copying or
        // checking, so the memory must stay valid for size bytes for the duration of the call.
        _bufferUpdateDelegate.Invoke(_interop.instance, updJson, buff, size, out ec);
    }

    // Check Error Wrapper Version
    public void BufferUpdate(string updJson, nint buff, ulong size)
    {
        Errc ec;
        this.BufferUpdate(updJson, buff, size, out ec);
        Errc.ThrowError(ec);
    }
    public void FetchResponse(string responseJson, out Errc ec)
    {
        // FetchResponse forwards the string unchanged, with the error code as the only result.
        _fetchResponseDelegate.Invoke(_interop.instance, responseJson, out ec);
    }

    // Check Error Wrapper Version
    public void FetchResponse(string responseJson)
    {
        Errc ec;
        this.FetchResponse(responseJson, out ec);
        Errc.ThrowError(ec);
    }
    public bool Modality(string id, out Errc ec)
    {
        // The bool comes straight from the native delegate, and ec is the only way to tell a
        // failure apart from a plain false.
        return _modalityDelegate.Invoke(_interop.instance, id, out ec);
    }

    // Check Error Wrapper Version
    public bool Modality(string id)
    {
        // Unlike the void wrappers, this keeps the native result and returns it only after
        // ThrowError has been given the code.
        Errc ec;
        bool gen_ret = this.Modality(id, out ec);
        Errc.ThrowError(ec);
        return gen_ret;
    }
    public void SetFileStream(string id, Arg<FileStreamMarshal> stream, out Errc ec)
    {
        // Only stream.marshalObject is passed, so a null stream argument throws
        // NullReferenceException before reaching native code.
        _setFileStreamDelegate.Invoke(_interop.instance, id, stream.marshalObject, out ec);
    }

    // Check Error Wrapper Version
    public void SetFileStream(string id, Arg<FileStreamMarshal> stream)
    {
        Errc ec;
        this.SetFileStream(id, stream, out ec);
        Errc.ThrowError(ec);
    }
    public void Post(Arg<LoopCallableMarshal> func, out Errc ec)
    {
        // Post and Dispatch forward the same way and differ only in which vtable slot they call.
        _postDelegate.Invoke(_interop.instance, func.marshalObject, out ec);
    }

    // Check Error Wrapper Version
    public void Post(Arg<LoopCallableMarshal> func)
    {
        // The callable wrapper is unwrapped inside the out form, so this overload only adds the
        // ThrowError step.
        Errc ec;
        this.Post(func, out ec);
        Errc.ThrowError(ec);
    }
    public void Dispatch(Arg<LoopCallableMarshal> func, out Errc ec)
    {
        _dispatchDelegate.Invoke(_interop.instance, func.marshalObject, out ec);
    }

    // Check Error Wrapper Version
    public void Dispatch(Arg<LoopCallableMarshal> func)
    {
        Errc ec;
        this.Dispatch(func, out ec);
        Errc.ThrowError(ec);
    }
    public void CreateAction(string id, out Errc ec)
    {
        _createActionDelegate.Invoke(_interop.instance, id, out ec);
    }

    // Check Error Wrapper Version
    public void CreateAction(string id)
    {
        Errc ec;
        this.CreateAction(id, out ec);
        Errc.ThrowError(ec);
    }
    public void UpdateAction(string updJson, out Errc ec)
    {
        // UpdateAction forwards its string as given, and the out code is the only result.
        _updateActionDelegate.Invoke(_interop.instance, updJson, out ec);
    }

    // Check Error Wrapper Version
    public void UpdateAction(string updJson)
    {
        Errc ec;
        this.UpdateAction(updJson, out ec);
        Errc.ThrowError(ec);
    }
    public StringMarshal Font(out Errc ec)
    {
        // Returns whatever StringMarshal the delegate's return conversion produces, with the error
        // code in ec.
        return _fontDelegate.Invoke(_interop.instance, out ec);
    }

    // Check Error Wrapper Version
    public StringMarshal Font()
    {
        Errc ec;
        // The font string is held in gen_ret until ThrowError has seen the code.
        StringMarshal gen_ret = this.Font(out ec);
        Errc.ThrowError(ec);
        return gen_ret;
    }
}
