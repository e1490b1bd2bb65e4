/*
 * Abstract metadata that a plugin must supply, plus the file path of the assembly defining the
 * concrete subclass, or an empty string when there is none.
 */
using System.Reflection;

namespace TordeTra.Plugins.ReportsManager.Shared.Plugins;

public abstract class PluginInfo
{
  public abstract Guid GetId();
  public abstract string GetName();
  public abstract string GetDescription();
  public abstract string GetIcon();

  public abstract string[] GetTrFiles();
  public abstract bool RequirePermission();

  public abstract bool IsFpxPreview();

  public string GetAssemblyPath()
  {
    var location = Assembly.GetAssembly(GetType())?.Location;
    return location ?? "";
  }
}
