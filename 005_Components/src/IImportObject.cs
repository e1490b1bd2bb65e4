/*
 * Wraps a native import object and exposes eleven calls. Several read its id, name, type string,
 * reason and a uint from CanCreate. DisableCreate sends a reason text and code, SetName sets the
 * name, and three accessors return wrapped parameter, link and child-object collections.
 * ImportObjectMarshal binds each function-table entry to a delegate once in its constructor, and
 * every call passes the native instance with an out error code. Each call also has a form that
 * passes that code to Errc.ThrowError instead of returning it.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Components;

namespace Components
{
    [Guid("BFA0CBDE-0277-3BC5-96F6-217FEBB2F2C9")]
    public interface IImportObject : IBase
    {
        /// <summary>
        /// DisableCreate and SetName are the only calls that send data to the native object; every
        /// other call only reads.
        /// </summary>
        void DisableCreate(
            string reason,
            uint errorCode,
            out Errc ec);
        /// <summary>
        /// The uint is returned exactly as the native side gives it; nothing here interprets it.
        /// </summary>
        uint CanCreate(
            out Errc ec);
        ReasonType GetReason(
            out Errc ec);
        StringMarshal GetTypeI(
            out Errc ec);
        Guid GetId(
            out Errc ec);
        StringMarshal GetName(
            out Errc ec);
        void SetName(
            string name,
            out Errc ec);
        ImportParamsMarshal GetParams(
            out Errc ec);
        ImportAdditionalParamsCollectionMarshal GetAdditionalParams(
            out Errc ec);
        ImportLinksCollectionMarshal GetLinks(
            out Errc ec);
        ImportObjectsCollectionMarshal GetChildObjects(
            out Errc ec);
        /// <summary>
        /// Uses the same reflection lookup as the other wrappers, returning Guid.Empty only if the
        /// attribute is missing.
        /// </summary>
        static Guid Iid()
        {
            GuidAttribute attr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IImportObject), typeof(GuidAttribute));
            return attr != null ? Guid.Parse(attr.Value) : Guid.Empty;
        }
    }

    public class ImportObjectMarshal :
        BaseMarshal,
        IImportObject
    {
        private Interop.ImportObjectMethodsTable.DisableCreateDelegate _disableCreateDelegate;
        private Interop.ImportObjectMethodsTable.CanCreateDelegate _canCreateDelegate;
        private Interop.ImportObjectMethodsTable.GetReasonDelegate _getReasonDelegate;
        /// <summary>
        /// This field is named _getTypeDelegate but holds vTable.GetTypeI and backs GetTypeI, so a
        /// search for GetTypeI alone will not find it.
        /// </summary>
        private Interop.ImportObjectMethodsTable.GetTypeIDelegate _getTypeDelegate;
        private Interop.ImportObjectMethodsTable.GetIdDelegate _getIdDelegate;
        private Interop.ImportObjectMethodsTable.GetNameDelegate _getNameDelegate;
        private Interop.ImportObjectMethodsTable.SetNameDelegate _setNameDelegate;
        private Interop.ImportObjectMethodsTable.GetParamsDelegate _getParamsDelegate;
        private Interop.ImportObjectMethodsTable.GetAdditionalParamsDelegate _getAdditionalParamsDelegate;
        private Interop.ImportObjectMethodsTable.GetLinksDelegate _getLinksDelegate;
        private Interop.ImportObjectMethodsTable.GetChildObjectsDelegate _getChildObjectsDelegate;


        /// <summary>
        /// The constructor body reads _interop.VTable, so it relies on the base constructor, which
        /// runs first, having set _interop.
        /// </summary>
        public ImportObjectMarshal(IntPtr interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            // The ImportObjectVTable field order must match the native table, or the eleven
            // delegates below bind to the wrong functions.
            Interop.ImportObjectVTable vTable =
                Marshal.PtrToStructure<Interop.ImportObjectVTable>(_interop.VTable);
            _disableCreateDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.DisableCreateDelegate>(vTable.DisableCreate);
            _canCreateDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.CanCreateDelegate>(vTable.CanCreate);
            _getReasonDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.GetReasonDelegate>(vTable.GetReason);
            _getTypeDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.GetTypeIDelegate>(vTable.GetTypeI);
            _getIdDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.GetIdDelegate>(vTable.GetId);
            _getNameDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.GetNameDelegate>(vTable.GetName);
            _setNameDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.SetNameDelegate>(vTable.SetName);
            _getParamsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.GetParamsDelegate>(vTable.GetParams);
            _getAdditionalParamsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.GetAdditionalParamsDelegate>(vTable.GetAdditionalParams);
            _getLinksDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.GetLinksDelegate>(vTable.GetLinks);
            _getChildObjectsDelegate = Marshal.GetDelegateForFunctionPointer<Interop.ImportObjectMethodsTable.GetChildObjectsDelegate>(vTable.GetChildObjects);
        }

        public void DisableCreate(
            string reason,
            uint errorCode,
            out Errc ec)
        {
            // reason and errorCode go to the native call as given; no check on either value is
            // made in managed code.
            _disableCreateDelegate(_interop.instance, reason, errorCode, out ec);
        }

        /// <summary>
        /// This form passes ec to Errc.ThrowError after the native call, so the disable request has
        /// already been sent when any error handling runs.
        /// </summary>
        public void DisableCreate(
            string reason,
            uint errorCode)
        {
            Errc ec;
            DisableCreate(reason, errorCode, out ec);
            Errc.ThrowError(ec);
        }

        public uint CanCreate(
            out Errc ec)
        {
            return _canCreateDelegate(_interop.instance, out ec);
        }

        public uint CanCreate()
        {
            Errc ec;
            var ret = CanCreate(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public ReasonType GetReason(
            out Errc ec)
        {
            return _getReasonDelegate(_interop.instance, out ec);
        }

        public ReasonType GetReason()
        {
            Errc ec;
            var ret = GetReason(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public StringMarshal GetTypeI(
            out Errc ec)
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

        public Guid GetId(
            out Errc ec)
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

        public StringMarshal GetName(
            out Errc ec)
        {
            return _getNameDelegate(_interop.instance, out ec);
        }

        public StringMarshal GetName()
        {
            Errc ec;
            var ret = GetName(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public void SetName(
            string name,
            out Errc ec)
        {
            // The name string goes straight to the delegate, with no managed-side check.
            _setNameDelegate(_interop.instance, name, out ec);
        }

        public void SetName(
            string name)
        {
            Errc ec;
            SetName(name, out ec);
            Errc.ThrowError(ec);
        }

        public ImportParamsMarshal GetParams(
            out Errc ec)
        {
            return _getParamsDelegate(_interop.instance, out ec);
        }

        public ImportParamsMarshal GetParams()
        {
            Errc ec;
            var ret = GetParams(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public ImportAdditionalParamsCollectionMarshal GetAdditionalParams(
            out Errc ec)
        {
            return _getAdditionalParamsDelegate(_interop.instance, out ec);
        }

        public ImportAdditionalParamsCollectionMarshal GetAdditionalParams()
        {
            Errc ec;
            var ret = GetAdditionalParams(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        /// <summary>
        /// The returned collection can be walked with foreach to reach ImportLinkMarshal objects.
        /// </summary>
        public ImportLinksCollectionMarshal GetLinks(
            out Errc ec)
        {
            return _getLinksDelegate(_interop.instance, out ec);
        }

        public ImportLinksCollectionMarshal GetLinks()
        {
            Errc ec;
            var ret = GetLinks(out ec);
            Errc.ThrowError(ec);
            return ret;
        }

        public ImportObjectsCollectionMarshal GetChildObjects(
            out Errc ec)
        {
            return _getChildObjectsDelegate(_interop.instance, out ec);
        }

        /// <summary>
        /// Like the other throwing forms, this passes ec to Errc.ThrowError before the collection
        /// is returned.
        /// </summary>
        public ImportObjectsCollectionMarshal GetChildObjects()
        {
            Errc ec;
            var ret = GetChildObjects(out ec);
            Errc.ThrowError(ec);
            return ret;
        }
    }
}
