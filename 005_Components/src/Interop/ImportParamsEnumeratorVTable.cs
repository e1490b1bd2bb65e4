/*
 * Packs First, Next, Eof and Current after BaseVTable; reordering them would move every slot's
 * offset.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportParamsEnumeratorVTable{
  public BaseVTable baseVTable;
  public IntPtr First;
  public IntPtr Next;
  public IntPtr Eof;
  public IntPtr Current;
}
