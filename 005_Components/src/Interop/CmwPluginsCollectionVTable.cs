/*
 * Lays out two pointer-sized slots after BaseVTable; their order fixes their offsets, so it must
 * be kept.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct CmwPluginsCollectionVTable{
  public BaseVTable baseVTable;
  public IntPtr CreateEnumerator;
  public IntPtr AddCmwPlugin;
}
