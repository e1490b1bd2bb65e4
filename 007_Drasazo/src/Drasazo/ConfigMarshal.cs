/*
 * Wraps a native config object: GetMajorVersion and GetMinorVersion return ints and GetFlags
 * returns DbFlags, each through a delegate the constructor takes from the object's vtable. Every
 * getter has an out-Errc form returning the native error code and a throwing form that passes that
 * code to Errc.ThrowError.
 */
using Drasazo.Interop;
using System;
using System.Runtime.InteropServices;

namespace Drasazo
{
    [System.Runtime.InteropServices.GuidAttribute("D5B02C13-8397-34D6-B0CE-8EF8C1296239")]   
    public interface IConfig : IBase
    {
        int GetMajorVersion(out Errc ec);
        int GetMinorVersion(out Errc ec);
        DbFlags GetFlags(out Errc ec); 

        /// <summary>
        /// Reads IConfig's GuidAttribute by reflection and parses it, falling back to Guid.Empty if
        /// the attribute were absent.
        /// </summary>
        public static new Guid Iid() {
            System.Runtime.InteropServices.GuidAttribute? attr = (System.Runtime.InteropServices.GuidAttribute?)System.Attribute.GetCustomAttribute(typeof(IConfig), typeof(System.Runtime.InteropServices.GuidAttribute));
            return attr is not null ? Guid.Parse(attr.Value) : Guid.Empty;
        }
    }

    public class ConfigMarshal : BaseMarshal, IConfig
    {
        private ConfigMethodsTable.GetMajorVersionDelegate _getMajorVersionDelegate;
        private ConfigMethodsTable.GetMinorVersionDelegate _getMinorVersionDelegate;
        private ConfigMethodsTable.GetFlagsDelegate _getFlagsDelegate;

        /// <summary>
        /// Copies ConfigVTable from _interop.VTable and binds its three getter entries once, so the
        /// struct layout has to match the native table.
        /// </summary>
        public ConfigMarshal(IntPtr interopPtr, bool addRef = false) : base(interopPtr, addRef)
        {
            ConfigVTable vTable = Marshal.PtrToStructure<ConfigVTable>(_interop.VTable);
            _getMajorVersionDelegate = Marshal.GetDelegateForFunctionPointer<ConfigMethodsTable.GetMajorVersionDelegate>(vTable.GetMajorVersion);
            _getMinorVersionDelegate = Marshal.GetDelegateForFunctionPointer<ConfigMethodsTable.GetMinorVersionDelegate>(vTable.GetMinorVersion);
            _getFlagsDelegate = Marshal.GetDelegateForFunctionPointer<ConfigMethodsTable.GetFlagsDelegate>(vTable.GetFlags);
        }

        public int GetMajorVersion(out Errc ec)
        {
            return _getMajorVersionDelegate(_interop.instance, out ec); 
        }
        /// <summary>
        /// Major and minor come from separate native calls, so a caller wanting both makes two
        /// calls and gets two error codes to check.
        /// </summary>
        public int GetMajorVersion()
        {
            int result = GetMajorVersion(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        public int GetMinorVersion(out Errc ec)
        {
            return _getMinorVersionDelegate(_interop.instance, out ec); 
        }
        public int GetMinorVersion()
        {
            int result = GetMinorVersion(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }

        public DbFlags GetFlags(out Errc ec)
        {
            // DbFlags is returned as the delegate gives it, with no check that it is a defined
            // flag combination.
            return _getFlagsDelegate(_interop.instance, out ec); 
        }
        public DbFlags GetFlags()
        {
            DbFlags result = GetFlags(out Errc ec);
            Errc.ThrowError(ec); 
            return result;
        }
    }
}
