/*
 * Describes native method tables as structs whose fields are native-sized integers named after
 * operations. Every struct starts with a BaseVTable field, followed by its own slots in a fixed
 * order. Sequential layout with Pack = 1 puts each slot at the offset the native table expects.
 * Every enumerator table has the same First, Next, Eof, Current shape. Every table that has
 * CreateEnumerator has it as its first own slot. Field order is the contract: reordering,
 * inserting or removing a field moves every later slot.
 */
using System.Runtime.InteropServices;

namespace Drasazo.Interop;

/// <summary>
/// With Pack = 1 no padding is inserted, so each slot lies exactly one native word after the
/// previous one.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjPathCollectionEnumeratorVTable {
    /// <summary>
    /// Must stay the first field so the shared base slots come at offset zero, ahead of this type's
    /// own slots.
    /// </summary>
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    /// <summary>
    /// In a 64-bit process Current sits at sizeof(BaseVTable) + 24, because First, Next and Eof
    /// each take 8 bytes before it.
    /// </summary>
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjPathCollectionVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjPathEntryVTable {
    public BaseVTable baseVTable;

    public nint GetTypeI;
    public nint GetId;
    public nint GetName;

    /// <summary>
    /// Blank lines carry no layout meaning: GetNumberType simply follows GetName, and GetNumberStr
    /// ends up as slot index 6 after BaseVTable.
    /// </summary>
    public nint GetNumberType;
    public nint GetNumber;
    public nint GetNumberInt64;
    public nint GetNumberStr;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjPathEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjPathVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjectCollectionEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjectCollectionVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjectExtCollectionEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjectExtCollectionVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;
    public nint AddObjectExt;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ObjectExtVTable {
    public BaseVTable baseVTable;

    public nint GetTypeI;
    public nint OnMessage;
    public nint OnLoad;
    public nint OnCreate;
    public nint OnDelete;
    public nint OnUpdate;
    public nint OnUpdateRights;
    public nint OnRemoteMessage;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ParamsCollectionEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ParamsCollectionVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;
    public nint CreateParams;
    public nint Clear;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ParamsEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ParamsVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;

    public nint GetParamType;
    public nint GetParamSize;

    public nint GetInt32;
    public nint GetInt64;
    public nint GetFloat64;
    public nint GetString;
    public nint GetUuid;
    public nint GetDateTime;
    public nint GetBinary;
    public nint GetBuffer;

    /// <summary>
    /// The setter block starts at slot index 11 after BaseVTable, where index 0 is
    /// CreateEnumerator. There are eight value getters but only seven setters, and no setter
    /// matches GetBinary, so the two blocks cannot be indexed in parallel.
    /// </summary>
    public nint SetInt32;
    public nint SetInt64;
    public nint SetFloat64;
    public nint SetString;
    public nint SetUuid;
    public nint SetDateTime;
    public nint SetBuffer;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StateInfoVTable {
    public BaseVTable baseVTable;

    public nint GetTypeI;
    public nint GetNumber;
    public nint GetImage;
    public nint GetDescription;
    public nint GetPriority;
    public nint GetFillColor;
    public nint GetFontColor;
    public nint IsImportant;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StatesGroupEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StatesGroupVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;

    public nint GetNumber;
    public nint GetTypeI;
    public nint GetPriority;
    public nint GetName;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StatesGroupsEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StatesGroupsVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;

    public nint GetTypeI;
    public nint GetPriority;
    public nint GetName;
    public nint GetMaxCount;
}

/// <summary>
/// Unlike the collection tables, this one has no CreateEnumerator; its first own slot is GetCount.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StatesVTable {
    public BaseVTable baseVTable;

    public nint GetCount;
    public nint GetState;
    public nint SetState;
    public nint GetData;
    public nint SetData;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StringCollectionEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StringCollectionVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;
    public nint AddItem;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StringTableEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StringTableVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct StringVTable {
    public BaseVTable baseVTable;

    public nint Data;
    public nint Empty;
    public nint Size;
    public nint Compare;
    public nint ICompare;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct TransactExecVTable {
    public BaseVTable baseVTable;

    public nint BeginTransact;
    public nint CommitTransact;
    public nint RollbackTransact;

    public nint Exec;
    public nint ExecSqlParams;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SqlParamsVTable {
    public BaseVTable baseVTable;

    public nint SetParamInt32;
    public nint SetParamFloat64;
    public nint SetParamString;
    public nint SetParamDateTime;
    /// <summary>
    /// Clear sits between the DateTime and Binary setters, and the setters after it are not grouped
    /// by type. The position follows the native order, so moving Clear would shift SetParamBinary
    /// and every slot after it.
    /// </summary>
    public nint Clear;
    public nint SetParamBinary;
    public nint SetParamUuid;
    public nint SetParamInt64;
    public nint SetParamFloat32;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct UiComponentsEventsVTable {
    public BaseVTable baseVTable;

    public nint OnEvent;
    public nint FetchData;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct UiComponentsFactoryVTable {
    public BaseVTable baseVTable;

    public nint BeginLayout;
    public nint EndLayout;
    public nint Create;
    public nint Append;
    public nint Update;
    public nint BufferUpdate;
    public nint FetchResponse;
    public nint Modality;
    public nint SetFileStream;
    public nint Post;
    public nint Dispatch;
    public nint CreateAction;
    public nint UpdateAction;

    /// <summary>
    /// Font is still the next slot after UpdateAction despite the blank line above it.
    /// </summary>
    public nint Font;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct UuidCollectionEnumeratorVTable {
    public BaseVTable baseVTable;

    public nint First;
    public nint Next;
    public nint Eof;
    public nint Current;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct UuidCollectionVTable {
    public BaseVTable baseVTable;

    public nint CreateEnumerator;
}
