/*
 * Packs First, Next, Eof and Current after BaseVTable in that order, with no padding between
 * slots.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportObjectsCollectionEnumeratorVTable{
  public BaseVTable baseVTable;
  public IntPtr First;
  public IntPtr Next;
  public IntPtr Eof;
  public IntPtr Current;
}
