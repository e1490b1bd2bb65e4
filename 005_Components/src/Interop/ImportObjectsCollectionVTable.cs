/*
 * Holds a single CreateEnumerator slot placed immediately after BaseVTable, packed without
 * padding.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportObjectsCollectionVTable{
  public BaseVTable baseVTable;
  public IntPtr CreateEnumerator;
}
