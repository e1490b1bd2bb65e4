/*
 * Wraps a native incident object so managed code can read and change its identity, data, per-group
 * state, owner and timestamps, and its links to objects and messages. The constructor copies the
 * native function table once and turns each entry into a cached delegate; every method then calls
 * its delegate with the native instance pointer. Each operation has an out Errc form that returns
 * the raw error code, and a form without it that passes the code to Errc.ThrowError. Values are
 * converted at the boundary: a Guid goes out as GuidMarshal, and the two timestamps come back
 * through UnixTimestamp before becoming DateTime.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using Drasazo.Interop;

namespace Drasazo;

/// <summary>
/// This Guid attribute is the interface identifier that Iid reads back, so changing it changes what
/// Iid reports.
/// </summary>
[Guid("D75F6DE7-86EA-36A8-9326-6D11D5316BEA")]
public interface IIncident : IBase
{
    Guid GetId(out Errc ec);
    StringMarshal GetTypeI(out Errc ec);
    StringMarshal GetData(out Errc ec);
    void SetData(string data, out Errc ec);
    ushort GetState(uint group, out Errc ec);
    void SetState(uint group, ushort value, out Errc ec);
    StringMarshal GetUserType(out Errc ec);
    Guid GetUserId(out Errc ec);
    void Update(out Errc ec);
    void CreateObjLink(string type, Guid id, string data, out Errc ec);
    void DeleteObjLink(string type, Guid id, out Errc ec);
    void UpdateObjLink(string type, Guid id, string data, out Errc ec);
    StringMarshal GetObjLinkData(string type, Guid id, out Errc ec);
    ObjectCollectionMarshal GetLinkedObjects(out Errc ec);
    void CreateMsgLink(Guid msgId, string data, out Errc ec);
    void DeleteMsgLink(Guid msgId, out Errc ec);
    void UpdateMsgLink(Guid msgId, string data, out Errc ec);
    StringMarshal GetMsgLinkData(Guid msgId, out Errc ec);
    ParamsCollectionMarshal GetLinkedMessages(out Errc ec);
    DateTime GetCreateTime(out Errc ec);
    DateTime GetUpdateTime(out Errc ec);
    
    /// <summary>
    /// Hides IBase.Iid with this interface's own identifier and returns Guid.Empty when the
    /// attribute lookup yields null.
    /// </summary>
    public new static Guid Iid()
    {
        var attribute = (GuidAttribute)Attribute.GetCustomAttribute(typeof(IIncident), typeof(GuidAttribute))!;
        return attribute is null ? Guid.Empty : Guid.Parse(attribute.Value);
    }
}

/// <summary>
/// The delegate fields are set only in the constructor and never reassigned, so every call reuses
/// the binding made there.
/// </summary>
public class IncidentMarshal : BaseMarshal, IIncident
{
    private IncidentMethodsTable.GetIdDelegate _getIdDelegate;
    private IncidentMethodsTable.GetTypeIDelegate _getTypeDelegate;
    private IncidentMethodsTable.GetDataDelegate _getDataDelegate;
    private IncidentMethodsTable.SetDataDelegate _setDataDelegate;
    private IncidentMethodsTable.GetStateDelegate _getStateDelegate;
    private IncidentMethodsTable.SetStateDelegate _setStateDelegate;
    private IncidentMethodsTable.GetUserTypeDelegate _getUserTypeDelegate;
    private IncidentMethodsTable.GetUserIdDelegate _getUserIdDelegate;
    private IncidentMethodsTable.UpdateDelegate _updateDelegate;
    private IncidentMethodsTable.CreateObjLinkDelegate _createObjLinkDelegate;
    private IncidentMethodsTable.DeleteObjLinkDelegate _deleteObjLinkDelegate;
    private IncidentMethodsTable.UpdateObjLinkDelegate _updateObjLinkDelegate;
    private IncidentMethodsTable.GetObjLinkDataDelegate _getObjLinkDataDelegate;
    private IncidentMethodsTable.GetLinkedObjectsDelegate _getLinkedObjectsDelegate;
    private IncidentMethodsTable.CreateMsgLinkDelegate _createMsgLinkDelegate;
    private IncidentMethodsTable.DeleteMsgLinkDelegate _deleteMsgLinkDelegate;
    private IncidentMethodsTable.UpdateMsgLinkDelegate _updateMsgLinkDelegate;
    private IncidentMethodsTable.GetMsgLinkDataDelegate _getMsgLinkDataDelegate;
    private IncidentMethodsTable.GetLinkedMessagesDelegate _getLinkedMessagesDelegate;
    private IncidentMethodsTable.GetCreateTimeDelegate _getCreateTimeDelegate;
    private IncidentMethodsTable.GetUpdateTimeDelegate _getUpdateTimeDelegate;
    /// <summary>
    /// addRef defaults to false and goes unchanged to BaseMarshal, which supplies _interop.
    /// </summary>
    public IncidentMarshal(nint interopPtr, bool addRef = false) : base(interopPtr, addRef)
    {
        // Marshal.PtrToStructure reads IncidentVTable field by field from _interop.VTable, so its
        // field layout must match the native table. A mismatch would bind a delegate to the wrong
        // native function.
        var vtable = Marshal.PtrToStructure<IncidentVTable>(_interop.VTable);
        _getIdDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetIdDelegate>(vtable.GetId);
        // The type getter is named GetTypeI in the table and the interface, and its field is
        // _getTypeDelegate; all three refer to the same entry.
        _getTypeDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetTypeIDelegate>(vtable.GetTypeI);
        _getDataDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetDataDelegate>(vtable.GetData);
        _setDataDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.SetDataDelegate>(vtable.SetData);
        _getStateDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetStateDelegate>(vtable.GetState);
        _setStateDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.SetStateDelegate>(vtable.SetState);
        _getUserTypeDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetUserTypeDelegate>(vtable.GetUserType);
        _getUserIdDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetUserIdDelegate>(vtable.GetUserId);
        _updateDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.UpdateDelegate>(vtable.Update);
        _createObjLinkDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.CreateObjLinkDelegate>(vtable.CreateObjLink);
        _deleteObjLinkDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.DeleteObjLinkDelegate>(vtable.DeleteObjLink);
        _updateObjLinkDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.UpdateObjLinkDelegate>(vtable.UpdateObjLink);
        _getObjLinkDataDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetObjLinkDataDelegate>(vtable.GetObjLinkData);
        _getLinkedObjectsDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetLinkedObjectsDelegate>(vtable.GetLinkedObjects);
        _createMsgLinkDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.CreateMsgLinkDelegate>(vtable.CreateMsgLink);
        _deleteMsgLinkDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.DeleteMsgLinkDelegate>(vtable.DeleteMsgLink);
        _updateMsgLinkDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.UpdateMsgLinkDelegate>(vtable.UpdateMsgLink);
        _getMsgLinkDataDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetMsgLinkDataDelegate>(vtable.GetMsgLinkData);
        _getLinkedMessagesDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetLinkedMessagesDelegate>(vtable.GetLinkedMessages);
        _getCreateTimeDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetCreateTimeDelegate>(vtable.GetCreateTime);
        _getUpdateTimeDelegate = Marshal.GetDelegateForFunctionPointer<IncidentMethodsTable.GetUpdateTimeDelegate>(vtable.GetUpdateTime);
    }

    /// <summary>
    /// The delegate's return value is turned into a Guid by an explicit cast, so callers never see
    /// the native representation.
    /// </summary>
    public Guid GetId(out Errc ec) => (Guid)_getIdDelegate(_interop.instance, out ec);
    /// <summary>
    /// This is the throwing form. res is captured first and ThrowError then sees ec, so if it
    /// throws, res is discarded.
    /// </summary>
    public Guid GetId()
    {
        var res = GetId(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// The text getters, including GetData and GetUserType, return StringMarshal, leaving
    /// conversion to a managed string to the caller.
    /// </summary>
    public StringMarshal GetTypeI(out Errc ec) => _getTypeDelegate(_interop.instance, out ec);
    public StringMarshal GetTypeI()
    {
        var res = GetTypeI(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    public StringMarshal GetData(out Errc ec) => _getDataDelegate(_interop.instance, out ec);
    public StringMarshal GetData()
    {
        var res = GetData(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// The managed string goes straight to the delegate, and the delegate's declaration governs how
    /// it is marshaled.
    /// </summary>
    public void SetData(string data, out Errc ec) => _setDataDelegate(_interop.instance, data, out ec);
    public void SetData(string data)
    {
        SetData(data, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// State is kept per group: the uint group selects which ushort is read. SetState below writes
    /// one ushort for one group.
    /// </summary>
    public ushort GetState(uint group, out Errc ec) => _getStateDelegate(_interop.instance, group, out ec);
    public ushort GetState(uint group)
    {
        var res = GetState(group, out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    public void SetState(uint group, ushort value, out Errc ec) => _setStateDelegate(_interop.instance, group, value, out ec);
    public void SetState(uint group, ushort value)
    {
        SetState(group, value, out var ec);
        Errc.ThrowError(ec);
    }

    public StringMarshal GetUserType(out Errc ec) => _getUserTypeDelegate(_interop.instance, out ec);
    public StringMarshal GetUserType()
    {
        var res = GetUserType(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// Uses the same explicit Guid conversion as GetId.
    /// </summary>
    public Guid GetUserId(out Errc ec) => (Guid)_getUserIdDelegate(_interop.instance, out ec);
    public Guid GetUserId()
    {
        var res = GetUserId(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// Update returns nothing, so the error code is the only output of the call.
    /// </summary>
    public void Update(out Errc ec) => _updateDelegate(_interop.instance, out ec);
    public void Update()
    {
        Update(out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Object links are keyed by a type string plus a Guid. The Guid is cast to GuidMarshal before
    /// it crosses the boundary, and DeleteObjLink, UpdateObjLink and GetObjLinkData take the same
    /// pair.
    /// </summary>
    public void CreateObjLink(string type, Guid id, string data, out Errc ec) => _createObjLinkDelegate(_interop.instance, type, (GuidMarshal)id, data, out ec);
    public void CreateObjLink(string type, Guid id, string data)
    {
        CreateObjLink(type, id, data, out var ec);
        Errc.ThrowError(ec);
    }

    public void DeleteObjLink(string type, Guid id, out Errc ec) => _deleteObjLinkDelegate(_interop.instance, type, (GuidMarshal)id, out ec);
    public void DeleteObjLink(string type, Guid id)
    { 
        DeleteObjLink(type, id, out var ec);
        Errc.ThrowError(ec);
    }

    public void UpdateObjLink(string type, Guid id, string data, out Errc ec) => _updateObjLinkDelegate(_interop.instance, type, (GuidMarshal)id, data, out ec);
    public void UpdateObjLink(string type, Guid id, string data)
    {
        UpdateObjLink(type, id, data, out var ec);
        Errc.ThrowError(ec);
    }

    /// <summary>
    /// Returns the data attached to the link named by type and id.
    /// </summary>
    public StringMarshal GetObjLinkData(string type, Guid id, out Errc ec) => _getObjLinkDataDelegate(_interop.instance, type, (GuidMarshal)id, out ec);
    public StringMarshal GetObjLinkData(string type, Guid id)
    {
        var res = GetObjLinkData(type, id, out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// Linked objects come back as an ObjectCollectionMarshal built from the native result; what it
    /// holds is defined by that type.
    /// </summary>
    public ObjectCollectionMarshal GetLinkedObjects(out Errc ec) => _getLinkedObjectsDelegate(_interop.instance, out ec);
    public ObjectCollectionMarshal GetLinkedObjects()
    {
        var res = GetLinkedObjects(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// Unlike object links, message links are keyed by a message Guid alone, with no type string.
    /// The Guid is again cast to GuidMarshal.
    /// </summary>
    public void CreateMsgLink(Guid msgId, string data, out Errc ec) => _createMsgLinkDelegate(_interop.instance, (GuidMarshal)msgId, data, out ec);
    public void CreateMsgLink(Guid msgId, string data)
    {
        CreateMsgLink(msgId, data, out var ec);
        Errc.ThrowError(ec);
    }

    public void DeleteMsgLink(Guid msgId, out Errc ec) => _deleteMsgLinkDelegate(_interop.instance, (GuidMarshal)msgId, out ec);
    public void DeleteMsgLink(Guid msgId)
    {
        DeleteMsgLink(msgId, out var ec);
        Errc.ThrowError(ec);
    }

    public void UpdateMsgLink(Guid msgId, string data, out Errc ec) => _updateMsgLinkDelegate(_interop.instance, (GuidMarshal)msgId, data, out ec);
    public void UpdateMsgLink(Guid msgId, string data)
    {
        UpdateMsgLink(msgId, data, out var ec);
        Errc.ThrowError(ec);
    }

    public StringMarshal GetMsgLinkData(Guid msgId, out Errc ec) => _getMsgLinkDataDelegate(_interop.instance, (GuidMarshal)msgId, out ec);
    public StringMarshal GetMsgLinkData(Guid msgId)
    {
        var res = GetMsgLinkData(msgId, out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// Linked messages come back as a ParamsCollectionMarshal, a different collection type from the
    /// one GetLinkedObjects returns.
    /// </summary>
    public ParamsCollectionMarshal GetLinkedMessages(out Errc ec) => _getLinkedMessagesDelegate(_interop.instance, out ec);
    public ParamsCollectionMarshal GetLinkedMessages()
    {
        var res = GetLinkedMessages(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// The native time is cast to UnixTimestamp and then to DateTime through two explicit
    /// conversions. Any change to the native time format must be matched in UnixTimestamp.
    /// </summary>
    public DateTime GetCreateTime(out Errc ec) => (DateTime)(UnixTimestamp)_getCreateTimeDelegate(_interop.instance, out ec);
    public DateTime GetCreateTime()
    {
        var res = GetCreateTime(out var ec);
        Errc.ThrowError(ec);
        return res;
    }

    /// <summary>
    /// Applies the same conversion chain as GetCreateTime to the last-update time.
    /// </summary>
    public DateTime GetUpdateTime(out Errc ec) => (DateTime)(UnixTimestamp)_getUpdateTimeDelegate(_interop.instance, out ec);
    public DateTime GetUpdateTime()
    {
        var res = GetUpdateTime(out var ec);
        Errc.ThrowError(ec);
        return res;
    }
}
