/*
 * Wraps a native file stream that exposes Write and Read through a function table. The constructor
 * reads that table once and caches one delegate per entry. Each call then passes the native
 * instance pointer, the caller's buffer and a size, and gets back a long plus an error code. The
 * extension class and the custom marshaler let an Arg wrapper or a raw pointer stand in for the
 * marshal object.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

[Guid("12EF6D82-FAE4-3A9B-B7EE-ED3CB468ADA0")]
public interface IFileStream : IBase
{
    long Write(nint buf, long size, out Errc ec);
    long Read(nint buf, long size, out Errc ec);

    /// <summary>
    /// Reads this interface's own Guid attribute at run time. The new modifier hides IBase.Iid, and
    /// a missing attribute yields Guid.Empty.
    /// </summary>
    public new static Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IFileStream), typeof(GuidAttribute))!;
        return attribute is null ? Guid.Empty : Guid.Parse(attribute.Value);
    }
}

public class FileStreamMarshal : BaseMarshal, IFileStream
{
    private FileStreamMethodsTable.WriteDelegate _writeDelegate;
    private FileStreamMethodsTable.ReadDelegate _readDelegate;

    public FileStreamMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // PtrToStructure copies the table as it is at this moment, so both delegates are bound to
        // the entries present at construction.
        var vtable = Marshal.PtrToStructure<FileStreamVTable>(_interop.VTable);
        _writeDelegate = Marshal.GetDelegateForFunctionPointer<FileStreamMethodsTable.WriteDelegate>(vtable.Write);
        _readDelegate = Marshal.GetDelegateForFunctionPointer<FileStreamMethodsTable.ReadDelegate>(vtable.Read);
    }

    public long Write(nint buf, long size, out Errc ec) => _writeDelegate(_interop.instance, buf, size, out ec);
    /// <summary>
    /// This is the throwing form. It runs the ec overload, then passes ec to Errc.ThrowError, so
    /// the count is returned only when ThrowError returns normally.
    /// </summary>
    public long Write(nint buf, long size)
    {
        var res = Write(buf, size, out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    public long Read(nint buf, long size, out Errc ec) => _readDelegate(_interop.instance, buf, size, out ec);
    public long Read(nint buf, long size)
    {
        var res = Read(buf, size, out var ec);
        Errc.ThrowError(ec);
        return res;
    }
}

public static class FileStreamMarshalArgExtensions
{
    public static long Write(this Arg<FileStreamMarshal> arg, nint buf, long size) => 
        arg.marshalObject.Write(buf, size);
    public static long Write(this Arg<FileStreamMarshal> arg, nint buf, long size, out Errc ec) => 
        arg.marshalObject.Write(buf, size, out ec);
    public static long Read(this Arg<FileStreamMarshal> arg, nint buf, long size) => 
        arg.marshalObject.Read(buf, size);
    public static long Read(this Arg<FileStreamMarshal> arg, nint buf, long size, out Errc ec) => 
        arg.marshalObject.Read(buf, size, out ec);
}

public class FileStreamMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new FileStreamMarshaler();
    public static ICustomMarshaler GetInstance(string cookie) => marshaler;

    public void CleanUpManagedData(object managedObj) { }

    public void CleanUpNativeData(IntPtr pNativeData) { }

    public int GetNativeDataSize() => -1;

    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        if (ManagedObj is Arg<FileStreamMarshal> arg)
        {
            return arg.marshalObject.InteropPtr;
        }
        return ((FileStreamMarshal)ManagedObj).InteropPtr;
    }

    /// <summary>
    /// Wraps the incoming pointer with addRef left at its default of false.
    /// </summary>
    public object MarshalNativeToManaged(IntPtr pNativeData) => new FileStreamMarshal(pNativeData);
}
