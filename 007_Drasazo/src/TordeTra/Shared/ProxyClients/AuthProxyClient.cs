/*
 * Client-side wrapper for the Auth controller: each public method sends one HTTP request to a path
 * built by GetURL and turns the response into a string, list, date, flag or result record.
 * LoginArc first calls EncryptUserPassword, which fetches the server's public RSA key and encrypts
 * the password in pieces, so the password leaves the client only as Base64 ciphertext segments.
 * Failure handling differs by method: some return null, one throws on most failing statuses, and
 * some never look at the status at all.
 */
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Plugins;
using TordeTra.Shared.Tools;
using TordeTra.Shared.Tools.RSA;
using System.Net;
using System.Net.Http.Json;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace TordeTra.Shared.ProxyClients;

public class AuthProxyClient : BaseProxyClient
{
  public const string METHOD_LOGIN = "login";
  public const string METHOD_LOGIN_ARC = "loginArc";
  public const string METHOD_EXTEND_TOKEN = "extendToken";
  public const string METHOD_USERS_NAMES = "usersNames";
  public const string METHOD_USER_NAME = "userName";
  public const string METHOD_IS_BANNED = "isBanned";
  public const string METHOD_SYSTEM_STATE = "systemState";
  public const string METHOD_SEND_LOGOUT_EVENT = "sendLogoutEvent";
  public const string METHOD_GET_PUBLIC_RSA_KEY = "getPublicRsaKey";

  // Выяснил что RSA key 2048 бит не может шифровать и дешифровать данные свыше 214 символов   
  private const int RSA_MAX_PW_LENGTH = 214;

  protected override string _apiUri => "Auth";

  public AuthProxyClient(HttpClient httpClient)
      : base(httpClient)
  { }

  //---------------------------------------------------------------
  public async Task<string> Login(LoginData user)
  {
    HttpResponseMessage msg = await _client.PostAsJsonAsync(GetURL(METHOD_LOGIN), user);
    if (!msg.IsSuccessStatusCode)
      return null;

    return await msg.Content.ReadAsStringAsync();
  }

  //---------------------------------------------------------------
  public async Task<LoginResultInfo> LoginArc(LoginArcData user)
  {
    List<string> segmentedPw = await EncryptUserPassword(user.Password);

    var logArcData = new LoginArcDataRequest
    {
      Fullname = user.Fullname,
      SegmentedPassword = segmentedPw,
      UserId = user.UserId
    };

    HttpResponseMessage msg = await _client.PostAsJsonAsync(GetURL(METHOD_LOGIN_ARC), logArcData);

    // On success these stay Unknown and MinValue; only an error body can change them.
    WebCorePluginInfo.LoginResult res = WebCorePluginInfo.LoginResult.Unknown;
    DateTime bannedDue = DateTime.MinValue;

    string content = await msg.Content.ReadAsStringAsync();
    // An error body is either "code" or "code,date": for "5" the result becomes 5 cast to
    // LoginResult and BannedDue stays MinValue, while for "5,<date>" the date part is parsed as
    // well. A code that is not an integer leaves Unknown, and a date that does not parse leaves
    // MinValue.
    if (!msg.IsSuccessStatusCode)
    {      
      if (content.Contains(','))
      {
        var splits = content.Split(',');        

        if (int.TryParse(splits[0], out int val))
          res = (WebCorePluginInfo.LoginResult)val;

        DateTime.TryParse(splits[1], out bannedDue);
      }
      else
      {
        if (int.TryParse(content, out int val))
          res = (WebCorePluginInfo.LoginResult)val;
      }
      
      // Content is null on failure, which is how a failed login differs from a successful one.
      return new LoginResultInfo(null, res, bannedDue);
    }

    return new LoginResultInfo(content, res, bannedDue);
  }

  //---------------------------------------------------------------
  private async Task<List<string>> EncryptUserPassword(string pw)
  {
    // A fresh key is fetched on every call, before any chunk is encrypted.
    var public_key = await _client.GetFromJsonAsync<RSAPKey>(GetURL(METHOD_GET_PUBLIC_RSA_KEY));
    // The key's Module value becomes RSAPublicKey's first argument and PublicExponent its second,
    // in that order.
    var exponent = BigInteger.Parse(public_key?.Module);
    var modulo = BigInteger.Parse(public_key?.PublicExponent);

    var list = new List<string>();
    
    var engine = new RSAEngine(new RSAPublicKey(exponent, modulo));

    // Cuts the password into chunks of at most 214 characters: a 500-character password gives
    // chunks of 214, 214 and 72 characters, so three Base64 strings in that order. An empty
    // password gives an empty list.
    var pws = pw.Chunk(RSA_MAX_PW_LENGTH);
    foreach (char[] data in pws)
    {      
      // Each chunk is UTF-8 encoded and encrypted separately with the OAEP scheme, so the server
      // gets one ciphertext per chunk.
      byte[] enc = engine.Encrypt(Encoding.UTF8.GetBytes(data), null,
        RSAEncryptionScheme.OAEP);

      var e64 = Convert.ToBase64String(enc);
      list.Add(e64);
    }
    return list;
  }

  //---------------------------------------------------------------
  public async Task<string> ExtendToken()
  {
    // Returns the response body on success and null for any failing status.
    HttpResponseMessage msg = await _client.GetAsync(GetURL(METHOD_EXTEND_TOKEN));
    if (!msg.IsSuccessStatusCode)
      return null;

    return await msg.Content.ReadAsStringAsync();
  }

  //---------------------------------------------------------------
  public async Task<List<UserNameData>> GetUsersNames()
  {
    // Null means the request failed, while an empty list means the body did not deserialize or
    // decoded to null.
    HttpResponseMessage msg = await _client.GetAsync(GetURL(METHOD_USERS_NAMES));
    if (!msg.IsSuccessStatusCode)
      return null;

    if (Helpers.TryDeserialize(await msg.Content.ReadAsStringAsync(),
      out List<UserNameData>? names) && names != null)
    {
      // A good list is returned sorted by Name.
      return names.OrderBy(x => x.Name).ToList();
    }

    return new();
  }

  //---------------------------------------------------------------
  public async Task<string?> GetUserName(bool isArc)
  {
    // The flag is written into the query as True or False.
    string url = $"{GetURL(METHOD_USER_NAME)}?isarc={isArc}";
    var res = await _client.GetAsync(url);    
    if(!res.IsSuccessStatusCode)
    { 
      // A 404 is the only failing status turned into null; every other one throws.
      if(res.StatusCode == HttpStatusCode.NotFound)
        return null;

      throw new Exception($"Error on getting user name: {res.StatusCode}");
    }
    
    return await res.Content.ReadAsStringAsync();
  }

  //---------------------------------------------------------------
  public async Task<DateTime> IsBanned()
  {
    // The status code is not checked, so any body that parses as a date counts as the ban end;
    // anything else yields MinValue.
    var content = await (await _client.GetAsync(GetURL(METHOD_IS_BANNED))).Content.ReadAsStringAsync();
    if(content != null && DateTime.TryParse(content, out DateTime res))
      return res;

    return DateTime.MinValue;
  }

  //---------------------------------------------------------------
  public async Task<bool?> GetSystemState()
  {
    // GetFromJsonAsync throws for a failing status or a non-boolean body, so the nullable result
    // is never null here.
    var res = await _client.GetFromJsonAsync<bool>(GetURL(METHOD_SYSTEM_STATE));
    return res;
  }

  //---------------------------------------------------------------
  public async Task SendLogoutEvent()
  {
    // The response is neither checked nor read.
    await _client.GetAsync(GetURL(METHOD_SEND_LOGOUT_EVENT));
  }
  //---------------------------------------------------------------
  public record LoginResultInfo(string Content,
    WebCorePluginInfo.LoginResult Result, DateTime BannedDue);
}
