/*
 * Loads a fixed set of settings from appsettings.json in the platform web folder into static
 * properties, once, when the class is first touched. Missing keys become an empty string, or 0 for
 * the upload limit, rather than null, so callers cannot tell an absent key from an empty one. A
 * missing or malformed file makes the static constructor throw, which surfaces as a
 * TypeInitializationException on this and every later access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Versioning;
using System.Text.Json;
using TordeTra.Shared.Logging;
using Microsoft.Extensions.Configuration;

namespace TordeTra.Shared.Tools;

[UnsupportedOSPlatform("browser")]
[Obsolete("Use DrasazoEnvironment")]
public static class AppSettings
{
	private static string _appSettingsPath = Path.Combine(PlatformDrasazoEnvironment.Instance.WebPath, "appsettings.json");
	
    public static string LoggingDefault { get; private set; }
	[Obsolete("Use DrasazoEnvironment.WebHttpEndpoint")]
    public static string HttpEndpoint { get; private set; }
	[Obsolete("Use DrasazoEnvironment.WebHttpsEndpoint")]
    public static string HttpsEndpoint { get; private set; }
    public static string MainDBConnection { get; private set; }
    public static string BaseUrl { get; private set; }
    public static string TempUploadFolder { get; private set; }
    public static int TempUploadLimit { get; private set; }

    static AppSettings()
    {
	    var configuration = new ConfigurationBuilder()
		    .AddJsonFile(_appSettingsPath)
		    .Build();
	    
	    LoggingDefault = configuration.GetValue<string>("Logging:LogLevel:Default") ?? string.Empty;
	    
	    // Colon paths address nested JSON objects, so the section "Kestrel:Endpoints" with
	    // "Http:Url" reads Kestrel.Endpoints.Http.Url.
	    IConfigurationSection kestrelSection = configuration.GetSection("Kestrel:Endpoints");
	    HttpEndpoint = kestrelSection.GetValue<string>("Http:Url") ?? string.Empty;
	    HttpsEndpoint = kestrelSection.GetValue<string>("Https:Url") ?? string.Empty;
	    
	    MainDBConnection = configuration.GetValue<string>("ConnectionStrings:MainDBConnection") ?? string.Empty;
	    BaseUrl = configuration.GetValue<string>("AppSettings:BaseUrl") ?? string.Empty;
	    
	    IConfigurationSection uploadSection = configuration.GetSection("Temp:Upload");
	    TempUploadFolder = uploadSection.GetValue<string>("Folder") ?? string.Empty;
	    // Reading as int? lets an absent Limit fall back to 0 through the null-coalescing default.
	    TempUploadLimit = uploadSection.GetValue<int?>("Limit") ?? default;
    }

    /// <summary>
    /// Rewrites the whole file as indented JSON and treats key as a top-level property name, so a
    /// colon path is stored as a literal name rather than reaching a nested section; the static
    /// properties are not reloaded afterwards.
    /// </summary>
    private static void UpdateAppSetting(string key, object value)
    {
	    var json = File.ReadAllText(_appSettingsPath);
	    var dict = JsonSerializer.Deserialize<Dictionary<string, object>>(json);
	    if (dict != null)
	    {
		    dict[key] = value;
	    
		    var newJson = JsonSerializer.Serialize(dict, new JsonSerializerOptions { WriteIndented = true });
		    File.WriteAllText(_appSettingsPath, newJson);
	    }
	    else
	    {
		    SharedLoggerManager.GetLogger().Error("error occured when tried to parse appsettings.json");
	    }
    }
}
