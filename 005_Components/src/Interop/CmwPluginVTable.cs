/*
 * Lays out pointer-sized slots after an embedded BaseVTable. Sequential layout with Pack=1 leaves
 * no padding, so each field's offset depends only on the fields before it. With 8-byte pointers,
 * OnInitPlugin sits 8 bytes past GetTypeI.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Components.Interop;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct CmwPluginVTable{
  /// <summary>
  /// BaseVTable must stay first, because every slot below is read at an offset past its size.
  /// </summary>
  public BaseVTable baseVTable;
  public IntPtr GetTypeI;
  public IntPtr OnInitPlugin;
  public IntPtr OnPluginMessage;
  public IntPtr OnInitVisual;
  public IntPtr OnInitParamsVisual;
  public IntPtr OnObjectCreated;
  public IntPtr OnQueryCreateChild;
  public IntPtr OnQueryDeleteObject;
  public IntPtr OnQueryRemoveObject;
  public IntPtr OnQueryChangeParentObject;
  public IntPtr OnQueryImportChildren;
  public IntPtr OnPreParentChanged;
  public IntPtr OnParentChanged;
  public IntPtr IsSupportFeature;
  public IntPtr GetDefaultNewObjectParams;
  public IntPtr OnCommand;
  public IntPtr GetAdditionalIcons;
  public IntPtr GetAdditionalName;
  public IntPtr OverrideMainIcon;
  public IntPtr GetAdditionalContextMenu;
  public IntPtr GetSortName;
}
