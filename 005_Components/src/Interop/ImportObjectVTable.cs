/*
 * Packs eleven pointer-sized slots after BaseVTable in declared order. With 8-byte pointers
 * GetChildObjects lies 80 bytes past DisableCreate, and inserting a field would shift every slot
 * after it.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportObjectVTable{
  public BaseVTable baseVTable;
  public IntPtr DisableCreate;
  public IntPtr CanCreate;
  public IntPtr GetReason;
  public IntPtr GetTypeI;
  public IntPtr GetId;
  public IntPtr GetName;
  public IntPtr SetName;
  public IntPtr GetParams;
  public IntPtr GetAdditionalParams;
  public IntPtr GetLinks;
  public IntPtr GetChildObjects;
}
