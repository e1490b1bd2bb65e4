/*
 * Packs seventeen pointer-sized slots after BaseVTable. CreateEnumerator and the type and size
 * slots come first, then seven Get slots, then the matching seven Set slots in the same type
 * order.
 */
using System;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct ImportParamsVTable{
  public BaseVTable baseVTable;
  public IntPtr CreateEnumerator;
  public IntPtr GetParamType;
  public IntPtr GetParamSize;
  public IntPtr GetInt32;
  public IntPtr GetInt64;
  public IntPtr GetFloat64;
  public IntPtr GetString;
  public IntPtr GetUuid;
  public IntPtr GetDateTime;
  public IntPtr GetBinary;
  /// <summary>
  /// With 8-byte pointers, SetInt32 starts 80 bytes past CreateEnumerator, and each Set slot lies
  /// 56 bytes after its Get counterpart.
  /// </summary>
  public IntPtr SetInt32;
  public IntPtr SetInt64;
  public IntPtr SetFloat64;
  public IntPtr SetString;
  public IntPtr SetUuid;
  public IntPtr SetDateTime;
  public IntPtr SetBinary;
}
