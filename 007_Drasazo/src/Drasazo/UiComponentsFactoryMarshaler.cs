/*
 * Converts UiComponentsFactoryMarshal objects to and from raw interop pointers for platform calls,
 * using one shared instance and doing no clean-up.
 */
using System.Runtime.InteropServices;

namespace Drasazo;
public class UiComponentsFactoryMarshaler : ICustomMarshaler
{
    private static ICustomMarshaler marshaler = new UiComponentsFactoryMarshaler();

    public static ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }

    public void CleanUpManagedData(Object managedObj)
    {
    }

    public void CleanUpNativeData(IntPtr pNativeData)
    {
    }

    public int GetNativeDataSize()
    {
        return -1;
    }

    public IntPtr MarshalManagedToNative(object ManagedObj)
    {
        // Takes an Arg wrapper or the marshal itself; any other object fails the cast.
        if (ManagedObj is Arg<UiComponentsFactoryMarshal> instanceArg)
            return instanceArg.marshalObject.InteropPtr;
        else
            return ((UiComponentsFactoryMarshal)ManagedObj).InteropPtr;
    }

    public Object MarshalNativeToManaged(IntPtr pNativeData)
    {
        // Wraps the pointer with addRef false, as the UUID marshalers do.
        return new UiComponentsFactoryMarshal(pNativeData, false);
    }
}
