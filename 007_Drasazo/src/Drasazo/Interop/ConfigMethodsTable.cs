/*
 * Exposes a config object to native code through a table of function pointers. Each static method
 * is wrapped in a Cdecl delegate, and the delegate is turned into a pointer stored in a
 * ConfigVTable, whose base part holds the Iid and reference-count entries. Native callers get
 * interopTablePtr, the pinned address of that table, and pass a GCHandle pointer as the first
 * argument. Each entry looks up the IConfig behind that handle and forwards the call to it.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

public static class ConfigMethodsTable
{
    /// <summary>
    /// The delegates are held in static fields so they stay reachable, because a function pointer
    /// made from a delegate is only valid while that delegate has not been collected.
    /// </summary>
    public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
    public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
    public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
    public static GetMajorVersionDelegate _getMajorVersion = new GetMajorVersionDelegate(GetMajorVersion);
    public static GetMinorVersionDelegate _getMinorVersion = new GetMinorVersionDelegate(GetMinorVersion);
    public static GetFlagsDelegate _getFlags = new GetFlagsDelegate(GetFlags);

    public static ConfigVTable interopTable = new ConfigVTable
    {
        baseVTable = new BaseVTable
        {
            Iid = Marshal.GetFunctionPointerForDelegate(_iid),
            AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
            ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
        },
        GetMajorVersion = Marshal.GetFunctionPointerForDelegate(_getMajorVersion),
        GetMinorVersion = Marshal.GetFunctionPointerForDelegate(_getMinorVersion),
        GetFlags = Marshal.GetFunctionPointerForDelegate(_getFlags)
    };

    /// <summary>
    /// Static initializers run top to bottom, so interopTable is already filled in when this runs;
    /// moving this line above it would pin an empty table.
    /// </summary>
    public static nint interopTablePtr = MakeTablePtr();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate DbFlags GetFlagsDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetMajorVersionDelegate(nint interop, out Errc ec);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int GetMinorVersionDelegate(nint interop, out Errc ec);

    public static GuidMarshal Iid()
    {
        return (GuidMarshal)IConfig.Iid();
    }

    public static uint AddReference(nint i)
    {
        // i must be a GCHandle pointer whose target implements IConfig; any other target becomes
        // null here and throws on the next line.
        IConfig theObject = (GCHandle.FromIntPtr(i).Target as IConfig)!;
        return theObject.AddReference();
    }

    public static uint ReleaseReference(nint i)
    {
        IConfig theObject = (GCHandle.FromIntPtr(i).Target as IConfig)!;
        return theObject.ReleaseReference();
    }

    public static int GetMajorVersion(nint i, out Errc ec)
    {
        IConfig theObject = (GCHandle.FromIntPtr(i).Target as IConfig)!;
        // ec is set by the IConfig implementation and reaches the native caller unchanged.
        return theObject.GetMajorVersion(out ec);
    }

    public static int GetMinorVersion(nint i, out Errc ec)
    {
        IConfig theObject = (GCHandle.FromIntPtr(i).Target as IConfig)!;
        return theObject.GetMinorVersion(out ec);
    }

    public static DbFlags GetFlags(nint i, out Errc ec)
    {
        IConfig theObject = (GCHandle.FromIntPtr(i).Target as IConfig)!;
        return theObject.GetFlags(out ec);
    }

    static nint MakeTablePtr()
    {
        // The handle is not kept or freed, so the table stays pinned at one address for the life
        // of the process.
        GCHandle iHandle = GCHandle.Alloc(interopTable, GCHandleType.Pinned);
        nint iPtr = iHandle.AddrOfPinnedObject();
        return iPtr;
    }
}
