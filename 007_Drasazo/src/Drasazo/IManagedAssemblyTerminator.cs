/*
 * Declares the managed side of a native interface with one Terminate operation, whose outcome
 * comes back only as an Errc, and exposes its interface GUID through reflection.
 */
namespace Drasazo
{
    using Drasazo.Interop;

    using System;
    using System.Runtime.InteropServices;

    [Guid("FE7C54EE-BF2E-3ADB-9B60-062568041B14")]
    public interface IManagedAssemblyTerminator : IBase
    {
        public static new Guid Iid()
        {
            GuidAttribute guidAttribute = Attribute.GetCustomAttribute(typeof(IManagedAssemblyTerminator), typeof(GuidAttribute)) as GuidAttribute;
            return guidAttribute is not null ? Guid.Parse(guidAttribute.Value) : Guid.Empty;
        }

        void Terminate(out Errc ec);
    }
}
