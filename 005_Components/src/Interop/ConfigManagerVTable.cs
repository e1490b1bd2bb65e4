/*
 * Lays out four pointer-sized slots after BaseVTable with no padding, so SelectElement sits three
 * pointer widths past SendMessageToPlugin.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ConfigManagerVTable{
  public BaseVTable baseVTable;
  public IntPtr SendMessageToPlugin;
  public IntPtr CreateProgressDialog;
  public IntPtr GetPluginCurrentName;
  public IntPtr SelectElement;
}
