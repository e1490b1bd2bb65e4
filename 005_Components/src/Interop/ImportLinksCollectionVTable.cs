/*
 * Holds one pointer-sized slot, CreateEnumerator, directly after BaseVTable with no padding
 * between them.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportLinksCollectionVTable{
  public BaseVTable baseVTable;
  public IntPtr CreateEnumerator;
}
