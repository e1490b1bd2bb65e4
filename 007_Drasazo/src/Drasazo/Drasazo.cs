/*
 * Connects managed wrappers to native object pointers for a tree of core objects. CoreMarshaler
 * turns outgoing arguments, either a CoreMarshal or an Arg<> holding one, into their InteropPtr,
 * and wraps incoming native pointers in a new CoreMarshal. ICoreObject declares the native
 * object's operations: reading and writing names, params and states, walking parents, children and
 * slave objects, and creating children or slaves with optional params and additional tables. Every
 * instance member uses PreserveSig and reports status through an out Errc instead of throwing, and
 * every Arg<> parameter goes through CoreMarshaler.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;

namespace Drasazo
{
    public class CoreMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// The marshaler holds no state, so this one shared instance serves every marshaled
        /// parameter.
        /// </summary>
        private static ICustomMarshaler marshaler = new CoreMarshaler();

        /// <summary>
        /// The cookie is ignored, so every marshaling declaration gets the same instance.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        /// <summary>
        /// This is a no-op: the managed wrapper is left as it is after the call.
        /// </summary>
        public void CleanUpManagedData(object managedObj)
        {
        }

        /// <summary>
        /// Nothing is released here, so freeing the native data is left to other code.
        /// </summary>
        public void CleanUpNativeData(IntPtr pNativeData)
        {
        }

        /// <summary>
        /// Returning -1 tells the runtime that the native data is not a fixed-size value type.
        /// </summary>
        public int GetNativeDataSize()
        {
            return -1;
        }

        /// <summary>
        /// The caller must pass a non-null object, because GetType is called on it first and null
        /// throws a NullReferenceException.
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // The check compares against the open definition Arg<>, so Arg<T> matches for any T.
            // Dynamic is used because T isn't known here, and the runtime binder then needs a
            // marshalObject member exposing InteropPtr.
            if (ManagedObj.GetType().IsGenericType && ManagedObj.GetType().GetGenericTypeDefinition() == typeof(Arg<>))
            {
                return (IntPtr)((dynamic)ManagedObj).marshalObject.InteropPtr;
            }
            else 
            {
                // Any argument that is not an Arg<> must be a CoreMarshal. Any other type throws
                // an InvalidCastException.
                return ((CoreMarshal)ManagedObj).InteropPtr;
            }
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // Each native pointer gets a fresh wrapper with no lookup or caching, so two returns
            // of the same pointer produce two distinct CoreMarshal objects.
            return new CoreMarshal(pNativeData, false);
        }
    }
        
    /// <summary>
    /// The GUID identifies the interface, and Iid reads it back at run time.
    /// </summary>
    [Guid("EFDB7BC6-5182-36FA-8E10-3476E5F1DECD")]
    public interface ICoreObject : IBase, IDisposable
    {
        public static Guid Iid()
        {
            // The lookup reflects on ICoreObject itself rather than on an implementing type, so
            // implementations always get this interface's GUID.
            var attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(ICoreObject), typeof(GuidAttribute));
            if (attr != null)
            { 
                return Guid.Parse(attr.Value);
            }
            // Guid.Empty is reached only if the GuidAttribute is absent, which cannot happen while
            // the attribute above stays in place.
            return Guid.Empty;
        }

        /// <summary>
        /// With PreserveSig the declared return value comes straight back from the call with no
        /// HRESULT-to-exception translation, so callers must check ec themselves.
        /// </summary>
        [PreserveSig]
        ParamsMarshal Params(out Errc ec);
        [PreserveSig]
        StringMarshal GetTypeI(out Errc ec);
        [PreserveSig]
        Guid GetId(out Errc ec);
        [PreserveSig]
        StringMarshal GetName(out Errc ec);
        /// <summary>
        /// LPStr sends the name as a null-terminated ANSI string, so characters outside the code
        /// page may not survive.
        /// </summary>
        [PreserveSig]
        void SetName([MarshalAs(UnmanagedType.LPStr)] string name, out Errc ec);
        
        [PreserveSig]
        ParamsCollectionMarshal GetAdditionalTable([MarshalAs(UnmanagedType.LPStr)] string tableName, out Errc ec);
        [PreserveSig]
        void Update(out Errc ec);
        
        [PreserveSig]
        CoreObjectMarshal GetParent(out Errc ec);
        [PreserveSig]
        ObjectCollectionMarshal GetChildObjects([MarshalAs(UnmanagedType.LPStr)] string type, out Errc ec);
        [PreserveSig]
        CoreObjectMarshal CreateChildObject([MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string name, out Errc ec);

        /// <summary>
        /// This two-argument form takes one parent; the four-argument overload further down names
        /// both the new and the old parent.
        /// </summary>
        [PreserveSig]
        void ChangeParent([MarshalAs(UnmanagedType.LPStr)] string type, Guid id, out Errc ec);

        [PreserveSig]
        CoreObjectMarshal GetRootObject(out Errc ec);
        
        [PreserveSig]
        StatesMarshal GetStates(out Errc ec);

        [PreserveSig]
        ObjectCollectionMarshal GetAllChildObjects([MarshalAs(UnmanagedType.LPStr)] string type, out Errc ec);

        /// <summary>
        /// Params travel as an Arg&lt;ParamsMarshal&gt;, so CoreMarshaler unwraps them to their
        /// InteropPtr before the call.
        /// </summary>
        [PreserveSig]
        CoreObjectMarshal CreateChildObjectWParams([MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> objParams, out Errc ec);

        [PreserveSig]
        CoreObjectMarshal CreateChildObjectWParamsExt([MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> objParams, [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> msgParams, out Errc ec);

        [PreserveSig]
        void SetStates([MarshalUsing(typeof(CoreMarshaler))] Arg<StatesMarshal> states, out Errc ec);

        [PreserveSig]
        Guid GetCompId(out Errc ec);

        [PreserveSig]
        ObjectCollectionMarshal GetSlaveObjects([MarshalAs(UnmanagedType.LPStr)] string type, out Errc ec);
        [PreserveSig]
        CoreObjectMarshal CreateSlaveObject([MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string name, out Errc ec);

        [PreserveSig]
        CoreObjectMarshal CreateSlaveObjectWParams([MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> objParams, out Errc ec);

        [PreserveSig]
        CoreObjectMarshal CreateSlaveObjectWParamsExt([MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> objParams, [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> msgParams, out Errc ec);

        [PreserveSig]
        ObjectCollectionMarshal GetChildObjectsNoType(out Errc ec);
        [PreserveSig]
        ObjectCollectionMarshal GetSlaveObjectsNoType(out Errc ec);

        [PreserveSig]
        ObjectCollectionMarshal GetParents(out Errc ec);

        [PreserveSig]
        void SetParent([MarshalAs(UnmanagedType.LPStr)] string type, Guid id, out Errc ec);
        
        [PreserveSig]
        StatesMarshal GetPrivateStates(out Errc ec);
        
        [PreserveSig]
        void SetPrivateStates([MarshalUsing(typeof(CoreMarshaler))] Arg<StatesMarshal> states, out Errc ec);
        [PreserveSig]
        void ChangeParent([MarshalAs(UnmanagedType.LPStr)] string newParentType, Guid newParentId, [MarshalAs(UnmanagedType.LPStr)] string oldParentType, Guid oldParentId, out Errc ec);
        [PreserveSig]
        ObjectCollectionMarshal GetChildObjectsByPrototype([MarshalAs(UnmanagedType.LPStr)] string prototype, out Errc ec);

        /// <summary>
        /// This overload adds a user type and user id to the states call.
        /// </summary>
        [PreserveSig]
        void SetPrivateStates([MarshalUsing(typeof(CoreMarshaler))] Arg<StatesMarshal> states, [MarshalAs(UnmanagedType.LPStr)] string userType, Guid userId, out Errc ec);

        /// <summary>
        /// The create overloads differ only in parameter count. If the interface is used as a COM
        /// vtable, slots follow declaration order, so inserting or reordering members shifts which
        /// native entry each call reaches.
        /// </summary>
        [PreserveSig]
        CoreObjectMarshal CreateChildObject(
                [MarshalAs(UnmanagedType.LPStr)] string type,
                [MarshalAs(UnmanagedType.LPStr)] string name,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> objParams,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<AdditionalTableCollectionMarshal> addTables,
                out Errc ec
                );

        [PreserveSig]
        CoreObjectMarshal CreateSlaveObject(
                [MarshalAs(UnmanagedType.LPStr)] string type,
                [MarshalAs(UnmanagedType.LPStr)] string name,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> objParams,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<AdditionalTableCollectionMarshal> addTables,
                out Errc ec
                );

        /// <summary>
        /// This form adds message params after the additional tables.
        /// </summary>
        [PreserveSig]
        CoreObjectMarshal CreateChildObject(
                [MarshalAs(UnmanagedType.LPStr)] string type,
                [MarshalAs(UnmanagedType.LPStr)] string name,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> objParams,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<AdditionalTableCollectionMarshal> addTables,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> msgParams,
                out Errc ec
                );

        [PreserveSig]
        CoreObjectMarshal CreateSlaveObject(
                [MarshalAs(UnmanagedType.LPStr)] string type,
                [MarshalAs(UnmanagedType.LPStr)] string name,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> objParams,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<AdditionalTableCollectionMarshal> addTables,
                [MarshalUsing(typeof(CoreMarshaler))] Arg<ParamsMarshal> msgParams,
                out Errc ec
                );
    }

}
