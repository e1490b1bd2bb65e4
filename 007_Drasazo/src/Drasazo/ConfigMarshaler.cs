 /*
  * Converts between ConfigMarshal objects, or Arg wrappers of them, and the native pointers they
  * hold for interop calls, using one shared marshaler instance that GetInstance returns whatever
  * cookie it is given.
  */
 namespace Drasazo;
    
    using System;
    using System.Runtime.InteropServices;

    public class ConfigMarshaler : ICustomMarshaler
    {
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        public  void CleanUpNativeData(IntPtr pNativeData)
        {
        }

        public int GetNativeDataSize()
        {
            return -1;
        }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // An Arg wrapper is unwrapped first; any other object that is not a ConfigMarshal
            // makes the cast below throw InvalidCastException.
            if (ManagedObj is Arg<ConfigMarshal> objMarshalArg)
            {
                return objMarshalArg.marshalObject.InteropPtr;
            }
            return ((ConfigMarshal)ManagedObj).InteropPtr;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // Each incoming pointer gets a new wrapper object; no earlier wrapper is looked up or
            // reused.
            return new ConfigMarshal(pNativeData, false);
        }

        private static ICustomMarshaler marshaler = new ConfigMarshaler();
    }
