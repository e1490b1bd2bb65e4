using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Nodes;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Models;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.AspNetCore.Components.WebAssembly.Services;

namespace TordeTra.Shell.Client.Services
{
	public class CacheLocalesService : ICacheLocalesService
	{
		protected HttpClient					_httpClient;
		protected ISessionStorageService		_sessionStorage;
		protected ILocalStorageService			_localStorage;
		/// <summary>
		/// Holds one parsed LocalesService per requested path, so only the first request for a path
		/// reaches the network.
		/// </summary>
		private Dictionary<string, ILocalesService> _parsedFilesDict = new ();
		/// <summary>
		/// Cache key prefix, e.g. "web/tordetra.tr" is stored under "rus_web/tordetra.tr".
		/// </summary>
		private const string					LANG = "rus";
		
		public event Action? LoadedComplete;
		
		public CacheLocalesService(IHttpClientFactory clientFactory, ILocalStorageService localStorage,
		                           ISessionStorageService sessionStorage,
		                           string[] filePaths = null)
		{
			_httpClient = clientFactory.CreateClient("API");
			_localStorage = localStorage;
			_sessionStorage = sessionStorage;
			ApplyAuthHeader();

			if (filePaths != null && filePaths.Length > 0)
			{
				Init(filePaths);
			}
		}
		
		/// <summary>
		/// Surrounding quotes are stripped from the stored token, e.g. a stored "abc" with quotes
		/// becomes "Bearer abc"; a missing or empty token removes the header.
		/// </summary>
		public async Task ApplyAuthHeader()
		{
			string authToken = await _sessionStorage.GetItemAsStringAsync("accessToken");
			
			_httpClient.DefaultRequestHeaders.Authorization = string.IsNullOrEmpty(authToken)
				? null
				: new AuthenticationHeaderValue("Bearer", authToken.Replace("\"", ""));
		}
		
		/// <summary>
		/// Files load one after another in the given order, and LoadedComplete fires only after all
		/// of them.
		/// </summary>
		private async Task Init(string[] filePaths)
		{
			foreach (string filePath in filePaths)
			{
				await AddLocalizationFile(filePath);
			}
			
			LoadedComplete?.Invoke();
		}

		private async Task Parse(ILocalesService locale, TRJSONObject trJsonObj)
		{
			// Included files are parsed recursively into the same locale before this file's own
			// contexts and content.
			foreach (string includeFileName in trJsonObj.Include)
			{
				TRJSONObject includeJsonObj = await GetParsedFileByNameFromCache(includeFileName);
				if (includeJsonObj != null)
				{
					await Parse(locale, includeJsonObj);
				}
			}

			if (trJsonObj.Contexts != null)
			{
				foreach (JsonNode node in trJsonObj.Contexts)
				{
					// Each context node is deserialized as its own TRJSONObject and parsed
					// recursively, so its Context value is passed on with its Content.
					var deserialized = JsonSerializer.Deserialize<TRJSONObject>(node);
					if (deserialized != null)
					{
						await Parse(locale, deserialized);
					}
				}
			}

			if (trJsonObj.Content != null)
			{
				JsonObject jsonObj = trJsonObj.Content.AsObject();
				locale.InsertTranslates(jsonObj, trJsonObj.Context);
			}
		}

		private async Task<TRJSONObject> GetParsedFileByNameFromCache(string fileName)
		{
			// e.g. "web/tordetra.tr" is read from and written to local storage under
			// "rus_web/tordetra.tr".
			string cacheKey = LANG + "_" + fileName;
			string cachedJson = await _localStorage.GetItemAsStringAsync(cacheKey);
			
			return await CheckAndUpdateCache(cacheKey, fileName, cachedJson);
		}

		private async Task<TRJSONObject> CheckAndUpdateCache(string cacheKey, string fileName, string cachedJson = null)
		{
			try
			{
				var requestMessage = new HttpRequestMessage(HttpMethod.Get, "locale/rus/" + fileName);
				requestMessage.SetBrowserRequestCache(BrowserRequestCache.NoCache);
				
				HttpResponseMessage response = await _httpClient.SendAsync(requestMessage);
				// A failed response returns an empty object and leaves the cached copy untouched.
				if (!response.IsSuccessStatusCode)
				{
					return new TRJSONObject();
				}

				string responseContent = await response.Content.ReadAsStringAsync();
				
				// When the server returns exactly the cached text, the cached copy is deserialized
				// and local storage is not rewritten.
				if (!string.IsNullOrEmpty(cachedJson) && responseContent == cachedJson)
				{
					return JsonSerializer.Deserialize<TRJSONObject>(cachedJson);
				}

				// Обновляем кэш
				await _localStorage.SetItemAsStringAsync(cacheKey, responseContent);
				return JsonSerializer.Deserialize<TRJSONObject>(responseContent);
			}
			catch
			{
				// Any exception, including invalid JSON, yields an empty object instead of
				// propagating to the caller.
				return new TRJSONObject();
			}
		}

		public ILocalesService GetLocalizationForFile(string filePath)
		{
			try
			{
				if (!_parsedFilesDict.ContainsKey(filePath))
				{
					AddLocalizationFile(filePath); 
				}
				
				if (!_parsedFilesDict.TryGetValue(filePath, out ILocalesService var))
                {
                    return new LocalesService();
                }
                return var;
			}
			catch
			{
				return new LocalesService();
			}
		}
		
		public async Task<ILocalesService> GetLocalizationForFileAsync(string filePath)
		{
			try
			{
				if (!_parsedFilesDict.ContainsKey(filePath))
				{
					await AddLocalizationFile(filePath); 
				}

				if (!_parsedFilesDict.TryGetValue(filePath, out ILocalesService var))
                {
                    return new LocalesService();
                }
                return var;
			}
			catch
			{
				return new LocalesService();
			}
		}

		private async Task AddLocalizationFile(string filePath)
		{
			var locale = new LocalesService();

			TRJSONObject parsed = await GetParsedFileByNameFromCache(filePath);
			if (parsed != null)
			{
				await Parse(locale, parsed);
			}
			// The entry is stored even when nothing was parsed, so a path that failed to load is
			// not fetched again.
			_parsedFilesDict[filePath] = locale;
		}
	}
}
