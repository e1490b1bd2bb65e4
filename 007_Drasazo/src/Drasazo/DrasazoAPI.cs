/*
 * Wraps native objects that are reached through tables of function pointers, for incidents,
 * incident types and their collections and enumerators. Each wrapper class shown here reads its
 * table from the interop pointer when it is built, turns every slot into a delegate, and calls the
 * native instance through it. Each call comes in two forms: one returns the error code through an
 * out Errc, and the other passes that code to Errc.ThrowError. Arg extension classes forward calls
 * to the wrapped marshalObject, and ICustomMarshaler classes turn wrappers into raw pointers and
 * back. Collection interfaces use default interface methods to adapt the native
 * First/Next/Eof/Current enumerators to foreach.
 */
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Collections;
using Array = System.Array;
using TimeSpan = System.TimeSpan;
using System.Security.Principal;


namespace Drasazo
{
	/// <summary>
	/// Lets code that holds an Arg&lt;IncidentMarshal&gt; call incident operations without
	/// unwrapping it. Every method forwards to arg.marshalObject with the same arguments. Each
	/// operation comes in a pair: the overload without Errc uses the wrapper's own form of the
	/// call, and the overload with out Errc passes the code back to the caller unchanged.
	/// </summary>
	public static class IncidentMarshalArgExtensions
	{
		public static Guid GetId(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetId();
		}

		public static Guid GetId(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetId(out ec);
		}

		public static StringMarshal GetTypeI(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetTypeI();
		}

		public static StringMarshal GetTypeI(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetTypeI(out ec);
		}

		public static StringMarshal GetData(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetData();
		}

		public static StringMarshal GetData(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetData(out ec);
		}

		/// <summary>
		/// The string may be null, and it is handed on as is. Any handling of null is left to
		/// IncidentMarshal.SetData.
		/// </summary>
		public static void SetData(this Arg<IncidentMarshal> arg, string? data)
		{
	        arg.marshalObject.SetData(data);
		}

		public static void SetData(this Arg<IncidentMarshal> arg, string? data, out Errc ec)
		{
	        arg.marshalObject.SetData(data, out ec);
		}

		/// <summary>
		/// Reads one state value by group number. The uint group and the ushort result are passed
		/// straight through, with no range check at this level.
		/// </summary>
		public static ushort GetState(this Arg<IncidentMarshal> arg, uint group)
		{
	        return arg.marshalObject.GetState(group);
		}

		public static ushort GetState(this Arg<IncidentMarshal> arg, uint group, out Errc ec)
		{
	        return arg.marshalObject.GetState(group, out ec);
		}

		public static void SetState(this Arg<IncidentMarshal> arg, uint group, ushort value)
		{
	        arg.marshalObject.SetState(group, value);
		}

		public static void SetState(this Arg<IncidentMarshal> arg, uint group, ushort value, out Errc ec)
		{
	        arg.marshalObject.SetState(group, value, out ec);
		}

		public static StringMarshal GetUserType(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetUserType();
		}

		public static StringMarshal GetUserType(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetUserType(out ec);
		}

		public static Guid GetUserId(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetUserId();
		}

		public static Guid GetUserId(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetUserId(out ec);
		}

		public static void Update(this Arg<IncidentMarshal> arg)
		{
	        arg.marshalObject.Update();
		}

		public static void Update(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        arg.marshalObject.Update(out ec);
		}

		/// <summary>
		/// An object link is keyed by the pair (type, id), and the same pair is used by
		/// DeleteObjLink, UpdateObjLink and GetObjLinkData below. data is optional and is passed
		/// through unchanged.
		/// </summary>
		public static void CreateObjLink(this Arg<IncidentMarshal> arg, string type, Guid id, string? data)
		{
	        arg.marshalObject.CreateObjLink(type, id, data);
		}

		public static void CreateObjLink(this Arg<IncidentMarshal> arg, string type, Guid id, string? data, out Errc ec)
		{
	        arg.marshalObject.CreateObjLink(type, id, data, out ec);
		}

		public static void DeleteObjLink(this Arg<IncidentMarshal> arg, string type, Guid id)
		{
	        arg.marshalObject.DeleteObjLink(type, id);
		}

		public static void DeleteObjLink(this Arg<IncidentMarshal> arg, string type, Guid id, out Errc ec)
		{
	        arg.marshalObject.DeleteObjLink(type, id, out ec);
		}

		public static void UpdateObjLink(this Arg<IncidentMarshal> arg, string type, Guid id, string? data)
		{
	        arg.marshalObject.UpdateObjLink(type, id, data);
		}

		public static void UpdateObjLink(this Arg<IncidentMarshal> arg, string type, Guid id, string? data, out Errc ec)
		{
	        arg.marshalObject.UpdateObjLink(type, id, data, out ec);
		}

		public static StringMarshal GetObjLinkData(this Arg<IncidentMarshal> arg, string type, Guid id)
		{
	        return arg.marshalObject.GetObjLinkData(type, id);
		}

		public static StringMarshal GetObjLinkData(this Arg<IncidentMarshal> arg, string type, Guid id, out Errc ec)
		{
	        return arg.marshalObject.GetObjLinkData(type, id, out ec);
		}

		public static ObjectCollectionMarshal GetLinkedObjects(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetLinkedObjects();
		}

		public static ObjectCollectionMarshal GetLinkedObjects(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetLinkedObjects(out ec);
		}

		/// <summary>
		/// A message link is keyed by msgId alone, unlike object links, which also need a type
		/// string.
		/// </summary>
		public static void CreateMsgLink(this Arg<IncidentMarshal> arg, Guid msgId, string? data)
		{
	        arg.marshalObject.CreateMsgLink(msgId, data);
		}

		public static void CreateMsgLink(this Arg<IncidentMarshal> arg, Guid msgId, string? data, out Errc ec)
		{
	        arg.marshalObject.CreateMsgLink(msgId, data, out ec);
		}

		public static void DeleteMsgLink(this Arg<IncidentMarshal> arg, Guid msgId)
		{
	        arg.marshalObject.DeleteMsgLink(msgId);
		}

		public static void DeleteMsgLink(this Arg<IncidentMarshal> arg, Guid msgId, out Errc ec)
		{
	        arg.marshalObject.DeleteMsgLink(msgId, out ec);
		}

		public static void UpdateMsgLink(this Arg<IncidentMarshal> arg, Guid msgId, string? data)
		{
	        arg.marshalObject.UpdateMsgLink(msgId, data);
		}

		public static void UpdateMsgLink(this Arg<IncidentMarshal> arg, Guid msgId, string? data, out Errc ec)
		{
	        arg.marshalObject.UpdateMsgLink(msgId, data, out ec);
		}

		public static StringMarshal GetMsgLinkData(this Arg<IncidentMarshal> arg, Guid msgId)
		{
	        return arg.marshalObject.GetMsgLinkData(msgId);
		}

		public static StringMarshal GetMsgLinkData(this Arg<IncidentMarshal> arg, Guid msgId, out Errc ec)
		{
	        return arg.marshalObject.GetMsgLinkData(msgId, out ec);
		}

		public static ParamsCollectionMarshal GetLinkedMessages(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetLinkedMessages();
		}

		public static ParamsCollectionMarshal GetLinkedMessages(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetLinkedMessages(out ec);
		}

		public static DateTime GetCreateTime(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetCreateTime();
		}

		public static DateTime GetCreateTime(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetCreateTime(out ec);
		}

		public static DateTime GetUpdateTime(this Arg<IncidentMarshal> arg)
		{
	        return arg.marshalObject.GetUpdateTime();
		}

		public static DateTime GetUpdateTime(this Arg<IncidentMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetUpdateTime(out ec);
		}
	}

	/// <summary>
	/// Converts between IncidentMarshal wrappers and the native pointers used in interop
	/// signatures. The runtime obtains it through the static GetInstance.
	/// </summary>
	public class IncidentMarshaler : ICustomMarshaler
	{
	    /// <summary>
	    /// One shared instance. The cookie string is ignored, so every signature that names this
	    /// marshaler gets the same object.
	    /// </summary>
	    private static ICustomMarshaler marshaler = new IncidentMarshaler();
	
	    public static ICustomMarshaler GetInstance(string cookie)
	    {
	        return marshaler;
	    }
	
	    /// <summary>
	    /// Does nothing. The marshaler neither allocates nor frees anything, so the lifetime of the
	    /// native object stays with the wrapper objects.
	    /// </summary>
	    public void CleanUpManagedData(object managedObj)
	    {
	    }
	
	    public void CleanUpNativeData(IntPtr pNativeData)
	    {
	    }
	
	    /// <summary>
	    /// Only pointers to existing objects pass through this marshaler, so no native data size is
	    /// given, and calling this throws.
	    /// </summary>
	    public int GetNativeDataSize()
	    {
	        throw new NotImplementedException();
	    }
	
	    /// <summary>
	    /// Accepts either an Arg wrapper or the IncidentMarshal itself and returns the pointer that
	    /// the wrapper already holds. Nothing new is allocated. An object of any other type fails
	    /// the cast with InvalidCastException.
	    /// </summary>
	    public IntPtr MarshalManagedToNative(object managedObj)
	    {
			if (managedObj is Arg<IncidentMarshal> arg)
	        	return arg.marshalObject.InteropPtr;
	
	        return ((IncidentMarshal) managedObj).InteropPtr;
	    }
	
	    /// <summary>
	    /// Wraps the incoming pointer with the constructor's default addRef of false.
	    /// </summary>
	    public object MarshalNativeToManaged(IntPtr pNativeData)
	    {
	        return new IncidentMarshal(pNativeData);
	    }
	}

	/// <summary>
	/// Native collection of incidents that foreach can walk. The enumeration methods below are
	/// default interface methods built on CreateEnumerator.
	/// </summary>
	[Guid("3CE9D820-CE52-3DDA-AD5B-C6BACA4D2A26")]
	public interface IIncidentCollection: IBase, IEnumerable<IncidentMarshal>, IDisposable
	{
	    IncidentCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

		/// <summary>
		/// Reads this interface's own GuidAttribute and parses it. Attribute.GetCustomAttribute
		/// gives null when the attribute is absent, and in that case the result is Guid.Empty.
		/// </summary>
		static Guid Iid()
		{
			var attr = (GuidAttribute) Attribute.GetCustomAttribute(typeof(IIncidentCollection), typeof(GuidAttribute));

			if (attr is not null)
				return Guid.Parse(attr.Value);

			return Guid.Empty;
		}

		/// <summary>
		/// foreach reaches this method. The error code from CreateEnumerator is discarded here, so
		/// callers that need it should call CreateEnumerator(out ...) themselves.
		/// </summary>
		IEnumerator<IncidentMarshal> IEnumerable<IncidentMarshal>.GetEnumerator()
		{
			return CreateEnumerator(out _);
		}

		/// <summary>
		/// The unqualified call resolves to the generic GetEnumerator above, so both enumeration
		/// paths share one native call.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

	}

	/// <summary>
	/// Wraps a native cursor that has First, Next, Eof and Current operations. Default interface
	/// methods map this cursor onto IEnumerator&lt;IncidentMarshal&gt;.
	/// </summary>
	[Guid("78F8202D-E6C0-3587-A758-53E6936EB827")]
	public interface IIncidentCollectionEnumerator: IBase, IEnumerator<IncidentMarshal>, IDisposable
	{
	    void First(out Errc ec);

	    void Next(out Errc ec);

	    bool Eof(out Errc ec);

	    /// <summary>
	    /// Reads the item under the cursor without moving it. In the class that implements it, this
	    /// also sets _currentCalled.
	    /// </summary>
	    IncidentMarshal Current(out Errc ec);

	    /// <summary>
	    /// Default interface methods cannot hold state, so the flag that MoveNext depends on must
	    /// live in the implementing class. It is public for that reason and should only be changed
	    /// by First, Current and MoveNext.
	    /// </summary>
	    bool _currentCalled { get; set; }

		static Guid Iid()
		{
			var attr = (GuidAttribute) Attribute.GetCustomAttribute(typeof(IIncidentCollectionEnumerator), typeof(GuidAttribute));

			if (attr is not null)
				return Guid.Parse(attr.Value);

			return Guid.Empty;
		}

		/// <summary>
		/// Both Current properties go through Current(out _). They therefore set _currentCalled as
		/// a side effect and drop the error code.
		/// </summary>
		IncidentMarshal IEnumerator<IncidentMarshal>.Current
		{
			get
			{
	            return Current(out _);
			}
		}

		object IEnumerator.Current
		{
			get
			{
	            return Current(out _);
			}
		}

		/// <summary>
		/// Reset maps to First. In the class that implements it, First also clears _currentCalled,
		/// so the next MoveNext does not advance.
		/// </summary>
		void IEnumerator.Reset()
		{
	        First(out _);
		}

		/// <summary>
		/// Advances unless this is the first MoveNext since the last First. A new or reset
		/// enumerator is taken to already sit on its first item, so the first MoveNext just checks
		/// Eof. With three items: MoveNext gives true without moving, Current gives item 1, MoveNext
		/// steps to item 2, and so on. After item 3 is read, MoveNext steps past it, Eof turns true
		/// and MoveNext returns false. Each later MoveNext steps once, whether or not Current was
		/// read.
		/// </summary>
		bool IEnumerator.MoveNext()
		{
			if (_currentCalled)
				Next(out _);

			_currentCalled = true;
			return !Eof(out _);
		}

	}

	/// <summary>
	/// Wrapper over a native incident collection. Its single operation is creating an enumerator.
	/// </summary>
	public class IncidentCollectionMarshal: BaseMarshal, IIncidentCollection
	{
	    public IncidentCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) 
	    {
			// Copies the function-pointer table that the interop VTable pointer refers to into a
			// managed struct. The delegate is created once here rather than on each call.
			var table = Marshal.PtrToStructure<Interop.IncidentCollectionVTable>(this._interop.VTable);

	        this._createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentCollectionMethodsTable.CreateEnumeratorDelegate>(table.CreateEnumerator);

	    } // IncidentCollectionMarshal()

	    private Interop.IncidentCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

	    /// <summary>
	    /// Passes the native instance pointer as the first argument, which every delegate call in
	    /// this document does. The out code is returned untouched.
	    /// </summary>
	    public IncidentCollectionEnumeratorMarshal CreateEnumerator(out Errc errc)
	    {
	        return this._createEnumeratorDelegate(this._interop.instance, out errc);
	    } // CreateEnumerator()

	    /// <summary>
	    /// Throwing form: it calls the out-Errc overload and then hands the code to Errc.ThrowError
	    /// before returning the result.
	    /// </summary>
	    public IncidentCollectionEnumeratorMarshal CreateEnumerator()
	    {
	    	var result = CreateEnumerator(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // CreateEnumerator()
	}

	/// <summary>
	/// Wrapper over a native incident enumerator. Its constructor binds four table slots. It also
	/// holds the _currentCalled flag that the interface's MoveNext reads and writes.
	/// </summary>
	public class IncidentCollectionEnumeratorMarshal: BaseMarshal, IIncidentCollectionEnumerator
	{
	    public IncidentCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) 
	    {
			var table = Marshal.PtrToStructure<Interop.IncidentCollectionEnumeratorVTable>(this._interop.VTable);

	        this._firstDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentCollectionEnumeratorMethodsTable.FirstDelegate>(table.First);

	        this._nextDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentCollectionEnumeratorMethodsTable.NextDelegate>(table.Next);

	        this._eofDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentCollectionEnumeratorMethodsTable.EofDelegate>(table.Eof);

	        this._currentDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentCollectionEnumeratorMethodsTable.CurrentDelegate>(table.Current);

	    } // IncidentCollectionEnumeratorMarshal()

	    /// <summary>
	    /// Starts false, so a new enumerator behaves as though First had just run. The first
	    /// MoveNext then only checks Eof.
	    /// </summary>
	    public bool _currentCalled { get; set; }

	    private Interop.IncidentCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;

	    private Interop.IncidentCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;

	    private Interop.IncidentCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;

	    private Interop.IncidentCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

	    /// <summary>
	    /// Clears the flag before the native call, so it is cleared even when the native First
	    /// reports an error.
	    /// </summary>
	    public void First(out Errc errc)
	    {	        
	        this._currentCalled = false;

	        this._firstDelegate(this._interop.instance, out errc);
	    } // First()

	    public void First()
	    {
	        First(out var ec);
	        Errc.ThrowError(ec);
	    } // First()

	    /// <summary>
	    /// Moves the native cursor with no flag change. Only MoveNext, Current and First touch
	    /// _currentCalled.
	    /// </summary>
	    public void Next(out Errc errc)
	    {
	        this._nextDelegate(this._interop.instance, out errc);
	    } // Next()

	    public void Next()
	    {
	        Next(out var ec);
	        Errc.ThrowError(ec);
	    } // Next()

	    public bool Eof(out Errc errc)
	    {
	        return this._eofDelegate(this._interop.instance, out errc);
	    } // Eof()

	    public bool Eof()
	    {
	        var result = Eof(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // Eof()

	    /// <summary>
	    /// Sets the flag before reading. This holds even when the native call fails, so the next
	    /// MoveNext will call Next.
	    /// </summary>
	    public IncidentMarshal Current(out Errc errc)
	    {
	        this._currentCalled = true;

	        return this._currentDelegate(this._interop.instance, out errc);
	    } // Current()

	    public IncidentMarshal Current()
	    {
	    	var result = Current(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // Current()

	}

	/// <summary>
	/// Same pattern as IncidentMarshaler, for IncidentCollectionMarshal. There is one shared
	/// instance, no cleanup, and no native size.
	/// </summary>
	public class IncidentCollectionMarshaler : ICustomMarshaler
	{
	    private static ICustomMarshaler marshaler = new IncidentCollectionMarshaler();
	
	    public static ICustomMarshaler GetInstance(string cookie)
	    {
	        return marshaler;
	    }
	
	    public void CleanUpManagedData(object managedObj)
	    {
	    }
	
	    public void CleanUpNativeData(IntPtr pNativeData)
	    {
	    }
	
	    public int GetNativeDataSize()
	    {
	        throw new NotImplementedException();
	    }
	
	    /// <summary>
	    /// Returns the pointer the wrapper already holds, whether it is given an Arg or the
	    /// collection wrapper. Any other type throws InvalidCastException.
	    /// </summary>
	    public IntPtr MarshalManagedToNative(object managedObj)
	    {
			if (managedObj is Arg<IncidentCollectionMarshal> arg)
	        	return arg.marshalObject.InteropPtr;
	
	        return ((IncidentCollectionMarshal) managedObj).InteropPtr;
	    }
	
	    public object MarshalNativeToManaged(IntPtr pNativeData)
	    {
	        return new IncidentCollectionMarshal(pNativeData);
	    }
	}

	/// <summary>
	/// Same pattern again, for IncidentCollectionEnumeratorMarshal.
	/// </summary>
	public class IncidentCollectionEnumeratorMarshaler : ICustomMarshaler
	{
	    private static ICustomMarshaler marshaler = new IncidentCollectionEnumeratorMarshaler();
	
	    public static ICustomMarshaler GetInstance(string cookie)
	    {
	        return marshaler;
	    }
	
	    public void CleanUpManagedData(object managedObj)
	    {
	    }
	
	    public void CleanUpNativeData(IntPtr pNativeData)
	    {
	    }
	
	    public int GetNativeDataSize()
	    {
	        throw new NotImplementedException();
	    }
	
	    public IntPtr MarshalManagedToNative(object managedObj)
	    {
			if (managedObj is Arg<IncidentCollectionEnumeratorMarshal> arg)
	        	return arg.marshalObject.InteropPtr;
	
	        return ((IncidentCollectionEnumeratorMarshal) managedObj).InteropPtr;
	    }
	
	    /// <summary>
	    /// Wraps the incoming pointer with the default addRef of false. The new wrapper's
	    /// _currentCalled starts false.
	    /// </summary>
	    public object MarshalNativeToManaged(IntPtr pNativeData)
	    {
	        return new IncidentCollectionEnumeratorMarshal(pNativeData);
	    }
	}

	/// <summary>
	/// Read-only description of an incident type: a type string, a name, a description and a
	/// number.
	/// </summary>
	[Guid("9C9F9C08-7747-3D4E-AA47-E17556DC86B2")]
	public interface IIncidentType: IBase, IDisposable
	{
	    StringMarshal GetTypeI(out Errc ec);

	    StringMarshal GetName(out Errc ec);

	    StringMarshal GetDescription(out Errc ec);

	    int GetNumber(out Errc ec);

		static Guid Iid()
		{
			var attr = (GuidAttribute) Attribute.GetCustomAttribute(typeof(IIncidentType), typeof(GuidAttribute));

			if (attr is not null)
				return Guid.Parse(attr.Value);

			return Guid.Empty;
		}

	}

	/// <summary>
	/// Binds the four slots of the incident-type table when it is built. Each getter has an
	/// out-Errc form and a throwing form.
	/// </summary>
	public class IncidentTypeMarshal: BaseMarshal, IIncidentType
	{
	    public IncidentTypeMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) 
	    {
			var table = Marshal.PtrToStructure<Interop.IncidentTypeVTable>(this._interop.VTable);

	        // The field is named _getTypeDelegate but holds the GetTypeI slot. GetTypeI below uses
	        // it.
	        this._getTypeDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeMethodsTable.GetTypeIDelegate>(table.GetTypeI);

	        this._getNameDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeMethodsTable.GetNameDelegate>(table.GetName);

	        this._getDescriptionDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeMethodsTable.GetDescriptionDelegate>(table.GetDescription);

	        this._getNumberDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeMethodsTable.GetNumberDelegate>(table.GetNumber);

	    } // IncidentTypeMarshal()

	    private Interop.IncidentTypeMethodsTable.GetTypeIDelegate _getTypeDelegate;

	    private Interop.IncidentTypeMethodsTable.GetNameDelegate _getNameDelegate;

	    private Interop.IncidentTypeMethodsTable.GetDescriptionDelegate _getDescriptionDelegate;

	    private Interop.IncidentTypeMethodsTable.GetNumberDelegate _getNumberDelegate;

	    public StringMarshal GetTypeI(out Errc errc)
	    {
	        return this._getTypeDelegate(this._interop.instance, out errc);
	    } // GetTypeI()

	    public StringMarshal GetTypeI()
	    {
	    	var result = GetTypeI(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // GetTypeI()

	    public StringMarshal GetName(out Errc errc)
	    {
	        return this._getNameDelegate(this._interop.instance, out errc);
	    } // GetName()

	    public StringMarshal GetName()
	    {
	    	var result = GetName(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // GetName()

	    public StringMarshal GetDescription(out Errc errc)
	    {
	        return this._getDescriptionDelegate(this._interop.instance, out errc);
	    } // GetDescription()

	    public StringMarshal GetDescription()
	    {
	    	var result = GetDescription(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // GetDescription()

	    /// <summary>
	    /// Returns the native int as is. The error code must be checked to tell a failed call from
	    /// a real value.
	    /// </summary>
	    public int GetNumber(out Errc errc)
	    {
	        return this._getNumberDelegate(this._interop.instance, out errc);
	    } // GetNumber()

	    public int GetNumber()
	    {
	    	var result = GetNumber(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // GetNumber()

	}

	/// <summary>
	/// Forwards from Arg&lt;IncidentTypeMarshal&gt; to the wrapped object, with the same pairing of
	/// throwing and out-Errc overloads as the incident extensions.
	/// </summary>
	public static class IncidentTypeMarshalArgExtensions
	{
		public static StringMarshal GetTypeI(this Arg<IncidentTypeMarshal> arg)
		{
	        return arg.marshalObject.GetTypeI();
		}

		public static StringMarshal GetTypeI(this Arg<IncidentTypeMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetTypeI(out ec);
		}

		public static StringMarshal GetName(this Arg<IncidentTypeMarshal> arg)
		{
	        return arg.marshalObject.GetName();
		}

		public static StringMarshal GetName(this Arg<IncidentTypeMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetName(out ec);
		}

		public static StringMarshal GetDescription(this Arg<IncidentTypeMarshal> arg)
		{
	        return arg.marshalObject.GetDescription();
		}

		public static StringMarshal GetDescription(this Arg<IncidentTypeMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetDescription(out ec);
		}

		public static int GetNumber(this Arg<IncidentTypeMarshal> arg)
		{
	        return arg.marshalObject.GetNumber();
		}

		public static int GetNumber(this Arg<IncidentTypeMarshal> arg, out Errc ec)
		{
	        return arg.marshalObject.GetNumber(out ec);
		}
	}

	/// <summary>
	/// Same pattern as IncidentMarshaler, for IncidentTypeMarshal wrappers.
	/// </summary>
	public class IncidentTypeMarshaler : ICustomMarshaler
	{
	    private static ICustomMarshaler marshaler = new IncidentTypeMarshaler();
	
	    public static ICustomMarshaler GetInstance(string cookie)
	    {
	        return marshaler;
	    }
	
	    public void CleanUpManagedData(object managedObj)
	    {
	    }
	
	    public void CleanUpNativeData(IntPtr pNativeData)
	    {
	    }
	
	    public int GetNativeDataSize()
	    {
	        throw new NotImplementedException();
	    }
	
	    /// <summary>
	    /// Returns the pointer the wrapper already holds, whether it is given an Arg or the type
	    /// wrapper itself.
	    /// </summary>
	    public IntPtr MarshalManagedToNative(object managedObj)
	    {
			if (managedObj is Arg<IncidentTypeMarshal> arg)
	        	return arg.marshalObject.InteropPtr;
	
	        return ((IncidentTypeMarshal) managedObj).InteropPtr;
	    }
	
	    public object MarshalNativeToManaged(IntPtr pNativeData)
	    {
	        return new IncidentTypeMarshal(pNativeData);
	    }
	}

	/// <summary>
	/// Collection of incident types. Enumeration works the same way as for IIncidentCollection,
	/// through CreateEnumerator with the error code discarded.
	/// </summary>
	[Guid("3A577A9C-A0B1-3BFE-8242-294B642D3848")]
	public interface IIncidentTypeCollection: IBase, IEnumerable<IncidentTypeMarshal>, IDisposable
	{
	    IncidentTypeCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

		static Guid Iid()
		{
			var attr = (GuidAttribute) Attribute.GetCustomAttribute(typeof(IIncidentTypeCollection), typeof(GuidAttribute));

			if (attr is not null)
				return Guid.Parse(attr.Value);

			return Guid.Empty;
		}

		/// <summary>
		/// Entry point for foreach over incident types. A failure reported through the discarded
		/// Errc does not surface here.
		/// </summary>
		IEnumerator<IncidentTypeMarshal> IEnumerable<IncidentTypeMarshal>.GetEnumerator()
		{
			return CreateEnumerator(out _);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

	}

	/// <summary>
	/// Cursor over incident types, adapted to IEnumerator&lt;IncidentTypeMarshal&gt; with the same
	/// MoveNext rule as the incident enumerator.
	/// </summary>
	[Guid("4E215CDC-5A15-333E-B301-65BEA6451275")]
	public interface IIncidentTypeCollectionEnumerator: IBase, IEnumerator<IncidentTypeMarshal>, IDisposable
	{
	    void First(out Errc ec);

	    void Next(out Errc ec);

	    bool Eof(out Errc ec);

	    IncidentTypeMarshal Current(out Errc ec);

	    /// <summary>
	    /// Plays the same role as the incident enumerator's flag. The implementing class holds it
	    /// because default interface methods cannot keep state.
	    /// </summary>
	    bool _currentCalled { get; set; }

		static Guid Iid()
		{
			var attr = (GuidAttribute) Attribute.GetCustomAttribute(typeof(IIncidentTypeCollectionEnumerator), typeof(GuidAttribute));

			if (attr is not null)
				return Guid.Parse(attr.Value);

			return Guid.Empty;
		}

		/// <summary>
		/// Reading Current through either property sets _currentCalled, so the following MoveNext
		/// calls Next.
		/// </summary>
		IncidentTypeMarshal IEnumerator<IncidentTypeMarshal>.Current
		{
			get
			{
	            return Current(out _);
			}
		}

		object IEnumerator.Current
		{
			get
			{
	            return Current(out _);
			}
		}

		/// <summary>
		/// Reset calls First, which clears the flag. The first MoveNext after a reset then reports
		/// the first category without skipping it.
		/// </summary>
		void IEnumerator.Reset()
		{
	        First(out _);
		}

		/// <summary>
		/// Same rule as the incident enumerator: Next runs on every MoveNext except the first after
		/// a First, so the first MoveNext on a new or reset enumerator does not skip the first
		/// category.
		/// </summary>
		bool IEnumerator.MoveNext()
		{
			if (_currentCalled)
				Next(out _);

			_currentCalled = true;
			return !Eof(out _);
		}

	}

	/// <summary>
	/// Wrapper over the native incident-type collection. Its only bound slot is CreateEnumerator.
	/// </summary>
	public class IncidentTypeCollectionMarshal: BaseMarshal, IIncidentTypeCollection
	{
	    public IncidentTypeCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) 
	    {
			var table = Marshal.PtrToStructure<Interop.IncidentTypeCollectionVTable>(this._interop.VTable);

	        this._createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeCollectionMethodsTable.CreateEnumeratorDelegate>(table.CreateEnumerator);

	    } // IncidentTypeCollectionMarshal()

	    private Interop.IncidentTypeCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

	    public IncidentTypeCollectionEnumeratorMarshal CreateEnumerator(out Errc errc)
	    {
	        return this._createEnumeratorDelegate(this._interop.instance, out errc);
	    } // CreateEnumerator()

	    /// <summary>
	    /// Throwing form of CreateEnumerator: the code goes to Errc.ThrowError before the
	    /// enumerator is returned.
	    /// </summary>
	    public IncidentTypeCollectionEnumeratorMarshal CreateEnumerator()
	    {
	    	var result = CreateEnumerator(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // CreateEnumerator()
	}

	/// <summary>
	/// Incident-type enumerator wrapper. It binds First, Next, Eof and Current from its table and
	/// holds the MoveNext flag.
	/// </summary>
	public class IncidentTypeCollectionEnumeratorMarshal: BaseMarshal, IIncidentTypeCollectionEnumerator
	{
	    public IncidentTypeCollectionEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef) 
	    {
			var table = Marshal.PtrToStructure<Interop.IncidentTypeCollectionEnumeratorVTable>(this._interop.VTable);

	        this._firstDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeCollectionEnumeratorMethodsTable.FirstDelegate>(table.First);

	        this._nextDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeCollectionEnumeratorMethodsTable.NextDelegate>(table.Next);

	        this._eofDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeCollectionEnumeratorMethodsTable.EofDelegate>(table.Eof);

	        this._currentDelegate = Marshal.GetDelegateForFunctionPointer<Interop.IncidentTypeCollectionEnumeratorMethodsTable.CurrentDelegate>(table.Current);

	    } // IncidentTypeCollectionEnumeratorMarshal()

	    /// <summary>
	    /// Starts false on a new wrapper, so the first MoveNext only checks Eof.
	    /// </summary>
	    public bool _currentCalled { get; set; }

	    private Interop.IncidentTypeCollectionEnumeratorMethodsTable.FirstDelegate _firstDelegate;

	    private Interop.IncidentTypeCollectionEnumeratorMethodsTable.NextDelegate _nextDelegate;

	    private Interop.IncidentTypeCollectionEnumeratorMethodsTable.EofDelegate _eofDelegate;

	    private Interop.IncidentTypeCollectionEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

	    /// <summary>
	    /// Clears the flag before asking the native side to rewind. The flag is cleared even if the
	    /// native call fails.
	    /// </summary>
	    public void First(out Errc errc)
	    {	        
	        this._currentCalled = false;

	        this._firstDelegate(this._interop.instance, out errc);
	    } // First()

	    public void First()
	    {
	        First(out var ec);
	        Errc.ThrowError(ec);
	    } // First()

	    public void Next(out Errc errc)
	    {
	        this._nextDelegate(this._interop.instance, out errc);
	    } // Next()

	    public void Next()
	    {
	        Next(out var ec);
	        Errc.ThrowError(ec);
	    } // Next()

	    /// <summary>
	    /// Reports whether the cursor has moved past the last item. MoveNext returns the negation
	    /// of this value.
	    /// </summary>
	    public bool Eof(out Errc errc)
	    {
	        return this._eofDelegate(this._interop.instance, out errc);
	    } // Eof()

	    public bool Eof()
	    {
	        var result = Eof(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // Eof()

	    /// <summary>
	    /// Marks the flag before the native read. Once any item has been read, the next MoveNext
	    /// advances.
	    /// </summary>
	    public IncidentTypeMarshal Current(out Errc errc)
	    {
	        this._currentCalled = true;

	        return this._currentDelegate(this._interop.instance, out errc);
	    } // Current()

	    public IncidentTypeMarshal Current()
	    {
	    	var result = Current(out var ec);
			Errc.ThrowError(ec);

	        return result;
	    } // Current()

	}

	/// <summary>
	/// Same pattern as the other marshalers, for IncidentTypeCollectionMarshal: one shared
	/// instance, no cleanup, and no native size.
	/// </summary>
	public class IncidentTypeCollectionMarshaler : ICustomMarshaler
	{
	    private static ICustomMarshaler marshaler = new IncidentTypeCollectionMarshaler();
	
	    public static ICustomMarshaler GetInstance(string cookie)
	    {
	        return marshaler;
	    }
	
	    public void CleanUpManagedData(object managedObj)
	    {
	    }
	
	    public void CleanUpNativeData(IntPtr pNativeData)
	    {
	    }
	
	    public int GetNativeDataSize()
	    {
	        throw new NotImplementedException();
	    }
	
	    public IntPtr MarshalManagedToNative(object managedObj)
	    {
			if (managedObj is Arg<IncidentTypeCollectionMarshal> arg)
	        	return arg.marshalObject.InteropPtr;
	
	        return ((IncidentTypeCollectionMarshal) managedObj).InteropPtr;
	    }
	
	    /// <summary>
	    /// Wraps the incoming pointer with the default addRef of false. The wrapper's constructor
	    /// then reads its method table.
	    /// </summary>
	    public object MarshalNativeToManaged(IntPtr pNativeData)
	    {
	        return new IncidentTypeCollectionMarshal(pNativeData);
	    }
	}

} // namespace Drasazo
