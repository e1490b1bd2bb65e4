/*
 * Lays out pointer-sized slots after an embedded BaseVTable with Pack=1. GetRevision starts right
 * where BaseVTable ends, and each later slot is one pointer width further.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct CmwPluginVisualVTable{
  public BaseVTable baseVTable;
  public IntPtr GetRevision;
  public IntPtr GetVersion;
  public IntPtr OnExitVisual;
  public IntPtr OnApply;
  public IntPtr OnDiscard;
  public IntPtr OnMsg;
  public IntPtr OnQueryDataChanged;
  public IntPtr OnVerification;
  public IntPtr OnSerialize;
  public IntPtr OnDeserialize;
}
