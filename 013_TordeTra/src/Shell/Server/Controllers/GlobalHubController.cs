/*
 * Relays large binary messages through a shared storage keyed by session id: an authorized client
 * uploads a raw request body, which is buffered in memory and saved. A later GET with the same id
 * returns those bytes as a file and disposes the stream.
 */
using TordeTra.Shell.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace TordeTra.Shell.Server.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class GlobalHubController : ControllerBase
    {
        private readonly IGlobalHubBigMsgStorage<MemoryStream> _bigMsgsStorage;
        public GlobalHubController(IGlobalHubBigMsgStorage<MemoryStream> msgStorage)
        {
            _bigMsgsStorage = msgStorage;
        }

        [HttpGet]
        [Route("getBigMsg")]
        public ActionResult<byte[]> GetBigMsg([FromQuery] Guid sessionId)
        {
            if (_bigMsgsStorage.GetMsg(sessionId, out var memoryStream))
            {
                try
                {
                    // ToArray copies the bytes out before the finally block disposes the stream,
                    // so the response does not depend on it.
                    return File(memoryStream.ToArray(), "application/octet-stream");
                }
                finally
                {
                    memoryStream.Dispose();
                }
            }
            else
            {
                // A session id with no stored message gives 400.
                return BadRequest();
            }
        }

        [HttpPost]
        [Route("uploadBigMsg")]
        [Authorize]
        [DisableRequestSizeLimit]
        public async Task<ActionResult> UploadBigMsg([FromQuery] Guid sessionId)
        {
            var memoryStream = new MemoryStream();

            // The full body is read into memory before saving. The stream is left open here
            // because the GET path disposes it.
            await Request.Body.CopyToAsync(memoryStream);

            _bigMsgsStorage.SaveMsg(sessionId, memoryStream);

            return Ok();
        }
    }
}
