/*
 * Converts between a StringCollectionEnumeratorMarshal wrapper and its native interface pointer
 * for interop calls that use a custom marshaler. GetInstance hands out one shared instance.
 * Managed-to-native unwraps either an Arg wrapper or the marshal object to its InteropPtr, and
 * native-to-managed builds a new wrapper around the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo;


public class StringCollectionEnumeratorMarshaler : ICustomMarshaler
{
    static ICustomMarshaler marshaler = new StringCollectionEnumeratorMarshaler();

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
        Arg<StringCollectionEnumeratorMarshal>? arg = ManagedObj as Arg<StringCollectionEnumeratorMarshal>;
        if (arg != null)
        {
            return arg.marshalObject.InteropPtr;
        }
        StringCollectionEnumeratorMarshal m = (StringCollectionEnumeratorMarshal)ManagedObj;
        return m.InteropPtr;
    }

    public object MarshalNativeToManaged(nint pNativeData)
    {
        StringCollectionEnumeratorMarshal m = new StringCollectionEnumeratorMarshal(pNativeData);
        return m;
    }
}
