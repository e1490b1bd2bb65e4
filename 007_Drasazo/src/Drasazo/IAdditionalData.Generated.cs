/*
 * IAdditionalData is a GUID-tagged interface whose Iid reads the GuidAttribute at runtime and
 * parses it, returning Guid.Empty when none is found. AdditionalDataMarshal wraps a native interop
 * pointer through BaseMarshal. AdditionalDataMarshaler converts between the two sides: managed
 * objects become their InteropPtr, and native pointers become new wrappers.
 */
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
[Guid("03194A2F-B100-3223-BC6B-50B281701A04")]
public interface IAdditionalData : IBase {

	public static new Guid Iid() 
	{
		var attr = (GuidAttribute?) Attribute.GetCustomAttribute(typeof(IAdditionalData), typeof(GuidAttribute));
		return attr != null ? Guid.Parse(attr.Value) : Guid.Empty;
	}

}

public class AdditionalDataMarshal : BaseMarshal, IAdditionalData {

public AdditionalDataMarshal(IntPtr interopPtr, bool addRef = false) : base (interopPtr, addRef) 
{
	var fptVTable = Marshal.PtrToStructure<Drasazo.Interop.AdditionalDataVTable>(_interop.VTable);
}

}
public class AdditionalDataMarshaler : ICustomMarshaler
{
	private static ICustomMarshaler marshaler = new AdditionalDataMarshaler();

	/// <summary>
	/// The cookie is ignored and one shared instance serves every call.
	/// </summary>
	public static ICustomMarshaler GetInstance(string cookie) 
	{
		return marshaler;
	}
	
	public void CleanUpManagedData(object ManagedObj) 
	{
	}

	public void CleanUpNativeData(IntPtr pNativeData) 
	{
	}

	public int GetNativeDataSize() 
	{
		// -1 is the ICustomMarshaler value for data that is not a fixed-size value type.
		return -1;
	}

	public IntPtr MarshalManagedToNative(object ManagedObj) 
	{
		// An Arg wrapper is unwrapped to the pointer of the marshal object it carries.
		if(ManagedObj is Arg<AdditionalDataMarshal> wparg)
		{
			return wparg.marshalObject.InteropPtr;
		}
		else
		{
			// Any other object must be an AdditionalDataMarshal, or this cast throws
			// InvalidCastException.
			AdditionalDataMarshal managed = (AdditionalDataMarshal)ManagedObj;
			return managed.InteropPtr;
		}
	}

	public object MarshalNativeToManaged(IntPtr pNativeData) 
	{
		// The wrapper is built with addRef left false, so no extra reference is taken on the
		// incoming pointer.
		return new AdditionalDataMarshal(pNativeData);
	}
}
}
