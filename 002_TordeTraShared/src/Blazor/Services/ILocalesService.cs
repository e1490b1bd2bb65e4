/*
 * Translation lookup filled from JSON objects per context and read by key, optional subkey and
 * context.
 */
using System.Text.Json.Nodes;

namespace TordeTra.Shared.Blazor.Services;

public interface ILocalesService
{
    public void InsertTranslates(JsonObject content, string context);

    public List<string> GetAll();
    public string this[string key, string subkey = "_", string context = ""] { get; }
    public string this[string key] { get; }
}
