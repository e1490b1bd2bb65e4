/*
 * Answers HTTP requests under /Plugins. It lists plug-ins filtered by the caller's permission,
 * serves plug-in assembly files from the web plug-ins folder, reports or changes a plug-in back
 * end's state, and returns product info. Plug-in data and actions come from the injected
 * ServerPluginsService, and the caller's id comes from the token's userid claim. Only GetPlugins,
 * PluginPermission and the back-end start and stop calls carry [Authorize]; the others answer
 * without a token.
 */
using TordeTra.FileRevision;
using TordeTra.Services;
using TordeTra.Shared.Models;
using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using static TordeTra.Shared.Tools.ProcessWatcher;

namespace TordeTra.Shell.Server.Controllers
{
    /// <summary>
    /// Served for PluginsProxyClient: the plug-ins the user may open, their assemblies from
    /// web/plugins, and their back ends through WebCore.
    /// </summary>
    [Route("[controller]")]
    [ApiController]
    public class PluginsController : ControllerBase
    {
        private readonly ServerPluginsService _plugins;

        public PluginsController(ServerPluginsService plugins)
        {
            _plugins = plugins;
        }

        /// <summary>
        /// Null when the token has no userid claim; that null is passed on to GetPluginPermission
        /// as it is.
        /// </summary>
        private string UserId => User.Claims.FirstOrDefault(x => x.Type == "userid")?.Value;

        [HttpGet]
        [Route("")]
        [Authorize]
        public async Task<ActionResult<List<JPlugin>>> GetPlugins()
        {
            var result = new List<JPlugin>();
            // Permissions are awaited one plug-in at a time, and only the Name and PDB of a
            // permitted plug-in reach the client.
            foreach (var plugin in await _plugins.GetPlugins())
            {
                if (await _plugins.GetPluginPermission(plugin.Guid, UserId))
                    result.Add(new JPlugin { Name = plugin.Name, PDB = plugin.PDB });
            }
            return result;
        }

        [HttpGet]
        [Route("getAssembly")]
        public ActionResult GetAssembly(string filename)
        {
            // Path.GetFileName keeps only the last path part, so a request for ../x.dll reads
            // x.dll from the plug-ins folder. A missing name gives the folder itself, which
            // File.Exists rejects, so the result is 404.
            var path = Path.Combine(PlatformDrasazoEnvironment.Instance.WebPluginsPath, Path.GetFileName(filename ?? ""));
            if (!System.IO.File.Exists(path))
                return NotFound();
            return PhysicalFile(path, "application/octet-stream");
        }

        /// <summary>
        /// The name as an assembly reference gives it ("Name, Version=..."), or a file name.
        /// </summary>
        [HttpGet]
        [Route("getAssemblyByFullName")]
        public ActionResult GetAssemblyByFullName(string fullname)
        {
            var name = (fullname ?? "").Split(',')[0].Trim();
            return GetAssembly(name.EndsWith(".dll") ? name : name + ".dll");
        }

        /// <summary>
        /// The Shared assemblies of the plug-ins that add services to the client.
        /// </summary>
        [HttpGet]
        [Route("getDiAssemblies")]
        public async Task<ActionResult<List<string>>> GetDiAssemblies()
        {
            // Plug-ins whose HasDiServices is set, named by the Name.Shared.dll convention, which
            // GetAssembly then serves.
            return (await _plugins.GetPlugins()).Where(x => x.HasDiServices).Select(x => x.Name + ".Shared.dll").ToList();
        }

        [HttpGet]
        [Route("getPluginBackendStatus")]
        public ActionResult<ProcessStatusEnum> GetPluginBackendStatus(Guid guid)
        {
            var plugin = _plugins.GetPluginById(guid);
            // An unknown Guid gives 404; otherwise the plug-in's State is returned as it stands.
            if (plugin == null)
                return NotFound();
            return plugin.State;
        }

        [HttpGet]
        [Route("pluginPermission")]
        [Authorize]
        public async Task<ActionResult<bool>> PluginPermission(Guid guid)
        {
            return await _plugins.GetPluginPermission(guid, UserId);
        }

        [HttpGet]
        [Route("attemptToStartBackend")]
        [Authorize]
        public async Task<ActionResult<bool>> AttemptToStartBackend(Guid guid)
        {
            return await _plugins.AttemptToStartBackend(guid);
        }

        [HttpGet]
        [Route("attemptToStopBackend")]
        [Authorize]
        public async Task<ActionResult<bool>> AttemptToStopBackend(Guid guid)
        {
            return await _plugins.AttemptToStopBackend(guid);
        }

        /// <summary>
        /// From the revision info built into this program.
        /// </summary>
        [HttpGet]
        [Route("getProductInfo")]
        public ActionResult<JProductInfo> GetProductInfo()
        {
            var pInfo = FileRevisionT.ProgramRevision().PInfo;
            // Only the rus entry of ProductDescription is read. Without that entry, or without
            // revision info, the named fields come back null.
            var description = pInfo?.ProductDescription.GetValueOrDefault("rus");
            return new JProductInfo
            {
                ProductVersion = pInfo?.ProductVersion,
                ProductName = description?.ProductName,
                LegalTrademarks = description?.LegalTrademarks,
                LegalCopyright = description?.LegalCopyright,
                CompanyName = description?.CompanyName,
                CompanySite = description?.CompanySite,
                CompanyPhone = description?.CompanyPhone,
                CompanyEmail = description?.CompanyEmail,
                CompanyAddress = description?.CompanyAddress,
            };
        }
    }
}
