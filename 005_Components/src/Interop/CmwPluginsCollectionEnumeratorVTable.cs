/*
 * Lays out four pointer-sized slots after BaseVTable, First, Next, Eof and Current, packed in this
 * order.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct CmwPluginsCollectionEnumeratorVTable{
  public BaseVTable baseVTable;
  public IntPtr First;
  public IntPtr Next;
  public IntPtr Eof;
  public IntPtr Current;
}
