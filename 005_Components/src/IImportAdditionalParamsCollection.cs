/*
 * Exposes a native collection and its cursor-style enumerator as .NET IEnumerable and IEnumerator
 * over ImportParamsCollectionMarshal. Default interface members map GetEnumerator to
 * CreateEnumerator, Reset to First, and Current to Current(out ec). MoveNext combines Next and
 * Eof, steered by the _currentCalled flag, and these mapped members drop every Errc. Both marshal
 * classes read their native vtable once in the constructor and call through cached delegates, each
 * with an out-Errc form and a throwing form. The marshaler classes turn wrappers or Arg values
 * into native pointers and wrap incoming pointers.
 */
using System.Runtime.InteropServices;
using Drasazo;

namespace Components;

#region Interface IImportAdditionalParamsCollection

[Guid("A15D36AF-9A84-3306-9068-49D28F419E12")]
public interface IImportAdditionalParamsCollection
    : IBase, IDisposable, IEnumerable<ImportParamsCollectionMarshal>
{
    ImportParamsCollectionMarshal GetParamsCollection(out Errc ec);

    ImportAdditionalParamsCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

    /// <summary>
    /// Reads this interface's GuidAttribute by reflection and parses it, falling back to Guid.Empty
    /// when the type carries no such attribute.
    /// </summary>
    public static Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportAdditionalParamsCollection), typeof(GuidAttribute));
        if (attribute != null)
            return Guid.Parse(attribute.Value);
        return Guid.Empty;
    }

    /// <summary>
    /// Each call asks the native side for an enumerator and discards its error code, so a failed
    /// CreateEnumerator raises no exception here. First is not called, so enumeration starts at
    /// whatever position the native enumerator begins at.
    /// </summary>
    System.Collections.Generic.IEnumerator<ImportParamsCollectionMarshal> IEnumerable<ImportParamsCollectionMarshal>.GetEnumerator()
    {
        Errc ec;
        return CreateEnumerator(out ec);
    }
    /// <summary>
    /// The non-generic form forwards to the generic one, so both follow the same path.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        => ((IEnumerable<ImportParamsCollectionMarshal>)this).GetEnumerator();
}

[Guid("9E191D3F-7D7F-3D33-8AF2-4DDC926637AA")]
public interface IImportAdditionalParamsCollectionEnumerator
    : IBase, IDisposable, IEnumerator<ImportParamsCollectionMarshal>
{
    void First(out Errc ec);

    void Next(out Errc ec);

    bool Eof(out Errc ec);

    ImportParamsCollectionMarshal Current(out Errc ec);

    /// <summary>
    /// Set when Current is read or MoveNext runs, and cleared by First. MoveNext advances the native cursor only when
    /// this is true, so the first MoveNext after First returns the first element instead of
    /// skipping it.
    /// </summary>
    bool _currentCalled { get; set; }

    public static Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportAdditionalParamsCollectionEnumerator), typeof(GuidAttribute));
        if (attribute != null)
            return Guid.Parse(attribute.Value);
        return Guid.Empty;
    }

    /// <summary>
    /// Reading Current through IEnumerator goes to the class's Current(out ec), which sets
    /// _currentCalled, so the next MoveNext calls Next; the error code is dropped.
    /// </summary>
    ImportParamsCollectionMarshal IEnumerator<ImportParamsCollectionMarshal>.Current
    {
        get
        {
            Errc ec;
            return Current(out ec);
        }
    }

    object System.Collections.IEnumerator.Current
    {
        get
        {
            Errc ec;
            return Current(out ec);
        }
    }

    /// <summary>
    /// Reset maps to First, which clears _currentCalled, so the following MoveNext checks Eof
    /// without advancing; the error from First is dropped.
    /// </summary>
    void System.Collections.IEnumerator.Reset()
    {
        Errc ec;
        First(out ec);
    }

    bool System.Collections.IEnumerator.MoveNext()
    {
        Errc ec;
		// Example: after First, MoveNext only checks Eof and yields element 0. Once Current has
		// been read, the next MoveNext calls Next and yields element 1. A second MoveNext also
		// advances when Current was not read. Errors from Next and Eof are dropped.
		if (_currentCalled == true)
        	Next(out ec);
        _currentCalled = true;
        return !Eof(out ec);
    }
}
#endregion



#region ImportAdditionalParamsCollectionMarshal
public class ImportAdditionalParamsCollectionMarshal : BaseMarshal, IImportAdditionalParamsCollection
{
	private Interop.ImportAdditionalParamsCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate; 
	private Interop.ImportAdditionalParamsCollectionMethodsTable.GetParamsCollectionDelegate _getParamsCollectionDelegate; 
	/// <summary>
	/// As in the other wrappers, the vtable is copied once, and the two slots become cached
	/// delegates used by every call.
	/// </summary>
	public ImportAdditionalParamsCollectionMarshal(IntPtr interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		var interop = System.Runtime.InteropServices.Marshal.PtrToStructure<Interop.ImportAdditionalParamsCollectionVTable>(_interop.VTable);
		_createEnumeratorDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ImportAdditionalParamsCollectionMethodsTable.CreateEnumeratorDelegate>(interop.CreateEnumerator); 
		_getParamsCollectionDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ImportAdditionalParamsCollectionMethodsTable.GetParamsCollectionDelegate>(interop.GetParamsCollection); 
	}
	public ImportAdditionalParamsCollectionEnumeratorMarshal CreateEnumerator 
	(
		out Errc ec
	)
	{
		var returnAsIntPtr = _createEnumeratorDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public ImportAdditionalParamsCollectionEnumeratorMarshal CreateEnumerator ()
	{
		var returnAsIntPtr = CreateEnumerator ( out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}
	public ImportParamsCollectionMarshal GetParamsCollection 
	(
		out Errc ec
	)
	{
		var returnAsIntPtr = _getParamsCollectionDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public ImportParamsCollectionMarshal GetParamsCollection ()
	{
		var returnAsIntPtr = GetParamsCollection ( out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}
}

public static class ImportAdditionalParamsCollectionMarshalArgExtensions
{
	public static ImportParamsCollectionMarshal GetParamsCollection (this Arg<ImportAdditionalParamsCollectionMarshal> arg)
		=> arg.marshalObject.GetParamsCollection();
	public static ImportParamsCollectionMarshal GetParamsCollection (this Arg<ImportAdditionalParamsCollectionMarshal> arg, out Errc ec)
		=> arg.marshalObject.GetParamsCollection(out ec);
}
#endregion


#region ImportAdditionalParamsCollectionEnumeratorMarshal
/// <summary>
/// Adds the _currentCalled flag on top of the plain native calls, and that flag is what lets the
/// IEnumerator defaults turn the cursor calls into MoveNext semantics.
/// </summary>
public class ImportAdditionalParamsCollectionEnumeratorMarshal : BaseMarshal, IImportAdditionalParamsCollectionEnumerator
{
	private Interop.ImportAdditionalParamsCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate; 
	private Interop.ImportAdditionalParamsCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate; 
	private Interop.ImportAdditionalParamsCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate; 
	private Interop.ImportAdditionalParamsCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate; 
	public ImportAdditionalParamsCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false)
		: base(interopPtr, addRef)
	{
		var interop = System.Runtime.InteropServices.Marshal.PtrToStructure<Interop.ImportAdditionalParamsCollectionEnumeratorVTable>(_interop.VTable);
		_firstDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ImportAdditionalParamsCollectionEnumeratorMethodsTable.FirstDelegate>(interop.First); 
		_nextDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ImportAdditionalParamsCollectionEnumeratorMethodsTable.NextDelegate>(interop.Next); 
		_eofDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ImportAdditionalParamsCollectionEnumeratorMethodsTable.EofDelegate>(interop.Eof); 
		_currentDelegate = System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer<Interop.ImportAdditionalParamsCollectionEnumeratorMethodsTable.CurrentDelegate>(interop.Current); 
	}
	public void First 
	(
		out Errc ec
	)
	{
	    // The flag is cleared before the native call, so even when First fails, the next MoveNext
	    // checks Eof without calling Next.
	    _currentCalled = false;
		_firstDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
	}
	
	public void First ()
	{
		First ( out var ec);
		Errc.ThrowError(ec);
	}
	/// <summary>
	/// Next leaves _currentCalled alone: only First clears it, and only Current(out ec) or MoveNext
	/// set it.
	/// </summary>
	public void Next 
	(
		out Errc ec
	)
	{
		_nextDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
	}
	
	public void Next ()
	{
		Next ( out var ec);
		Errc.ThrowError(ec);
	}
	public bool Eof 
	(
		out Errc ec
	)
	{
		var returnAsIntPtr = _eofDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public bool Eof ()
	{
		var returnAsIntPtr = Eof ( out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}
	public ImportParamsCollectionMarshal Current 
	(
		out Errc ec
	)
	{
        // The flag is set before the native call, so a Current that fails still counts as read,
        // and the next MoveNext will call Next.
        _currentCalled = true;
		var returnAsIntPtr = _currentDelegate.Invoke
		(
			_interop.instance,
			out ec
		);
		return returnAsIntPtr;
	}
	
	public ImportParamsCollectionMarshal Current ()
	{
		var returnAsIntPtr = Current ( out var ec);
		Errc.ThrowError(ec);
		return returnAsIntPtr;
	}
    /// <summary>
    /// Public because it implements the interface property. A newly built wrapper starts at false,
    /// so its first MoveNext checks Eof at the native start position without calling Next.
    /// </summary>
    public bool _currentCalled { set; get; }
}
#endregion







#region ImportAdditionalParamsCollectionMarshaler
/// <summary>
/// Custom marshaler for the collection wrapper, following the same pattern as the enumerator
/// marshaler below.
/// </summary>
public class ImportAdditionalParamsCollectionMarshaler : ICustomMarshaler
{
	/// <summary>
	/// One shared instance, which GetInstance returns whatever the cookie is.
	/// </summary>
	private static ICustomMarshaler marshaler = new ImportAdditionalParamsCollectionMarshaler ();

	public static ICustomMarshaler GetInstance (string cookie)
	{
		return marshaler;
	}

	#pragma warning disable IDE0060
	/// <summary>
	/// Both cleanup hooks are empty, so nothing is released after a call.
	/// </summary>
	public void CleanUpManagedData (object managedObj) { }
	#pragma warning restore IDE0060

	public void CleanUpNativeData (nint pNativeData) { }

	public int GetNativeDataSize ()
	{
		// -1 is the size ICustomMarshaler expects for data that is not a value type.
		return -1;
	}

	public nint MarshalManagedToNative (object ManagedObj)
	{
		// An Arg is unwrapped first; otherwise the object is cast to the collection wrapper, so a
		// value of any other type raises InvalidCastException.
		return (ManagedObj as Arg<ImportAdditionalParamsCollectionMarshal>)?.marshalObject.InteropPtr ?? ((ImportAdditionalParamsCollectionMarshal)ManagedObj).InteropPtr;
	}

	public object MarshalNativeToManaged (IntPtr pNativeData)
	{
		// Every incoming pointer gets a new collection wrapper, with addRef left at false.
		return new ImportAdditionalParamsCollectionMarshal (pNativeData);
	}
}
#endregion

#region ImportAdditionalParamsCollectionEnumeratorMarshaler
/// <summary>
/// Custom marshaler for the enumerator wrapper.
/// </summary>
public class ImportAdditionalParamsCollectionEnumeratorMarshaler : ICustomMarshaler
{
	private static ICustomMarshaler marshaler = new ImportAdditionalParamsCollectionEnumeratorMarshaler ();

	public static ICustomMarshaler GetInstance (string cookie)
	{
		return marshaler;
	}

	#pragma warning disable IDE0060
	public void CleanUpManagedData (object managedObj) { }
	#pragma warning restore IDE0060

	public void CleanUpNativeData (nint pNativeData) { }

	public int GetNativeDataSize ()
	{
		return -1;
	}

	public nint MarshalManagedToNative (object ManagedObj)
	{
		// Same unwrap-then-cast rule as above, but for enumerator wrappers.
		return (ManagedObj as Arg<ImportAdditionalParamsCollectionEnumeratorMarshal>)?.marshalObject.InteropPtr ?? ((ImportAdditionalParamsCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
	}

	public object MarshalNativeToManaged (IntPtr pNativeData)
	{
		// Every incoming pointer gets a new enumerator wrapper, so its _currentCalled starts out
		// false.
		return new ImportAdditionalParamsCollectionEnumeratorMarshal (pNativeData);
	}
}
#endregion
