/*
 * Lets code that holds an Arg<ImportObjectMarshal> call the members of the ImportObjectMarshal
 * inside it, and supplies the custom marshaler that turns that object into a native pointer and
 * back. Every extension reads arg.marshalObject and calls the member of the same name, so a caller
 * can call DisableCreate, GetName, GetChildObjects and the rest directly on the wrapper. Each
 * member comes in two overloads, one with an out Drasazo.Errc and one without, matching the pairs
 * on the wrapped object. The marshaler sends either the wrapper or a bare ImportObjectMarshal to
 * native code as its InteropPtr, and wraps each incoming pointer in a new ImportObjectMarshal.
 */
using System.Runtime.InteropServices;
using System;
using System.Runtime.CompilerServices;
using Drasazo;

namespace Components
{
    /// <summary>
    /// The extensions keep no state and add no checks of their own. A null arg fails with
    /// NullReferenceException at the marshalObject access, before anything is forwarded.
    /// </summary>
    public static class ImportObjectMarshalArgExtensions
    {
        public static void DisableCreate(this Arg<ImportObjectMarshal> arg, string reason, UInt32 errorCode)
        {
            arg.marshalObject.DisableCreate(reason, errorCode);
        }
        public static void DisableCreate(this Arg<ImportObjectMarshal> arg, string reason, UInt32 errorCode, out Drasazo.Errc ec)
        {
            arg.marshalObject.DisableCreate(reason, errorCode, out ec);
        }
        public static UInt32 CanCreate(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.CanCreate();
        }
        public static UInt32 CanCreate(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.CanCreate(out ec);
        }
        public static ReasonType GetReason(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.GetReason();
        }
        public static ReasonType GetReason(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.GetReason(out ec);
        }
        public static Drasazo.StringMarshal GetTypeI(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.GetTypeI();
        }
        public static Drasazo.StringMarshal GetTypeI(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.GetTypeI(out ec);
        }
        public static Guid GetId(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.GetId();
        }
        public static Guid GetId(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.GetId(out ec);
        }
        public static Drasazo.StringMarshal GetName(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.GetName();
        }
        public static Drasazo.StringMarshal GetName(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.GetName(out ec);
        }
        public static void SetName(this Arg<ImportObjectMarshal> arg, string name)
        {
            arg.marshalObject.SetName(name);
        }
        public static void SetName(this Arg<ImportObjectMarshal> arg, string name, out Drasazo.Errc ec)
        {
            arg.marshalObject.SetName(name, out ec);
        }
        public static ImportParamsMarshal GetParams(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.GetParams();
        }
        public static ImportParamsMarshal GetParams(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.GetParams(out ec);
        }
        public static ImportAdditionalParamsCollectionMarshal GetAdditionalParams(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.GetAdditionalParams();
        }
        public static ImportAdditionalParamsCollectionMarshal GetAdditionalParams(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.GetAdditionalParams(out ec);
        }
        public static ImportLinksCollectionMarshal GetLinks(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.GetLinks();
        }
        public static ImportLinksCollectionMarshal GetLinks(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.GetLinks(out ec);
        }
        /// <summary>
        /// The returned ImportObjectsCollectionMarshal implements IEnumerable, so child objects can
        /// be walked with foreach.
        /// </summary>
        public static ImportObjectsCollectionMarshal GetChildObjects(this Arg<ImportObjectMarshal> arg)
        {
            return arg.marshalObject.GetChildObjects();
        }
        public static ImportObjectsCollectionMarshal GetChildObjects(this Arg<ImportObjectMarshal> arg, out Drasazo.Errc ec)
        {
            return arg.marshalObject.GetChildObjects(out ec);
        }
    }
    /// <summary>
    /// Implements ICustomMarshaler for ImportObjectMarshal, so interop signatures can carry the
    /// object as a bare native pointer.
    /// </summary>
    public class ImportObjectMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// One shared instance serves every GetInstance call, and the cookie is ignored. The class
        /// has no fields, so no call can differ from another.
        /// </summary>
        static ICustomMarshaler marshaler = new ImportObjectMarshaler();
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        /// <summary>
        /// Neither side needs cleanup, because MarshalManagedToNative returns an InteropPtr that
        /// already exists rather than allocating native memory.
        /// </summary>
        public void CleanUpManagedData(object managedObj)
        {
            // nothing to do
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
            // nothing to do
        }

        public int GetNativeDataSize()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Accepts either the Arg wrapper or the marshal object itself. For a wrapper, the pointer
        /// comes from its marshalObject. Any other object goes through the cast, so a different
        /// type throws InvalidCastException, and null passes the cast and then throws
        /// NullReferenceException on InteropPtr.
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            Arg<ImportObjectMarshal> theArg = ManagedObj as Arg<ImportObjectMarshal>;
            if (theArg != null)
            {
                return theArg.marshalObject.InteropPtr;
            }
            else
            {
                return ((ImportObjectMarshal)ManagedObj).InteropPtr;
            }
        }

        /// <summary>
        /// Each call builds a new ImportObjectMarshal, so one pointer marshaled twice yields two
        /// distinct managed objects.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return new ImportObjectMarshal(pNativeData);
        }
    }
}
