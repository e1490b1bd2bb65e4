/*
 * Exposes a managed ICmVisualAction to native code through a pinned table of Cdecl function
 * pointers. Native code passes a GCHandle as a nint, and each entry casts the handle's target to
 * ICmVisualAction and forwards the call. The name and icon path leave through the Drasazo string
 * marshaler, the command as an int and the shortcuts as a HotKeys value, each with an Errc in ec.
 * The delegates, the table and its pinned address are static fields set up once, in declaration
 * order.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo;
using Drasazo.Interop;

namespace Components.Interop
{
public static class CmVisualActionMethodsTable
{
  public static GuidMarshal Iid()
  {
    return (GuidMarshal)ICmVisualAction.Iid();
  }

  /// <summary>
  /// AddReference and ReleaseReference pass back the count the managed object reports; neither
  /// entry frees the handle it is given.
  /// </summary>
  public static uint AddReference(nint i)
  {
    return (((GCHandle)i).Target as ICmVisualAction).AddReference();
  }

  public static uint ReleaseReference(nint i)
  {
    return (((GCHandle)i).Target as ICmVisualAction).ReleaseReference();
  }

  /// <summary>
  /// Strings go out through Drasazo.StringMarshaler. The assembly-qualified name must resolve to a
  /// loadable type in Drasazo.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
    "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
  public delegate StringMarshal NameDelegate(nint interop, out Errc ec);

  public static NameDelegate _name = new NameDelegate(Name);
  public static StringMarshal Name(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmVisualAction).Name(out ec);
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  [return : MarshalAs(UnmanagedType.CustomMarshaler, MarshalType=
    "Drasazo.StringMarshaler, Drasazo, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
  public delegate StringMarshal IconPathDelegate(nint interop, out Errc ec);

  public static IconPathDelegate _iconPath = new IconPathDelegate(IconPath);
  public static StringMarshal IconPath(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmVisualAction).IconPath(out ec);
  }

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate int CommandDelegate(nint interop, out Errc ec);

  /// <summary>
  /// The int is returned exactly as the managed object gives it, with no mapping between managed
  /// and native command values.
  /// </summary>
  public static CommandDelegate _command = new CommandDelegate(Command);
  public static int Command(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmVisualAction).Command(out ec);
  }

  /// <summary>
  /// HotKeys has no MarshalAs attribute, so it crosses with the default marshaling for its type.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate HotKeys ShortcutsDelegate(nint interop, out Errc ec);

  public static ShortcutsDelegate _shortcuts = new ShortcutsDelegate(Shortcuts);
  public static HotKeys Shortcuts(nint i, out Errc ec)
  {
    return (((GCHandle)i).Target as ICmVisualAction).Shortcuts(out ec);
  }

  /// <summary>
  /// All three use the BaseMethods delegate types, so the base slots have the same signatures in
  /// each of these tables.
  /// </summary>
  public static BaseMethods.IidDelegate _iid = new BaseMethods.IidDelegate(Iid);
  public static BaseMethods.ReferenceDelegate _addReference = new BaseMethods.ReferenceDelegate(AddReference);
  public static BaseMethods.ReferenceDelegate _releaseReference = new BaseMethods.ReferenceDelegate(ReleaseReference);
  public static CmVisualActionVTable interopTable = new CmVisualActionVTable {
    baseVTable = new BaseVTable {
      Iid = Marshal.GetFunctionPointerForDelegate(_iid),
      AddReference = Marshal.GetFunctionPointerForDelegate(_addReference),
      ReleaseReference = Marshal.GetFunctionPointerForDelegate(_releaseReference)
    },
    Name = Marshal.GetFunctionPointerForDelegate(_name),
    IconPath = Marshal.GetFunctionPointerForDelegate(_iconPath),
    Command = Marshal.GetFunctionPointerForDelegate(_command),
    Shortcuts = Marshal.GetFunctionPointerForDelegate(_shortcuts)
  };

  private static nint MakeTablePtr()
  {
    return GCHandle.Alloc(interopTable, GCHandleType.Pinned).AddrOfPinnedObject();
  }

  public static nint interopTablePtr = MakeTablePtr();
}
}
