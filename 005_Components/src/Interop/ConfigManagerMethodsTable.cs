/*
 * Exposes a managed IConfigManager to native code through a pinned table of Cdecl function
 * pointers. The table covers sending a message to a plugin, creating a progress dialog, reading
 * the current plugin name and selecting an element by type, id and tree id. Native callers pass a
 * GCHandle as the first argument, and each instance thunk recovers the object from it and forwards
 * the call, returning errors through Errc. Arguments and results cross the boundary through
 * Drasazo's message and string marshalers, CmProgressDialogMarshaler, and UTF-8 string marshaling.
 * As in the other method tables, the delegates must exist before the table is built, and the table
 * must exist before it is pinned, which the field order ensures.
 */
using System;
using System.Runtime.InteropServices;

#nullable enable

namespace Components.Interop
{
    public static class ConfigManagerMethodsTable 
    {
        /// <summary>
        /// The message arrives through Drasazo's MsgMarshaler, the same converter that OnMsg uses
        /// in the visual plugin table.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SendMessageToPluginDelegate(IntPtr interop, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.MsgMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")] Drasazo.MsgMarshal msg, out Drasazo.Errc ec);
        /// <summary>
        /// The new dialog reaches native code in the form CmProgressDialogMarshaler produces.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Components.CmProgressDialogMarshaler")]
        public delegate CmProgressDialogMarshal CreateProgressDialogDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// The returned name is converted to its native form by Drasazo's StringMarshaler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public delegate Drasazo.StringMarshal GetPluginCurrentNameDelegate(IntPtr interop, out Drasazo.Errc ec);
        /// <summary>
        /// type and treeId arrive as null-terminated UTF-8 char pointers and are converted to
        /// managed strings before the call, while id is passed by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SelectElementDelegate(IntPtr interop, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, Drasazo.GuidMarshal id, [MarshalAs(UnmanagedType.LPUTF8Str)] string treeId, out Drasazo.Errc ec);

        /// <summary>
        /// This thunk takes no handle; the id is read from IConfigManager.Iid and cast to
        /// GuidMarshal.
        /// </summary>
        public static Drasazo.GuidMarshal Iid()
        {
            return (Drasazo.GuidMarshal) Components.IConfigManager.Iid();
        }
        /// <summary>
        /// i must be the IntPtr of a live GCHandle whose target implements IConfigManager;
        /// otherwise the as-cast returns null and the call throws NullReferenceException.
        /// </summary>
        public static uint AddReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.IConfigManager)!).AddReference();
        }
        public static uint ReleaseReference(IntPtr i)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.IConfigManager)!).ReleaseReference();
        }
        public static void SendMessageToPlugin(IntPtr i, Drasazo.MsgMarshal msg, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.IConfigManager)!).SendMessageToPlugin(msg, out ec);
        }
        public static CmProgressDialogMarshal CreateProgressDialog(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.IConfigManager)!).CreateProgressDialog(out ec);
        }
        public static Drasazo.StringMarshal GetPluginCurrentName(IntPtr i, out Drasazo.Errc ec)
        {
            return ((GCHandle.FromIntPtr(i).Target as Components.IConfigManager)!).GetPluginCurrentName(out ec);
        }
        /// <summary>
        /// By this point the strings are already managed, and the thunk passes them and the id
        /// straight through.
        /// </summary>
        public static void SelectElement(IntPtr i, string type, Drasazo.GuidMarshal id, string treeId, out Drasazo.Errc ec)
        {
            ((GCHandle.FromIntPtr(i).Target as Components.IConfigManager)!).SelectElement(type, id, treeId, out ec);
        }

        /// <summary>
        /// These static fields keep each delegate alive, because a function pointer obtained from a
        /// delegate is valid only while that delegate exists.
        /// </summary>
        public static Drasazo.Interop.BaseMethods.IidDelegate _iid = new Drasazo.Interop.BaseMethods.IidDelegate(Iid);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _addReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(AddReference);
        public static Drasazo.Interop.BaseMethods.ReferenceDelegate _releaseReference = new Drasazo.Interop.BaseMethods.ReferenceDelegate(ReleaseReference);
        public static SendMessageToPluginDelegate _sendMessageToPlugin = new SendMessageToPluginDelegate(SendMessageToPlugin);
        public static CreateProgressDialogDelegate _createProgressDialog = new CreateProgressDialogDelegate(CreateProgressDialog);
        public static GetPluginCurrentNameDelegate _getPluginCurrentName = new GetPluginCurrentNameDelegate(GetPluginCurrentName);
        public static SelectElementDelegate _selectElement = new SelectElementDelegate(SelectElement);

        /// <summary>
        /// This must come after the delegate fields because static initialisers run in text order;
        /// each member must get the pointer of its matching thunk.
        /// </summary>
        public static ConfigManagerVTable interopTable = new ConfigManagerVTable() 
        {
            baseVTable = new Drasazo.Interop.BaseVTable()
            {
                Iid = Marshal.GetFunctionPointerForDelegate(_iid),
                AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
                ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference),
            },
            SendMessageToPlugin = Marshal.GetFunctionPointerForDelegate(_sendMessageToPlugin),
            CreateProgressDialog = Marshal.GetFunctionPointerForDelegate(_createProgressDialog),
            GetPluginCurrentName = Marshal.GetFunctionPointerForDelegate(_getPluginCurrentName),
            SelectElement = Marshal.GetFunctionPointerForDelegate(_selectElement),
        };

        /// <summary>
        /// The handle is discarded after its address is read, so the table stays pinned for the
        /// rest of the process.
        /// </summary>
        private static IntPtr MakeTablePtr()
        {
            return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
        }

        /// <summary>
        /// This field stays after interopTable so that the completed table is what gets pinned and
        /// exposed to native code.
        /// </summary>
        public static IntPtr interopTablePtr = MakeTablePtr();
    }
}
