/*
 * Declares three more byte-packed function tables headed by BaseVTable. One has a single
 * InvokeCallable slot and one a single Terminate slot. The logger table has five log slots at
 * offsets 24 through 56 on 64-bit, in warning, error, information, message, debug order.
 */
namespace Drasazo
{
    using System.Runtime.InteropServices;
    using Drasazo.Interop;

    namespace Interop
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LoopCallableVTable
        {
            public BaseVTable baseVTable;
            public IntPtr InvokeCallable;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ManagedAssemblyTerminatorVTable
        {
            public BaseVTable baseVTable;
            public IntPtr Terminate;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ManagedAssemblyLoggerVTable
        {
            public BaseVTable baseVTable;
            public IntPtr LogWarning;
            public IntPtr LogError;
            public IntPtr LogInformation;
            public IntPtr LogMessage;
            public IntPtr LogDebugMessage;
        }
    };
}
