/*
 * Builds the Blazor authentication state from a JWT kept in session storage under "accessToken",
 * turning the token's payload into claims. It also sets the shared HttpClient's bearer header to
 * match, or clears it when there is no token. Every call raises the state-changed event and passes
 * the new state to the system service, so listeners hear about each read.
 */
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;
using TordeTra.Shared.Services;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;

namespace TordeTra.Client.Providers;

public class CustomAuthStateProvider : AuthenticationStateProvider
{
    private readonly HttpClient _http;
    private readonly ISessionStorageService _sessionStorage;
    private readonly ISystemService _systemService;

    public CustomAuthStateProvider(HttpClient http, ISessionStorageService sessionStorage, ISystemService systemService)
    {
        _http = http;
        _sessionStorage = sessionStorage;
        _systemService = systemService; 
    }

    private readonly ClaimsPrincipal anonymous = new ClaimsPrincipal(new ClaimsIdentity());

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var savedToken = await _sessionStorage.GetItemAsStringAsync("accessToken");
        var identity = new ClaimsPrincipal(anonymous);

        // Cleared first so that a missing token leaves no bearer header from an earlier call.
        _http.DefaultRequestHeaders.Authorization = null;

        if (!string.IsNullOrEmpty(savedToken))
        {
            identity = new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(savedToken), "jwt"));
            // Double quotes are removed before the token goes into the header, so a stored
            // "\"a.b.c\"" is sent as a.b.c.
            _http.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", savedToken.Replace("\"", ""));
        }

        var authState = new AuthenticationState(identity);
        // Raising the event inside the getter means subscribers are notified on every call, even
        // when nothing changed.
        NotifyAuthenticationStateChanged(Task.FromResult(authState));
        _systemService.NotifyAuthChanged(authState);
        return authState;
    }

    // En CustomAuthStateProvider.cs (Client)
    public static IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
    {
        // Takes the middle, payload segment of header.payload.signature; a string with no dot
        // throws IndexOutOfRangeException here.
        var payload = jwt.Split('.')[1];
        var jsonBytes = ParseBase64WithoutPadding(payload);
        var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, object>>(jsonBytes) 
                            ?? new Dictionary<string, object>();
    
        // Each top-level JSON property becomes one claim holding the element's text, so array or
        // object values become their raw JSON text.
        return keyValuePairs.Select(kvp => new Claim(kvp.Key, kvp.Value.ToString() ?? ""));
    }

        private static byte[] ParseBase64WithoutPadding(string base64)
        {
            // Converts base64url to standard base64 and restores the padding. A 10-character
            // segment (10 % 4 = 2) gets "==" and an 11-character one gets "=". A length with
            // remainder 1 is left as is, and FromBase64String throws.
            base64 = base64.Replace('-', '+').Replace('_', '/');

            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }

            return Convert.FromBase64String(base64);
        }

}
