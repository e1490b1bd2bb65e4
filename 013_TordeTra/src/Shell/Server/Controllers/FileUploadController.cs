/*
 * Stores uploaded files in FileInMemoryStore and serves them back by Guid to authorized callers.
 * UploadFile keeps the first form file and returns its Guid as plain text, which GetFile then
 * parses to stream the file back.
 */
using TordeTra.Shell.Server.Store;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TordeTra.Shell.Server.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class FileUploadController : ControllerBase
    {
        [HttpGet]
        [Route("getFile/{fileId}")]
        [Authorize]
        public ActionResult GetFile(string fileId)
        {
            try
            {
                // A malformed id throws here and ends as 400.
                var guid = Guid.Parse(fileId);
                var file = FileInMemoryStore.GetFile(guid);

                if (file == null)
                {
                    return NotFound();
                }

                // Rewinds the stored stream so each download starts from byte zero, whatever
                // position an earlier read or write left it at.
                file.Seek(0, System.IO.SeekOrigin.Begin);
                return File(file, "application/octet-stream");
            }
            catch { }
            return BadRequest();
        }

        [HttpPost]
        [Route("uploadFile")]
        [Authorize]
        public async Task<ActionResult> UploadFile([FromForm] IEnumerable<IFormFile> files)
        {
            try
            {
                // Only the first file is stored, and any extra files are ignored.
                var file = files.FirstOrDefault();
                if (file == null)
                {
                    return NotFound();
                }

                var guid = await FileInMemoryStore.AddFile(file);

                return Content(guid.ToString());
            }
            catch { }

            return BadRequest();
        }
    }
}
