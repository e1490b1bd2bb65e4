using System;
using Drasazo.Interop;
using System.Runtime.InteropServices;

namespace Drasazo.Interop
{
    public static class CoreRightsMethodsTable
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.UUIDMarshaler")]
        public delegate GuidMarshal GetIdDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.CoreObjectMarshaler")]
        public delegate CoreObjectMarshal GetOwnerDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler")]
        public delegate StringMarshal GetPermissionsDelegate(IntPtr interop, out Errc ec);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetPermissionsDelegate(
            IntPtr                                            interop, 
            [MarshalAs(UnmanagedType.LPUTF8Str)] string       perms, 
            out Errc                                          ec
        );
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UpdateDelegate(IntPtr interop, out Errc ec);

        public static BaseMethods.IidDelegate _iid                           = Iid; 
        public static BaseMethods.ReferenceDelegate _addReference            = AddReference; 
        public static BaseMethods.ReferenceDelegate _releaseReference        = ReleaseReference; 
        public static CoreRightsMethodsTable.GetIdDelegate _getId            = GetId; 
        public static CoreRightsMethodsTable.GetPermissionsDelegate _getPermissions       = GetPermissions; 
        public static CoreRightsMethodsTable.SetPermissionsDelegate _setPermissions       = SetPermissions; 
        public static CoreRightsMethodsTable.UpdateDelegate _update          = Update; 
        public static CoreRightsMethodsTable.GetOwnerDelegate _getOwner      = GetOwner;

        public static GuidMarshal Iid() 
        {
            return (GuidMarshal) ICoreRights.Iid();
        }

        public static uint AddReference(IntPtr i) 
        {
            return (((GCHandle) i).Target as ICoreRights).AddReference();
        }

        public static uint ReleaseReference(IntPtr i) 
        {
            return (((GCHandle) i).Target as ICoreRights).ReleaseReference();
        }

        public static GuidMarshal GetId(IntPtr i, out Errc ec)
        {
            return (GuidMarshal) (((GCHandle) i).Target as ICoreRights).GetId(out ec);
        }

        public static StringMarshal GetPermissions(IntPtr i, out Errc ec)
        {
            return (((GCHandle) i).Target as ICoreRights).GetPermissions(out ec);
        }

        public static void SetPermissions(IntPtr i, string perms, out Errc ec)
        {
            (((GCHandle) i).Target as ICoreRights).SetPermissions(perms, out ec);
        }

        public static void Update(IntPtr i, out Errc ec)
        {
            (((GCHandle) i).Target as ICoreRights).Update(out ec);
        }

        public static CoreObjectMarshal GetOwner(IntPtr i, out Errc ec)
        {
            return (((GCHandle) i).Target as ICoreRights).GetOwner(out ec);
        }

        public static CoreRightsVTable interopTable = new CoreRightsVTable 
        {
            baseVTable = new BaseVTable 
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
            },
            GetId = Marshal.GetFunctionPointerForDelegate(_getId),
            GetPermissions = Marshal.GetFunctionPointerForDelegate(_getPermissions),
            SetPermissions = Marshal.GetFunctionPointerForDelegate(_setPermissions),
            Update = Marshal.GetFunctionPointerForDelegate(_update),
            GetOwner = Marshal.GetFunctionPointerForDelegate(_getOwner)
        };

        private static IntPtr MakeTablePtr() 
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }

        public static IntPtr interopTablePtr = MakeTablePtr();
    }
}
