// Stand-in for the Blazored.SessionStorage package (not served): only the members the code calls,
// over the browser's sessionStorage through IJSRuntime.
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage;

public interface ISessionStorageService
{
    ValueTask<bool> ContainKeyAsync(string key);
    ValueTask<string> GetItemAsStringAsync(string key);
    ValueTask SetItemAsStringAsync(string key, string data);
    ValueTask SetItemAsync<T>(string key, T data);
    ValueTask RemoveItemAsync(string key);
}

/// <summary>
/// Unlike Blazored, which rejects blank keys with ArgumentNullException and raises Changing and
/// Changed events, this stub hands every key to sessionStorage.
/// </summary>
public class SessionStorageService(IJSRuntime js) : ISessionStorageService
{
    public ValueTask<bool> ContainKeyAsync(string key) => js.InvokeAsync<bool>("sessionStorage.hasOwnProperty", key);
    public ValueTask<string> GetItemAsStringAsync(string key) => js.InvokeAsync<string>("sessionStorage.getItem", key);
    public ValueTask SetItemAsStringAsync(string key, string data) => js.InvokeVoidAsync("sessionStorage.setItem", key, data);
    public ValueTask SetItemAsync<T>(string key, T data) => SetItemAsStringAsync(key, JsonSerializer.Serialize(data));
    public ValueTask RemoveItemAsync(string key) => js.InvokeVoidAsync("sessionStorage.removeItem", key);
}

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddBlazoredSessionStorageAsSingleton(this IServiceCollection services) =>
        services.AddSingleton<ISessionStorageService, SessionStorageService>();
}
