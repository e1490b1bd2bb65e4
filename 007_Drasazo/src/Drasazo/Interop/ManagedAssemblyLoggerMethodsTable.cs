/*
 * Exposes a managed IManagedAssemblyLogger to native code as a pinned table of Cdecl function
 * pointers. Native callers pass a GCHandle value as the first argument. Each static method turns
 * that value back into the target object and forwards the call, and the error code comes back
 * through ec. Static initializers first build the delegates, then build the table from their
 * pointers, then pin it, so interopTablePtr is ready as soon as the class is first used.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class ManagedAssemblyLoggerMethodsTable
{
    /// <summary>
    /// Each log delegate receives its text as a native UTF-8 string pointer, which is converted to
    /// a managed string before the forwarding method runs.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LogDebugMessageDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string debugMessage, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LogErrorDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string error, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LogInformationDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string information, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LogMessageDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string message, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void LogWarningDelegate(nint interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string warning, out Errc ec);

    public static GuidMarshal Iid()
        => (GuidMarshal) IManagedAssemblyLogger.Iid();

    /// <summary>
    /// i must be a GCHandle value whose target implements IManagedAssemblyLogger. With any other
    /// target the as-cast yields null and the call throws NullReferenceException.
    /// </summary>
    public static uint AddReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyLogger)!.AddReference();

    public static uint ReleaseReference(nint i)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyLogger)!.ReleaseReference();

    public static void LogWarning(nint i, string warning, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyLogger)!.LogWarning(warning, out ec);

    public static void LogError(nint i, string error, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyLogger)!.LogError(error, out ec);

    public static void LogInformation(nint i, string information, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyLogger)!.LogInformation(information, out ec);

    public static void LogMessage(nint i, string message, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyLogger)!.LogMessage(message, out ec);

    public static void LogDebugMessage(nint i, string debugMessage, out Errc ec)
        => (GCHandle.FromIntPtr(i).Target as IManagedAssemblyLogger)!.LogDebugMessage(debugMessage, out ec);

    /// <summary>
    /// These delegates are kept in static fields so they stay reachable, since a pointer from
    /// GetFunctionPointerForDelegate is valid only while its delegate is alive. Static initializers
    /// run in textual order, so these fields must stay above interopTable.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = Iid;

    public static BaseMethods.ReferenceDelegate _addReference = AddReference;

    public static BaseMethods.ReferenceDelegate _releaseReference = ReleaseReference;

    /// <summary>
    /// The ! only silences nullable analysis on the method-group conversion and has no effect at
    /// run time.
    /// </summary>
    public static LogWarningDelegate _logWarning = LogWarning!;

    public static LogErrorDelegate _logError = LogError!;

    public static LogInformationDelegate _logInformation = LogInformation!;

    public static LogMessageDelegate _logMessage = LogMessage!;

    public static LogDebugMessageDelegate _logDebugMessage = LogDebugMessage!;

    public static ManagedAssemblyLoggerVTable interopTable = new()
    {
        baseVTable = new()
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        LogWarning = Marshal.GetFunctionPointerForDelegate(_logWarning),
        LogError = Marshal.GetFunctionPointerForDelegate(_logError),
        LogInformation = Marshal.GetFunctionPointerForDelegate(_logInformation),
        LogMessage = Marshal.GetFunctionPointerForDelegate(_logMessage),
        LogDebugMessage = Marshal.GetFunctionPointerForDelegate(_logDebugMessage)
    };

    /// <summary>
    /// The GCHandle is not stored, so it is never freed and the table stays pinned at one address
    /// for the life of the process.
    /// </summary>
    static nint MakeTablePtr()
        => GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();

    public static nint interopTablePtr = MakeTablePtr();
}
