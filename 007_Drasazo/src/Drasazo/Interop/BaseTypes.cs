using System.Runtime.InteropServices;
using System.Text;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// Error code that crosses every vtable call: the code and the category (sub) of the catalogue
/// that defines it (0: PlatformException, 1: ComponentsException).
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct Errc
{
    public int error;
    public byte sub;

    public Errc(int error, byte sub)
    {
        this.error = error;
        this.sub = sub;
    }

    public static implicit operator Errc(int error) => new(error, 0);

    /// <summary>
    /// Returns for success (code 0); any other code is raised as an exception of its category.
    /// </summary>
    public static void ThrowError(Errc ec)
    {
        if (ec.error == 0)
            return;
        if (ec.sub == PlatformException.ERROR_CATEGORY)
            throw new PlatformException(ec);
        throw new DrasazoException(ec, $"unknown error (c:{ec.sub}, e:{ec.error})");
    }
}

[Serializable]
public class DrasazoException : Exception
{
    private readonly Errc _ec;

    public DrasazoException(Errc ec, string message) : base(message) { _ec = ec; }
    public DrasazoException(string message) : base(message) { }
    public DrasazoException(string message, Exception inner) : base(message, inner) { }

    public virtual byte GetErrorCategory() => _ec.sub;
    public int GetErrorCode() => _ec.error;
}

/// <summary>
/// A marshal object handed to a call; converts from the marshal itself.
/// </summary>
public class Arg<T>
{
    public T marshalObject;

    public Arg(T marshalObject) { this.marshalObject = marshalObject; }

    public static implicit operator Arg<T>(T marshalObject) => new(marshalObject);
    public static implicit operator T(Arg<T> arg) => arg.marshalObject;
}

/// <summary>
/// A uuid as the vtables pass it: by its 16 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class GuidMarshal
{
    public Guid value;

    public GuidMarshal() { }
    public GuidMarshal(Guid value) { this.value = value; }

    public static implicit operator GuidMarshal(Guid value) => new(value);
    public static implicit operator Guid(GuidMarshal marshal) => marshal?.value ?? Guid.Empty;
    public override string ToString() => value.ToString();
}

/// <summary>
/// Managed side of an object reached through a vtable: the pointer to its { instance, vtable }
/// block. The reference it holds is released by Dispose.
/// </summary>
public abstract class BaseMarshal : IBase
{
    protected BaseInterop _interop;
    private BaseVTable _baseVTable;
    private int _disposed;

    public nint InteropPtr { get; }

    protected BaseMarshal(nint interopPtr, bool addRef = false)
    {
        InteropPtr = interopPtr;
        _interop = Marshal.PtrToStructure<BaseInterop>(interopPtr);
        _baseVTable = Marshal.PtrToStructure<BaseVTable>(_interop.VTable);
        if (addRef)
            AddReference();
    }

    public uint AddReference() =>
        Marshal.GetDelegateForFunctionPointer<BaseMethods.ReferenceDelegate>(_baseVTable.AddReference)(_interop.instance);

    public uint ReleaseReference() =>
        Marshal.GetDelegateForFunctionPointer<BaseMethods.ReferenceDelegate>(_baseVTable.ReleaseReference)(_interop.instance);

    public void Dispose()
    {
        if (Interlocked.Exchange(ref _disposed, 1) == 0)
            ReleaseReference();
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Base of every managed implementation exposed to native code: owns the { instance, vtable }
/// block that InteropExtensions.MakeInterop fills and counts the references handed out. The first
/// reference is the marshal that MakeInterop returns; the last release frees the handle.
/// </summary>
public abstract class BaseInterfaceImpl : IBase
{
    private BaseInterop _interopValues;
    private int _references;

    public nint InteropPtr { get; }
    public BaseInterop Interop => _interopValues;

    protected BaseInterfaceImpl(bool addRef = false)
    {
        InteropPtr = Marshal.AllocHGlobal(Marshal.SizeOf<BaseInterop>());
        Marshal.StructureToPtr(_interopValues, InteropPtr, false);
        _references = addRef ? 2 : 1;
    }

    ~BaseInterfaceImpl() => Marshal.FreeHGlobal(InteropPtr);

    public void SetInteropValues(nint instance, nint vtable)
    {
        _interopValues.instance = instance;
        _interopValues.VTable = vtable;
    }

    public virtual uint AddReference() => (uint)Interlocked.Increment(ref _references);

    public virtual uint ReleaseReference()
    {
        var count = Interlocked.Decrement(ref _references);
        if (count == 0)
            OnLastRelease();
        return (uint)Math.Max(count, 0);
    }

    protected virtual void OnLastRelease()
    {
        if (_interopValues.instance != IntPtr.Zero)
            GCHandle.FromIntPtr(_interopValues.instance).Free();
        _interopValues.instance = IntPtr.Zero;
        Marshal.StructureToPtr(_interopValues, InteropPtr, false);
    }

    public virtual void Dispose() { }
}

[Guid("5B2C1A66-3F7E-4C43-9A4B-6C2E8F0D7A11")]
public interface IString : IBase
{
    public static GuidMarshal Iid()
    {
        var attribute = Attribute.GetCustomAttribute(typeof(IString), typeof(GuidAttribute)) as GuidAttribute;
        return (GuidMarshal)Guid.Parse(attribute!.Value);
    }

    nint Data();
    bool Empty();
    uint Size();
    int Compare(string str);
    int ICompare(string str);
}

/// <summary>
/// A managed string handed to native code: its UTF-8 bytes, zero-terminated, in unmanaged memory.
/// </summary>
public class DrasazoString : BaseInterfaceImpl, IString
{
    private readonly string _value;
    private readonly nint _data;
    private readonly uint _size;

    public DrasazoString(string value) : base(false)
    {
        _value = value ?? string.Empty;
        var bytes = Encoding.UTF8.GetBytes(_value);
        _size = (uint)bytes.Length;
        _data = Marshal.AllocHGlobal(bytes.Length + 1);
        Marshal.Copy(bytes, 0, _data, bytes.Length);
        Marshal.WriteByte(_data, bytes.Length, 0);
    }

    ~DrasazoString() => Marshal.FreeHGlobal(_data);

    public nint Data() => _data;
    public bool Empty() => _size == 0;
    public uint Size() => _size;
    public int Compare(string str) => string.CompareOrdinal(_value, str);
    public int ICompare(string str) => string.Compare(_value, str, StringComparison.OrdinalIgnoreCase);
    public override string ToString() => _value;
}

/// <summary>
/// A string object reached through its vtable. GetAndFree reads it and releases the reference.
/// </summary>
public class StringMarshal : BaseMarshal, IString
{
    private readonly StringMethodsTable.DataDelegate _data;
    private readonly StringMethodsTable.EmptyDelegate _empty;
    private readonly StringMethodsTable.SizeDelegate _size;
    private readonly StringMethodsTable.CompareDelegate _compare;
    private readonly StringMethodsTable.ICompareDelegate _iCompare;

    public StringMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        var vtable = Marshal.PtrToStructure<StringVTable>(_interop.VTable);
        _data = Marshal.GetDelegateForFunctionPointer<StringMethodsTable.DataDelegate>(vtable.Data);
        _empty = Marshal.GetDelegateForFunctionPointer<StringMethodsTable.EmptyDelegate>(vtable.Empty);
        _size = Marshal.GetDelegateForFunctionPointer<StringMethodsTable.SizeDelegate>(vtable.Size);
        _compare = Marshal.GetDelegateForFunctionPointer<StringMethodsTable.CompareDelegate>(vtable.Compare);
        _iCompare = Marshal.GetDelegateForFunctionPointer<StringMethodsTable.ICompareDelegate>(vtable.ICompare);
    }

    public nint Data() => _data(_interop.instance);
    public bool Empty() => _empty(_interop.instance);
    public uint Size() => _size(_interop.instance);
    public int Compare(string str) => _compare(_interop.instance, str);
    public int ICompare(string str) => _iCompare(_interop.instance, str);

    public override string ToString() => Marshal.PtrToStringUTF8(Data(), (int)Size());

    public string GetAndFree()
    {
        var value = ToString();
        Dispose();
        return value;
    }

    public static implicit operator string(StringMarshal marshal) => marshal?.ToString();
}

public class StringMarshaler : ICustomMarshaler
{
    private static readonly ICustomMarshaler marshaler = new StringMarshaler();

    public static ICustomMarshaler GetInstance(string cookie) => marshaler;
    public void CleanUpManagedData(object managedObj) { }
    public void CleanUpNativeData(nint pNativeData) { }
    public int GetNativeDataSize() => -1;

    public nint MarshalManagedToNative(object managedObj) => managedObj switch
    {
        null => IntPtr.Zero,
        Arg<StringMarshal> arg => arg.marshalObject.InteropPtr,
        _ => ((StringMarshal)managedObj).InteropPtr,
    };

    public object MarshalNativeToManaged(nint pNativeData) =>
        pNativeData == IntPtr.Zero ? null : new StringMarshal(pNativeData);
}

/// <summary>
/// Returns a uuid as a pointer to its 16 bytes, in memory the receiving side frees.
/// </summary>
public class UUIDMarshaler : ICustomMarshaler
{
    private static readonly ICustomMarshaler marshaler = new UUIDMarshaler();

    public static ICustomMarshaler GetInstance(string cookie) => marshaler;
    public void CleanUpManagedData(object managedObj) { }
    public void CleanUpNativeData(nint pNativeData) => Marshal.FreeCoTaskMem(pNativeData);
    public int GetNativeDataSize() => 16;

    public nint MarshalManagedToNative(object managedObj)
    {
        var ptr = Marshal.AllocCoTaskMem(16);
        Marshal.StructureToPtr(((GuidMarshal)managedObj)?.value ?? Guid.Empty, ptr, false);
        return ptr;
    }

    public object MarshalNativeToManaged(nint pNativeData) =>
        new GuidMarshal(Marshal.PtrToStructure<Guid>(pNativeData));
}
