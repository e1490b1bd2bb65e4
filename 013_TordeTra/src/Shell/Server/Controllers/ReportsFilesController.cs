using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.Mvc;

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
            return PhysicalFile(path, "application/octet-stream");
        }
    }
}
