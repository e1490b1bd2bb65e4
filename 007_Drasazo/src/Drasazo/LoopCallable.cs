/*
 * Lets managed code invoke a native callable object through a single InvokeCallable operation.
 * LoopCallableMarshal binds the operation to the native method table when it is constructed, the
 * extensions forward it from an Arg wrapper, and LoopCallableMarshaler turns native pointers into
 * wrappers and wrappers back into pointers.
 */
namespace Drasazo
{
    using Drasazo.Interop;

    using System;
    using System.Runtime.InteropServices;

    [Guid("1F0413C5-1AA2-3043-BB8E-90282A4D2D0D")]
    public interface ILoopCallable : IBase
    {
        public static new Guid Iid()
        {
            GuidAttribute guidAttribute = Attribute.GetCustomAttribute(typeof(ILoopCallable), typeof(GuidAttribute)) as GuidAttribute;
            return guidAttribute is not null ? Guid.Parse(guidAttribute.Value) : Guid.Empty;
        }

        void InvokeCallable(out Errc ec);
    }

    public class LoopCallableMarshal : BaseMarshal, ILoopCallable
    {
        LoopCallableMethodsTable.InvokeCallableDelegate _invokeCallableDelegate;

        public LoopCallableMarshal(nint interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            // The table is read once; later calls go through the cached delegate with the native
            // instance as first argument.
            var vTable = Marshal.PtrToStructure<LoopCallableVTable>(_interop.VTable);

            _invokeCallableDelegate = Marshal.GetDelegateForFunctionPointer<LoopCallableMethodsTable.InvokeCallableDelegate>(vTable.InvokeCallable);
        }

        public void InvokeCallable(out Errc ec)
        {
            _invokeCallableDelegate(_interop.instance, out ec);
        }

        /// <summary>
        /// Passes the error code to Errc.ThrowError instead of returning it.
        /// </summary>
        public void InvokeCallable()
        {
            _invokeCallableDelegate(_interop.instance, out Errc ec);
            Errc.ThrowError(ec);
        }
    }

    public static class LoopCallableMarshalArgExtensions
    {
        /// <summary>
        /// Both extensions forward to arg.marshalObject, keeping the caller's choice of error form.
        /// </summary>
        public static void InvokeCallable(this Arg<LoopCallableMarshal> arg)
        {
            arg.marshalObject.InvokeCallable();
        }

        public static void InvokeCallable(this Arg<LoopCallableMarshal> arg, out Errc ec)
        {
            arg.marshalObject.InvokeCallable(out ec);
        }
    }

    public class LoopCallableMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new LoopCallableMarshaler();

        public static ICustomMarshaler GetInstance(string cookie)
        {
            return marshaler;
        }

        public void CleanUpManagedData(object managedObj)
        { }

        public void CleanUpNativeData(nint pNativeData)
        { }

        public int GetNativeDataSize()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes the pointer from an Arg's marshalObject or from a LoopCallableMarshal; any other
        /// type fails the cast.
        /// </summary>
        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<LoopCallableMarshal> arg)
            {
                return arg.marshalObject.InteropPtr;
            }

            return ((LoopCallableMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// Each call builds a new wrapper with addRef false.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new LoopCallableMarshal(pNativeData);
        }
    }
}
