/*
 * Lets native code call managed ICoreObject implementations through a table of Cdecl function
 * pointers. Each native call passes a GCHandle value as its first argument. The matching static
 * method turns that value back into the managed object, forwards the remaining arguments and
 * returns the result, and the object's error code goes back through the out Errc. Static fields
 * create one delegate per entry, store a native pointer for each into interopTable, and then pin
 * that table so interopTablePtr can be handed to native code. These fields rely on C#'s textual
 * static initialization order: delegates first, then the table, then its pinned address.
 */
using System;
namespace Drasazo.Interop
{
    /// <summary>
    /// All members are static, so one interopTable serves every managed object. The handle passed
    /// in each call, not the table, selects which ICoreObject a call reaches.
    /// </summary>
    public static class CoreObjectMethodsTable
    {
        /// <summary>
        /// Takes no handle, so native code can call it without any object. It returns ICoreObject's
        /// static Iid() converted to GuidMarshal by explicit cast.
        /// </summary>
        public static GuidMarshal Iid()
        {
            return (GuidMarshal)ICoreObject.Iid();
        }
        /// <summary>
        /// Precondition for this method and every handle-taking method below: i must be a GCHandle
        /// converted to IntPtr whose target implements ICoreObject. The GCHandle conversion throws
        /// InvalidOperationException for IntPtr.Zero. If the target is some other type, the as cast
        /// yields null and the following call throws NullReferenceException.
        /// </summary>
        public static uint AddReference(IntPtr i)
        {
            // The cast to GCHandle only reinterprets the pointer. It does not allocate or free a
            // handle, so the handle's lifetime stays with whoever allocated it.
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            // The count is whatever the object's AddReference returns; nothing here adjusts or
            // checks it.
            return obj.AddReference();
        }
        /// <summary>
        /// Mirrors AddReference and hands back the object's own count unchanged. Freeing the
        /// GCHandle is not done here.
        /// </summary>
        public static uint ReleaseReference(IntPtr i)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.ReleaseReference();
        }
        /// <summary>
        /// The object's ParamsMarshal goes back through ParamsDelegate, whose return attribute
        /// hands it to the Drasazo.ParamsMarshaler custom marshaler.
        /// </summary>
        public static ParamsMarshal Params(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            // ec is an out parameter of the delegate, so the value the object writes is stored
            // through the native caller's pointer.
            return obj.Params(out ec);
        }
        /// <summary>
        /// Bound to _getType through GetTypeIDelegate; the returned StringMarshal is converted for
        /// native code by Drasazo.StringMarshaler.
        /// </summary>
        public static StringMarshal GetTypeI(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetTypeI(out ec);
        }
        /// <summary>
        /// Converts in two steps: the object yields a System.Guid, which is cast to GuidMarshal so
        /// that UUIDMarshaler can marshal the delegate's return value.
        /// </summary>
        public static GuidMarshal GetId(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            // If the object sets ec to an error, the Guid it returns is still converted and
            // returned; no branch here checks ec.
            Guid output = obj.GetId(out ec);
            return (GuidMarshal)output;
        }
        /// <summary>
        /// Same shape as GetTypeI: the string comes back as StringMarshal through
        /// Drasazo.StringMarshaler.
        /// </summary>
        public static StringMarshal GetName(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetName(out ec);
        }
        /// <summary>
        /// By the time this runs, SetNameDelegate's LPUTF8Str attribute has decoded the native
        /// null-terminated UTF-8 name into a managed string. A null native pointer arrives as null.
        /// </summary>
        public static void SetName(IntPtr i, string name, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            obj.SetName(name, out ec);
        }
        /// <summary>
        /// tableName arrives as a UTF-8-decoded string, and the resulting ParamsCollectionMarshal
        /// goes out through Drasazo.ParamsCollectionMarshaler.
        /// </summary>
        public static ParamsCollectionMarshal GetAdditionalTable(IntPtr i, string tableName, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetAdditionalTable(tableName, out ec);
        }
        /// <summary>
        /// Has no return value, so the out ec is the only feedback native code gets from an update.
        /// </summary>
        public static void Update(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            obj.Update(out ec);
        }
        /// <summary>
        /// The returned CoreObjectMarshal goes out through Drasazo.CoreObjectMarshaler, as with
        /// every method below that returns an object.
        /// </summary>
        public static CoreObjectMarshal GetParent(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetParent(out ec);
        }
        /// <summary>
        /// type is passed to the object unchanged. The parameterless variant is
        /// GetChildObjectsNoType, which has its own delegate and table slot.
        /// </summary>
        public static ObjectCollectionMarshal GetChildObjects(IntPtr i, string type, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetChildObjects(type, out ec);
        }
        /// <summary>
        /// First of three CreateChildObject overloads. CreateChildObjectDelegate's
        /// three-string-and-out shape is the only signature this one matches, so _createChildObject
        /// binds to this body.
        /// </summary>
        public static CoreObjectMarshal CreateChildObject(IntPtr i, string type, string name, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateChildObject(type, name, out ec);
        }
        /// <summary>
        /// First of two ChangeParent overloads; ChangeParentDelegate picks this one. The
        /// GuidMarshal id is cast explicitly to Guid before the object sees it.
        /// </summary>
        public static void ChangeParent(IntPtr i, string type, GuidMarshal id, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            obj.ChangeParent(type, (Guid)id, out ec);
        }
        /// <summary>
        /// Like GetParent, it has no inputs besides the handle; the object decides what its root
        /// is.
        /// </summary>
        public static CoreObjectMarshal GetRootObject(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetRootObject(out ec);
        }
        /// <summary>
        /// Returns the object's states as StatesMarshal, marshalled by Drasazo.StatesMarshaler.
        /// </summary>
        public static StatesMarshal GetStates(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetStates(out ec);
        }
        /// <summary>
        /// Separate from GetChildObjects, with its own delegate and slot, even though both take a
        /// type string and return an ObjectCollectionMarshal.
        /// </summary>
        public static ObjectCollectionMarshal GetAllChildObjects(IntPtr i, string type, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetAllChildObjects(type, out ec);
        }
        /// <summary>
        /// objParams reaches this method already converted by Drasazo.ParamsMarshaler and is
        /// wrapped by explicit conversion to Arg&lt;ParamsMarshal&gt; before being forwarded.
        /// </summary>
        public static CoreObjectMarshal CreateChildObjectWParams(IntPtr i, string type, string name, ParamsMarshal objParams, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            // The explicit Arg<ParamsMarshal> conversion is required because the object's method
            // takes the wrapped form, not the raw ParamsMarshal.
            return obj.CreateChildObjectWParams(type, name, (Arg<ParamsMarshal>)objParams, out ec);
        }
        /// <summary>
        /// Adds a second ParamsMarshal, msgParams, to CreateChildObjectWParams. Both parameter sets
        /// are wrapped separately, and their argument order is kept: objParams first, then
        /// msgParams.
        /// </summary>
        public static CoreObjectMarshal CreateChildObjectWParamsExt(IntPtr i, string type, string name, ParamsMarshal objParams, ParamsMarshal msgParams, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateChildObjectWParamsExt(type, name, (Arg<ParamsMarshal>)objParams, (Arg<ParamsMarshal>)msgParams, out ec);
        }
        /// <summary>
        /// The incoming StatesMarshal is decoded by StatesMarshaler through SetStatesDelegate, then
        /// wrapped as Arg&lt;StatesMarshal&gt;.
        /// </summary>
        public static void SetStates(IntPtr i, StatesMarshal states, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            obj.SetStates((Arg<StatesMarshal>)states, out ec);
        }
        /// <summary>
        /// Same Guid to GuidMarshal conversion as GetId, but it reads the object's GetCompId value
        /// instead of its GetId value.
        /// </summary>
        public static GuidMarshal GetCompId(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            Guid output = obj.GetCompId(out ec);
            return (GuidMarshal)output;
        }
        /// <summary>
        /// The slave-object counterpart of GetChildObjects, with the same argument flow and return
        /// marshaller.
        /// </summary>
        public static ObjectCollectionMarshal GetSlaveObjects(IntPtr i, string type, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetSlaveObjects(type, out ec);
        }
        /// <summary>
        /// First CreateSlaveObject overload; CreateSlaveObjectDelegate's signature selects it for
        /// _createSlaveObject.
        /// </summary>
        public static CoreObjectMarshal CreateSlaveObject(IntPtr i, string type, string name, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateSlaveObject(type, name, out ec);
        }
        /// <summary>
        /// Forwards like CreateChildObjectWParams, but to the object's CreateSlaveObjectWParams.
        /// </summary>
        public static CoreObjectMarshal CreateSlaveObjectWParams(IntPtr i, string type, string name, ParamsMarshal objParams, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateSlaveObjectWParams(type, name, (Arg<ParamsMarshal>)objParams, out ec);
        }
        /// <summary>
        /// Slave counterpart of CreateChildObjectWParamsExt; objParams and msgParams are each
        /// wrapped in Arg&lt;ParamsMarshal&gt;.
        /// </summary>
        public static CoreObjectMarshal CreateSlaveObjectWParamsExt(IntPtr i, string type, string name, ParamsMarshal objParams, ParamsMarshal msgParams, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateSlaveObjectWParamsExt(type, name, (Arg<ParamsMarshal>)objParams, (Arg<ParamsMarshal>)msgParams, out ec);
        }
        /// <summary>
        /// Takes only the handle and ec; its delegate carries no string parameter.
        /// </summary>
        public static ObjectCollectionMarshal GetChildObjectsNoType(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetChildObjectsNoType(out ec);
        }
        /// <summary>
        /// Slave counterpart of GetChildObjectsNoType.
        /// </summary>
        public static ObjectCollectionMarshal GetSlaveObjectsNoType(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetSlaveObjectsNoType(out ec);
        }
        /// <summary>
        /// Returns a collection rather than the single CoreObjectMarshal that GetParent returns;
        /// both use the handle alone as input.
        /// </summary>
        public static ObjectCollectionMarshal GetParents(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetParents(out ec);
        }
        /// <summary>
        /// Same argument shape as the four-argument ChangeParent, but it calls the object's
        /// SetParent and fills its own table slot.
        /// </summary>
        public static void SetParent(IntPtr i, string type, GuidMarshal id, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            obj.SetParent(type, (Guid)id, out ec);
        }
        /// <summary>
        /// Reads the object's private states; the result leaves through Drasazo.StatesMarshaler as
        /// GetStates does.
        /// </summary>
        public static StatesMarshal GetPrivateStates(IntPtr i, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetPrivateStates(out ec);
        }
        /// <summary>
        /// Two SetPrivateStates overloads exist. SetPrivateStatesDelegate, which takes states and
        /// ec only, selects this one for _setPrivateStates.
        /// </summary>
        public static void SetPrivateStates(IntPtr i, StatesMarshal states, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            obj.SetPrivateStates((Arg<StatesMarshal>)states, out ec);
        }
        /// <summary>
        /// Second ChangeParent overload, chosen by ChangeParent1Delegate. Each GuidMarshal is cast
        /// to Guid separately, and the order new type, new id, old type, old id must match the
        /// delegate's parameter order exactly.
        /// </summary>
        public static void ChangeParent(IntPtr i, string newParentType, GuidMarshal newParentId, string oldParentType, GuidMarshal oldParentId, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            obj.ChangeParent(newParentType, (Guid)newParentId, oldParentType, (Guid)oldParentId, out ec);
        }
        /// <summary>
        /// prototype is a UTF-8 string from native code and is forwarded unchanged.
        /// </summary>
        public static ObjectCollectionMarshal GetChildObjectsByPrototype(IntPtr i, string prototype, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.GetChildObjectsByPrototype(prototype, out ec);
        }
        /// <summary>
        /// Chosen by SetPrivateStates1Delegate. Besides the wrapped states, it passes a user type
        /// string and a user id converted from GuidMarshal to Guid.
        /// </summary>
        public static void SetPrivateStates(IntPtr i, StatesMarshal states, string userType, GuidMarshal userId, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            obj.SetPrivateStates((Arg<StatesMarshal>)states, userType, (Guid)userId, out ec);
        }
        /// <summary>
        /// Second CreateChildObject overload, bound through CreateChildObject1Delegate. Along with
        /// objParams, it forwards an AdditionalTableCollectionMarshal wrapped as
        /// Arg&lt;AdditionalTableCollectionMarshal&gt;.
        /// </summary>
        public static CoreObjectMarshal CreateChildObject(IntPtr i, string type, string name, ParamsMarshal objParams, AdditionalTableCollectionMarshal addTables, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateChildObject(type, name, (Arg<ParamsMarshal>)objParams, (Arg<AdditionalTableCollectionMarshal>)addTables, out ec);
        }
        /// <summary>
        /// Slave counterpart of the overload above, bound by CreateSlaveObject1Delegate.
        /// </summary>
        public static CoreObjectMarshal CreateSlaveObject(IntPtr i, string type, string name, ParamsMarshal objParams, AdditionalTableCollectionMarshal addTables, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateSlaveObject(type, name, (Arg<ParamsMarshal>)objParams, (Arg<AdditionalTableCollectionMarshal>)addTables, out ec);
        }
        /// <summary>
        /// Third CreateChildObject overload, bound by CreateChildObject2Delegate: objParams,
        /// addTables, then msgParams, each wrapped in its Arg type.
        /// </summary>
        public static CoreObjectMarshal CreateChildObject(IntPtr i, string type, string name, ParamsMarshal objParams, AdditionalTableCollectionMarshal addTables, ParamsMarshal msgParams, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateChildObject(type, name, (Arg<ParamsMarshal>)objParams, (Arg<AdditionalTableCollectionMarshal>)addTables, (Arg<ParamsMarshal>)msgParams, out ec);
        }
        /// <summary>
        /// Third CreateSlaveObject overload, bound by CreateSlaveObject2Delegate, with the same
        /// five-argument order as the child version.
        /// </summary>
        public static CoreObjectMarshal CreateSlaveObject(IntPtr i, string type, string name, ParamsMarshal objParams, AdditionalTableCollectionMarshal addTables, ParamsMarshal msgParams, out Errc ec)
        {
            ICoreObject obj = ((System.Runtime.InteropServices.GCHandle)i).Target as ICoreObject;
            return obj.CreateSlaveObject(type, name, (Arg<ParamsMarshal>)objParams, (Arg<AdditionalTableCollectionMarshal>)addTables, (Arg<ParamsMarshal>)msgParams, out ec);
        }
        /// <summary>
        /// Runs only as the initializer of interopTablePtr, so it reads interopTable after that
        /// field has been assigned.
        /// </summary>
        private static nint MakeTablePtr()
        {
            // A pinned GCHandle keeps the table at a fixed address, so the pointer from
            // AddrOfPinnedObject stays valid. The handle is not stored, so the pin is never
            // released and the table stays pinned for the life of the process. Pinning requires a
            // blittable type, and GCHandle.Alloc throws ArgumentException otherwise.
            return System.Runtime.InteropServices.GCHandle.Alloc(interopTable, System.Runtime.InteropServices.GCHandleType.Pinned).AddrOfPinnedObject();
        }
        /// <summary>
        /// These delegates live in static fields so they stay reachable. A function pointer from
        /// Marshal.GetFunctionPointerForDelegate is valid only while its delegate is alive. They
        /// must also be declared above interopTable, because static initializers run in textual
        /// order and GetFunctionPointerForDelegate throws on a null delegate.
        /// </summary>
        public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
        /// <summary>
        /// AddReference and ReleaseReference share ReferenceDelegate because both take a handle and
        /// return uint.
        /// </summary>
        public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
        public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
        /// <summary>
        /// Each field's delegate type fixes the calling convention and marshalling for that entry.
        /// The plain static method it wraps carries no MarshalAs attributes of its own.
        /// </summary>
        public static ParamsDelegate _params = new ParamsDelegate(Params);
        public static GetTypeIDelegate _getType = new GetTypeIDelegate(GetTypeI);
        public static GetIdDelegate _getId = new GetIdDelegate(GetId);
        public static GetNameDelegate _getName = new GetNameDelegate(GetName);
        public static SetNameDelegate _setName = new SetNameDelegate(SetName);
        public static GetAdditionalTableDelegate _getAdditionalTable = new GetAdditionalTableDelegate(GetAdditionalTable);
        public static UpdateDelegate _update = new UpdateDelegate(Update);
        public static GetParentDelegate _getParent = new GetParentDelegate(GetParent);
        public static GetChildObjectsDelegate _getChildObjects = new GetChildObjectsDelegate(GetChildObjects);
        /// <summary>
        /// With overloaded targets, the delegate type chooses the overload. Here
        /// CreateChildObjectDelegate matches only the (IntPtr, string, string, out Errc)
        /// CreateChildObject. If an overload's parameters change, binding can move to another body
        /// or fail to compile.
        /// </summary>
        public static CreateChildObjectDelegate _createChildObject = new CreateChildObjectDelegate(CreateChildObject);
        /// <summary>
        /// Binds the four-argument ChangeParent; the five-argument one goes to _changeParent1.
        /// </summary>
        public static ChangeParentDelegate _changeParent = new ChangeParentDelegate(ChangeParent);
        public static GetRootObjectDelegate _getRootObject = new GetRootObjectDelegate(GetRootObject);
        public static GetStatesDelegate _getStates = new GetStatesDelegate(GetStates);
        public static GetAllChildObjectsDelegate _getAllChildObjects = new GetAllChildObjectsDelegate(GetAllChildObjects);
        public static CreateChildObjectWParamsDelegate _createChildObjectWParams = new CreateChildObjectWParamsDelegate(CreateChildObjectWParams);
        public static CreateChildObjectWParamsExtDelegate _createChildObjectWParamsExt = new CreateChildObjectWParamsExtDelegate(CreateChildObjectWParamsExt);
        public static SetStatesDelegate _setStates = new SetStatesDelegate(SetStates);
        public static GetCompIdDelegate _getCompId = new GetCompIdDelegate(GetCompId);
        public static GetSlaveObjectsDelegate _getSlaveObjects = new GetSlaveObjectsDelegate(GetSlaveObjects);
        public static CreateSlaveObjectDelegate _createSlaveObject = new CreateSlaveObjectDelegate(CreateSlaveObject);
        public static CreateSlaveObjectWParamsDelegate _createSlaveObjectWParams = new CreateSlaveObjectWParamsDelegate(CreateSlaveObjectWParams);
        public static CreateSlaveObjectWParamsExtDelegate _createSlaveObjectWParamsExt = new CreateSlaveObjectWParamsExtDelegate(CreateSlaveObjectWParamsExt);
        public static GetChildObjectsNoTypeDelegate _getChildObjectsNoType = new GetChildObjectsNoTypeDelegate(GetChildObjectsNoType);
        public static GetSlaveObjectsNoTypeDelegate _getSlaveObjectsNoType = new GetSlaveObjectsNoTypeDelegate(GetSlaveObjectsNoType);
        public static GetParentsDelegate _getParents = new GetParentsDelegate(GetParents);
        public static SetParentDelegate _setParent = new SetParentDelegate(SetParent);
        public static GetPrivateStatesDelegate _getPrivateStates = new GetPrivateStatesDelegate(GetPrivateStates);
        /// <summary>
        /// Binds the SetPrivateStates taking only states and ec; the version with user type and id
        /// goes to _setPrivateStates1.
        /// </summary>
        public static SetPrivateStatesDelegate _setPrivateStates = new SetPrivateStatesDelegate(SetPrivateStates);
        /// <summary>
        /// Same method name as _changeParent, but ChangeParent1Delegate's five parameters select
        /// the overload taking both the old and new parent.
        /// </summary>
        public static ChangeParent1Delegate _changeParent1 = new ChangeParent1Delegate(ChangeParent);
        public static GetChildObjectsByPrototypeDelegate _getChildObjectsByPrototype = new GetChildObjectsByPrototypeDelegate(GetChildObjectsByPrototype);
        public static SetPrivateStates1Delegate _setPrivateStates1 = new SetPrivateStates1Delegate(SetPrivateStates);
        /// <summary>
        /// _createChildObject, _createChildObject1 and _createChildObject2 all name
        /// CreateChildObject. Each delegate type, with three, five or six marshalled inputs, picks
        /// a different overload.
        /// </summary>
        public static CreateChildObject1Delegate _createChildObject1 = new CreateChildObject1Delegate(CreateChildObject);
        /// <summary>
        /// Slave-side counterpart of _createChildObject1; the next field pairs in the same way with
        /// _createChildObject2.
        /// </summary>
        public static CreateSlaveObject1Delegate _createSlaveObject1 = new CreateSlaveObject1Delegate(CreateSlaveObject);
        public static CreateChildObject2Delegate _createChildObject2 = new CreateChildObject2Delegate(CreateChildObject);
        public static CreateSlaveObject2Delegate _createSlaveObject2 = new CreateSlaveObject2Delegate(CreateSlaveObject);
        /// <summary>
        /// Each slot receives the native entry point of the matching delegate field above. Where
        /// each pointer sits in memory is set by the declared field order of CoreObjectVTable and
        /// BaseVTable, not by the order of assignments in this initializer. baseVTable is a nested
        /// BaseVTable holding the Iid, AddReference and ReleaseReference pointers.
        /// </summary>
        public static CoreObjectVTable interopTable = new CoreObjectVTable
        {
            baseVTable = new BaseVTable
            {
                Iid = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_releaseReference),
            },
            Params = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_params),
            GetTypeI = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getType),
            GetId = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getId),
            GetName = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getName),
            SetName = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_setName),
            GetAdditionalTable = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getAdditionalTable),
            Update = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_update),
            GetParent = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getParent),
            GetChildObjects = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getChildObjects),
            CreateChildObject = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createChildObject),
            ChangeParent = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_changeParent),
            GetRootObject = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getRootObject),
            GetStates = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getStates),
            GetAllChildObjects = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getAllChildObjects),
            CreateChildObjectWParams = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createChildObjectWParams),
            CreateChildObjectWParamsExt = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createChildObjectWParamsExt),
            SetStates = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_setStates),
            GetCompId = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getCompId),
            GetSlaveObjects = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getSlaveObjects),
            CreateSlaveObject = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createSlaveObject),
            CreateSlaveObjectWParams = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createSlaveObjectWParams),
            CreateSlaveObjectWParamsExt = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createSlaveObjectWParamsExt),
            GetChildObjectsNoType = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getChildObjectsNoType),
            GetSlaveObjectsNoType = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getSlaveObjectsNoType),
            GetParents = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getParents),
            SetParent = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_setParent),
            GetPrivateStates = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getPrivateStates),
            SetPrivateStates = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_setPrivateStates),
            ChangeParent1 = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_changeParent1),
            GetChildObjectsByPrototype = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_getChildObjectsByPrototype),
            SetPrivateStates1 = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_setPrivateStates1),
            CreateChildObject1 = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createChildObject1),
            CreateSlaveObject1 = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createSlaveObject1),
            CreateChildObject2 = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createChildObject2),
            CreateSlaveObject2 = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(_createSlaveObject2),
        };
        /// <summary>
        /// The address native code uses as the table pointer. It must come after interopTable,
        /// because MakeTablePtr reads that field during static initialization.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
        /// <summary>
        /// Every delegate below is marked Cdecl, so native callers must use that convention.
        /// LPUTF8Str string parameters are converted from null-terminated UTF-8. GuidMarshal
        /// parameters have no MarshalAs, so they use GuidMarshal's default marshalling, unlike
        /// GuidMarshal return values, which go through UUIDMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void ChangeParent1Delegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string newParentType, GuidMarshal newParentId, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string oldParentType, GuidMarshal oldParentId, out Errc ec);
        /// <summary>
        /// Matches the four-argument ChangeParent and the SetParent signature; out Errc crosses as
        /// a pointer the callee writes through.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void ChangeParentDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, GuidMarshal id, out Errc ec);
        /// <summary>
        /// The CustomMarshaler attributes name their marshaller types by string. Those types are
        /// looked up at run time when the call is marshalled, so renaming one breaks the call at
        /// run time, not at compile time.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateChildObject1Delegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal objParams, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.AdditionalTableCollectionMarshaler")] AdditionalTableCollectionMarshal addTables, out Errc ec);
        /// <summary>
        /// Same as CreateChildObject1Delegate plus a trailing msgParams that also uses
        /// Drasazo.ParamsMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateChildObject2Delegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal objParams, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.AdditionalTableCollectionMarshaler")] AdditionalTableCollectionMarshal addTables, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal msgParams, out Errc ec);
        /// <summary>
        /// The simplest creation signature: two UTF-8 strings in, an object out through
        /// Drasazo.CoreObjectMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateChildObjectDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, out Errc ec);
        /// <summary>
        /// Adds one ParamsMarshal parameter to CreateChildObjectDelegate.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateChildObjectWParamsDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal objParams, out Errc ec);
        /// <summary>
        /// Adds msgParams after objParams; both use the same ParamsMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateChildObjectWParamsExtDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal objParams, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal msgParams, out Errc ec);
        /// <summary>
        /// Slave-side twin of CreateChildObject1Delegate, with an identical parameter list and
        /// marshallers.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateSlaveObject1Delegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal objParams, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.AdditionalTableCollectionMarshaler")] AdditionalTableCollectionMarshal addTables, out Errc ec);
        /// <summary>
        /// Slave-side twin of CreateChildObject2Delegate.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateSlaveObject2Delegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal objParams, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.AdditionalTableCollectionMarshaler")] AdditionalTableCollectionMarshal addTables, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal msgParams, out Errc ec);
        /// <summary>
        /// Slave-side twin of CreateChildObjectDelegate.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateSlaveObjectDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, out Errc ec);
        /// <summary>
        /// Slave-side twin of CreateChildObjectWParamsDelegate.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateSlaveObjectWParamsDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal objParams, out Errc ec);
        /// <summary>
        /// Slave-side twin of CreateChildObjectWParamsExtDelegate.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal CreateSlaveObjectWParamsExtDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal objParams, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")] ParamsMarshal msgParams, out Errc ec);
        /// <summary>
        /// The only delegate whose return goes through Drasazo.ParamsCollectionMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsCollectionMarshaler")]
        public delegate ParamsCollectionMarshal GetAdditionalTableDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string tableName, out Errc ec);
        /// <summary>
        /// GetAllChildObjects, GetChildObjectsByPrototype, GetChildObjects and GetSlaveObjects all
        /// take one UTF-8 string and return through Drasazo.ObjectCollectionMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ObjectCollectionMarshaler")]
        public delegate ObjectCollectionMarshal GetAllChildObjectsDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ObjectCollectionMarshaler")]
        public delegate ObjectCollectionMarshal GetChildObjectsByPrototypeDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string prototype, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ObjectCollectionMarshaler")]
        public delegate ObjectCollectionMarshal GetChildObjectsDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, out Errc ec);
        /// <summary>
        /// Used only by the handle-only query GetChildObjectsNoType. The identical
        /// GetSlaveObjectsNoTypeDelegate and GetParentsDelegate are separate types with their own
        /// slots.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ObjectCollectionMarshaler")]
        public delegate ObjectCollectionMarshal GetChildObjectsNoTypeDelegate(IntPtr interop, out Errc ec);
        /// <summary>
        /// GetCompIdDelegate and GetIdDelegate both return GuidMarshal through
        /// Drasazo.UUIDMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetCompIdDelegate(IntPtr interop, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetIdDelegate(IntPtr interop, out Errc ec);
        /// <summary>
        /// Shares Drasazo.StringMarshaler for its return with GetTypeIDelegate.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
        public delegate StringMarshal GetNameDelegate(IntPtr interop, out Errc ec);
        /// <summary>
        /// GetParentDelegate and GetRootObjectDelegate both return a single object through
        /// Drasazo.CoreObjectMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal GetParentDelegate(IntPtr interop, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ObjectCollectionMarshaler")]
        public delegate ObjectCollectionMarshal GetParentsDelegate(IntPtr interop, out Errc ec);
        /// <summary>
        /// GetPrivateStatesDelegate and GetStatesDelegate share Drasazo.StatesMarshaler for their
        /// returns.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StatesMarshaler")]
        public delegate StatesMarshal GetPrivateStatesDelegate(IntPtr interop, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal GetRootObjectDelegate(IntPtr interop, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ObjectCollectionMarshaler")]
        public delegate ObjectCollectionMarshal GetSlaveObjectsDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ObjectCollectionMarshaler")]
        public delegate ObjectCollectionMarshal GetSlaveObjectsNoTypeDelegate(IntPtr interop, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StatesMarshaler")]
        public delegate StatesMarshal GetStatesDelegate(IntPtr interop, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
        public delegate StringMarshal GetTypeIDelegate(IntPtr interop, out Errc ec);
        /// <summary>
        /// Backs the Params slot; its return goes through Drasazo.ParamsMarshaler.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ParamsMarshaler")]
        public delegate ParamsMarshal ParamsDelegate(IntPtr interop, out Errc ec);
        /// <summary>
        /// void return: the only output is ec.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void SetNameDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string name, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void SetParentDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string type, GuidMarshal id, out Errc ec);
        /// <summary>
        /// states goes in through StatesMarshaler, userType as UTF-8, and userId as a plain
        /// GuidMarshal, in the order SetPrivateStates1 expects.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void SetPrivateStates1Delegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StatesMarshaler")] StatesMarshal states, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string userType, GuidMarshal userId, out Errc ec);
        /// <summary>
        /// Shape shared with SetStatesDelegate; the separate types keep the two table slots
        /// distinct.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void SetPrivateStatesDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StatesMarshaler")] StatesMarshal states, out Errc ec);
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void SetStatesDelegate(IntPtr interop, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StatesMarshaler")] StatesMarshal states, out Errc ec);
        /// <summary>
        /// The smallest signature in the table: the handle in, ec out.
        /// </summary>
        [System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public delegate void UpdateDelegate(IntPtr interop, out Errc ec);
    }
}
