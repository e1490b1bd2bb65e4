/*
 * Builds the device tree for a FastTreeViewStore. Objects of type "system_device" become roots.
 * Each "device" prototype object is then linked upward through its parent chain until an already
 * known object is reached. Afterwards every level below the roots is sorted and indexed in
 * ChildrenHash. Each marshal is disposed once converted, and icon paths are cached per type for
 * the lifetime of the filler.
 */
using Drasazo;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Plugins.ReportsManager.Shared.Tools;
using Connections.Models;

namespace Connections.Tools;

public class TreeViewDevicesFiller(CoreMarshal core, Guid userId) : BaseTreeViewFiller<DeviceCoreObject>(core)
{
	private Dictionary<string, string> _imagesByType = [];
	
	public override void FillStore(FastTreeViewStore<DeviceCoreObject> store)
	{
		FillObjectsList(store);
	}

	private void FillObjectsList(FastTreeViewStore<DeviceCoreObject> data)
	{
		var roots = new HashSet<DeviceCoreObject>();
		var hashedCoreObjects = new Dictionary<Guid, DeviceCoreObject>();
		
		// Roots are registered in hashedCoreObjects first so that parent walks stop when they
		// reach them.
		using var rootCoreObjectsMarshalCollection = _core.GetObjectsByType("system_device");
		foreach (var rootMarshal in rootCoreObjectsMarshalCollection)
		{
			var root = MarshalToCoreObject(rootMarshal);
			roots.Add(root);
			hashedCoreObjects.Add(root.Id, root);
			rootMarshal.Dispose();
		}

		using var childObjects = _core.GetObjectsByPrototype("device");
		foreach (var childMarshal in childObjects)
		{
			var child = MarshalToCoreObject(childMarshal);
			setParents(childMarshal, child);

			childMarshal.Dispose();
		}
	
		// Returns at once for an object already registered, which avoids linking it twice and ends
		// the upward walk. For two devices under one parent, the first links the parent chain; the
		// second reuses that parent, is added to it, and the recursive call on the parent returns
		// immediately.
		void setParents(CoreObjectMarshal childMarshal, DeviceCoreObject child)
		{
			if (hashedCoreObjects.TryGetValue(childMarshal.GetId(), out var obj))
				return;

			hashedCoreObjects[child.Id] = child;
			
			try
			{
				using var parentMarshal = childMarshal.GetParent();
				if (!hashedCoreObjects.TryGetValue(parentMarshal.GetId(), out var parent))
					parent = MarshalToCoreObject(parentMarshal);
					
				parent.Children.Add(child);
				parent.ChildrenCount = parent.Children.Count;
				child.Parent = parent;
				setParents(parentMarshal, parent);
			}
			catch (PlatformException) { } 
		}

		void sortChildren(HashSet<DeviceCoreObject> children)
		{
			foreach (var child in children)
			{
				try
				{
					// Сортировка по приоритету сортировки, полю "Номер" и имени.
					var sortedChildren = new HashSet<DeviceCoreObject>();
					// Children are ordered by the core's sort priority for their type, then Number
					// (null sorts before any value), then Name, and rebuilt into a new set in that
					// order. Only levels below the roots are sorted; the root set keeps its
					// original order.
					var sortedByPriority = child.Children.OrderBy(co => GetSortPriorityByType(co.Type));
					foreach (var s in sortedByPriority.ThenBy(co => co.Number).ThenBy(co => co.Name))
						sortedChildren.Add(s);
					child.Children = sortedChildren;
				}
				catch (Exception e)
				{
					// If sorting fails, the old order is kept and the level is still indexed and
					// recursed.
					Console.WriteLine($"sort ex: {e}");
				}

				// Children are keyed by their Guid text; TryAdd skips keys already present.
				foreach (var children1 in child.Children)
					child.ChildrenHash.TryAdd(children1.GetId(), children1);
				
				sortChildren(child.Children);
			}
		}

		sortChildren(roots);
		data.SetData(roots);
	}
	
	private int GetSortPriorityByType(string type)
	{
		// Falls back to priority 0 when the core throws DrasazoException.
		int priority = 0;
		try
		{
			priority = _core.GetSortPriorityByType(type);
		}
		catch (DrasazoException) { }

		return priority;
	}

	/// <summary>
	/// Reads id, type and name, then scans the parameters for "number", stopping at the first
	/// match; every parameter marshal is disposed, including the matched one.
	/// </summary>
	private DeviceCoreObject MarshalToCoreObject(CoreObjectMarshal marshal, bool isReference = false)
	{
		var co = new DeviceCoreObject()
		{
			Id = marshal.GetId(), Type = marshal.GetTypeI().GetAndFree(),
			Name = marshal.GetName().GetAndFree(), IsReference = isReference
		};
		
		using var paramsInterRep = marshal.Params();
		foreach (var p in paramsInterRep)
		{
			if (p == "number")
			{
				co.Number = paramsInterRep.GetInt32(p);
				p.Dispose();
				break;
			}
			else
				p.Dispose();
		}

		co.Icon = GetImageByType(co.Type);
		
		return co;
	}

	#region Images cache

	/// <summary>
	/// The first call for a type asks the core and stores the path; later calls for that type
	/// return the cached string.
	/// </summary>
	private string GetImageByType(string type)
	{
		if (_imagesByType.TryGetValue(type, out var imagePath))
			return imagePath;

		using var imagePathMarhshal = _core.GetImageByType(type);
		_imagesByType.Add(type, imagePathMarhshal);
		return imagePathMarhshal;
	}

	#endregion
}
