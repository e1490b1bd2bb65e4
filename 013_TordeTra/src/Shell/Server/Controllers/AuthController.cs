/*
 * Issues JWT bearer tokens for two kinds of login and serves the related account, ban and
 * system-state queries. LoginAsync checks a local administrator in MainDBContext. LoginArcAsync
 * takes an RSA-encrypted, segmented password and verifies it through IWebCoreService. Failed
 * operator logins are counted per remote IP in a static list shared by all requests, and
 * IsConnectionIsBanned and AddFailedLoginAttempt guard that list with one lock. Every token comes
 * from CreateToken, and ExtendToken reissues the caller's userid and role claims with a new
 * expiry.
 */
using TordeTra.Shared.Data.Entities;
using TordeTra.Shared.Logging;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Services;
using TordeTra.Shared.Tools;
using TordeTra.Shared.Tools.RSA;
using TordeTra.Shell.Server.Models;
using TordeTra.Shell.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using static TordeTra.Shared.Plugins.WebCorePluginInfo;

namespace TordeTra.Shell.Server.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class AuthController : ControllerBase
    {
        /// <summary>
        /// Serves as both the window that keeps failed attempts counting together and the length of
        /// a ban.
        /// </summary>
        private static readonly TimeSpan _banDuration = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Static, so ban state outlives the per-request controller instance and is shared by all
        /// requests until the process restarts. Entries are added but never removed.
        /// </summary>
        private static List<BannedConnection> _bannedConnections = new List<BannedConnection>();
        /// <summary>
        /// Serializes lookups and updates of _bannedConnections across concurrent requests.
        /// </summary>
        private static object _banLock = new object();
        /// <summary>
        /// Tracks failed attempts and any active ban for a single remote IP string.
        /// </summary>
        public class BannedConnection
        {
            public BannedConnection(string connection)
            {
                Connection = connection;
                BannedDue = DateTime.MinValue;
                LastAttempt = DateTime.MinValue;
            }

            public string Connection { get; private set; }
            public DateTime BannedDue { get; private set; }
            public DateTime LastAttempt { get; private set; }
            public int Attempts { get; private set; }

            /// <summary>
            /// A gap of more than _banDuration since the last attempt restarts the count. With
            /// attempts at 0, 10, 20, 30 and 40 s, no gap exceeds 30 s, so the fifth attempt sets
            /// BannedDue to 70 s and zeroes the counter.
            /// </summary>
            public void AddAttempt()
            {
                if (DateTime.Now - LastAttempt > _banDuration)
                {
                    Attempts = 0;
                }
                Attempts++;
                LastAttempt = DateTime.Now;
                if (Attempts >= 5)
                {
                    BannedDue = DateTime.Now + _banDuration;
                    Attempts = 0;
                }
            }

            public bool IsBanned() => BannedDue > DateTime.Now;
            /// <summary>
            /// Leaves BannedDue untouched, so a ban already in force still runs to its end.
            /// </summary>
            public void Reset()
            {
                Attempts = 0;
                LastAttempt = DateTime.MinValue;
            }
        }

        private readonly IWebCoreService _core;
        private readonly IConfiguration _configuration;
        private readonly ISharedLogger _logger;
        readonly MainDBContext db;
        private RSAEngine _rsaEngine;

        /// <summary>
        /// ASP.NET Core creates a controller per request, so the check for any user runs on every
        /// request to this controller.
        /// </summary>
        public AuthController(IWebCoreService core, IConfiguration configuration, IRSAEngineProviderService rsaProvider, MainDBContext context)
        {
            _rsaEngine = rsaProvider.GetEngine();

            _logger = SharedLoggerManager.GetLogger();
            _core = core;
            _configuration = configuration;
            db = context;

            if (!db.CheckAnyUser())
            {
                db.CreateDefaultUser();
            }
        }

        [HttpPost]
        [Route("login")]
        public ActionResult<string> LoginAsync(LoginData login)
        {
            var user = db.FindUser(login);

            if (user == null)
            {
                _logger.Warning("Failed attempt to login admin: " + login.Login);
                return BadRequest();
            }

            // Id is the local numeric user id, which SendLogoutEvent and GetUserName later tell
            // apart from a Guid.
            var claims = new List<Claim>()
            {
                new Claim("userid", user.Id.ToString()),
                new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", UserRole.Administrator.ToString())
            };

            string token = CreateToken(claims);
            return Ok(token);
        }

        [HttpPost]
        [Route("loginArc")]
        public async Task<ActionResult<string>> LoginArcAsync(LoginArcDataRequest login)
        {
            var remoteIp = ControllerContext.HttpContext.Connection.RemoteIpAddress.ToString();

            // Read without the lock, before any failure is recorded in this request.
            var bc = _bannedConnections.Find(x => x.Connection == remoteIp);

            // A banned IP is rejected before any decryption or core login. The body is the numeric
            // Banned code, a comma, and the ban end in round-trip ("O") format.
            if (IsConnectionIsBanned(remoteIp))
            {
                var bannedDue = (bc?.BannedDue ?? DateTime.MinValue);
                await _core.SendAuthEvent(AuthEvent.AuthError, login.UserId);
                return BadRequest(((int)LoginResult.Banned).ToString() + "," + bannedDue.ToString("O"));
            }

            var segmentedPw = DecryptSegmentedPw(login.SegmentedPassword);
            // The decrypted text and the user id both go into CreateDrasazoPW, and the result is
            // lowercased before IWebCoreService.Login.
            var arcPw = Helpers.CreateDrasazoPW(segmentedPw, login.UserId.ToString());

            try
            {
                var loginResult = await _core.Login(login.UserId, arcPw.ToLower());

                if (loginResult != LoginResult.Ok)
                {
                    _logger.Warning("Failed attempt to login operator: " + login.Fullname);
                    await _core.SendAuthEvent(AuthEvent.AuthError, login.UserId);

                    // A rejection from the core counts toward the ban, while an exception that
                    // reaches the catch below does not.
                    AddFailedLoginAttempt(remoteIp);

                    if (IsConnectionIsBanned(remoteIp))
                    {
                        var bannedDue = (bc?.BannedDue ?? DateTime.MinValue);

                        var lastIp = ControllerContext.HttpContext.Connection.RemoteIpAddress?.ToString() ?? "";
                        if (lastIp.StartsWith("::ffff:"))
                        {
                            lastIp = lastIp.Substring(lastIp.IndexOf("::ffff:") + 7, lastIp.Length - lastIp.IndexOf("::ffff:") - 7);
                        }

                        await _core.SendAuthEvent(AuthEvent.Ban, login.UserId, $"Клиент({lastIp}) заблокирован до {bannedDue:HH:mm:ss}");
                        return BadRequest(((int)LoginResult.Banned).ToString() + "," + bannedDue.ToString("O"));
                    }
                    return BadRequest(loginResult);
                }

                var claims = new List<Claim>()
                {
                    new Claim("userid", login.UserId.ToString()),
                    new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", UserRole.Operator.ToString())
                };

                var token = CreateToken(claims);
                await _core.SendAuthEvent(AuthEvent.Authorize, login.UserId);
                // Clears the failure count after a successful login so earlier misses don't add to
                // later ones.
                bc?.Reset();
                return Ok(token);
            }
            catch { }

            return BadRequest(LoginResult.Unknown);
        }

        /// <summary>
        /// Base64-decodes each segment, decrypts it with the engine's private key using OAEP with
        /// SHA-512, and appends the UTF-8 text in list order. An empty list yields an empty string.
        /// </summary>
        private string DecryptSegmentedPw(List<string> segmentedChipheredPw)
        {
            string outString = string.Empty;
            foreach (var segment in segmentedChipheredPw)
            {
                var decryptedSegm = _rsaEngine.Decrypt(Convert.FromBase64String(segment), null, RSAEncryptionScheme.OAEPwithSHA_512);
                outString += Encoding.UTF8.GetString(decryptedSegm);
            }
            return outString;
        }

        [HttpGet]
        [Route("sendLogoutEvent")]
        [Authorize]
        public async Task<ActionResult> SendLogoutEvent()
        {
            var userIdClaim = HttpContext.User.Claims.Where(x => x.Type == "userid");

            if (!userIdClaim.Any())
                return BadRequest();

            var userId = userIdClaim.First().Value;

            // The shell's administrator has a numeric id and no core user, so no event is sent.
            if (Guid.TryParse(userId, out Guid GUID))
                await _core.SendAuthEvent(AuthEvent.Logout, GUID);

            return Ok();
        }

        [HttpGet]
        [Route("extendToken")]
        [Authorize]
        public ActionResult<string> ExtendToken()
        {
            // Reuses only the userid and role claims, so the new token carries the same identity
            // with a fresh 12-hour lifetime.
            var claims = GetCliamsFromToken();

            if (claims.Count == 0)
                return BadRequest();

            var token = CreateToken(claims);
            return Ok(token);
        }

        private List<Claim> GetCliamsFromToken()
        {
            var result = new List<Claim>();

            if (User.Identity == null || User.Claims == null)
            {
                _logger.Warning("No Identity or Claims.");
                return result;
            }

            var userId = User.Claims.Where(x => x.Type == "userid");
            var roleId = User.Claims.Where(x => x.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role");

            if (userId == null || roleId == null)
            {
                _logger.Warning("No userid claim or role claim.");
                return result;
            }

            // First throws if the token lacks either claim.
            result.AddRange(new[] { userId.First(), roleId.First() });

            return result;
        }

        [HttpGet]
        [Route("usersNames")]
        public async Task<ActionResult> GetListUsersName()
        {
            try
            {
                // Returns the core's user list serialized to JSON text. A null list or any
                // exception gives 400, and the exception is logged.
                var result = (await _core.GetUsers());

                if (result == null)
                {
                    return BadRequest();
                }

                string jsoned = System.Text.Json.JsonSerializer.Serialize(result);

                return Ok(jsoned);
            }
            catch(Exception ex)
            {
                SharedLoggerManager.GetLogger().Error(ex.ToString());
            }

            return BadRequest();
        }

        [HttpGet]
        [Route("userName")]
        [Authorize]
        public async Task<ActionResult> GetUserName(bool isArc)
        {
            var userId = HttpContext.User.Claims.Where(x => x.Type == "userid");

            if (!userId.Any())
                return BadRequest();

            var userIdLine = userId.First().Value;

            if (isArc)
            {
                if (Guid.TryParse(userIdLine, out var id))
                {
                    try
                    {
                        var result = (await _core.GetUsers());

                        if (result != null)
                        {
                            foreach (var item in result)
                            {
                                if (item.Guid == id)
                                {
                                    return Ok(item.Name);
                                }
                            }
                            return NotFound();
                        }
                    }
                    catch (Drasazo.DrasazoException)
                    {
                    }
                }
            }
            else
            {
                if (int.TryParse(userIdLine, out var id))
                {
                    var name = db.GetUserName(id);

                    if (name == null)
                        return BadRequest();

                    return Ok(name);
                }
            }

            return BadRequest();
        }

        [HttpGet]
        [Route("isBanned")]
        public ActionResult<DateTime> IsBanned()
        {
            // Returns the ban end as an "O"-format string, or DateTime.MinValue while the IP is
            // not banned.
            var remoteIp = ControllerContext.HttpContext.Connection.RemoteIpAddress.ToString();

            if (IsConnectionIsBanned(remoteIp))
            {
                var bc = _bannedConnections.Find(x => x.Connection == remoteIp);
                var bannedDue = (bc?.BannedDue ?? DateTime.MinValue);
                return Ok(bannedDue.ToString("O"));
            }
            return Ok(DateTime.MinValue);
        }

        [HttpGet]
        [Route("systemState")]
        public async Task<ActionResult<bool>> GetSystemState()
        {
            try
            {
                var state = await _core.GetSystemStatusFlat();
                // A status with no value is returned as null, and any exception gives false.
                return state.HasValue ? state.Value : null;
            }
            catch 
            {
            }

            return false;
        }

        [HttpGet]
        [Route("getPublicRsaKey")]
        public ActionResult<RSAPKey> GetPublicRsaKey()
        {
            // Sends the modulus and public exponent as decimal-string ToString output of the
            // engine that DecryptSegmentedPw uses.
            return Ok(new RSAPKey()
            {
                Module = _rsaEngine.publicKey.modulus.ToString(),
                PublicExponent = _rsaEngine.publicKey.publicExponent.ToString()
            });
        }

        private string CreateToken(IEnumerable<Claim> claims)
        {
            // Signs with HMAC-SHA512 over the UTF-8 bytes of the environment's key, so every token
            // validated by this server must share that key.
            var key = PlatformDrasazoEnvironment.Instance.WebJwtSecurityKey;
            var securityKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key));
            var signingCredentials = new SigningCredentials(securityKey, "http://www.w3.org/2001/04/xmldsig-more#hmac-sha512");

            var jwt = new JwtSecurityToken(
                issuer: null,
                audience: null,
                claims: claims,
                expires: DateTime.Now.AddHours(12),
                signingCredentials: signingCredentials);
            var jwtHander = new JwtSecurityTokenHandler();
            var outToken = jwtHander.WriteToken(jwt);

            return outToken;
        }
    
        /// <summary>
        /// An IP with no entry is treated as not banned.
        /// </summary>
        private static bool IsConnectionIsBanned(string connection)
        {
            lock (_banLock)
            {
                var bc = _bannedConnections.Find(x => x.Connection == connection);
                if (bc != null)
                {
                    return bc.IsBanned();
                }
            }
            return false;
        }

        /// <summary>
        /// Creates an entry on an IP's first failure, then records the attempt, which may start a
        /// ban.
        /// </summary>
        private static void AddFailedLoginAttempt(string connection)
        {
            lock (_banLock)
            {
                var bc = _bannedConnections.Find(x => x.Connection == connection);

                if (bc == null)
                {
                    bc = new BannedConnection(connection);
                    _bannedConnections.Add(bc);
                }

                bc.AddAttempt();
            }
        }
    }
}
