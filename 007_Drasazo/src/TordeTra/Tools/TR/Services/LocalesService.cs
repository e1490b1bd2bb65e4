/*
 * Loads translation strings from JSON locale files and serves them by key. BELocalesService reads
 * each file from the locale directory, recursively merges its includes and nested contexts, and
 * stores one LocalesService per requested file path. LocalesService keys its entries by key,
 * subkey and context. The first value inserted for a triple wins. Its lookups fall back to
 * returning the key itself when no text is found. The sync and async loaders follow the same
 * order: includes, then contexts, then the file's own content.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace TordeTra.Tools.TR.Services
{
	public class LocalesService : ILocalesService
	{
		/// <summary>
		/// Maps (key, subkey, context) to the translated text.
		/// </summary>
		private ConcurrentDictionary<(string key, string subkey, string context), string> _parsedFile;

		public LocalesService()
		{
			_parsedFile = new ConcurrentDictionary<(string, string, string), string>();
		}

		/// <summary>
		/// Expects content shaped like {"key":{"subkey":"text"}}. Null values are skipped, and an
		/// existing triple is never overwritten, so earlier inserts take priority.
		/// </summary>
		public void InsertTranslates(JsonObject content, string context)
		{
			foreach (KeyValuePair<string, JsonNode?> node in content)
			{
				if (node.Value == null)
					continue;
				foreach (KeyValuePair<string, JsonNode?> subnode in node.Value.AsObject())
				{
					if (subnode.Value == null)
						continue;
					(string, string, string) nodeKey = (node.Key, subnode.Key, context);
					if (!_parsedFile.ContainsKey(nodeKey))
						_ = _parsedFile.TryAdd(nodeKey, subnode.Value.ToString());
				}
			}
		}

		public List<string> GetAll()
		{
			// Returns the key part of every entry, so a key with several subkeys or contexts
			// appears more than once.
			return [.. _parsedFile.Keys.Select(x => x.Item1)];
		}

		public string this[string key, string subkey = "_", string context = ""]
		{
			get
			{
				// A linear scan over all entries. When none matches, FirstOrDefault yields a pair
				// with a null value and the key itself is returned, so this["Save"] with no entry
				// gives "Save"; an empty stored text does the same.
				KeyValuePair<(string key, string subkey, string context), string> _keyvalue = _parsedFile.FirstOrDefault(x => x.Key.key == key && x.Key.subkey == subkey && x.Key.context == context);
				if (string.IsNullOrEmpty(_keyvalue.Value))
					_keyvalue = new KeyValuePair<(string, string, string), string>(_keyvalue.Key, key);

				return _keyvalue.Value;
			}
		}

		public string this[string key]
		{
			get
			{
				// Matches on key alone and ignores subkey and context; with several matches, the
				// result is whichever entry the enumeration meets first.
				KeyValuePair<(string key, string subkey, string context), string> _keyvalue = _parsedFile.FirstOrDefault(x => x.Key.key == key);
				if (string.IsNullOrEmpty(_keyvalue.Value))
					_keyvalue = new KeyValuePair<(string, string, string), string>(_keyvalue.Key, key);

				return _keyvalue.Value;
			}
		}

		public string Format(string key, params object[] args)
		{
			// A missing key becomes the format string itself, so any placeholders in it still
			// receive the arguments.
			return string.Format(this[key], args);
		}
	}

	[UnsupportedOSPlatform("browser")]
	public class BELocalesService : ICacheLocalesService
	{
		#region Contructor
		private ConcurrentDictionary<string, ILocalesService> _parsedFilesDict = new ConcurrentDictionary<string, ILocalesService>();
		private string _locale;
		public BELocalesService(string[] filePaths, string locale)
		{
			_locale = locale;
			Init(filePaths);
		}
		private void Init(string[] filePaths)
		{
			foreach (string filePath in filePaths)
				AddLocalizationFile(filePath);
			LoadedComplete?.Invoke();
		}
		private void AddLocalizationFile(string filePath)
		{
			LocalesService locale = new LocalesService();

			TRJSONObject? trJsonObj = GetParsedFileByNameFromCache(filePath);
			if (trJsonObj != null)
			{
				Parse(locale, trJsonObj);
				_ = _parsedFilesDict.TryAdd(filePath, locale);
			}

		}

		private TRJSONObject? GetParsedFileByNameFromCache(string fileName)
		{
			// Every path, including those named in Include lists, resolves against
			// LocalePath/<locale>/ and not against the including file's folder.
			string path = Path.Combine(CommonDrasazoEnvironment.Instance.LocalePath, _locale, fileName);
			try
			{
				string jsonContent = File.ReadAllText(path);
				TRJSONObject? trObject = JsonSerializer.Deserialize<TRJSONObject>(jsonContent);
				return trObject;
			}
			catch
			{
				// Any read or parse error yields an empty TRJSONObject rather than null, so a
				// missing file still registers an empty LocalesService; only JSON that
				// deserializes to null is skipped.
				return new TRJSONObject();
			}
		}

		private void Parse(ILocalesService locale, TRJSONObject trJsonObj)
		{
			// Includes are merged before this file's own content, and the first insert of a triple
			// wins, so an included file's text overrides the same triple in this file.
			foreach (string includePath in trJsonObj.Include)
			{
				TRJSONObject? result = GetParsedFileByNameFromCache(includePath);
				if (result != null)
					Parse(locale, result);
			}

			if (trJsonObj.Contexts != null)
			{
				foreach (JsonNode? contexts in trJsonObj.Contexts)
				{
					// Each context node is deserialized as a full TRJSONObject and parsed
					// recursively, so it can carry its own includes and the Context name applied
					// to its Content.
					TRJSONObject? context = JsonSerializer.Deserialize<TRJSONObject>(contexts);
					if (context != null)
						Parse(locale, context);

				}
			}

			if (trJsonObj.Content != null)
			{
				JsonObject _localeObj = trJsonObj.Content.AsObject();
				locale.InsertTranslates(_localeObj, trJsonObj.Context);
			}
		}

		private async Task InitAsync(string[] filePaths)
		{
			foreach (string filePath in filePaths)
				await AddLocalizationFileAsync(filePath);
			LoadedComplete?.Invoke();
		}
		private async Task AddLocalizationFileAsync(string filePath)
		{
			LocalesService locale = new LocalesService();

			TRJSONObject? trJsonObj = await GetParsedFileByNameFromCacheAsync(filePath);
			if (trJsonObj != null)
			{
				await ParseAsync(locale, trJsonObj);
				_ = _parsedFilesDict.TryAdd(filePath, locale);
			}
		}

		private async Task<TRJSONObject?> GetParsedFileByNameFromCacheAsync(string fileName)
		{
			string path = Path.Combine(CommonDrasazoEnvironment.Instance.LocalePath, _locale, fileName);
			try
			{
				string jsonContent = await File.ReadAllTextAsync(path);
				TRJSONObject? trObject = JsonSerializer.Deserialize<TRJSONObject>(jsonContent);
				return trObject;
			}
			catch
			{
				return new TRJSONObject();
			}
		}

		private async Task ParseAsync(ILocalesService locale, TRJSONObject trJsonObj)
		{
			foreach (string includePath in trJsonObj.Include)
			{
				TRJSONObject? result = await GetParsedFileByNameFromCacheAsync(includePath);
				if (result != null)
					await ParseAsync(locale, result);
			}

			if (trJsonObj.Contexts != null)
			{
				foreach (JsonNode? contexts in trJsonObj.Contexts)
				{
					TRJSONObject? context = JsonSerializer.Deserialize<TRJSONObject>(contexts);
					if (context != null)
						await ParseAsync(locale, context);

				}
			}

			if (trJsonObj.Content != null)
			{
				JsonObject _localeObj = trJsonObj.Content.AsObject();
				locale.InsertTranslates(_localeObj, trJsonObj.Context);
			}
		}
		#endregion

		public ILocalesService GetLocalizationForFile(string filePath)
		{
			try
			{
				// Unknown paths are loaded on demand. If loading added nothing or threw, the
				// caller gets an empty LocalesService whose indexers return keys unchanged.
				if (!_parsedFilesDict.ContainsKey(filePath))
					AddLocalizationFile(filePath);
				
				return _parsedFilesDict.TryGetValue(filePath, out var el) ? el : new LocalesService();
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
					await AddLocalizationFileAsync(filePath);
				return _parsedFilesDict.TryGetValue(filePath, out var el) ? el : new LocalesService();
			}
			catch
			{
				return new LocalesService();
			}
		}

		public event Action? LoadedComplete;
	}

}
