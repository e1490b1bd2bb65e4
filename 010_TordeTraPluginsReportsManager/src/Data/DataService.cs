/*
 * Wraps the reports-manager front-end proxy for UI components. It relays the proxy's events as its
 * own, keeps a name-sorted plugin list, pages reports for a MudBlazor table, forwards report
 * requests, and loads plugin editor assemblies from bytes. The constructor wires the proxy events,
 * starts a plugin load, and sets a bearer header on the same HttpClient that the export proxy
 * receives. Both the load and the header setup are async void, so they finish after construction
 * returns, and GetReportPlugins may return null until the first load completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Blazored.SessionStorage;
using TordeTra.Plugins.ReportsManager.Shared;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.ProxyClients;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Data
{
    public class DataService
    {
        private ReportsManagerFEProxy _client = null;
        private ReportsFilesProxyClient _clientExportProxy = null;
        private HttpClient _httpClient = null;
        private ICacheLocalesService _cacheLocalesService = null;
        private List<ReportPlugin> _reportPlugins;
        public event Action<List<ReportPlugin>> OnPluginsListUpdated;
        public event Action OnReportsListUpdated;
        public event Action<ReportRequest> OnReportDone;
        public event Action<ReportRequest> OnReportDelete;

        /// <summary>
        /// Caches one editor plugin instance per plugin GUID. Only successful lookups are stored,
        /// so a missing or failed assembly is fetched again on the next call.
        /// </summary>
        private Dictionary<Guid, BaseFEPlugin> _editorsTypes = new Dictionary<Guid, BaseFEPlugin>();

        public DataService(
            ReportsManagerFEProxy rmFEProxy,
            IHttpClientFactory httpFactory,
            ISessionStorageService sessionStorage,
            ICacheLocalesService locales)
        {
			_httpClient = httpFactory.CreateClient("");
			_cacheLocalesService = locales;
            _clientExportProxy = new ReportsFilesProxyClient(_httpClient);
            _client = rmFEProxy;
            // OnReportDone is raised before OnReportsListUpdated, so subscribers see the finished
            // request before the list refresh.
            _client.ReportDone += (rr) =>
            {
                OnReportDone?.Invoke(rr);
                OnReportsListUpdated?.Invoke();
            };
            // The list refresh always fires. When add is false the update is a removal, so
            // OnReportDelete follows it.
            _client.ReportUpdate += (rr, add) =>
            {
                OnReportsListUpdated?.Invoke();
                if (!add)
                    OnReportDelete?.Invoke(rr);
            };
            // Subscribing before the first load means later plugin reloads on the server also
            // refresh the local list.
            _client.PluginsLoaded += LoadPlugins;
            LoadPlugins();
            // Not awaited: the header is set only once the token has been read from session
            // storage.
            ApplyAuthHeader(sessionStorage);
        }

        /// <summary>
        /// Настройка HTTP-клиента (токен авторизации из хранилища сессии)
        /// </summary>
        private async void ApplyAuthHeader(ISessionStorageService sessionStorage)
        {
            if (_httpClient == null)
                return;
            var token = await sessionStorage.GetItemAsStringAsync("accessToken");
            // An empty or missing token clears the header. Quotes are stripped because the stored
            // string may be JSON-quoted, so a stored "\"abc\"" is sent as abc.
            _httpClient.DefaultRequestHeaders.Authorization = string.IsNullOrEmpty(token)
                ? null
                : new AuthenticationHeaderValue("Bearer", token.Replace("\"", ""));
        }

        /// <summary>
        /// Получить плагины
        /// </summary>
        /// <returns>Все плагины</returns>
        public List<ReportPlugin> GetReportPlugins()
        {
            return _reportPlugins;
        }
        /// <summary>
        /// Получить прокси
        /// </summary>
        /// <returns>Прокси</returns>
        public ReportsManagerFEProxy GetClient()
        {
            return _client;
        }
        /// <summary>
        /// Получить прокси для экспорта
        /// </summary>
        /// <returns>Прокси</returns>
        public ReportsFilesProxyClient GetReportsFilesClient()
        {
            return _clientExportProxy;
        }
        /// <summary>
        /// Запрос плагинов
        /// </summary>
        private async void LoadPlugins()
        {
            // An async void method has no caller to take its exception, so it stops here.
            try
            {
                var plugins = await _client.GetPlugins();
                // A null response becomes an empty list, so subscribers and GetReportPlugins get a
                // list rather than null after a load.
                _reportPlugins = plugins ?? new List<ReportPlugin>();
                _reportPlugins = _reportPlugins.OrderBy(x => x.Name).ToList();
                foreach (var plugin in _reportPlugins)
                {
                    // Localization for every file of every plugin is requested one at a time,
                    // before subscribers are notified.
                    foreach (var file in plugin.TrFiles)
                    {
                        await _cacheLocalesService.GetLocalizationForFileAsync(file);
                    }
                }
                OnPluginsListUpdated?.Invoke(_reportPlugins);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Запрос отчётов
        /// </summary>
        /// <param name="tableState">Состояние таблицы</param>
        /// <returns>Список отчётов</returns>
        public async Task<TableData<ReportRequest>> GetReports_Mud(TableState tableState)
        {
            // The MudBlazor TableState is wrapped in a ReportTableState for the server call.
            var reportsData = await _client.GetReports(new ReportTableState(tableState));
            var result = new TableData<ReportRequest>();
            // A null response yields a default TableData instead of null, so the table still gets
            // an object.
            if (reportsData != null)
            {
                result = new TableData<ReportRequest>
                {
                    Items = reportsData.Items,
                    TotalItems = reportsData.TotalItems
                };
            }

            return result;
        }
        /// <summary>
        /// Запрос на формирование отчёта
        /// </summary>
        /// <param name="instanceGuid">ИД инстанса плагина</param>
        /// <param name="jParams">Параметры отчёта</param>
        /// <param name="findGenerated">Флаг поиска сгенерированных отчётов</param>
        public async Task<ReportRequest> SendReportRequest(Guid instanceGuid, string jParams, bool findGenerated = true)
        {
            return await _client.RequestReport(instanceGuid, jParams, findGenerated);
        }

        /// <summary>
        /// Получение конфигурационной сборки плагина
        /// </summary>
        /// <param name="pluginId">Идентификатор плагина</param>
        /// <returns>Тип конфигурационного плагина</returns>
        public async Task<Type> GetPluginEditorType(Guid pluginId)
        {
            // A cache hit skips both the download and the Assembly.Load, so each plugin's bytes
            // are loaded at most once per successful lookup.
            if (!_editorsTypes.ContainsKey(pluginId))
            {
                try
                {
                    var bArray = await _client.GetPluginAssembly(pluginId);
                    if (bArray == null)
                    {
                        Console.WriteLine("null assembly");
                        return null;
                    }
                    var pluginAssembly = System.Reflection.Assembly.Load(bArray);
                    var foundPlugin = GetPluginFromAssembly(pluginAssembly, pluginId);
                    if (foundPlugin == null)
                        return null;
                    _editorsTypes[pluginId] = foundPlugin;
                }
                catch (Exception ex)
                {
                    // The error is only logged. Control then falls through to the cache lookup,
                    // which returns null because nothing was stored.
                    Console.WriteLine(ex);
                }
            }

            // The caller gets the runtime type of the cached instance, not the instance itself.
            return _editorsTypes.TryGetValue(pluginId, out var editor) ? editor.GetType() : null;
        }

        /// <summary>
        /// Получить плагин из сборки
        /// </summary>
        private static BaseFEPlugin GetPluginFromAssembly(System.Reflection.Assembly pluginAssembly, Guid pluginId)
        {
            BaseFEPlugin retVal = null;
            // Each type assignable to BaseFEPlugin is instantiated to read its PluginGUID, and the
            // loop stops at the first match.
            foreach (var t in pluginAssembly.DefinedTypes)
            {
                var tType = t.AsType();
                if (!typeof(BaseFEPlugin).IsAssignableFrom(tType))
                    continue;
                if (tType == null)
                    continue;
                retVal = Activator.CreateInstance(tType) as BaseFEPlugin;

                if (retVal == null)
                    continue;
                if (retVal.PluginGUID == pluginId)
                    break;
            }

            // retVal holds the last instance created, which may not match. For example, with two
            // plugin types where neither matches, retVal is the second instance, the comparison
            // fails, and null is returned.
            return retVal?.PluginGUID == pluginId ? retVal : null;
        }
    }
}
