/*
 * Wraps native objects that expose function tables so managed code can call them. Each wrapper
 * class reads a table layout from the pointer its base class holds, turns every entry into a
 * delegate once, and forwards each call with the native instance pointer as the first argument.
 * Every operation has two forms: one hands back the native error code through an out parameter,
 * and the other passes that code to Errc.ThrowError before returning. Extension classes let code
 * that holds an Arg wrapper call the same operations. Custom marshalers turn native pointers into
 * wrappers and back. Enumerators adapt the native First/Next/Eof/Current cursor to IEnumerator
 * with a flag that the interface reads and writes.
 */
using Drasazo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data.Common;
using System.Dynamic;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// Custom marshaler that converts between a native pointer and
/// IncidentTypeCollectionEnumeratorMarshal, either bare or inside an Arg.
/// </summary>
public class IncidentTypeCollectionEnumeratorMarshaler : ICustomMarshaler
{
    /// <summary>
    /// The class has no instance fields, so one instance can serve every call site.
    /// </summary>
    private static ICustomMarshaler marshaler = new IncidentTypeCollectionEnumeratorMarshaler();

    /// <summary>
    /// The cookie is ignored and the same shared instance is always returned.
    /// </summary>
    public static ICustomMarshaler GetInstance(string cookie)
    {
        return marshaler;
    }
    /// <summary>
    /// Both cleanup hooks do nothing, so marshaling in either direction frees nothing.
    /// </summary>
    public void CleanUpManagedData(object managedObj) { }
    public void CleanUpNativeData(nint pNativeData) { }

    /// <summary>
    /// Returns -1, as ICustomMarshaler allows when no native data size applies.
    /// </summary>
    public int GetNativeDataSize()
    {
        return -1;
    }

    /// <summary>
    /// An Arg is unwrapped to its marshalObject first; any other object is cast to the wrapper
    /// type, so an unrelated type throws InvalidCastException and null throws when InteropPtr is
    /// read.
    /// </summary>
    public nint MarshalManagedToNative(object ManagedObj)
    {
        if (ManagedObj is Arg<IncidentTypeCollectionEnumeratorMarshal>)
            return ((Arg<IncidentTypeCollectionEnumeratorMarshal>)ManagedObj).marshalObject.InteropPtr;
        else
            return ((IncidentTypeCollectionEnumeratorMarshal)ManagedObj).InteropPtr;
    }
    /// <summary>
    /// Builds a new wrapper for each pointer, so the same native object can end up with several
    /// wrappers; addRef is left at its default of false.
    /// </summary>
    public object MarshalNativeToManaged(nint pNativeData)
    {
        return new IncidentTypeCollectionEnumeratorMarshal(pNativeData);
    }
}


	// This attribute tells the VTable-interface what the iid of the VTable-interface is.
	[Guid("2092E909-E4B7-3F6B-9E95-4819345B2D18")]
	public interface ILink : IBase, IDisposable
	{
		/// <summary>
		/// Reads the GuidAttribute on ILink and parses it; without the attribute the result would
		/// be Guid.Empty.
		/// </summary>
		public static Guid Iid() { var g = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ILink), typeof(GuidAttribute)); if (g != null) return Guid.Parse(g.Value); else return Guid.Empty; }
		StringMarshal GetLinkingType(out Errc ec);

		Guid GetLinkingId(out Errc ec);
		StringMarshal GetLinkedType(out Errc ec);

		Guid GetLinkedId(out Errc ec);
		StringMarshal GetLinkData(out Errc ec);

		Guid GetLinkingCompId(out Errc ec);
		Guid GetLinkedCompId(out Errc ec);

	}

	/// <summary>
	/// Wrapper for a native link object; each getter reads one property of the link through its
	/// table entry.
	/// </summary>
	public class LinkMarshal : BaseMarshal, ILink
	{
		//MethodsTables needed to call a method from the Vtable
		private Drasazo.Interop.LinkMethodsTable.GetLinkingTypeDelegate _getLinkingTypeDelegate;
		private Drasazo.Interop.LinkMethodsTable.GetLinkingIdDelegate _getLinkingIdDelegate;
		private Drasazo.Interop.LinkMethodsTable.GetLinkedTypeDelegate _getLinkedTypeDelegate;
		private Drasazo.Interop.LinkMethodsTable.GetLinkedIdDelegate _getLinkedIdDelegate;
		private Drasazo.Interop.LinkMethodsTable.GetLinkDataDelegate _getLinkDataDelegate;
		private Drasazo.Interop.LinkMethodsTable.GetLinkingCompIdDelegate _getLinkingCompIdDelegate;
		private Drasazo.Interop.LinkMethodsTable.GetLinkedCompIdDelegate _getLinkedCompIdDelegate;

		/// <summary>
		/// The base constructor runs first, so _interop is already set when the table is read here.
		/// </summary>
		public LinkMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
		{
			// Copies the native function table into a managed struct once; the delegates built
			// from it are kept for the life of the wrapper.
			var vtable = Marshal.PtrToStructure<Drasazo.Interop.LinkVTable>(_interop.VTable);

			// Give all the methodsTable.Delegates valid reference to the unmanaged functions
			_getLinkingTypeDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkMethodsTable.GetLinkingTypeDelegate>(vtable.GetLinkingType);
			_getLinkingIdDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkMethodsTable.GetLinkingIdDelegate>(vtable.GetLinkingId);
			_getLinkedTypeDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkMethodsTable.GetLinkedTypeDelegate>(vtable.GetLinkedType);
			_getLinkedIdDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkMethodsTable.GetLinkedIdDelegate>(vtable.GetLinkedId);
			_getLinkDataDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkMethodsTable.GetLinkDataDelegate>(vtable.GetLinkData);
			_getLinkingCompIdDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkMethodsTable.GetLinkingCompIdDelegate>(vtable.GetLinkingCompId);
			_getLinkedCompIdDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkMethodsTable.GetLinkedCompIdDelegate>(vtable.GetLinkedCompId);
		}

		/// <summary>
		/// Sends the native instance and returns the result; ec holds the native error code and
		/// nothing is checked here.
		/// </summary>
		public StringMarshal GetLinkingType(out Errc ec)
		{
			return _getLinkingTypeDelegate(_interop.instance, out ec);
		}

		/// <summary>
		/// Same call as the out form, but ec goes to Errc.ThrowError before the value is returned,
		/// so the value reaches the caller only if ThrowError returns.
		/// </summary>
		public StringMarshal GetLinkingType()
		{
			Errc ec;
				var ret = GetLinkingType(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		public Guid GetLinkingId(out Errc ec)
		{
			return _getLinkingIdDelegate(_interop.instance, out ec);
		}

		public Guid GetLinkingId()
		{
			Errc ec;
				var ret = GetLinkingId(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		public StringMarshal GetLinkedType(out Errc ec)
		{
			return _getLinkedTypeDelegate(_interop.instance, out ec);
		}

		public StringMarshal GetLinkedType()
		{
			Errc ec;
				var ret = GetLinkedType(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		public Guid GetLinkedId(out Errc ec)
		{
			return _getLinkedIdDelegate(_interop.instance, out ec);
		}

		public Guid GetLinkedId()
		{
			Errc ec;
				var ret = GetLinkedId(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		public StringMarshal GetLinkData(out Errc ec)
		{
			return _getLinkDataDelegate(_interop.instance, out ec);
		}

		public StringMarshal GetLinkData()
		{
			Errc ec;
				var ret = GetLinkData(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		public Guid GetLinkingCompId(out Errc ec)
		{
			return _getLinkingCompIdDelegate(_interop.instance, out ec);
		}

		public Guid GetLinkingCompId()
		{
			Errc ec;
				var ret = GetLinkingCompId(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		public Guid GetLinkedCompId(out Errc ec)
		{
			return _getLinkedCompIdDelegate(_interop.instance, out ec);
		}

		public Guid GetLinkedCompId()
		{
			Errc ec;
				var ret = GetLinkedCompId(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

	}

	/// <summary>
	/// Lets code that holds an Arg&lt;LinkMarshal&gt; call the link getters without unwrapping it;
	/// each method forwards to marshalObject.
	/// </summary>
	public static class LinkMarshalArgExtensions
	{
		/// <summary>
		/// Forwards to the throwing overload, so errors surface as they would on the wrapper
		/// itself.
		/// </summary>
		public static StringMarshal GetLinkingType(this Arg<LinkMarshal> arg)
		{
			return arg.marshalObject.GetLinkingType();
		}
		/// <summary>
		/// Forwards to the out overload, so the caller checks ec.
		/// </summary>
		public static StringMarshal GetLinkingType(this Arg<LinkMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetLinkingType(out ec);
		}

		public static Guid GetLinkingId(this Arg<LinkMarshal> arg)
		{
			return arg.marshalObject.GetLinkingId();
		}
		public static Guid GetLinkingId(this Arg<LinkMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetLinkingId(out ec);
		}

		public static StringMarshal GetLinkedType(this Arg<LinkMarshal> arg)
		{
			return arg.marshalObject.GetLinkedType();
		}
		public static StringMarshal GetLinkedType(this Arg<LinkMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetLinkedType(out ec);
		}

		public static Guid GetLinkedId(this Arg<LinkMarshal> arg)
		{
			return arg.marshalObject.GetLinkedId();
		}
		public static Guid GetLinkedId(this Arg<LinkMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetLinkedId(out ec);
		}

		public static StringMarshal GetLinkData(this Arg<LinkMarshal> arg)
		{
			return arg.marshalObject.GetLinkData();
		}
		public static StringMarshal GetLinkData(this Arg<LinkMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetLinkData(out ec);
		}

		public static Guid GetLinkingCompId(this Arg<LinkMarshal> arg)
		{
			return arg.marshalObject.GetLinkingCompId();
		}
		public static Guid GetLinkingCompId(this Arg<LinkMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetLinkingCompId(out ec);
		}

		public static Guid GetLinkedCompId(this Arg<LinkMarshal> arg)
		{
			return arg.marshalObject.GetLinkedCompId();
		}
		public static Guid GetLinkedCompId(this Arg<LinkMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetLinkedCompId(out ec);
		}
	}


	/// <summary>
	/// Custom marshaler for LinkMarshal that follows the same scheme as
	/// IncidentTypeCollectionEnumeratorMarshaler.
	/// </summary>
	public class LinkMarshaler : ICustomMarshaler
	{
		private static System.Runtime.InteropServices.ICustomMarshaler marshaler = new LinkMarshaler();

		public static ICustomMarshaler GetInstance(string cookie){
			return marshaler;
		 }
		public void CleanUpManagedData(object managedObj){ }
		public void CleanUpNativeData(nint pNativeData){ }

		public int GetNativeDataSize(){
			 return -1;
		 }

		/// <summary>
		/// Accepts either an Arg&lt;LinkMarshal&gt; or a bare LinkMarshal and returns the pointer
		/// held by the wrapper.
		/// </summary>
		public nint MarshalManagedToNative(object ManagedObj)
		 {
		 if (ManagedObj is Arg<LinkMarshal>)
			return ((Arg<LinkMarshal>)ManagedObj).marshalObject.InteropPtr;
		else
			return ((LinkMarshal)ManagedObj).InteropPtr;
		 }
		 /// <summary>
		 /// Each native pointer becomes a new LinkMarshal with addRef false.
		 /// </summary>
		 public object MarshalNativeToManaged(nint pNativeData)
		 {
			return new LinkMarshal(pNativeData);
		 }
	}
	// This attribute tells the VTable-interface what the iid of the VTable-interface is.
	[Guid("E17F2CF9-74E9-34EC-9137-D42BD4526C5D")]
	public interface ILinkChain : IBase, IDisposable, IEnumerable<LinkChainElementMarshal>
	{
		/// <summary>
		/// Same attribute lookup as ILink.Iid, applied to ILinkChain.
		/// </summary>
		public static Guid Iid() { var g = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ILinkChain), typeof(GuidAttribute)); if (g != null) return Guid.Parse(g.Value); else return Guid.Empty; }
		void AddObj(Arg<CoreObjectMarshal> obj, out Errc ec);

		void Add(string type, Guid id, out Errc ec);

		StringMarshal GetData(out Errc ec);
		void SetData(string data, out Errc ec);

		StringMarshal GetTypeI(out Errc ec);

		Guid GetId(out Errc ec);
		void Update(out Errc ec);

		LinkChainElementMarshal GetElementByType(string type, out Errc ec);
		LinkChainEnumeratorMarshal CreateEnumerator(out Errc ec);

		/// <summary>
		/// Makes a chain usable in foreach by creating a native enumerator; the error code is
		/// dropped, so foreach only sees what CreateEnumerator returns.
		/// </summary>
		IEnumerator<LinkChainElementMarshal> IEnumerable<LinkChainElementMarshal>.GetEnumerator()
		{
			Errc ec;
			return CreateEnumerator(out ec);
		}

		/// <summary>
		/// Inside the interface, this.GetEnumerator() resolves to the generic member, so both
		/// enumeration paths go through CreateEnumerator.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// Wrapper for a native link chain, which supports adding links, reading and writing its data,
	/// saving changes and finding an element by type.
	/// </summary>
	public class LinkChainMarshal : BaseMarshal, ILinkChain
	{

		private Drasazo.Interop.LinkChainMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;
		private Drasazo.Interop.LinkChainMethodsTable.AddObjDelegate _addObjDelegate;
		private Drasazo.Interop.LinkChainMethodsTable.AddDelegate _addDelegate;
		private Drasazo.Interop.LinkChainMethodsTable.GetDataDelegate _getDataDelegate;
		private Drasazo.Interop.LinkChainMethodsTable.SetDataDelegate _setDataDelegate;
		private Drasazo.Interop.LinkChainMethodsTable.GetTypeIDelegate _getTypeDelegate;
		private Drasazo.Interop.LinkChainMethodsTable.GetIdDelegate _getIdDelegate;
		private Drasazo.Interop.LinkChainMethodsTable.UpdateDelegate _updateDelegate;
		private Drasazo.Interop.LinkChainMethodsTable.GetElementByTypeDelegate _getElementByTypeDelegate;

		public LinkChainMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
		{
			// As with LinkMarshal, the table is read once here and every entry becomes a delegate
			// held for the life of the wrapper.
			var vtable = Marshal.PtrToStructure<Drasazo.Interop.LinkChainVTable>(_interop.VTable);

			_createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
			_addObjDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.AddObjDelegate>(vtable.AddObj);
			_addDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.AddDelegate>(vtable.Add);
			_getDataDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.GetDataDelegate>(vtable.GetData);
			_setDataDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.SetDataDelegate>(vtable.SetData);
			_getTypeDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.GetTypeIDelegate>(vtable.GetTypeI);
			_getIdDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.GetIdDelegate>(vtable.GetId);
			_updateDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.UpdateDelegate>(vtable.Update);
			_getElementByTypeDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainMethodsTable.GetElementByTypeDelegate>(vtable.GetElementByType);
		}

		public LinkChainEnumeratorMarshal CreateEnumerator(out Errc ec)
		{
			return _createEnumeratorDelegate(_interop.instance, out ec);
		}

		public LinkChainEnumeratorMarshal CreateEnumerator()
		{
			Errc ec;
				var ret = CreateEnumerator(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		/// <summary>
		/// The delegate receives the wrapped CoreObjectMarshal, not the Arg around it.
		/// </summary>
		public void AddObj(Arg<CoreObjectMarshal> obj, out Errc ec)
		{
			_addObjDelegate(_interop.instance, obj.marshalObject, out ec);
		}

		public void AddObj(Arg<CoreObjectMarshal> obj)
		{
			Errc ec;
				AddObj(obj, out ec);
				Errc.ThrowError(ec);
		}

		/// <summary>
		/// The type string and id go to the native side unchanged; nothing is checked on the
		/// managed side.
		/// </summary>
		public void Add(string type, Guid id, out Errc ec)
		{
			_addDelegate(_interop.instance, type, id, out ec);
		}

		public void Add(string type, Guid id)
		{
			Errc ec;
				Add(type, id, out ec);
				Errc.ThrowError(ec);
		}

		public StringMarshal GetData(out Errc ec)
		{
			return _getDataDelegate(_interop.instance, out ec);
		}

		public StringMarshal GetData()
		{
			Errc ec;
				var ret = GetData(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		/// <summary>
		/// The data string goes to the native side unchanged, and only the native error code
		/// reports failure.
		/// </summary>
		public void SetData(string data, out Errc ec)
		{
			_setDataDelegate(_interop.instance, data, out ec);
		}

		public void SetData(string data)
		{
			Errc ec;
				SetData(data, out ec);
				Errc.ThrowError(ec);
		}

		public StringMarshal GetTypeI(out Errc ec)
		{
			return _getTypeDelegate(_interop.instance, out ec);
		}

		public StringMarshal GetTypeI()
		{
			Errc ec;
				var ret = GetTypeI(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		public Guid GetId(out Errc ec)
		{
			return _getIdDelegate(_interop.instance, out ec);
		}

		public Guid GetId()
		{
			Errc ec;
				var ret = GetId(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		public void Update(out Errc ec)
		{
			_updateDelegate(_interop.instance, out ec);
		}

		public void Update()
		{
			Errc ec;
				Update(out ec);
				Errc.ThrowError(ec);
		}

		/// <summary>
		/// The out form leaves ec for the caller; the overload below throws through
		/// Errc.ThrowError.
		/// </summary>
		public LinkChainElementMarshal GetElementByType(string type, out Errc ec)
		{
			return _getElementByTypeDelegate(_interop.instance, type, out ec);
		}

		public LinkChainElementMarshal GetElementByType(string type)
		{
			Errc ec;
				var ret = GetElementByType(type, out ec);
				Errc.ThrowError(ec);
				return ret;
		}
	}

	/// <summary>
	/// Wrapper for a native chain cursor that also serves as the IEnumerator returned by
	/// ILinkChain.GetEnumerator.
	/// </summary>
	public class LinkChainEnumeratorMarshal : BaseMarshal, ILinkChainEnumerator
	{
		private Drasazo.Interop.LinkChainEnumeratorMethodsTable.FirstDelegate _firstDelegate;
		private Drasazo.Interop.LinkChainEnumeratorMethodsTable.NextDelegate _nextDelegate;
		private Drasazo.Interop.LinkChainEnumeratorMethodsTable.EofDelegate _eofDelegate;
		private Drasazo.Interop.LinkChainEnumeratorMethodsTable.CurrentDelegate _currentDelegate;

		/// <summary>
		/// _currentCalled starts false, so the first MoveNext on a new enumerator reads Eof without
		/// advancing.
		/// </summary>
		public LinkChainEnumeratorMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
		{
			var vtable = Marshal.PtrToStructure<Drasazo.Interop.LinkChainEnumeratorVTable>(_interop.VTable);

			_firstDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainEnumeratorMethodsTable.FirstDelegate>(vtable.First);
			_nextDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainEnumeratorMethodsTable.NextDelegate>(vtable.Next);
			_eofDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainEnumeratorMethodsTable.EofDelegate>(vtable.Eof);
			_currentDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainEnumeratorMethodsTable.CurrentDelegate>(vtable.Current);
		}

		/// <summary>
		/// This flag drives IEnumerator.MoveNext. Current and MoveNext set it and First clears it.
		/// It is public and settable, so any outside write changes whether the next MoveNext advances.
		/// </summary>
		public bool _currentCalled { get; set; }

		/// <summary>
		/// The flag is cleared before the native call, so it is reset even when the native First
		/// reports an error.
		/// </summary>
		public void First(out Errc ec)
		{
			_currentCalled = false;
			_firstDelegate(_interop.instance, out ec);
		}

		public void First()
		{
			Errc ec;
				First(out ec);
				Errc.ThrowError(ec);
		}

		/// <summary>
		/// Moves the native cursor on by one element and leaves the flag unchanged.
		/// </summary>
		public void Next(out Errc ec)
		{
			_nextDelegate(_interop.instance, out ec);
		}

		public void Next()
		{
			Errc ec;
				Next(out ec);
				Errc.ThrowError(ec);
		}

		/// <summary>
		/// True once the native cursor has passed the last element; MoveNext returns its negation.
		/// </summary>
		public bool Eof(out Errc ec)
		{
			return _eofDelegate(_interop.instance, out ec);
		}

		public bool Eof()
		{
			Errc ec;
				var ret = Eof(out ec);
				Errc.ThrowError(ec);
				return ret;
		}

		/// <summary>
		/// Setting the flag here means that reading Current before the first MoveNext makes that
		/// MoveNext advance, skipping the element that was read.
		/// </summary>
		public LinkChainElementMarshal Current(out Errc ec)
		{
			_currentCalled = true;
			return _currentDelegate(_interop.instance, out ec);
		}

		public LinkChainElementMarshal Current()
		{
			Errc ec;
				var ret = Current(out ec);
				Errc.ThrowError(ec);
				return ret;
		}
	}


	/// <summary>
	/// Lets code that holds an Arg&lt;LinkChainMarshal&gt; call chain operations directly; each
	/// method forwards to marshalObject.
	/// </summary>
	public static class LinkChainMarshalArgExtensions
	{
		public static void AddObj(this Arg<LinkChainMarshal> arg, Arg<CoreObjectMarshal> obj)
		{
			arg.marshalObject.AddObj(obj);
		}
		public static void AddObj(this Arg<LinkChainMarshal> arg, Arg<CoreObjectMarshal> obj, out Errc ec)
		{
			arg.marshalObject.AddObj(obj, out ec);
		}

		public static void Add(this Arg<LinkChainMarshal> arg, string type, Guid id)
		{
			arg.marshalObject.Add(type, id);
		}
		public static void Add(this Arg<LinkChainMarshal> arg, string type, Guid id, out Errc ec)
		{
			arg.marshalObject.Add(type, id, out ec);
		}

		public static StringMarshal GetData(this Arg<LinkChainMarshal> arg)
		{
			return arg.marshalObject.GetData();
		}
		public static StringMarshal GetData(this Arg<LinkChainMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetData(out ec);
		}

		public static void SetData(this Arg<LinkChainMarshal> arg, string data)
		{
			arg.marshalObject.SetData(data);
		}
		public static void SetData(this Arg<LinkChainMarshal> arg, string data, out Errc ec)
		{
			arg.marshalObject.SetData(data, out ec);
		}

		public static StringMarshal GetTypeI(this Arg<LinkChainMarshal> arg)
		{
			return arg.marshalObject.GetTypeI();
		}
		public static StringMarshal GetTypeI(this Arg<LinkChainMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetTypeI(out ec);
		}

		public static Guid GetId(this Arg<LinkChainMarshal> arg)
		{
			return arg.marshalObject.GetId();
		}
		public static Guid GetId(this Arg<LinkChainMarshal> arg, out Errc ec)
		{
			return arg.marshalObject.GetId(out ec);
		}

		public static void Update(this Arg<LinkChainMarshal> arg)
		{
			arg.marshalObject.Update();
		}
		public static void Update(this Arg<LinkChainMarshal> arg, out Errc ec)
		{
			arg.marshalObject.Update(out ec);
		}

		public static LinkChainElementMarshal GetElementByType(this Arg<LinkChainMarshal> arg, string type)
		{
			return arg.marshalObject.GetElementByType(type);
		}
		public static LinkChainElementMarshal GetElementByType(this Arg<LinkChainMarshal> arg, string type, out Errc ec)
		{
			return arg.marshalObject.GetElementByType(type, out ec);
		}

	}

	/// <summary>
	/// Custom marshaler for LinkChainMarshal that follows the same pattern as the other marshalers.
	/// </summary>
	public class LinkChainMarshaler : ICustomMarshaler
	{
		private static System.Runtime.InteropServices.ICustomMarshaler marshaler = new LinkChainMarshaler();

		public static ICustomMarshaler GetInstance(string cookie){
			return marshaler;
		 }
		public void CleanUpManagedData(object managedObj){ }
		public void CleanUpNativeData(nint pNativeData){ }

		public int GetNativeDataSize(){
			 return -1;
		 }

		/// <summary>
		/// An Arg is unwrapped to its LinkChainMarshal; anything else is cast directly.
		/// </summary>
		public nint MarshalManagedToNative(object ManagedObj)
		 {
		 if (ManagedObj is Arg<LinkChainMarshal>)
			return ((Arg<LinkChainMarshal>)ManagedObj).marshalObject.InteropPtr;
		else
			return ((LinkChainMarshal)ManagedObj).InteropPtr;
		 }
		 public object MarshalNativeToManaged(nint pNativeData)
		 {
			return new LinkChainMarshal(pNativeData);
		 }
	}

	// This attribute tells the VTable-interface what the iid of the VTable-interface is.
	[Guid("96D85AFF-D845-305C-B02D-7FC69FEC5131")]
	public interface ILinkChainEnumerator : IBase, IDisposable, IEnumerator<LinkChainElementMarshal>
	{
		/// <summary>
		/// Same attribute lookup as ILink.Iid, applied to ILinkChainEnumerator.
		/// </summary>
		public static Guid Iid() { var g = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ILinkChainEnumerator), typeof(GuidAttribute)); if (g != null) return Guid.Parse(g.Value); else return Guid.Empty; }
		void First(out Errc ec);

		void Next(out Errc ec);
		bool Eof(out Errc ec);

		LinkChainElementMarshal Current(out Errc ec);

		/// <summary>
		/// Interfaces cannot hold instance fields, so the default members below keep their state in
		/// this property on the implementing class.
		/// </summary>
		bool _currentCalled { get; set; }

		/// <summary>
		/// Reads through Current(out ec), so in LinkChainEnumeratorMarshal each read also sets
		/// _currentCalled; the error code is dropped.
		/// </summary>
		LinkChainElementMarshal IEnumerator<LinkChainElementMarshal>.Current
		{
			get
			{
				Errc ec;
				return Current(out ec);
			}
		}

		/// <summary>
		/// The non-generic form makes the same call and boxes nothing beyond the returned wrapper
		/// reference.
		/// </summary>
		object IEnumerator.Current
		{
			get
			{
				Errc ec;
				return Current(out ec);
			}
		}

		/// <summary>
		/// Reset moves the native cursor back with First; in LinkChainEnumeratorMarshal this also
		/// clears the flag, so the next MoveNext does not advance. Errors are dropped.
		/// </summary>
		void IEnumerator.Reset()
		{
			Errc ec;
			First(out ec);
		}

		/// <summary>
		/// MoveNext advances when Current has been read or MoveNext has run since the last First.
		/// The first call after creation or Reset does not advance, so the native cursor is taken
		/// to already sit on the first element. Every later MoveNext moves on by one element.
		/// </summary>
		bool IEnumerator.MoveNext()
		{
			Errc ec;
			// Next runs only when Current has been read or MoveNext has already run since the last
			// First.
			if (_currentCalled)
				Next(out ec);
			// Worked example for a chain of two elements: the first MoveNext skips Next and
			// returns true on element one, the second calls Next and returns true on element two,
			// and the third calls Next, Eof is true, and it returns false. For an empty chain the
			// first call returns false.
			_currentCalled = true;
			return !Eof(out ec);
		}
	}


	/// <summary>
	/// Custom marshaler for LinkChainEnumeratorMarshal that follows the same pattern as the other
	/// marshalers.
	/// </summary>
	public class LinkChainEnumeratorMarshaler : ICustomMarshaler
	{
		private static System.Runtime.InteropServices.ICustomMarshaler marshaler = new LinkChainEnumeratorMarshaler();

		public static ICustomMarshaler GetInstance(string cookie){
			return marshaler;
		 }
		public void CleanUpManagedData(object managedObj){ }
		public void CleanUpNativeData(nint pNativeData){ }

		public int GetNativeDataSize(){
			 return -1;
		 }

		public nint MarshalManagedToNative(object ManagedObj)
		 {
		 if (ManagedObj is Arg<LinkChainEnumeratorMarshal>)
			return ((Arg<LinkChainEnumeratorMarshal>)ManagedObj).marshalObject.InteropPtr;
		else
			return ((LinkChainEnumeratorMarshal)ManagedObj).InteropPtr;
		 }
		 /// <summary>
		 /// Each native pointer becomes a new enumerator wrapper whose flag starts false.
		 /// </summary>
		 public object MarshalNativeToManaged(nint pNativeData)
		 {
			return new LinkChainEnumeratorMarshal(pNativeData);
		 }
	}

	// This attribute tells the VTable-interface what the iid of the VTable-interface is.
	[Guid("43EDA624-11FB-3732-B62B-ADBA5F8236E8")]
	public interface ILinkChainCollection : IBase, IDisposable, IEnumerable<LinkChainMarshal>
	{
		/// <summary>
		/// Same attribute lookup as ILink.Iid, applied to ILinkChainCollection.
		/// </summary>
		public static Guid Iid() { var g = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ILinkChainCollection), typeof(GuidAttribute)); if (g != null) return Guid.Parse(g.Value); else return Guid.Empty; }
		LinkChainCollectionEnumeratorMarshal CreateEnumerator(out Errc ec);

		/// <summary>
		/// Lets a collection of chains be used in foreach by creating a native enumerator; the
		/// error code from CreateEnumerator is dropped.
		/// </summary>
		IEnumerator<LinkChainMarshal> IEnumerable<LinkChainMarshal>.GetEnumerator()
		{
			Errc ec;
			return CreateEnumerator(out ec);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	// This attribute tells the VTable-interface what the iid of the VTable-interface is.
	[Guid("519DF18F-9CDB-36E7-A47C-EBC101B72F32")]
	public interface ILinkChainCollectionEnumerator : IBase, IDisposable, IEnumerator<LinkChainMarshal>
	{
		public static Guid Iid() { var g = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ILinkChainCollectionEnumerator), typeof(GuidAttribute)); if (g != null) return Guid.Parse(g.Value); else return Guid.Empty; }
		void First(out Errc ec);

		void Next(out Errc ec);
		bool Eof(out Errc ec);

		LinkChainMarshal Current(out Errc ec);

		/// <summary>
		/// Holds the state that MoveNext reads and writes for this enumerator, kept by the
		/// implementing class.
		/// </summary>
		bool _currentCalled { get; set; }

		LinkChainMarshal IEnumerator<LinkChainMarshal>.Current
		{
			get
			{
				Errc ec;
				return Current(out ec);
			}
		}

		object IEnumerator.Current
		{
			get
			{
				Errc ec;
				return Current(out ec);
			}
		}

		/// <summary>
		/// Calls First with errors dropped, so Reset never reports a native failure.
		/// </summary>
		void IEnumerator.Reset()
		{
			Errc ec;
			First(out ec);
		}

		bool IEnumerator.MoveNext()
		{
			Errc ec;
			// This uses the same rule as the chain enumerator: advance on every call but the first
			// since First. Whether First clears the flag here depends on the implementing class.
			if (_currentCalled)
				Next(out ec);
			_currentCalled = true;
			return !Eof(out ec);
		}
	}

	/// <summary>
	/// Wrapper for a native collection of link chains; its only table entry creates an enumerator,
	/// and enumeration goes through the ILinkChainCollection default members.
	/// </summary>
	public class LinkChainCollectionMarshal : BaseMarshal, ILinkChainCollection
	{

		private Drasazo.Interop.LinkChainCollectionMethodsTable.CreateEnumeratorDelegate _createEnumeratorDelegate;

		public LinkChainCollectionMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
		{
			// Reads the collection's function table from the pointer set by the base constructor.
			var vtable = Marshal.PtrToStructure<Drasazo.Interop.LinkChainCollectionVTable>(_interop.VTable);

			_createEnumeratorDelegate = Marshal.GetDelegateForFunctionPointer<Drasazo.Interop.LinkChainCollectionMethodsTable.CreateEnumeratorDelegate>(vtable.CreateEnumerator);
		}

		/// <summary>
		/// Returns the native enumerator wrapper and leaves the error code to the caller.
		/// </summary>
		public LinkChainCollectionEnumeratorMarshal CreateEnumerator(out Errc ec)
		{
			return _createEnumeratorDelegate(_interop.instance, out ec);
		}

		/// <summary>
		/// Throwing form: ec goes through Errc.ThrowError before the enumerator is returned.
		/// </summary>
		public LinkChainCollectionEnumeratorMarshal CreateEnumerator()
		{
			Errc ec;
				var ret = CreateEnumerator(out ec);
				Errc.ThrowError(ec);
				return ret;
		}
	}
