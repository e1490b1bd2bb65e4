/*
 * Custom marshaler for ObjectCollectionMarshal: one static instance serves every GetInstance call,
 * native pointers are wrapped with addRef left false, and managed values yield their InteropPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
	public class ObjectCollectionMarshaler : ICustomMarshaler
	{

		private static ICustomMarshaler marshaler = new ObjectCollectionMarshaler();

		public static ICustomMarshaler GetInstance(String cookie)
		{
			return marshaler;
		}

		public void CleanUpManagedData(Object managedObj)
		{ }

		public void CleanUpNativeData(IntPtr pNativeData)
		{ }

		public Int32 GetNativeDataSize()
		{
			// -1 tells the runtime that the native data is not a fixed-size value type.
			return -1;
		}

		public IntPtr MarshalManagedToNative(Object ManagedObj)
		{
			if (ManagedObj is Arg<ObjectCollectionMarshal> arg)
				return arg.marshalObject.InteropPtr;
			var p = (ObjectCollectionMarshal)ManagedObj;
			return p.InteropPtr;
		}

		public Object? MarshalNativeToManaged(IntPtr pNativeData)
		{
			return new ObjectCollectionMarshal(pNativeData);
		}
	}
}
