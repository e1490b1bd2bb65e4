using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;

namespace TordeTra.Shell.Server.Controllers
{
    /// <summary>
    /// The files the ReportsManager back end writes: exports, PDF previews and the generated
    /// reports (.fpx).
    /// </summary>
    [Route("[controller]")]
    [ApiController]
    public class ReportsFilesController : ControllerBase
    {
        private static readonly FileExtensionContentTypeProvider ContentTypes = new();

        [HttpGet]
        [Route("getExportFile/{file}")]
        public ActionResult GetExportFile(string file) => GetFile(PlatformDrasazoEnvironment.Instance.WebReportsExportsPath, file);

        [HttpGet]
        [Route("getPreviewFile/{file}")]
        public ActionResult GetPreviewFile(string file) => GetFile(PlatformDrasazoEnvironment.Instance.WebReportsPreviewPath, file);

        [HttpGet]
        [Route("getPreviewFpxFile/{file}")]
        public ActionResult GetPreviewFpxFile(string file) => GetFile(Path.Combine(PlatformDrasazoEnvironment.Instance.UserSystemPath, PlatformDrasazoEnvironment.REPORTS_FOLDER, "gen"), file);

        private ActionResult GetFile(string folder, string file)
        {
            var path = Path.Combine(folder, Path.GetFileName(file));
            if (!System.IO.File.Exists(path))
                return NotFound();
            // The type of the extension, so that the browser shows a preview (.pdf) in place.
            return PhysicalFile(path, ContentTypes.TryGetContentType(path, out var type) ? type : "application/octet-stream");
        }
    }
}
