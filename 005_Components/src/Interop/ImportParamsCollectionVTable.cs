/*
 * Holds one pointer-sized CreateEnumerator slot directly after BaseVTable, with Pack=1 leaving no
 * gap.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportParamsCollectionVTable{
  public BaseVTable baseVTable;
  public IntPtr CreateEnumerator;
}
