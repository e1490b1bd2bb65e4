/*
 * Packs seven pointer-sized slots after BaseVTable. In a 64-bit process they span 56 bytes, so
 * GetLinkedCompId starts 48 bytes past GetLinkingType.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportLinkVTable{
  public BaseVTable baseVTable;
  public IntPtr GetLinkingType;
  public IntPtr GetLinkingId;
  public IntPtr GetLinkedType;
  public IntPtr GetLinkedId;
  public IntPtr GetLinkData;
  public IntPtr GetLinkingCompId;
  public IntPtr GetLinkedCompId;
}
