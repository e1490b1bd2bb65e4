/*
 * In-memory translation table keyed by key, subkey and context, filled from JSON objects and read
 * through indexers that fall back to the key itself.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TordeTra.Shared.Blazor.Services;


public class LocalesService : ILocalesService
{
    private Dictionary<(string key, string subkey, string context), string?> _parsedFile;
    public LocalesService()
    {
        _parsedFile = [];
    }

    /// <summary>
    /// Expects each property to be an object of subkeys to values: {"Save":{"_":"Store"}} with
    /// context "" stores ("Save","_","") so this["Save"] returns "Store"; an existing entry is
    /// never overwritten.
    /// </summary>
    public void InsertTranslates(JsonObject content, string context)
    {
        foreach (KeyValuePair<string, JsonNode?> item in content)
        {
            if (item.Value != null)
            {
                foreach (var sub in item.Value.AsObject())
                {
                    if (sub.Value != null && !_parsedFile.ContainsKey((item.Key, sub.Key, context)))
                        _parsedFile.Add((item.Key, sub.Key, context), sub.Value.ToString());
                }
            }
        }
    }

    public List<string> GetAll()
    {
        return _parsedFile.Keys.Select(x => x.key).ToList();
    }

    public string this[string key, string subkey = "_", string context = ""]
    {
        get
        {
            // Linear scan; a missing entry yields a null value, so an unknown or empty translation
            // returns the key itself.
            var value = _parsedFile.FirstOrDefault(x => x.Key.key == key && x.Key.subkey == subkey && x.Key.context == context).Value;
            return string.IsNullOrEmpty(value) ? key : value;
        }
    }

    public string this[string key]
    {
        get
        {
            // Ignores subkey and context and returns whichever matching entry enumerates first.
            var value = _parsedFile.FirstOrDefault(x => x.Key.key == key).Value;
            return string.IsNullOrEmpty(value) ? key : value;
        }
    }

}
