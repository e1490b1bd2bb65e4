/*
 * Forwards log text at five levels (warning, error, information, message and debug) from managed
 * code to a native logger object. ManagedAssemblyLoggerMarshal binds each level to its slot in the
 * native method table at construction, then passes the native instance and the string to that
 * delegate. Every level has an out-Errc form and a form that hands the code to Errc.ThrowError.
 * The Arg extensions repeat both forms on an Arg wrapper, and ManagedAssemblyLoggerMarshaler
 * converts between native pointers and wrappers.
 */
namespace Drasazo
{
    using Drasazo.Interop;

    using System;
    using System.Runtime.InteropServices;

    [Guid("CB379F63-B0C0-33B3-89FF-1CE94D3D1CE0")]
    public interface IManagedAssemblyLogger : IBase
    {
        /// <summary>
        /// Reads the interface's GuidAttribute by reflection and parses it, or returns Guid.Empty
        /// if the attribute is missing.
        /// </summary>
        public static new Guid Iid()
        {
            GuidAttribute guidAttribute = Attribute.GetCustomAttribute(typeof(IManagedAssemblyLogger), typeof(GuidAttribute)) as GuidAttribute;
            return guidAttribute is not null ? Guid.Parse(guidAttribute.Value) : Guid.Empty;
        }

        void LogWarning(string warning, out Errc ec);

        void LogError(string error, out Errc ec);

        void LogInformation(string information, out Errc ec);

        void LogMessage(string message, out Errc ec);

        void LogDebugMessage(string debugMessage, out Errc ec);
    }

    public class ManagedAssemblyLoggerMarshal : BaseMarshal, IManagedAssemblyLogger
    {
        /// <summary>
        /// One delegate per log level, bound from the native table in the constructor and never
        /// reassigned.
        /// </summary>
        ManagedAssemblyLoggerMethodsTable.LogWarningDelegate _logWarningDelegate;
        ManagedAssemblyLoggerMethodsTable.LogErrorDelegate _logErrorDelegate;
        ManagedAssemblyLoggerMethodsTable.LogInformationDelegate _logInformationDelegate;
        ManagedAssemblyLoggerMethodsTable.LogMessageDelegate _logMessageDelegate;
        ManagedAssemblyLoggerMethodsTable.LogDebugMessageDelegate _logDebugMessageDelegate;

        public ManagedAssemblyLoggerMarshal(nint interopPtr, bool addRef = false)
            : base(interopPtr, addRef)
        {
            // Reads the vtable struct from the pointer the base class holds; each function pointer
            // must match the delegate signature it is converted to, since
            // GetDelegateForFunctionPointer cannot check the native signature.
            var vTable = Marshal.PtrToStructure<ManagedAssemblyLoggerVTable>(_interop.VTable);

            _logWarningDelegate = Marshal.GetDelegateForFunctionPointer<ManagedAssemblyLoggerMethodsTable.LogWarningDelegate>(vTable.LogWarning);
            _logErrorDelegate = Marshal.GetDelegateForFunctionPointer<ManagedAssemblyLoggerMethodsTable.LogErrorDelegate>(vTable.LogError);
            _logInformationDelegate = Marshal.GetDelegateForFunctionPointer<ManagedAssemblyLoggerMethodsTable.LogInformationDelegate>(vTable.LogInformation);
            _logMessageDelegate = Marshal.GetDelegateForFunctionPointer<ManagedAssemblyLoggerMethodsTable.LogMessageDelegate>(vTable.LogMessage);
            _logDebugMessageDelegate = Marshal.GetDelegateForFunctionPointer<ManagedAssemblyLoggerMethodsTable.LogDebugMessageDelegate>(vTable.LogDebugMessage);
        }

        /// <summary>
        /// The string goes to the native call unchanged here; its conversion to native form is set
        /// by the delegate type's declaration.
        /// </summary>
        public void LogWarning(string warning, out Errc ec)
        {
            _logWarningDelegate(_interop.instance, warning, out ec);
        }

        /// <summary>
        /// The native call happens first and only then is the code given to Errc.ThrowError, so the
        /// text has already reached the native side when the code is checked.
        /// </summary>
        public void LogWarning(string warning)
        {
            _logWarningDelegate(_interop.instance, warning, out Errc ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// Error-level text goes through its own delegate; this form leaves the code for the caller
        /// to check.
        /// </summary>
        public void LogError(string error, out Errc ec)
        {
            _logErrorDelegate(_interop.instance, error, out ec);
        }

        public void LogError(string error)
        {
            _logErrorDelegate(_interop.instance, error, out Errc ec);
            Errc.ThrowError(ec);
        }

        public void LogInformation(string information, out Errc ec)
        {
            _logInformationDelegate(_interop.instance, information, out ec);
        }

        public void LogInformation(string information)
        {
            _logInformationDelegate(_interop.instance, information, out Errc ec);
            Errc.ThrowError(ec);
        }

        public void LogMessage(string message, out Errc ec)
        {
            _logMessageDelegate(_interop.instance, message, out ec);
        }

        public void LogMessage(string message)
        {
            _logMessageDelegate(_interop.instance, message, out Errc ec);
            Errc.ThrowError(ec);
        }

        /// <summary>
        /// This class does no filtering by level; every call reaches its native delegate.
        /// </summary>
        public void LogDebugMessage(string debugMessage, out Errc ec)
        {
            _logDebugMessageDelegate(_interop.instance, debugMessage, out ec);
        }

        public void LogDebugMessage(string debugMessage)
        {
            _logDebugMessageDelegate(_interop.instance, debugMessage, out Errc ec);
            Errc.ThrowError(ec);
        }
    }

    /// <summary>
    /// Lets a caller holding an Arg&lt;ManagedAssemblyLoggerMarshal&gt; log directly; each
    /// extension forwards the text and the error form to arg.marshalObject.
    /// </summary>
    public static class ManagedAssemblyLoggerMarshalArgExtensions
    {
        public static void LogWarning(this Arg<ManagedAssemblyLoggerMarshal> arg, string warning)
        {
            arg.marshalObject.LogWarning(warning);
        }

        public static void LogWarning(this Arg<ManagedAssemblyLoggerMarshal> arg, string warning, out Errc ec)
        {
            arg.marshalObject.LogWarning(warning, out ec);
        }

        public static void LogError(this Arg<ManagedAssemblyLoggerMarshal> arg, string error)
        {
            arg.marshalObject.LogError(error);
        }

        public static void LogError(this Arg<ManagedAssemblyLoggerMarshal> arg, string error, out Errc ec)
        {
            arg.marshalObject.LogError(error, out ec);
        }

        public static void LogInformation(this Arg<ManagedAssemblyLoggerMarshal> arg, string information)
        {
            arg.marshalObject.LogInformation(information);
        }

        public static void LogInformation(this Arg<ManagedAssemblyLoggerMarshal> arg, string information, out Errc ec)
        {
            arg.marshalObject.LogInformation(information, out ec);
        }

        public static void LogMessage(this Arg<ManagedAssemblyLoggerMarshal> arg, string message)
        {
            arg.marshalObject.LogMessage(message);
        }

        public static void LogMessage(this Arg<ManagedAssemblyLoggerMarshal> arg, string message, out Errc ec)
        {
            arg.marshalObject.LogMessage(message, out ec);
        }

        public static void LogDebugMessage(this Arg<ManagedAssemblyLoggerMarshal> arg, string debugMessage)
        {
            arg.marshalObject.LogDebugMessage(debugMessage);
        }

        public static void LogDebugMessage(this Arg<ManagedAssemblyLoggerMarshal> arg, string debugMessage, out Errc ec)
        {
            arg.marshalObject.LogDebugMessage(debugMessage, out ec);
        }
    }

    /// <summary>
    /// GetInstance returns the same static marshaler whatever cookie the runtime passes.
    /// </summary>
    public class ManagedAssemblyLoggerMarshaler : ICustomMarshaler
    {
        static ICustomMarshaler marshaler = new ManagedAssemblyLoggerMarshaler();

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
        /// An Arg wrapper yields its marshalObject's pointer; anything else is cast to
        /// ManagedAssemblyLoggerMarshal, so a null argument throws NullReferenceException and other
        /// types throw InvalidCastException.
        /// </summary>
        public nint MarshalManagedToNative(object ManagedObj)
        {
            if (ManagedObj is Arg<ManagedAssemblyLoggerMarshal> arg)
            {
                return arg.marshalObject.InteropPtr;
            }

            return ((ManagedAssemblyLoggerMarshal)ManagedObj).InteropPtr;
        }

        /// <summary>
        /// A new wrapper is created for each native pointer, with addRef at its default of false.
        /// </summary>
        public object MarshalNativeToManaged(nint pNativeData)
        {
            return new ManagedAssemblyLoggerMarshal(pNativeData);
        }
    }
}
