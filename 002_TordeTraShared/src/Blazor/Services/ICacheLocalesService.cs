/*
 * Contract for getting cached per-file locales, synchronously or asynchronously, plus a
 * load-complete event.
 */
namespace TordeTra.Shared.Blazor.Services;

public interface ICacheLocalesService
{
    ILocalesService GetLocalizationForFile(string filePath);
    Task<ILocalesService> GetLocalizationForFileAsync(string filePath);

    event Action LoadedComplete;
}
