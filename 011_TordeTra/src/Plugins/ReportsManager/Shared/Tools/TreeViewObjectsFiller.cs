/*
 * Builds the object tree for a tree view from the core. Each guard_logic object becomes a root,
 * and its child and referenced objects are added recursively. Zone and access point objects are
 * filtered by the user's authority, which is computed once in the constructor. Referenced objects
 * enter as unexpanded reference nodes. Once the tree is complete, each reference is matched by id
 * to its original and linked both ways, and the root set replaces the store's data.
 */
using Drasazo;
using TordeTra.Plugins.ReportsManager.Shared.Common;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Shared.Common;
using TordeTra.Shared.Services;

namespace TordeTra.Plugins.ReportsManager.Shared.Tools;

public class TreeViewObjectsFiller : BaseTreeViewFiller<CoreObject>
{
  /// <summary>
  /// Icon string per object type, filled lazily so the core is asked only once for each type.
  /// </summary>
  private Dictionary<string, string> _imagesByType = [];

  private bool _createSystemObject;

  private ArcUserAuthority _userAuthority;

  public TreeViewObjectsFiller(CoreMarshal core, Guid userId, bool addSystemObject = false) : base(core)
  {
    _userAuthority = GetUserAuthority(userId);
    _createSystemObject = addSystemObject;
  }

  /// <summary>
  /// Sets the mode that add later applies. Max shows all restricted objects, nil hides them, and
  /// link shows only ids listed in Links with the value true.
  /// </summary>
  private ArcUserAuthority GetUserAuthority(Guid userId)
  {
    ArcUserAuthority userAuthority = new();

    using var user = _core.GetObject("user", userId);

    using var p = user.Params();
    // An admin value of 1 grants max at once and skips the rights and validity-period checks.
    if (p.GetInt32("admin") == 1)
    {
      userAuthority.Mode = ArcUserAuthority.AuthorityMode.max;

      return userAuthority;
    }
    var rId = _core.GetUserRightsId(user.GetTypeI().GetAndFree(), user.GetId(), out var ecc);

    if (ecc.sub == 0 && ecc.error == 200)
      userAuthority.Mode = ArcUserAuthority.AuthorityMode.nil;

    // A missing or unreadable begin_dt or end_dt stays at MinValue, which leads to nil below.
    DateTime d1 = DateTime.MinValue, d2 = DateTime.MinValue;

    try
    {
      d1 = p.GetDateTime("begin_dt");
    }
    catch { }
    try
    {
      d2 = p.GetDateTime("end_dt");
    }
    catch { }
    if (d1 != DateTime.MinValue && d2 != DateTime.MinValue)
    {
      // Rights are considered only while now falls inside the window, with both ends inclusive.
      // Outside it the mode is nil.
      if (DateTime.Now >= d1 && DateTime.Now <= d2)
      {
        // A rights id equal to DefaultPermissions.Max grants max. Any other id means link mode,
        // whose Links are filled only if the rights, the user_authority list and the links all
        // load without error.
        if (rId == DefaultPermissions.Max)
        {
          userAuthority.Mode = ArcUserAuthority.AuthorityMode.max;
        }
        else
        {
          userAuthority.Mode = ArcUserAuthority.AuthorityMode.link;

          using var rights = _core.GetRights(rId, out var ecMarsh);

          if (ecMarsh.error == (byte)ErrEnum.AE_NOERROR)
          {
            var rightsId = rights.GetId();

            using var objList = _core.GetObjectsByType("user_authority", out ecMarsh);

            if (ecMarsh.error == (byte)ErrEnum.AE_NOERROR)
            {
              // Looks for the user_authority object whose rights_id matches the user's rights. Its
              // links become the visible targets, and the search stops after the first match whose
              // links loaded.
              foreach (var uAuthority in objList)
              {
                using var p2 = uAuthority.Params();

                var linkObjId = p2.GetUuid("rights_id", out ecMarsh);

                if (ecMarsh.error == (byte)ErrEnum.AE_NOERROR)
                {
                  if (linkObjId == rightsId)
                  {
                    using var linksList = _core.GetLinksByLinkingObject(uAuthority.GetTypeI().GetAndFree(), uAuthority.GetId(), out ecMarsh);

                    if (ecMarsh.error == (byte)ErrEnum.AE_NOERROR)
                    {
                      foreach (var link in linksList)
                      {
                        using var lData = link.GetLinkData(out ecMarsh);
                        if (ecMarsh.error != (byte)ErrEnum.AE_NOERROR)
                          continue;
                        var target = link.GetLinkedId(out ecMarsh);
                        if (ecMarsh.error != (byte)ErrEnum.AE_NOERROR)
                          continue;
                        var params_ = ArcParamAuthority.GetAuthorityParams(lData);
                        // Each linked target is stored with true only if its authority parameters
                        // include review. add hides targets stored with false.
                        userAuthority.Links.Add(target, params_.Any(x => x == ArcParamAuthority.ParamAuthorityEnum.review));
                        link?.Dispose();
                      }
                      break;
                    }
                  }
                }
                uAuthority?.Dispose();
              }
            }
          }
        }
      }
      else
        userAuthority.Mode = ArcUserAuthority.AuthorityMode.nil;
    }
    else
      userAuthority.Mode = ArcUserAuthority.AuthorityMode.nil;

    return userAuthority;
  }

  public override void FillStore(FastTreeViewStore<CoreObject> store)
  {
    FillObjectsList(store);
  }

  /// <summary>
  /// Filling object list - all root objects and all their children
  /// </summary>
  private void FillObjectsList(FastTreeViewStore<CoreObject> data)
  {
    var rootObjects = new HashSet<CoreObject>();
    var guardLogics = _core.GetObjectsByType("guard_logic");
    try
    {
      if (_createSystemObject)
      {
        // Optional extra root with an empty id and type core. It gets no children.
        rootObjects.Add(new CoreObject { Id = Guid.Empty, Type = "core", Name = "Система"});
      }
      foreach (var rootObject in guardLogics)
      {
        // Each root is converted and its whole subtree filled before it is added.
        var cObj = MarshalToCoreObject(rootObject);
        FillObjectChildList(cObj);
        rootObjects.Add(cObj);
        rootObject.Dispose();
      }

      //Обработка выявленных ссылок
      var originals = new Dictionary<string, CoreObject>();

      // Indexes every non-reference node in the tree by id. Originals must have unique ids, since
      // Dictionary.Add throws on a duplicate.
      void findOriginals(HashSet<CoreObject> elements)
      {
        foreach (var element in elements)
        {
          if (!element.IsReference)
          {
            originals.Add(element.GetId(), element);
          }
          findOriginals(element.Children);
        }
      }

      void setReferences(HashSet<CoreObject> elements)
      {
        foreach (var element in elements)
        {
          if (element.IsReference)
          {
            //Запишем в ссылку ссылку на оригинал и наоборот
            var original = originals.GetValueOrDefault(element.GetId());
            // A reference with no original becomes an original itself and is registered, so later
            // references with the same id link to it.
            if (original == null)
            {
              //Если ссылка ведёт в никуда, то даже если флажок у ссылки установлен, то на фронтенде ссылка будет без треугольничка и подтянем оригинал
              //При загрузке объеков все пути получаются кеаноничными (т.е. ссылка будет иметь свой путь и не будет ссылкой)
              element.IsReference = false;
              originals.Add(element.GetId(), element);
            }
            else
            {
              // The reference keeps its original and the original's path. The original collects
              // the path of every reference to it.
              element.Ref = original;
              element.OrigPath = new(original.PathToThis(), (byte)TreeViewElementStatus.None);
              original.RefsPaths.Add(new(element.PathToThis(), (byte)TreeViewElementStatus.None));
            }
          }
          setReferences(element.Children);
        }
      }
      // All originals are collected before any reference is linked, so a reference can reach an
      // original that comes later in traversal order.
      findOriginals(rootObjects);
      setReferences(rootObjects);

      data.SetData(rootObjects);
    }
    finally
    {
      guardLogics?.Dispose();
    }
  }

  /// <summary>
  /// Filling all children for cObj
  /// </summary>
  private void FillObjectChildList(CoreObject cObj)
  {
    AddAllObjectChildren(cObj);
  }

  private void AddAllObjectChildren(CoreObject cObj)
  {
    // Image and plan types are skipped both as new children and as parents to expand.
    var ignoreTypes = new string[] { "images", "image", "all_plans", "plan" };
    var authorityItemTypes = new string[] { "orion_zone", "logic_zone", "orion_group_zone", "logic_group_zones", "access_point" };

    void add(CoreObject parent, CoreObjectMarshal childObject, bool addChildren)
    {
      var typeI = childObject.GetTypeI().GetAndFree();
      if (ignoreTypes.Contains(typeI)) return;

      // Authority limits only the listed zone and access point types; other types are never
      // filtered. In link mode an object is shown only if its id is in Links with the value true.
      if (_userAuthority.Mode != ArcUserAuthority.AuthorityMode.max && authorityItemTypes.Contains(typeI))
      {
        if (_userAuthority.Mode == ArcUserAuthority.AuthorityMode.nil)
          return;
        else if (_userAuthority.Mode == ArcUserAuthority.AuthorityMode.link)
        {
          var id = childObject.GetId();
          if (!_userAuthority.Links.TryGetValue(id, out var show))
            { return; }
          else if (!_userAuthority.Links[id])
            { return; }
        }
      }

      // Referenced objects are marked IsReference and not expanded, which stops recursion through
      // reference cycles. Direct children are expanded recursively.
      var co = MarshalToCoreObject(childObject, !addChildren);
      co.Parent = parent;
      parent.Children.Add(co);
      parent.ChildrenCount = parent.Children.Count;
      if (addChildren)
        addAll(co);
    }
    void addAll(CoreObject parent)
    {
      var typeI = parent.Type;
      if (ignoreTypes.Contains(typeI)) return;

      var guid = parent.Id;

      // If the object, its children or its references fail to load, expansion of this parent stops
      // there.
      using var obj = _core.GetObject(typeI, guid, out var ecMarshal);

      if (ecMarshal.error != (byte)ErrEnum.AE_NOERROR)
        return;

      using var childObjsMarsh = obj.GetChildObjectsNoType(out ecMarshal);

      if (ecMarshal.error != (byte)ErrEnum.AE_NOERROR)
        return;

      foreach (var childObject in childObjsMarsh)
      {
        add(parent, childObject, true);
        childObject.Dispose();
      }

      using var refsObjsMarsh = _core.GetReferencedObjects(typeI, guid, out ecMarshal);
      if (ecMarshal.error != (byte)ErrEnum.AE_NOERROR)
        return;
      foreach (var refObject in refsObjsMarsh)
      {
        add(parent, refObject, false);
        refObject.Dispose();
      }

      // Types without a sort priority (the core throws DrasazoException) sort as 0, alongside
      // priority-0 types.
      int GetPriority(CoreObject co)
      {
        int priority = 0;
        try
        {
          priority = _core.GetSortPriorityByType(co.Type);
        }
        catch (DrasazoException) { }

        return priority;
      }

      // Children are ordered by type priority, then type, then Number, then name. Because Number
      // is an int, two zones of equal priority numbered 2 and 10 come out as 2 before 10.
      parent.Children = [.. parent.Children
        .OrderBy(GetPriority)
        .ThenBy(x => x.Type)
        .ThenBy(x => x.Number)
        .ThenBy(x => x.Name)];

      // Indexes children by id for FastTreeViewStore path lookups. TryAdd keeps the first child in
      // sorted order when two share an id.
      foreach (var child in parent.Children)
        parent.ChildrenHash.TryAdd(child.GetId(), child);
    }
    addAll(cObj);
  }

  private CoreObject MarshalToCoreObject(CoreObjectMarshal marshal, bool isReference = false)
  {
    var cObj = new CoreObject
    {
      Id = marshal.GetId(),
      Type = marshal.GetTypeI().GetAndFree(),
      Name = marshal.GetName().GetAndFree(),
      IsReference = isReference
    };

    using var p = marshal.Params();
    // Scans the params only for number, disposing each name handle and stopping at the first
    // match. An object without number leaves Number unset.
    foreach (var paramName in p)
    {
      if ((string)paramName == "number")
      {
        cObj.Number = p.GetInt32(paramName);

        paramName.Dispose();
        break;
      }
      paramName.Dispose();
    }

    cObj.Icon = GetImageByType(cObj.Type);
    return cObj;
  }

  private string GetImageByType(string type)
  {
    // On a cache hit the stored icon is returned. On a miss the core is asked once and the result
    // is cached for that type.
    if (_imagesByType.TryGetValue(type, out var image))
      return image;
    else
    {
      using var imageM = _core.GetImageByType(type);
      _imagesByType.Add(type, (string)imageM);
      return (string)imageM;
    }
  }
}
