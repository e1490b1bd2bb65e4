#define THROW_AGGREGATE_EXCEPTION

using System.Reflection;
using System.Text.Json;

using Drasazo;

using Microsoft.Extensions.Logging;

using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Shared.Tools;

using FastReport;
using FastReport.Export.Pdf;
using FastReport.Utils;
using TordeTra.Shared.ProxyClients;
using TordeTra.Shared.Tools;
using TordeTra.Shared.Plugins;

using MudBlazor;
using TordeTra.Shared.Plugins.HubClients;
using TordeTra.Shared.Logging;
using FastReport.Data;
using static TordeTra.Shared.ProxyClients.ReportsManagerMethods;
using TordeTra.Shared.Models;
using System.IO.Compression;
using FastReport.Export.OoXML;
using System.Runtime.Loader;
using MudBlazor.Extensions;

namespace TordeTra.Plugins.ReportsManager.BackEnd
{
    public class ReportsManagerPlugin : ReportsManagerBEProxy
    {
        // Пути к папке с плагинами
        private static readonly string PLUGINS_PATH = Path.Combine(PlatformDrasazoEnvironment.Instance.WebPath, "reports", "plugins");

        // Путь к папке с отчётами
        private static readonly string REPORTS_PATH = Path.Combine(PlatformDrasazoEnvironment.Instance.UserSystemPath, "reports", "gen");
        private static readonly string REPORTS_PREVIEW_PATH = PlatformDrasazoEnvironment.Instance.WebReportsPreviewPath;
        private static readonly string REPORTS_EXPORT_PATH = PlatformDrasazoEnvironment.Instance.WebReportsExportsPath;

        private CoreObjectMarshal? _reportsObject;

        //Загружаемые плагины (фронтэнд и бэкэнд)
        private List<ReportPlugin> _reportPlugins = new();
        private Dictionary<Guid, Type> _pluginsTypes = new(); // Типы бэкэнд-плагинов, загружаемых в _reportPlugins
        private Dictionary<Guid, BaseBEPlugin> _plugins = new(); // Экземпляры бэкэнд-плагинов, сформированных исходя из _pluginsTypes
        // И set отчетов
        private HashSet<ReportSaveData> _reports = new();
        private object _pluginsLock = new();
        public ReportsManagerPlugin(IPluginInfo pluginInfo, string[] args) : base(pluginInfo, args)
        {
            if (!Directory.Exists(REPORTS_PATH))
            {
                Directory.CreateDirectory(REPORTS_PATH);
            }

            if (!Directory.Exists(REPORTS_PREVIEW_PATH))
            {
                Directory.CreateDirectory(REPORTS_PREVIEW_PATH);
            }


            RegisteredObjects.AddConnection(typeof(PostgresDataConnection), "");

            // Подгружаем ядро
            OnCoreObtain += OnCoreObtainHandler;

            PresetsManager.Instance.AddConverterToPreset<FastTreePreset>((string json, BasePreset preset) =>
            {
                FastTreePreset? fastTreePreset = preset as FastTreePreset;
                if (fastTreePreset != null)
                {
                    if (TordeTra.Shared.Tools.Helpers.TryDeserialize<SelectedList<TreeViewPath>>(json, out var selectedList, true) && selectedList != null)
                    {
                        fastTreePreset.SelectedList = selectedList;
                    }
                    return fastTreePreset;
                }
                return preset;
            });
            PresetsManager.Instance.AddConverterToJson<FastTreePreset>((BasePreset preset) =>
            {
                FastTreePreset? fastTreePreset = preset as FastTreePreset;
                if (fastTreePreset != null)
                {
                    return JsonSerializer.Serialize(fastTreePreset.SelectedList);
                }
                return "";
            });

            if (_client != null)
            {
                _client.OnFEClientConnectionChanged += _client_OnFEClientConnectionChanged;
            }
        }

        // Отправляет лог-эвент о подключении/отключении от плагина 
        // enter = true - вход, false - выход
        private void SendLogEvent(bool enter, Guid userId)
        {
            if (_core != null)
            {
                try
                {
                    int action = enter ? 1039 : 1040;
                    using (var msg = _core.CreateMsg())
                    {
                        msg.SetType("web_core");
                        msg.SetAction(action);
                        msg.SetUserId(userId);
                        msg.SetUserType("user");
                        _core.SendMsg(msg);
                    }
                }
                catch { }
            }
        }

        #region ReportsManagerBEProxy

        protected override async Task<List<ReportPlugin>> GetPlugins(BEHubContext context, CancellationToken? ct = null)
        {
            // The shell's own administrator has a numeric id and no core user: no report plug-ins.
            if (_webCoreClient != null && Guid.TryParse(context.UserId, out var userGuid))
            {
                string? permissionsJString = await _webCoreClient.GetUserPermissions(userGuid);
                if (permissionsJString != null && TordeTra.Shared.Tools.Helpers.TryDeserialize<ArcUserPermissions>(permissionsJString, out var userPermissions, true) && userPermissions != null)
                {
                    if (userPermissions.Reports == ArcUserPermissions.PermissionStatus.Allowed) return _reportPlugins;
                    return _reportPlugins.Where(x => !x.RequirePermission).ToList();
                }
            }
            return new List<ReportPlugin>();
        }

        protected override byte[] GetPluginAssembly(BEHubContext context, Guid pluginGuid, CancellationToken? ct = null)
        {
            var reportPlugin = _reportPlugins.FirstOrDefault(p => p.Id == pluginGuid);
            if (reportPlugin == null || reportPlugin.assemblyFileName == null)
            {
                return Array.Empty<byte>();
            }

            return File.ReadAllBytes(Path.Combine(PLUGINS_PATH, reportPlugin.assemblyFileName));
        }

        protected override Guid InitPlugin(BEHubContext context, Guid pluginGuid, int reportHash, CancellationToken? ct = null)
        {
            // Only a plug-in that GetPlugins lists for the user is started. Without -rpcUri there
            // is no hub and no WebCore client to ask.
            if (_pluginsTypes.TryGetValue(pluginGuid, out Type? pluginType) && (_webCoreClient == null || GetPlugins(context).GetAwaiter().GetResult().Any(p => p.Id == pluginGuid)))
            {
                Guid userId = context.UserId != null ? Guid.Parse(context.UserId) : Guid.Empty;
                string connectionid = context.ConnectionId != null ? context.ConnectionId : string.Empty;

                ReportSaveData? reportSaveData;
                lock (_reports) reportSaveData = _reports.FirstOrDefault(x => x.ReportRequest?.ReportHash == reportHash);

                var pluginInstance = (BaseBEPlugin?)Activator.CreateInstance(
                    pluginType,
                    args: new object?[] {
                        _core,
                        userId,
                        connectionid,
                        new Action<Guid, string, string>(InvokeUpdateByUserID),
                        reportSaveData
                    });
                if (pluginInstance != null)
                {
                    lock (_pluginsLock)
                    {
                        _plugins.Add(pluginInstance.InstanceGuid, pluginInstance);
                    }
                    return pluginInstance.InstanceGuid;
                }
            }
            SharedLoggerManager.GetLogger().Error("plugin not found");
            return Guid.Empty;
        }

        protected override void FreePlugin(BEHubContext context, Guid instanceGuid, CancellationToken? ct = null)
        {
            lock (_pluginsLock)
            {
                if (_plugins.TryGetValue(instanceGuid, out var plugin))
                {
                    _plugins.Remove(instanceGuid);
                }
            }
        }

        protected override string GetData(BEHubContext context, Guid instanceGuid, int type, CancellationToken? ct = null)
        {
            return _plugins[instanceGuid].GetData(type);
        }

        protected override string GetDataWithArgs(BEHubContext context, Guid instanceGuid, int type, string jArgs, CancellationToken? ct = null)
        {
            return _plugins[instanceGuid].GetDataWithArgs(type, jArgs);
        }

        protected override void SendData(BEHubContext context, Guid instanceGuid, string data, byte type, CancellationToken? ct = null)
        {
            _plugins[instanceGuid].SendData(data, type, context);
        }

        protected override string GetPresets(BEHubContext context, Guid instanceGuid, byte type, CancellationToken? ct = null)
        {
            if (type < 100)
            {
                return JsonSerializer.Serialize(PresetsManager.Instance.GetPresets<FastTreePreset>(type));
            }
            else
            {
                return _plugins[instanceGuid].GetCustomPresets(type);
            }
        }

        protected override void SetPreset(BEHubContext context, Guid instanceGuid, string data, byte type, CancellationToken? ct = null)
        {
            if (type < 100)  // На текущий момент все пресеты до 100 - стандартные, для всех репортов
            {
                if (TordeTra.Shared.Tools.Helpers.TryDeserialize<FastTreePreset>(data, out var preset, true) && preset != null)
                {
                    var existingPreset = PresetsManager.Instance.GetPresets<FastTreePreset>(type).Find(x => x.Id == preset.Id);
                    if (existingPreset != null)
                    {
                        if (preset.Name == "")
                        {
                            PresetsManager.Instance.DeletePreset(preset.Id);
                        }
                        else
                        {
                            PresetsManager.Instance.UpdatePreset(preset);
                        }
                    }
                    else
                    {
                        if (preset.SelectedList != null)
                        {
                            var insertId = PresetsManager.Instance.AddPreset(preset);
                            preset.Id = insertId;
                            InvokePresetUpdate(instanceGuid, JsonSerializer.Serialize(preset));
                        }
                    }
                }
            }
            else                     // type >= 100 - Для каждого плагина свой пресет, {type - 100} - номер пресета
            {
                _plugins[instanceGuid].SetCustomPreset(data, type);
            }
        }
        #endregion

        /// <summary>
        /// Загрузка отчетов с сервера (вызывается один раз при запуске ReportsManager)
        /// </summary>
        private void LoadReports()
        {
            if (_core == null || _reportsObject == null)
                return;

            using (var reports = _reportsObject.GetSlaveObjects("report_data"))
            {
                foreach (var report in reports)
                {
                    ReportRequest reportRequest = new ReportRequest();
                    string jParams = "";

                    using (var reportParams = report.Params())
                    {
                        reportRequest.Id = report.GetId();
                        reportRequest.PluginId = reportParams.GetUuid("plugin_id");
                        reportRequest.ReportHash = reportParams.GetInt32("report_hash");
                        reportRequest.ReportDone = reportParams.GetInt32("report_done") == 1 ? true : false;
                        reportRequest.Date = reportParams.GetDateTime("date");
                        reportRequest.BeginDate = reportParams.GetDateTime("begin_date");
                        reportRequest.EndDate = reportParams.GetDateTime("end_date");
                        reportRequest.Author = reportParams.GetString("author");
                        reportRequest.AuthorId = reportParams.GetUuid("author_id");
                        jParams = reportParams.GetString("jparams");

                        var rsd = new ReportSaveData(reportRequest, jParams);
                        if (rsd.ReportRequest != null)
                        {
                            if (rsd.ReportRequest.ReportDone == true)
                                rsd.ReportRequest.ReportFile = $"{rsd.ReportRequest.ReportHash}.fpx";
                        }
                        lock (_reports) _reports.Add(rsd);
                        report.Dispose();
                    }
                }
            }
        }

        #region Работа с плагинами
        private void LoadPlugins()
        {
            if (!Directory.Exists(PLUGINS_PATH))
                return;

            // Очищаем перед загрузкой плагинов выгрузка происходит в методе GetPluginsFromFile
            _reportPlugins = new();

            string[] files = Directory.GetFiles(PLUGINS_PATH, "*.dll");
            string[] pdbFiles = Directory.GetFiles(PLUGINS_PATH, "*.pdb");

            foreach (string dllPath in files)
            {
                string reportPluginAssembly = Path.GetFileName(dllPath);
                IEnumerable<(PluginInfo, Type)> plugins = GetPluginsFromFile(reportPluginAssembly);
                foreach ((PluginInfo? pluginInfo, Type pluginType) in plugins)
                {
                    // кэшируем локализацию плагина
                    foreach (string trFile in pluginInfo.GetTrFiles())
                        CacheLocalesSingleton.Instance.GetLocalizationForFileAsync(trFile).GetAwaiter().GetResult();

                    var reportPlugin = new ReportPlugin(pluginInfo, reportPluginAssembly);
                    _reportPlugins.Add(reportPlugin);
                    _pluginsTypes.Add(reportPlugin.Id, pluginType);
                }
            }

            InvokePluginsLoaded();
        }

        /// <summary>
        /// Получение плагинов из файла
        /// </summary>
        /// <param name="dllName">файл</param>
        /// <returns></returns>
        private (PluginInfo, Type)[] GetPluginsFromFile(string dllName)
        {
            List<(PluginInfo, Type)> plugins = new();

            // Pluggin logic and context
            AssemblyLoadContext pluginLoaderContext = new AssemblyLoadContext("pluginLoaderContext", isCollectible: true);
            try
            {
                Type[] pluginTypes = GetTypesFromAssmebly<BaseBEPlugin>(pluginLoaderContext.LoadFromAssemblyPath(Path.Combine(PLUGINS_PATH, dllName)));
                foreach (var pluginType in pluginTypes)
                {
                    var pluginInstance = (BaseBEPlugin?)Activator.CreateInstance(pluginType, args: new object?[] { null, Guid.Empty, string.Empty, null, null });
                    if (pluginInstance != null)
                    {
                        PluginInfo? pluginInfo = (PluginInfo?)Activator.CreateInstance(pluginInstance.PluginInfoType);
                        if (pluginInfo != null)
                        {
                            plugins.Add((pluginInfo, pluginType));
                        }
                    }
                }
            }
            catch (TargetInvocationException)
            {
                // Сюда попадаем нормально, блок нужен чтоб при заглушке не выкидывало исключений
            }
            catch (Exception ex)
            {
                _logger.Error($"Exception occured while loads plugins from file:{dllName} \n with exception: {ex}");
            }

            // Unload the context
            pluginLoaderContext.Unload();

            return plugins.ToArray();
        }


        private static Type[] GetTypesFromAssmebly<T>(Assembly pluginAssembly)
        {
            List<Type> types = new();
            foreach (var typeInfo in pluginAssembly.DefinedTypes)
            {
                var t = typeInfo.AsType();
                if (typeof(T).IsAssignableFrom(t))
                {
                    types.Add(t);
                }
            }
            return types.ToArray();
        }


        #endregion

        #region Перегрузки работы с отчётом

        protected override ReportRequest RequestReport(BEHubContext context, Guid instanceGuid, string jParams, bool findGenerated, CancellationToken? ct = null)
        {
            if (_plugins.TryGetValue(instanceGuid, out var bePlugin))
            {
                Guid userId;
                if (!Guid.TryParse(context.UserId, out userId))
                {
                    userId = Guid.Empty;
                }

                var rawParams = jParams;
                jParams = bePlugin.RichJParams(jParams);
                var reportHashCode = bePlugin.GetHashCodeForParams(jParams, userId);

                ReportRequest? repReq = null;
                if (findGenerated)
                    lock (_reports) repReq = _reports.Select(x => x.ReportRequest).FirstOrDefault(x => x != null && x.ReportHash == reportHashCode && x?.Aborted != true);

                if (repReq == null)
                {
                    string authorInitials = string.Empty;
                    if (context.UserId != null && _core != null)
                    {
                        using (var userObject = _core.GetObject("user", Guid.Parse(context.UserId)))
                        {
                            using (var userParams = userObject.Params())
                            {
                                string userName = userParams.GetString("user_name").GetAndFree();
                                string userSurname = userParams.GetString("surname").GetAndFree();
                                string userPatronymic = userParams.GetString("patronymic").GetAndFree();

                                authorInitials = $"{userSurname} {userName} {userPatronymic}";
                            }
                        }
                    }

                    repReq = new ReportRequest()
                    {
                        Id = Guid.NewGuid(),
                        PluginId = bePlugin.PluginGUID,
                        ReportHash = reportHashCode,
                        Date = DateTime.Now,
                        Author = authorInitials,
                        AuthorId = context.UserId != null ? Guid.Parse(context.UserId) : Guid.Empty,
                        ReportDone = false,
                    };

                    // Добавляем репорт в лист до его создания, чтоб если выполнение займет больше запроса на сервер,
                    // не создавался новый
                    bePlugin.RichRequestWithParams(jParams, repReq);
                    var rsd = new ReportSaveData(repReq, rawParams);

                    bePlugin.ReportData = rsd;

                    lock (_reports) _reports.Add(rsd);


                    // Отправка счетчика обновлений пользователю. Для отображения, что запрос принят
                    InvokeReportUpdate(repReq, true);


                    // создаём новый  отчёт.
                    // Долгий запрос к базе выполняется в фоновой задаче
                    Task.Run(() =>
                    {
                        long rows = 0;
                        FastReport.Report report = null;
                        long maxRows = 500000;
                        try
                        {
                            if (bePlugin.TryGetReport(jParams, out report, out rows, maxRows) && report != null)
                            {
                                if (report.Aborted)
                                {
                                    repReq.ReportDone = null;
                                    repReq.Aborted = true;
                                    InvokeReportUpdate(repReq, true);
                                    InvokeReportDone(repReq);
                                }
                                else
                                {

                                    PDFExport exportPdf = new PDFExport();
                                    report.Export(exportPdf, Path.Combine(REPORTS_PREVIEW_PATH, $"{reportHashCode}.pdf"));

                                    if (!report.Aborted)
                                    {
                                        repReq.ReportDone = true;
                                        string fileName = Path.Combine(REPORTS_PATH, $"{reportHashCode}.fpx");
                                        report.SavePrepared(fileName);


                                        using (var reportData = SaveReportData(rsd))
                                        {
                                            repReq.ReportFile = fileName;
                                            if (reportData != null)
                                            {
                                                repReq.Id = reportData.GetId();
                                            }
                                            repReq.ExceedRowsLimit = rows >= maxRows;
                                        }
                                    }
                                    else
                                    {
                                        repReq.Aborted = true;
                                        repReq.ReportDone = null;
                                    }

                                    InvokeReportDone(repReq);
                                }
                            }
                            else
                            {
                                repReq.Aborted = false;
                                repReq.ReportDone = null;
                                InvokeReportUpdate(repReq, true);
                                InvokeReportDone(repReq);
                            }
                        }
                        catch (Exception ex) when (ex is OperationCanceledException ||
                                (ex is AggregateException && ex.InnerException is TaskCanceledException))
                        {
#if THROW_AGGREGATE_EXCEPTION
                            if (ex is OperationCanceledException || (ex is AggregateException && ex.InnerException is TaskCanceledException))
                            {
                                repReq.Aborted = true;
                                repReq.ReportDone = null;
                                InvokeReportUpdate(repReq, true);
                                InvokeReportDone(repReq);
                            }
#endif
                        }
                        catch (Exception ex)
                        {
                            base._logger.Error(ex.ToString());
                            bePlugin.AbortReport();
                            repReq.ReportDone = null;
                            InvokeReportUpdate(repReq, true);
                            InvokeReportDone(repReq);
                        }
                        finally
                        {
                            report?.Dispose();
                        }
                    });

                }
                return repReq;
            }
            return null;
        }

        protected override void AbortReport(BEHubContext context, Guid instanceGuid, CancellationToken? ct = null)
        {
            if (_plugins.TryGetValue(instanceGuid, out var bePlugin))
                bePlugin.AbortReport();
        }

        private void SetReportParams(ParamsMarshal reportParams, ReportSaveData rsd)
        {
            if (rsd.ReportRequest == null) return;

            reportParams.SetUuid("plugin_id", rsd.ReportRequest.PluginId);
            reportParams.SetInt32("report_hash", rsd.ReportRequest.ReportHash);
            reportParams.SetInt32("report_done", rsd.ReportRequest.ReportDone == true ? 1 : 0);
            reportParams.SetDateTime("date", rsd.ReportRequest.Date.DateTime);
            reportParams.SetDateTime("begin_date", rsd.ReportRequest.BeginDate.DateTime);
            reportParams.SetDateTime("end_date", rsd.ReportRequest.EndDate.DateTime);
            reportParams.SetString("author", rsd.ReportRequest.Author ?? "");
            reportParams.SetUuid("author_id", rsd.ReportRequest.AuthorId);
            reportParams.SetString("jparams", rsd.JParams);
        }

        private CoreObjectMarshal? SaveReportData(ReportSaveData rsd)
        {
            if (_core == null || rsd.ReportRequest == null) return null;
            if (_reportsObject == null) return null;

            using (var reportParams = _core.CreateParams())
            {
                SetReportParams(reportParams, rsd);

                var result = _reportsObject.CreateSlaveObjectWParams("report_data", rsd.ReportRequest.ReportHash.ToString(), reportParams);
                rsd.ReportRequest.Id = result.GetId();
                return result;
            }
        }

        private void UpdateReportData(CoreObjectMarshal reportData, ReportSaveData rsd)
        {
            if (_core == null || rsd.ReportRequest == null) return;
            if (_reportsObject == null) return;

            using (var reportParams = reportData.Params())
            {
                SetReportParams(reportParams, rsd);
                reportData.Update();
            }
        }
        #endregion

        protected override ReportTableData GetReports(BEHubContext context, ReportTableState state, CancellationToken? ct = null)
        {
            ReportRequest[] reports;
            lock (_reports) reports = _reports.Select(x => x.ReportRequest ?? new ReportRequest()).ToArray();
            var query = reports
                .Where(x => x.AuthorId == (context.UserId != null ? Guid.Parse(context.UserId) : Guid.Empty));

            switch (state.SortLabel)
            {
                case "status": query = query.OrderByDirection(state.SortDirection, o => o.ReportDone); break;
                case "period": query = query.OrderByDirection(state.SortDirection, o => o.BeginDate); break;
                case "template": query = query.OrderByDirection(state.SortDirection, o => o.PluginId); break;
                case "date": query = query.OrderByDirection(state.SortDirection, o => o.Date); break;
                case "author": query = query.OrderByDirection(state.SortDirection, o => o.Author ?? string.Empty); break;
            }
            var pagedData = query.Skip(state.Page * state.PageSize)
                        .Take(state.PageSize).ToList();

            return new ReportTableData()
            {
                Items = pagedData,
                TotalItems = query.Count()
            };
        }

        protected override void RemoveReport(BEHubContext context, ReportRequest report, CancellationToken? ct = null)
        {
            ReportSaveData? reportData;
            lock (_reports) reportData = _reports.FirstOrDefault(x => x.ReportRequest?.Id == report.Id);

            if (reportData != null && reportData.ReportRequest != null)
            {
                // Перерасчет URL для репорта, отдающий метод файла
                string? fileUrl = reportData.ReportRequest.ReportFile == null ? null : Path.Combine(REPORTS_PATH, reportData.ReportRequest.ReportFile);
                if (fileUrl != null && File.Exists(fileUrl))
                {
                    File.Delete(fileUrl);
                }
                if (_core != null)
                {
                    try
                    {
                        using (var reportData2 = _core.GetObject("report_data", report.Id))
                        {
                            _core.DeleteObject("report_data", report.Id);
                        }
                    }
                    catch (PlatformException pe)
                    {
                        Console.WriteLine(pe);
                    }
                }

                lock (_reports) _reports.Remove(reportData);

                KeyValuePair<Guid, BaseBEPlugin> pair;
                lock (_pluginsLock) pair = _plugins.FirstOrDefault(x => x.Value.ReportData?.ReportRequest?.Id == report.Id);
                if (pair.Value != null)
                    pair.Value.AbortReport();

                InvokeReportUpdate(reportData.ReportRequest, false);
            }
        }

        /// <summary>
        /// Экспорт выбранного отчета в файл
        /// </summary>
        /// <param name="report">Выбранный отчет</param>
        /// <param name="exportFormat">Формат экспортируемого файла</param>
        /// <returns>Возвращает путь к файлу</returns>
        protected override string ExportReport(BEHubContext context, ReportRequest report, ExportFormatEnum exportFormat, CancellationToken? ct = null)
        {
            if (report.ReportDone == false)
            {
                return "";
            }

            // Получаем путь к файлу для каждого из репортов отдельно
            report.ReportFile = $"{report.ReportHash}.fpx";

            // Проверяем наличие папки для экспорта, при отсутствии - создаем
            if (!Directory.Exists(REPORTS_EXPORT_PATH))
            {
                Directory.CreateDirectory(REPORTS_EXPORT_PATH);
            }

            string source = Path.Combine(REPORTS_PATH, report.ReportFile);

            // fastreport logic
            var fastReport = new FastReport.Report();
            fastReport.LoadPrepared(source);

            if (fastReport == null)
            {
                return "";
            }

            // создаём экспорт в определённый формат
            string exportExtension = "";
            bool useDirectory = false;
            FastReport.Export.ExportBase? export;
            switch (exportFormat)
            {
                case ExportFormatEnum.PDF:
                    export = new PDFExport();
                    exportExtension = "pdf";
                    break;
                case ExportFormatEnum.DOC:
                    export = new Word2007Export();
                    exportExtension = "doc";
                    break;
                case ExportFormatEnum.XLS:
                    export = new Excel2007Export() { Seamless = true };
                    exportExtension = "xlsx";
                    break;
                case ExportFormatEnum.ODT:
                    export = new FastReport.Export.Odf.ODTExport();
                    exportExtension = "odt";
                    break;
                case ExportFormatEnum.ODS:
                    export = new FastReport.Export.Odf.ODSExport();
                    exportExtension = "ods";
                    break;
                case ExportFormatEnum.CSV:
                    export = new FastReport.Export.Csv.CSVExport();
                    exportExtension = "csv";
                    break;
                case ExportFormatEnum.TXT:
                    export = new FastReport.Export.Text.TextExport();
                    exportExtension = "txt";
                    break;
                case ExportFormatEnum.PNG: //multiple pages format
                    export = new FastReport.Export.Image.ImageExport() { ImageFormat = FastReport.Export.Image.ImageExportFormat.Png };
                    exportExtension = "png";
                    useDirectory = true;
                    break;
                case ExportFormatEnum.HTML:
                    export = new FastReport.Export.Html.HTMLExport();
                    exportExtension = "html";
                    useDirectory = true;
                    break;
                default:
                    export = null;
                    break;
            }

            if (export == null)
            {
                return "";
            }

            string exportFileName = $"{report.ReportHash}.{exportExtension}";
            string exportPath = REPORTS_EXPORT_PATH;

            if (useDirectory)
            {
                exportPath = Path.Combine(exportPath, report.ReportHash.ToString(), exportExtension);
                if (Directory.Exists(exportPath))
                {
                    Directory.Delete(exportPath, recursive: true);
                }
                Directory.CreateDirectory(exportPath);

                exportFileName = TordeTra.Plugins.ReportsManager.Shared.Tools.Helpers.MakeExportFileName(_reportPlugins.Find(x => x.Id == report.PluginId),report, exportExtension, "");
            }

            // начинаем непосредственно экспортировать, разделяем на случаи, так как формат PNG экспортируется постранично, каждая страница в отдельный файл.

            if (exportFormat == ExportFormatEnum.PNG) //multiple pages
            {
                var plugin = _reportPlugins.Find(x => x.Id == report.PluginId);
                for (int i = 0; i < fastReport.PreparedPages.Count; i++)
                {
                    exportFileName = TordeTra.Plugins.ReportsManager.Shared.Tools.Helpers.MakeExportFileName(plugin, report, exportExtension, (i + 1).ToString());
                    string exportToFileName = Path.Combine(exportPath, exportFileName);
                    export.PageRange = FastReport.PageRange.Current;
                    export.CurPage = i + 1;
                    fastReport.Export(export, exportToFileName);
                }
            }
            else
            {
                string exportToFileName = Path.Combine(exportPath, exportFileName);
                fastReport.Export(export, exportToFileName);
            }

            if (useDirectory)
            {

                //creating archive
                exportFileName = $"{report.ReportHash}_{exportExtension}.zip";
                string exportTo = Path.Combine(REPORTS_EXPORT_PATH, exportFileName);
                if (File.Exists(exportTo))
                {
                    File.Delete(exportTo);
                }
                ZipFile.CreateFromDirectory(exportPath, exportTo, CompressionLevel.NoCompression, includeBaseDirectory: false);
            }

            return exportFileName;
        }

        #region Обработчики событий
        /// <summary>
        /// Обработчик события подгрузки ядра
        /// </summary>
        /// <param name="core"></param>
        private void OnCoreObtainHandler(CoreMarshal core)
        {
            try
            {
                using (var reports = core.GetObjectsByType("reports_web"))
                {
                    if (!reports.Any())
                    {
                        SharedLoggerManager.GetLogger().Warning("WARNING! no reports_web object!");
                        return;
                    }

                    _reportsObject = reports.First();
                    PresetsManager.Instance.SetCore(core);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }


            LoadPlugins();
            LoadReports();
        }

        private void _client_OnFEClientConnectionChanged(string cId, string uId, FEClientConnectionState status)
        {
            switch (status)
            {
                case FEClientConnectionState.Connected:
                    {
                        SendLogEvent(true, Guid.Parse(uId));
                        break;
                    }
                case FEClientConnectionState.Disconnected:
                    {
                        SendLogEvent(false, Guid.Parse(uId));
                        lock (_pluginsLock)
                        {
                            foreach (var guid in _plugins.Where(x => x.Value.ConnectionId == cId).Select(x => x.Key))
                                _plugins.Remove(guid);
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
