using TordeTra.Shared.Models.SystemInfo;
using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.Mvc;

namespace TordeTra.Shell.Server.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class SystemInfoController : ControllerBase
    {
        /// <summary>
        /// The default font from system.json, with its file from assets/fonts/fonts.json.
        /// </summary>
        [HttpGet]
        [Route("GetFontFamily")]
        public ActionResult<FontInfo> GetFontFamily()
        {
            var env = PlatformDrasazoEnvironment.Instance;
            var family = env.DefaultFontFamily;
            return new FontInfo
            {
                Family = family,
                SizePT = env.DefaultFontSize,
                FileName = env.FontsFamilyFileHookups?.FirstOrDefault(x => x.Family == family)?.File ?? ""
            };
        }

        /// <summary>
        /// Minutes without pointer movement before the client locks; 0 turns the lock off.
        /// </summary>
        [HttpGet]
        [Route("getAfkDelay")]
        public ActionResult<int> GetAfkDelay()
        {
            return PlatformDrasazoEnvironment.Instance.ReadSystemParam("web.afk_delay", 0);
        }
    }
}
