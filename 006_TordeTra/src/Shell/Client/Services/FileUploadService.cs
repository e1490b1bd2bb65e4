using TordeTra.Shared.Blazor.Services;

namespace TordeTra.Shell.Client.Services;

public class FileUploadService : IFileUploadService
{
	/// <summary>
	/// Always returns null, so callers must handle a missing result.
	/// </summary>
	public MemoryStream? GetFile(string fileId)
	{
		return null;
	}

	public async Task<string?> UploadFile(MultipartFormDataContent files)
	{
		return await Task.FromResult<string?>(null);
	}
}
