/*
 * Lays out the First, Next, Eof, Current slot sequence after BaseVTable, packed without padding in
 * declared order.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportLinksCollectionEnumeratorVTable{
  public BaseVTable baseVTable;
  public IntPtr First;
  public IntPtr Next;
  public IntPtr Eof;
  public IntPtr Current;
}
