/*
 * Packs CreateEnumerator, then GetParamsCollection, after BaseVTable; in a 64-bit process the
 * second sits 8 bytes past the first.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportAdditionalParamsCollectionVTable{
  public BaseVTable baseVTable;
  public IntPtr CreateEnumerator;
  public IntPtr GetParamsCollection;
}
