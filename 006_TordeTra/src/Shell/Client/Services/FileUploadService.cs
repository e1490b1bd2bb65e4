using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.ProxyClients;

namespace TordeTra.Shell.Client.Services;

public class FileUploadService : IFileUploadService
{
	private readonly FileUploadProxyClient _proxy;

	public FileUploadService(HttpClient http)
	{
		// The app-wide client carries the bearer header that CustomAuthStateProvider sets.
		_proxy = new FileUploadProxyClient(http);
	}

	/// <summary>
	/// Always returns null: the browser cannot wait synchronously for the server's
	/// FileUpload/getFile answer, and the interface asks for a synchronous result.
	/// </summary>
	public MemoryStream? GetFile(string fileId)
	{
		return null;
	}

	/// <summary>
	/// The id the server gave the stored file, or null when it refused it.
	/// </summary>
	public async Task<string?> UploadFile(MultipartFormDataContent files)
	{
		using var response = await _proxy.UploadFile(files);
		return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
	}
}
