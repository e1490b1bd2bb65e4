/*
 * Holds the root set of a tree. It serves the elements at a given path, each passed through
 * CreateCopy and stamped with the store's ReadOnly flag.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents;

public class FastTreeViewStore<T> where T : BaseElement<T>
{
  public FastTreeViewStore(bool readOnly)
  {
    this.ReadOnly = readOnly;
  }

  public bool ReadOnly { get; private set; }

  public HashSet<T> Data { get; private set; } = [];

  public void SetData(HashSet<T> data)
  {
    this.Data = data;
  }

  public HashSet<T> GetData()
  {
    return this.Data;
  }

  /// <summary>
  /// Get objects based on path
  /// </summary>
  public HashSet<T> GetDataByPath(TreeViewPath? path)
  {
    Dictionary<string, T> childs = Data.Select(x => new KeyValuePair<string, T>(x.GetId(), x)).ToDictionary();
    if (path is not null)
    {
      // Each path segment is looked up by id in the current level, and the walk descends into that
      // element's ChildrenHash. An unknown segment empties the level, so every later step and the
      // result are empty. A null path returns the roots.
      foreach (var key in path.Path)
      {
        if (childs.TryGetValue(key, out var child))
        {
          childs = child.ChildrenHash;
        }
        else
        {
          childs = [];
        }
      }
    }
    var result = new HashSet<T>();
    foreach (var kv in childs.Values)
    {
      var child = kv.CreateCopy();
      // Elements whose CreateCopy returns null are left out of the result.
      if (child is not null)
      {
        child.ReadOnly = ReadOnly;
        result.Add(child);
      }
    }
    return result;
  }
}
