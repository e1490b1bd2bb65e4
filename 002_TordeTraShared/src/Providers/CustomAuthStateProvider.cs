/*
 * Builds the Blazor authentication state from a JWT kept in session storage and keeps the shared
 * HttpClient's bearer header in step with it. Each call reads the token, turns its payload
 * properties into claims, and notifies both Blazor and the system service of the result, so an
 * empty token leaves an anonymous user with no header.
 */
using TordeTra.Shared.Services;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;

namespace TordeTra.Shared.Providers;

public class CustomAuthStateProvider : AuthenticationStateProvider
{
    private readonly ISessionStorageService _sessionStorage;
    private readonly ISystemService _systemService;
    private readonly HttpClient _http;
    public CustomAuthStateProvider(HttpClient http, ISessionStorageService sessionStorage, ISystemService systemService)
    {
        _http = http;
        this._sessionStorage = sessionStorage;
        this._systemService = systemService;
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        string? savedToken = null;
        try
        {
            // A storage failure is treated the same as no token, giving an anonymous user.
            savedToken = await _sessionStorage!.GetItemAsStringAsync("accessToken");
        }
        catch
        {

        }

        var principal = new ClaimsPrincipal(anonymous);
        // Cleared first so a removed token does not leave a stale header behind.
        _http.DefaultRequestHeaders.Authorization = null;

        if (!string.IsNullOrEmpty(savedToken))
        {
            principal = new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(savedToken), "jwt"));
            // Quotes are stripped because the token may be stored as a JSON string.
            _http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", savedToken!.Replace("\"", ""));
        }

        AuthenticationState authState = new(principal);
        NotifyAuthenticationStateChanged(Task.FromResult(authState));
        this._systemService.NotifyAuthChanged(authState);

        return authState;
    }

    /// <summary>
    /// An identity with no authentication type reports IsAuthenticated as false.
    /// </summary>
    private readonly ClaimsPrincipal anonymous = new(new ClaimsIdentity());

    public static IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
    {
        // Takes the middle payload segment of header.payload.signature.
        var payload = jwt.Split('.')[1];
        var jsonBytes = ParseBase64WithoutPadding(payload);
        var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, object>>(jsonBytes) ?? new Dictionary<string, object>();

        // Each top-level payload property becomes one claim; an array value such as a role list
        // becomes a single claim holding its JSON text.
        return [.. keyValuePairs.Select(kvp => new Claim(kvp.Key, kvp.Value.ToString() ?? ""))];
    }

    private static byte[] ParseBase64WithoutPadding(string base64)
    {
        base64 = base64.Replace('-', '+').Replace('_', '/');
        // Restores base64url padding: a 22-character payload has remainder 2 and gains "==" to
        // reach 24.
        switch (base64.Length % 4)
        {
            case 2: base64 += "=="; break;
            case 3: base64 += "="; break;
        }
        return Convert.FromBase64String(base64);
    }
}
