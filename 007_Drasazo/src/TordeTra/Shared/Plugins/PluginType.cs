/*
 * Lists two plugin kinds, with Admin = 0 and System = 1.
 */
namespace TordeTra.Shared.Plugins;

public enum PluginType
{
    Admin,
    System,
}
