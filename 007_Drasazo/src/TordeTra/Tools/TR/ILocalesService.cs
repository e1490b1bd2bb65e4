using System.Text.Json.Nodes;

namespace TordeTra.Tools.TR;

public interface ILocalesService
{
    void InsertTranslates(JsonObject content, string context);

    // Индексатор: доступ по ключе с опциональным контекстом
    string this[string key, string subkey = "_", string context = ""] { get; }

    // Перегрузка индексатора без контекста
    string this[string key] { get; }
    
    List<string> GetAll();
    
    /// <summary>
    /// Through params, this accepts zero or more format arguments after the key.
    /// </summary>
    string Format(string key, params object[] args);
}
