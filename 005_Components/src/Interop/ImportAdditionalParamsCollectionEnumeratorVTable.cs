/*
 * Packs First, Next, Eof and Current after BaseVTable, the same slot order the other enumerator
 * layouts here use.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportAdditionalParamsCollectionEnumeratorVTable{
  public BaseVTable baseVTable;
  public IntPtr First;
  public IntPtr Next;
  public IntPtr Eof;
  public IntPtr Current;
}
