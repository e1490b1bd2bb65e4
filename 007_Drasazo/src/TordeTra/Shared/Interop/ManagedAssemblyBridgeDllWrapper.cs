/*
 * Declares cdecl P/Invoke entry points into the native managed_assembly_bridge library; inject
 * passes and returns objects through custom marshalers.
 */
using System.Runtime.InteropServices;

namespace TordeTra.Shared.Interop;

public static class ManagedAssemblyBridgeDllWrapper
{
    [DllImport("managed_assembly_bridge", CallingConvention = CallingConvention.Cdecl)]
    public static extern void set_timeout(uint Timeout);

    /// <summary>
    /// The marshalers are named by string, so renaming or moving those types fails at run time, not
    /// at compile time.
    /// </summary>
    [DllImport("managed_assembly_bridge", CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ManagedAssemblyLoggerMarshaler")]
    public static extern Drasazo.ManagedAssemblyLoggerMarshal inject(
        [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.ManagedAssemblyTerminatorMarshaler")]
        Drasazo.ManagedAssemblyTerminatorMarshal ter);
}
