/*
 * Provides custom marshalers for the string table and its enumerator, each converting between a
 * marshal wrapper and the native interface pointer it holds. Both classes share one static
 * instance returned from GetInstance. When passing to native code they unwrap an Arg or a bare
 * marshal object to its InteropPtr, and they wrap incoming pointers in a new marshal object with
 * addRef left at false.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo;


public class StringTableMarshaler : ICustomMarshaler
{
    static ICustomMarshaler marshaler = new StringTableMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        // The cookie is ignored; every call gets the same static instance.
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
        Arg<StringTableMarshal>? arg = ManagedObj as Arg<StringTableMarshal>;
        if (arg != null)
        {
            return arg.marshalObject.InteropPtr;
        }
        // Any object that is neither an Arg<StringTableMarshal> nor a StringTableMarshal fails
        // this cast with InvalidCastException; null passes the cast and then fails on InteropPtr.
        StringTableMarshal m = (StringTableMarshal)ManagedObj;
        return m.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        StringTableMarshal m = new StringTableMarshal(pNativeData);
        return m;
    }
}





public class StringTableEnumeratorMarshaler : ICustomMarshaler
{
    static ICustomMarshaler marshaler = new StringTableEnumeratorMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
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
        Arg<StringTableEnumeratorMarshal>? arg = ManagedObj as Arg<StringTableEnumeratorMarshal>;
        if (arg != null)
        {
            return arg.marshalObject.InteropPtr;
        }
        StringTableEnumeratorMarshal m = (StringTableEnumeratorMarshal)ManagedObj;
        return m.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        StringTableEnumeratorMarshal m = new StringTableEnumeratorMarshal(pNativeData);
        return m;
    }
}
