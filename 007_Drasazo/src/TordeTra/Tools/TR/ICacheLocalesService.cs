/*
 * Hands out an ILocalesService for each file path, synchronously or asynchronously, and signals
 * when loading completes.
 */
namespace TordeTra.Tools.TR;

public interface ICacheLocalesService
{
    /// <summary>
    /// Load complete callback
    /// </summary>
    event Action LoadedComplete;
    ILocalesService GetLocalizationForFile(string filePath);
    Task<ILocalesService> GetLocalizationForFileAsync(string filePath);
}
