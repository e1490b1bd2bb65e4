/*
 * Uploads multipart form content, returning an optional id, and fetches files by id.
 */
namespace TordeTra.Shared.Blazor.Services;

public interface IFileUploadService
{
    Task<string?> UploadFile(MultipartFormDataContent content);
    MemoryStream GetFile(string fileId);
}
