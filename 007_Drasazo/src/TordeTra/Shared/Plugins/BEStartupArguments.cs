/*
 * Holds the key strings for startup arguments: parent id, RPC base URI and plugin flag.
 */
namespace TordeTra.Shared.Plugins;

public static class BEStartupArguments
{
    public const string WEBCORE_PROCESS_ID = "parentId";
    public const string RPC_BASE_URI = "rpcUri";
    public const string IS_WEB_CORE_PLUGIN = "webCorePlugin";
}
