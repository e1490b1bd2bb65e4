/*
 * Declares asynchronous authentication calls: two login variants returning strings, a user-name
 * listing, and a lookup of one name by id.
 */
using System.Net.Http.Json;
using System.Net.Http.Headers;
using TordeTra.Shared.Models.Auth;
using Microsoft.Extensions.Logging;

namespace TordeTra.Shared.Services;

public interface IAuthService 
{   
    Task<string> LoginAsync( LoginData login);
    Task<string> LoginArcAsync( LoginArcData login);
    Task<List<UserNameData>> GetListUsersName();
    Task<string> GetUserName(string userId, bool isArc);
}
