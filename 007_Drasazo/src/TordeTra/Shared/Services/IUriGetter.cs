/*
 * Turns a path string into a Uri through one method whose behaviour the implementer defines.
 */
namespace TordeTra.Shared.Services;

public interface IUriGetter
{
    Uri GetUri(string path);
}
