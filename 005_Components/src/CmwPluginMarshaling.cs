/*
 * Lets code that holds an Arg<CmwPluginMarshal> call the plugin's methods directly, and converts
 * plugin marshal objects to and from native pointers for interop. Each extension comes in two
 * forms. One passes an out Errc through to the CmwPluginMarshal overload of the same name. The
 * other calls the overload without it, so any status handling there is done by CmwPluginMarshal.
 * Arguments are handed on unchanged, including Arg wrappers for other marshal objects.
 * CmwPluginMarshaler lets interop signatures take either the wrapper or the object, and it returns
 * a new CmwPluginMarshal for each native pointer.
 */
using Drasazo;
using System.Runtime.CompilerServices;
using System;
using System.Runtime.InteropServices;
using Components.Interop;
using static System.Net.Mime.MediaTypeNames;

namespace Components
{
    // CmwPluginMarshal
    public static class CmwPluginMarshalArgExtensions
    {
        /// <summary>
        /// The returned StringMarshal comes straight from CmwPluginMarshal.GetTypeI; nothing is
        /// read or checked here.
        /// </summary>
        public static StringMarshal GetTypeI(this Arg<CmwPluginMarshal> arg)
        {
            return arg.marshalObject.GetTypeI();
        }

        /// <summary>
        /// With this form the status is left in ec for the caller to inspect.
        /// </summary>
        public static StringMarshal GetTypeI(this Arg<CmwPluginMarshal> arg, out Errc ec)
        {
            return arg.marshalObject.GetTypeI(out ec);
        }
        /// <summary>
        /// cm and systemCore stay wrapped in their Args, so CmwPluginMarshal.OnInitPlugin receives
        /// the wrappers and not their marshalObject values.
        /// </summary>
        public static void OnInitPlugin(this Arg<CmwPluginMarshal> arg, Arg<ConfigManagerMarshal> cm, Arg<CoreMarshal> systemCore, System.Guid currentUserId)
        {
            arg.marshalObject.OnInitPlugin(cm, systemCore, currentUserId);
        }

        /// <summary>
        /// Because this call returns nothing, the out Errc is the only result it gives back.
        /// </summary>
        public static void OnInitPlugin(this Arg<CmwPluginMarshal> arg, Arg<ConfigManagerMarshal> cm, Arg<CoreMarshal> systemCore, System.Guid currentUserId, out Errc ec)
        {
            arg.marshalObject.OnInitPlugin(cm, systemCore, currentUserId, out ec);
        }
        /// <summary>
        /// The message wrapper is forwarded as received, and the status stays inside
        /// CmwPluginMarshal.
        /// </summary>
        public static void OnPluginMessage(this Arg<CmwPluginMarshal> arg, Arg<MsgMarshal> msg)
        {
            arg.marshalObject.OnPluginMessage(msg);
        }

        public static void OnPluginMessage(this Arg<CmwPluginMarshal> arg, Arg<MsgMarshal> msg, out Errc ec)
        {
            arg.marshalObject.OnPluginMessage(msg, out ec);
        }
        /// <summary>
        /// id, the VisualParams value and the SpecPtr pass straight through, and only
        /// pathReverseColl arrives as an Arg wrapper.
        /// </summary>
        public static CmwPluginVisualMarshal OnInitVisual(this Arg<CmwPluginMarshal> arg, System.Guid id, VisualParams @params, Arg<CmReversePathCollectionMarshal> pathReverseColl, SpecPtr sp)
        {
            return arg.marshalObject.OnInitVisual(id, @params, pathReverseColl, sp);
        }

        /// <summary>
        /// The @ prefix lets the keyword params serve as a parameter name, and the forwarded call
        /// uses the same identifier.
        /// </summary>
        public static CmwPluginVisualMarshal OnInitVisual(this Arg<CmwPluginMarshal> arg, System.Guid id, VisualParams @params, Arg<CmReversePathCollectionMarshal> pathReverseColl, SpecPtr sp, out Errc ec)
        {
            return arg.marshalObject.OnInitVisual(id, @params, pathReverseColl, sp, out ec);
        }
        /// <summary>
        /// Takes only the SpecPtr, unlike OnInitVisual, yet returns the same CmwPluginVisualMarshal
        /// type.
        /// </summary>
        public static CmwPluginVisualMarshal OnInitParamsVisual(this Arg<CmwPluginMarshal> arg, SpecPtr sp)
        {
            return arg.marshalObject.OnInitParamsVisual(sp);
        }

        public static CmwPluginVisualMarshal OnInitParamsVisual(this Arg<CmwPluginMarshal> arg, SpecPtr sp, out Errc ec)
        {
            return arg.marshalObject.OnInitParamsVisual(sp, out ec);
        }
        /// <summary>
        /// The @ prefix lets the C# keyword object serve as the parameter name, so the argument
        /// reaches CmwPluginMarshal.OnObjectCreated unchanged.
        /// </summary>
        public static void OnObjectCreated(this Arg<CmwPluginMarshal> arg, Arg<CoreObjectMarshal> @object, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            arg.marshalObject.OnObjectCreated(@object, pathReverseColl);
        }

        public static void OnObjectCreated(this Arg<CmwPluginMarshal> arg, Arg<CoreObjectMarshal> @object, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            arg.marshalObject.OnObjectCreated(@object, pathReverseColl, out ec);
        }
        /// <summary>
        /// newChildType is passed on as a plain string, and the bool answer comes back unchanged.
        /// </summary>
        public static bool OnQueryCreateChild(this Arg<CmwPluginMarshal> arg, System.Guid id, string newChildType, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            return arg.marshalObject.OnQueryCreateChild(id, newChildType, pathReverseColl);
        }

        public static bool OnQueryCreateChild(this Arg<CmwPluginMarshal> arg, System.Guid id, string newChildType, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            return arg.marshalObject.OnQueryCreateChild(id, newChildType, pathReverseColl, out ec);
        }
        /// <summary>
        /// Returns a QueryUserDelete value, unlike OnQueryCreateChild, OnQueryRemoveObject and
        /// OnQueryChangeParentObject, which return bool.
        /// </summary>
        public static QueryUserDelete OnQueryDeleteObject(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            return arg.marshalObject.OnQueryDeleteObject(id, pathReverseColl);
        }

        public static QueryUserDelete OnQueryDeleteObject(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            return arg.marshalObject.OnQueryDeleteObject(id, pathReverseColl, out ec);
        }
        /// <summary>
        /// Takes the same id and path collection as OnQueryDeleteObject but answers with a bool.
        /// </summary>
        public static bool OnQueryRemoveObject(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            return arg.marshalObject.OnQueryRemoveObject(id, pathReverseColl);
        }

        public static bool OnQueryRemoveObject(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            return arg.marshalObject.OnQueryRemoveObject(id, pathReverseColl, out ec);
        }
        /// <summary>
        /// Takes the same id, parentType and parentId as OnPreParentChanged and OnParentChanged,
        /// plus pathReverseColl.
        /// </summary>
        public static bool OnQueryChangeParentObject(this Arg<CmwPluginMarshal> arg, System.Guid id, string parentType, System.Guid parentId, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            return arg.marshalObject.OnQueryChangeParentObject(id, parentType, parentId, pathReverseColl);
        }

        public static bool OnQueryChangeParentObject(this Arg<CmwPluginMarshal> arg, System.Guid id, string parentType, System.Guid parentId, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            return arg.marshalObject.OnQueryChangeParentObject(id, parentType, parentId, pathReverseColl, out ec);
        }
        /// <summary>
        /// Here pathReverseColl is an Arg&lt;ImportObjectsCollectionMarshal&gt;, not the
        /// CmReversePathCollectionMarshal wrapper the other methods take, and the call returns
        /// nothing.
        /// </summary>
        public static void OnQueryImportChildren(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<ImportObjectsCollectionMarshal> pathReverseColl)
        {
            arg.marshalObject.OnQueryImportChildren(id, pathReverseColl);
        }

        public static void OnQueryImportChildren(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<ImportObjectsCollectionMarshal> pathReverseColl, out Errc ec)
        {
            arg.marshalObject.OnQueryImportChildren(id, pathReverseColl, out ec);
        }
        /// <summary>
        /// Has the same argument list as OnParentChanged below, and neither takes a path
        /// collection.
        /// </summary>
        public static void OnPreParentChanged(this Arg<CmwPluginMarshal> arg, System.Guid id, string parentType, System.Guid parentId)
        {
            arg.marshalObject.OnPreParentChanged(id, parentType, parentId);
        }

        public static void OnPreParentChanged(this Arg<CmwPluginMarshal> arg, System.Guid id, string parentType, System.Guid parentId, out Errc ec)
        {
            arg.marshalObject.OnPreParentChanged(id, parentType, parentId, out ec);
        }
        /// <summary>
        /// Same arguments as OnPreParentChanged above; keep the two signatures matched when either
        /// changes.
        /// </summary>
        public static void OnParentChanged(this Arg<CmwPluginMarshal> arg, System.Guid id, string parentType, System.Guid parentId)
        {
            arg.marshalObject.OnParentChanged(id, parentType, parentId);
        }

        public static void OnParentChanged(this Arg<CmwPluginMarshal> arg, System.Guid id, string parentType, System.Guid parentId, out Errc ec)
        {
            arg.marshalObject.OnParentChanged(id, parentType, parentId, out ec);
        }
        /// <summary>
        /// feature is a SupportedFeatures value passed as given, and the bool answer is returned
        /// unchanged.
        /// </summary>
        public static bool IsSupportFeature(this Arg<CmwPluginMarshal> arg, System.Guid id, SupportedFeatures feature, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            return arg.marshalObject.IsSupportFeature(id, feature, pathReverseColl);
        }

        public static bool IsSupportFeature(this Arg<CmwPluginMarshal> arg, System.Guid id, SupportedFeatures feature, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            return arg.marshalObject.IsSupportFeature(id, feature, pathReverseColl, out ec);
        }
        public static void GetDefaultNewObjectParams(this Arg<CmwPluginMarshal> arg, string parentType, System.Guid parentId, Arg<ParamsMarshal> @params, string name)
        {
            arg.marshalObject.GetDefaultNewObjectParams(parentType, parentId, @params, name);
        }

        public static void GetDefaultNewObjectParams(this Arg<CmwPluginMarshal> arg, string parentType, System.Guid parentId, Arg<ParamsMarshal> @params, string name, out Errc ec)
        {
            arg.marshalObject.GetDefaultNewObjectParams(parentType, parentId, @params, name, out ec);
        }
        /// <summary>
        /// command is a plain int and is handed on with no range check here.
        /// </summary>
        public static void OnCommand(this Arg<CmwPluginMarshal> arg, System.Guid id, int command)
        {
            arg.marshalObject.OnCommand(id, command);
        }

        public static void OnCommand(this Arg<CmwPluginMarshal> arg, System.Guid id, int command, out Errc ec)
        {
            arg.marshalObject.OnCommand(id, command, out ec);
        }
        /// <summary>
        /// The StringCollectionMarshal returned is the one produced by the wrapped object.
        /// </summary>
        public static StringCollectionMarshal GetAdditionalIcons(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            return arg.marshalObject.GetAdditionalIcons(id, pathReverseColl);
        }

        public static StringCollectionMarshal GetAdditionalIcons(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            return arg.marshalObject.GetAdditionalIcons(id, pathReverseColl, out ec);
        }
        /// <summary>
        /// Same arguments as GetAdditionalIcons, but returns a single StringMarshal.
        /// </summary>
        public static StringMarshal GetAdditionalName(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            return arg.marshalObject.GetAdditionalName(id, pathReverseColl);
        }

        public static StringMarshal GetAdditionalName(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            return arg.marshalObject.GetAdditionalName(id, pathReverseColl, out ec);
        }
        /// <summary>
        /// Takes only id, with no path collection, like GetSortName below.
        /// </summary>
        public static StringMarshal OverrideMainIcon(this Arg<CmwPluginMarshal> arg, System.Guid id)
        {
            return arg.marshalObject.OverrideMainIcon(id);
        }

        public static StringMarshal OverrideMainIcon(this Arg<CmwPluginMarshal> arg, System.Guid id, out Errc ec)
        {
            return arg.marshalObject.OverrideMainIcon(id, out ec);
        }
        /// <summary>
        /// Returns the CmVisualActionsCollectionMarshal built by the wrapped object, with no
        /// filtering here.
        /// </summary>
        public static CmVisualActionsCollectionMarshal GetAdditionalContextMenu(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl)
        {
            return arg.marshalObject.GetAdditionalContextMenu(id, pathReverseColl);
        }

        public static CmVisualActionsCollectionMarshal GetAdditionalContextMenu(this Arg<CmwPluginMarshal> arg, System.Guid id, Arg<CmReversePathCollectionMarshal> pathReverseColl, out Errc ec)
        {
            return arg.marshalObject.GetAdditionalContextMenu(id, pathReverseColl, out ec);
        }
        public static StringMarshal GetSortName(this Arg<CmwPluginMarshal> arg, System.Guid id)
        {
            return arg.marshalObject.GetSortName(id);
        }

        public static StringMarshal GetSortName(this Arg<CmwPluginMarshal> arg, System.Guid id, out Errc ec)
        {
            return arg.marshalObject.GetSortName(id, out ec);
        }
    }

    /// <summary>
    /// Interop code reaches this marshaler through the static GetInstance, and it keeps no state
    /// between calls.
    /// </summary>
    public class CmwPluginMarshaler : ICustomMarshaler
    {
        private static ICustomMarshaler marshaler = new CmwPluginMarshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        /// <summary>
        /// MarshalManagedToNative returns an existing pointer and allocates nothing, so both
        /// cleanup methods are empty.
        /// </summary>
        public void CleanUpManagedData(object managedObj)
        {

        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
        }

        public int GetNativeDataSize()
        {
            // -1 is the value ICustomMarshaler uses when the managed type is not a value type.
            return -1;
        }

        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // An Arg wrapper is unwrapped first; otherwise the object must be a CmwPluginMarshal,
            // and null or any other type throws at the cast or at the InteropPtr access.
            if (ManagedObj is Arg<CmwPluginMarshal> argobj)
            {
                return argobj.marshalObject.InteropPtr;
            }
            else
            {
                return ((CmwPluginMarshal)ManagedObj).InteropPtr;
            }
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // Every native pointer yields a new wrapper with addRef false, so two calls with the
            // same pointer give two separate objects.
            return new CmwPluginMarshal(pNativeData, false);
        }
    }
}
