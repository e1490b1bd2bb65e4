/*
 * Hosts a report plugin's editor beside a preview of the report it produces, and drives report
 * generation, printing and export for one plugin instance. OnInitializedAsync loads translations,
 * resolves the plugin for history entries, subscribes to report events on the cascaded
 * DataService, and asks the client for an InstanceGuid and the editor component type. RenderEditor
 * renders that type with callbacks bound to the InstanceGuid, then wires the client's Update and
 * PresetUpdate events to the captured editor. A Generate click validates and sends the editor's
 * parameters, and SetReport turns each reply or completion event into the URL, preview and flags
 * that the render methods read. Dispose detaches every handler.
 */
using FastReport;
using FastReport.Web;
using FastReport.Web.Blazor.Components;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Plugins.ReportsManager.Pages.Dialogs;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Plugins.ReportsManager.Shared.Tools;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.ProxyClients;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Pages;

/// <summary>
/// Implements IDisposable so that handlers attached to the shared DataService and its client are
/// removed when the component goes away.
/// </summary>
public class ReportEditor : ComponentBase, IDisposable
{
	[Parameter]
	public bool GenerateOnOpen { get; set; }

	/// <summary>
	/// Every server call and report event goes through this cascaded service, so the component does
	/// nothing useful without it.
	/// </summary>
	[CascadingParameter]
	public DataService Data { get; set; }

	[Parameter]
	public ReportPlugin? Plugin { get; set; }

	[Parameter]
	public EventCallback<ReportPlugin> PluginChanged { get; set; }

	/// <summary>
	/// Replaced by SetReport once a report is done or has ended, and pushed back through
	/// ReportChanged so a parent can two-way bind it.
	/// </summary>
	[Parameter]
	public ReportRequest? Report { get; set; }

	[Parameter]
	public EventCallback<ReportRequest> ReportChanged { get; set; }

	/// <summary>
	/// When true, OnInitializedAsync looks up the plugin from Report.PluginId and shows the stored
	/// report, and Generate stays disabled.
	/// </summary>
	[Parameter]
	public bool IsHistory { get; set; }

	/// <summary>
	/// Set to the preview path when a report is done and to null when it ended without a file;
	/// Print and Export are enabled only while it is non-empty.
	/// </summary>
	[Parameter]
	public string ReportURL { get; set; }

	[Parameter]
	public EventCallback<string> ReportURLChanged { get; set; }

	/// <summary>
	/// Handed to DragDivider so that moving the divider re-renders the editor column with the new
	/// width from EditorStyle.
	/// </summary>
	private async Task Redraw() 
	{
		await InvokeAsync(StateHasChanged);
	}

	/// <summary>
	/// Hash of the report this component last handled; the OnReportDone handler accepts only events
	/// whose ReportHash equals it, and InitPlugin receives it, or 0 when null.
	/// </summary>
	public int? ReportHashCode { get; set; }

	/// <summary>
	/// Returned by InitPlugin and passed with every client call; Guid.Empty means initialisation
	/// failed, and then no editor type is loaded.
	/// </summary>
	public Guid InstanceGuid { get; private set; }

	/// <summary>
	/// True while a report is awaited; it disables Generate and makes RenderPreview show the
	/// waiting box with Cancel.
	/// </summary>
	public bool ReportRequested { get; set; }
	private bool IsCreateReportDisabled => ReportRequested || IsHistory;
	private bool IsPrintDisabled => string.IsNullOrEmpty(ReportURL);
	private bool IsExportDisabled => string.IsNullOrEmpty(ReportURL);
	
	[Inject]
	private IJSRuntime JS { get; set; }
	[Inject]
	private ICacheLocalesService CacheTR { get; set; }
	[Inject]
	private IDialogService DialogService { get; set; }
	[Inject]
	private NavigationManager NavigationManager { get; set; }
	private DragDivider _dragDivider;
	private WebReport? _webReport;

	/// <summary>
	/// Starts as a fresh LocalesService so that lookups in a render before OnInitializedAsync
	/// finishes have an object to read.
	/// </summary>
	private ILocalesService TR = new LocalesService();

	protected override async Task OnInitializedAsync()
	{
		// Loaded first, and followed by a re-render, so the toolbar and loading texts show
		// translated while the plugin is still initialising.
		TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");

		await InvokeAsync(StateHasChanged);

		// For a history entry the plugin is taken from the stored request, reported to the parent,
		// and the stored report is shown through SetReport.
		if (IsHistory && Report != null)
		{
			Plugin = Data.GetReportPlugins()?.Find(x => x.Id == Report.PluginId);
			await PluginChanged.InvokeAsync(Plugin);
			await InvokeAsync(() => SetReport(Report));
		}

		// Without a plugin no events are subscribed and no instance is created, so the editor
		// panel keeps its waiting box.
		if (Plugin == null) return;
		
		// Only a finished report for this plugin whose hash equals ReportHashCode is applied; for
		// example, with ReportHashCode 42 an event with ReportHash 7 is ignored. The call goes
		// through InvokeAsync so the state change runs on the renderer's context.
		_onReportDone = async (ReportRequest rr) =>
		{
			if (rr.PluginId == Plugin.Id && ReportHashCode == rr.ReportHash)
				await InvokeAsync(() => SetReport(rr));
		};
		Data.OnReportDone += _onReportDone;
		_onReportDelete = (rr) =>
		{
			if (rr.PluginId == Plugin.Id && ReportHashCode == rr.ReportHash) { }
		};
		Data.OnReportDelete += _onReportDelete;

		// The instance is created with the current hash, or 0 when none is known yet, and the
		// returned GUID identifies it from here on.
		var iGuid = await Data.GetClient().InitPlugin(Plugin.Id, ReportHashCode.GetValueOrDefault());
		InstanceGuid = iGuid;
		
		// The editor type is fetched only for a created instance; otherwise _editorType stays
		// null.
		if (InstanceGuid != Guid.Empty)
		{ 
			_editorType = await Data.GetPluginEditorType(Plugin.Id);
		
			if(_editorType == null)
				Console.WriteLine("ERROR: plugin editor doesn't load!!!");
		}
		else 
			Console.WriteLine($"ERROR: plugin editor doesn't inited! InstanceGuid: {InstanceGuid}");
	}

	/// <summary>
	/// Component type rendered by RenderEditor; while null, the editor panel shows the loading box.
	/// </summary>
	protected Type? _editorType;
	/// <summary>
	/// Editor instance captured at render; it supplies ValidateParams, GetJParams and the
	/// OnPluginInited event.
	/// </summary>
	protected BaseFEPlugin _plugin;

	/// <summary>
	/// The handler delegates are kept in fields so Dispose and the reference capture can remove the
	/// same instances they added.
	/// </summary>
	private Action<ReportRequest>? _onReportDone;
	private Action<ReportRequest>? _onReportDelete;
	private ReportsManagerEvents.UpdateEventHandler? _onClientUpdate;
	private ReportsManagerEvents.PresetUpdateEventHandler? _onClientPresetUpdate;

	public void Dispose()
	{
		// Removing a null delegate has no effect, so these lines also hold when OnInitializedAsync
		// returned before subscribing.
		Data.OnReportDone -= _onReportDone;
		Data.OnReportDelete -= _onReportDelete;
		Data.GetClient().Update -= _onClientUpdate;
		Data.GetClient().PresetUpdate -= _onClientPresetUpdate;
	}

	/// <summary>
	/// Raised by the editor when it is ready; with GenerateOnOpen the report is requested at once,
	/// since its parameters come from the editor.
	/// </summary>
	private async Task OnPluginInited_Invoked()
	{
		if (GenerateOnOpen)
			await OnCreateReport_Click();
	}

	/// <summary>
	/// The attribute names must match the editor component's parameters; each callback forwards to
	/// the client with this component's InstanceGuid.
	/// </summary>
	protected RenderFragment RenderEditor() => __builder =>
	{
		if (_editorType == null) return;

		__builder.OpenComponent(0, _editorType);
		__builder.AddAttribute(1, "InstanceGuid", InstanceGuid);
		__builder.AddAttribute(2, "GetDataFunc", (Func<int, Task<string>>)GetData);
		__builder.AddAttribute(3, "GetDataWithArgsFunc", (Func<int, string, Task<string>>)GetDataWithArgs);
		__builder.AddAttribute(4, "SendDataAction", (Action<string, byte>)SendData);
		__builder.AddAttribute(5, "GetPresetsFunc", (Func<byte, Task<string>>)GetPresets);
		__builder.AddAttribute(6, "SetPresetAction", (Action<string, byte>)SetPreset);
		__builder.AddAttribute(7, "IsHistory", IsHistory);
		// Each time the editor reference is captured, the previous client handlers are removed
		// before new ones are added, so each event keeps one handler that forwards only data for
		// this editor's InstanceGUID.
		__builder.AddComponentReferenceCapture(8, (x) =>
		{
			_plugin = (BaseFEPlugin)x;
			_plugin.OnPluginInited += OnPluginInited_Invoked;
				
			Data.GetClient().Update -= _onClientUpdate;
			Data.GetClient().PresetUpdate -= _onClientPresetUpdate;
			_onClientUpdate = (iGuid, data) =>
			{
				if (iGuid == _plugin.InstanceGUID)
				{
				   _plugin.InvokeOnUpdate(data);
				}
			};
			_onClientPresetUpdate = (iGuid, data) =>
			{
				if (iGuid == _plugin.InstanceGUID)
				{
					_plugin.InvokeOnPresetUpdate(data);
				}
			};
			Data.GetClient().Update += _onClientUpdate;
			Data.GetClient().PresetUpdate += _onClientPresetUpdate;
		});
		__builder.CloseComponent();
	};

	/// <summary>
	/// Used as the download attribute of the hidden anchor written by BuildRenderTree.
	/// </summary>
	private string _exportedFileName = "";
 
	private async Task OnCreateReport_Click()
	{
		// Any validation message stops here, before ReportRequested is set, so Generate stays
		// enabled.
		if (ValidateParams().Length != 0) return;
		
		// Set before the request so the waiting box can show while the server replies.
		ReportRequested = true;

		var jParams = GetJParams();
		var x = await Data.SendReportRequest(InstanceGuid, jParams);
		// A finished report with these parameters opens the dialog. A new or still-running report
		// (ReportDone false, which SetReport waits for), a failed one and a null reply go straight to
		// SetReport; SetReport(null) clears ReportRequested so Generate is enabled again.
		if (x != null && x.ReportDone == true)
		{
			var dialog = await DialogService.ShowAsync<GenerateDialog>(TR["Generate"]);
			var result = await dialog.Result;
			
			// Only Generate (Ok) re-sends the request with the same InstanceGuid and parameters,
			// with the extra argument set to false, so a new report is made. Cancel, or a dialog
			// closed without a result, keeps the existing one.
			if (result?.Canceled == false)
				x = await Data.SendReportRequest(InstanceGuid, jParams, false);
		}
		// The reply sets ReportHashCode, by which the OnReportDone handler takes the finished report.
		await SetReport(x);
	}
	
	/// <summary>
	/// Passes the preview URL to the page's printReport function; the button is disabled until that
	/// URL exists.
	/// </summary>
	private async Task OnPrint_Click()
	{
		await JS.InvokeVoidAsync("printReport", ReportURL);
	}
	
	/// <summary>
	/// Export runs in the order flag, server export, file name, re-render, then download; the flag
	/// swaps the menu activator for a spinner meanwhile.
	/// </summary>
	private async Task OnExport_Click(ExportFormatEnum exportFormat)
	{
		if(Report == null) return;

		_waitingForExport = true;
		
		var exportedReportFile = await Data.GetClient().ExportReport(Report, exportFormat);
		
		if (exportedReportFile != null)
		{
			// The extension is the text after the last dot, so "12.pdf" gives "pdf"; a name
			// without a dot yields the whole name.
			var ext = new List<string>(exportedReportFile.Split('.'))?.Last();
			_exportedFileName = Helpers.MakeExportFileName(Plugin, Report, ext);
			
			Console.WriteLine($"exportedReportFile: {exportedReportFile}, _exportedFileName: {_exportedFileName}");  
			
			// The re-render puts the new _exportedFileName on the hidden anchor before
			// downloadFile uses it.
			await InvokeAsync(StateHasChanged);
			
			var s = await Data.GetReportsFilesClient().GetExportFile(exportedReportFile);
			var streamRef = new DotNetStreamReference(s);
			
			Console.WriteLine($"stream: {s}");

			// Report.ReportHash is also the id of the hidden anchor that BuildRenderTree renders,
			// which ties this call to that element.
			await JS.InvokeVoidAsync("downloadFile", Report.ReportHash, streamRef);
		}
			 
		// Reached also when the export returned null, so the menu is enabled again in every case
		// that returns normally.
		_waitingForExport = false;
		await InvokeAsync(StateHasChanged);
	}

	bool _waitingForExport = false;

	/// <summary>
	/// Declared async void to fit the Action that LoadingBox takes; it only asks the client to
	/// abort this instance, and ReportRequested stays as is until SetReport receives a new state.
	/// </summary>
	private async void CancelClicked()
	{
		await Data.GetClient().AbortReport(InstanceGuid);
	}
	
	private async Task<string> GetData(int type)
	{
		var response = await Data.GetClient().GetData(InstanceGuid, type);
		
		// A null reply becomes an empty string, so the editor always receives a string;
		// GetDataWithArgs and GetPresets do the same.
		return response ?? "";
	}
	
	private async Task<string> GetDataWithArgs(int type, string jArgs)
	{
		var response = await Data.GetClient().GetDataWithArgs(InstanceGuid, type, jArgs);
		
		return response ?? "";
	}
	
	/// <summary>
	/// Async void to match the Action&lt;string, byte&gt; handed to the editor as SendDataAction;
	/// SetPreset has the same form.
	/// </summary>
	private async void SendData(string data, byte dataType)
	{
		await Data.GetClient().SendData(InstanceGuid, data, dataType);
	}
	
	private async Task<string> GetPresets(byte type)
	{
		var response = await Data.GetClient().GetPresets(InstanceGuid, type);
		
		return response ?? "";
	}
	
	private async void SetPreset(string data, byte type)
	{
		await Data.GetClient().SetPreset(InstanceGuid, data, type);
	}

	/// <summary>
	/// Returns an empty array before an editor is captured, which lets OnCreateReport_Click go on.
	/// </summary>
	public string[] ValidateParams()
	{
		if (_plugin != null)
			return _plugin.ValidateParams();

		return [];
	}
	
	/// <summary>
	/// Without an editor the literal "no plugin" is returned as the parameter string.
	/// </summary>
	public string GetJParams()
	{
		if(_plugin != null)
			return _plugin.GetJParams();

		return "no plugin";
	}

	/// <summary>
	/// Branches on the nullable ReportDone: true shows the finished report, null means it ended
	/// without a file, false means it is still running; a null request only clears ReportRequested.
	/// </summary>
	public async Task SetReport(ReportRequest? rr)
	{
		if (rr != null)
		{
			// Stored for every non-null request, so a later OnReportDone event with the same hash
			// is picked up.
			ReportHashCode = rr.ReportHash;

			if (rr.ReportDone == true)
			{
				// With ReportHash 12345 the URL is "/ReportsFiles/getPreviewFile/12345.pdf"; it is
				// set even for FPX previews because Print and Export depend on it.
				ReportURL = $"/ReportsFiles/getPreviewFile/{ReportHashCode}.pdf";

				// FPX plugins load the prepared report file into a WebReport that RenderPreview
				// shows in a WebReportContainer, as one page with embedded pictures.
				if (Plugin != null && Plugin.IsFpxPreview)
				{
					var s = await Data.GetReportsFilesClient().GetPreviewFpxFile($"{ReportHashCode}.fpx");

					var report = new Report();
					report.LoadPrepared(s);

					_webReport = new WebReport
					{
						Report = report,
						EmbedPictures = true
					};

					_webReport.SinglePage = true;
				}

				ReportRequested = false;
				Report = rr;
				
				await ReportURLChanged.InvokeAsync(ReportURL);
				await ReportChanged.InvokeAsync(rr);

				// A report cut at the row limit is still shown, with a warning dialog whose result
				// is not awaited.
				if (rr.ExceedRowsLimit)
				{
					await DialogService.ShowAsync<LimitExceedDialog>(TR["Report might be not full"]);
				}
			} else if(rr.ReportDone == null)
			{
				// The URL and preview are cleared while the request is kept, so RenderPreview
				// shows the aborted or error box according to Report.Aborted.
				ReportURL = null;
				_webReport = null;
				Report = rr;
				ReportRequested = false;

				await ReportURLChanged.InvokeAsync(ReportURL);
				await ReportChanged.InvokeAsync(rr);
			  
			}else if(rr.ReportDone == false)
			{
				// Still running: the waiting box stays until OnReportDone delivers the finished
				// request with the same hash.
				ReportRequested = true;
			}
		}
		else
		{
			ReportRequested = false;
		}
		
		await InvokeAsync(StateHasChanged);
	}
	
	private string EditorStyle()
	{
	   // Width and min-width both follow the divider's last X position, so the editor column keeps
	   // the dragged width.
	   return $"height: 100%; max-height: 100%; width: {_dragDivider?.LastPosX}px; min-width: {_dragDivider?.LastPosX}px;";
	}

	/// <summary>
	/// SVG markup strings handed to MudBlazor Icon parameters.
	/// </summary>
	private const string GenerateIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M12,2C6.48,2,2,6.48,2,12s4.48,10,10,10s10-4.48,10-10S17.52,2,12,2z M9.5,16.5v-9l7,4.5L9.5,16.5z\"/></g>";
	private const string PrintIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 8H5c-1.66 0-3 1.34-3 3v6h4v4h12v-4h4v-6c0-1.66-1.34-3-3-3zm-3 11H8v-5h8v5zm3-7c-.55 0-1-.45-1-1s.45-1 1-1 1 .45 1 1-.45 1-1 1zm-1-9H6v4h12V3z\"/>";
	private const string DownloadIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";
	private const string PdfIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.060 0-1.92-0.86-1.92-1.92v0-15.36c0-1.060 0.86-1.92 1.92-1.92v0zM10.176 11.424c-0.019 0.038-0.278 1.69-2.016 4.502 0 0-3.36 1.747-2.563 3.053 0.643 1.037 2.227-0.038 3.59-2.573 0 0 1.747-0.614 4.070-0.787 0 0 3.706 1.661 4.214-0.106 0.499-1.786-2.938-1.382-3.552-1.2 0 0-1.92-1.296-2.4-3.082 0 0 1.094-3.792-0.586-3.744s-1.046 3.005-0.758 3.936zM10.954 12.423c0.029 0.010 0.451 1.162 1.814 2.362 0 0-2.237 0.442-3.254 0.864 0 0 0.96-1.661 1.44-3.226zM14.726 15.034c0.557-0.154 2.237 0.144 2.17 0.461-0.058 0.317-2.17-0.461-2.17-0.461zM7.939 16.8c-0.509 1.19-1.382 1.92-1.603 1.92s0.672-1.536 1.603-1.92zM10.954 10.147c0-0.067-0.346-2.112 0-2.064 0.518 0.077 0 1.997 0 2.064z\"/>";
	private static readonly string WordIcon = "<path d=\"M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.920v0-11.52l-5.76-5.76zM15.072 19.68h-1.344l-1.728-6.528-1.728 6.528h-1.344l-2.112-8.64h1.44l1.344 6.528 1.728-6.528h1.248l1.728 6.528 1.344-6.528h1.44l-2.016 8.64zM12.96 9.12v-5.28l5.28 5.28h-5.28z\"/>".Replace("1.920v0-11.52", "1.92v0-11.52");
	private const string ExcelIcon = "<path d=\"M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.648 19.68h-1.728l-1.92-3.264-1.92 3.264h-1.728l2.784-4.32-2.784-4.32h1.728l1.92 3.264 1.92-3.264h1.728l-2.784 4.32 2.784 4.32zM12.96 9.12v-5.28l5.28 5.28h-5.28z\"/>";
	private const string DocumentIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM14.88 17.76v-1.92h-8.64v1.92h8.64zM17.76 13.92v-1.92h-11.52v1.92h11.52z\"/>";
	private const string ImageIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM6.24 19.68h11.52v-7.68l-3.84 3.84-1.92-1.92-5.76 5.76zM8.16 9.12c-1.060 0-1.92 0.86-1.92 1.92v0c0 1.060 0.86 1.92 1.92 1.92v0c1.060 0 1.92-0.86 1.92-1.92v0c0-1.060-0.86-1.92-1.92-1.92v0z\"/>";
	private const string CodeIcon = "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM6.355 15.36l3.59 3.59 1.363-1.354-2.237-2.237 2.237-2.237-1.363-1.354-3.59 3.59zM17.069 15.36l-3.59-3.59-1.363 1.354 2.237 2.237-2.237 2.237 1.363 1.354 3.59-3.59z\"/>";
	private const string WarningIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>";
	private const string ErrorIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-2h2v2zm0-4h-2V7h2v6z\"/>";

	/// <summary>
	/// One export menu entry per row; Text is looked up through TR, and a null IconColor leaves the
	/// menu item's default color.
	/// </summary>
	private static readonly (ExportFormatEnum Format, string Text, string Icon, Color? IconColor)[] ExportItems =
	[
		(ExportFormatEnum.PDF, "PDF", PdfIcon, Color.Error),
		(ExportFormatEnum.DOC, "DOC", WordIcon, Color.Primary),
		(ExportFormatEnum.XLS, "XLS", ExcelIcon, Color.Success),
		(ExportFormatEnum.ODT, "OpenOffice Writer", DocumentIcon, Color.Primary),
		(ExportFormatEnum.ODS, "OpenOffice Calc", ExcelIcon, Color.Success),
		(ExportFormatEnum.PNG, "PNG", ImageIcon, Color.Warning),
		(ExportFormatEnum.HTML, "HTML", CodeIcon, null),
		(ExportFormatEnum.CSV, "CSV", CodeIcon, null),
		(ExportFormatEnum.TXT, "TXT", DocumentIcon, null),
	];

	/// <summary>
	/// The paper fills the viewport height minus 113px; the hidden anchor exists only while Report
	/// is set and carries its hash as id.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudPaper>(0);
		__builder.AddComponentParameter(1, "Height", "calc(100vh - 113px)");
		__builder.AddComponentParameter(2, "Width", "100%");
		__builder.AddComponentParameter(3, "Class", "d-flex pa-2");
		__builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderLayout);
		__builder.CloseComponent();

		if (Report != null)
		{
			__builder.OpenElement(5, "a");
			// Stops click propagation from the hidden anchor to parent elements.
			__builder.AddEventStopPropagationAttribute(6, "onclick", true);
			__builder.AddAttribute(7, "id", (object)Report.ReportHash);
			__builder.AddAttribute(8, "style", "display: none");
			__builder.AddAttribute(9, "download", _exportedFileName);
			__builder.CloseElement();
		}
	}

	/// <summary>
	/// Three columns: the editor stack sized by EditorStyle, the divider (default 400, limits 380
	/// to 630) and the preview filling the rest.
	/// </summary>
	private void RenderLayout(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudStack>(0);
		__builder.AddComponentParameter(1, "Style", EditorStyle());
		__builder.AddComponentParameter(2, "Spacing", 2);
		__builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderEditorPanel);
		__builder.CloseComponent();

		__builder.OpenComponent<DragDivider>(4);
		__builder.AddComponentParameter(5, "Redraw", (Func<Task>)Redraw);
		__builder.AddComponentParameter(6, "Default", 400d);
		__builder.AddComponentParameter(7, "Min", (double?)380);
		__builder.AddComponentParameter(8, "Max", (double?)630);
		__builder.AddComponentReferenceCapture(9, x => _dragDivider = (DragDivider)x);
		__builder.CloseComponent();

		__builder.OpenComponent<MudStack>(10);
		__builder.AddComponentParameter(11, "Spacing", 2);
		__builder.AddComponentParameter(12, "Style", "height: 100%; width: 100%;");
		__builder.AddAttribute(13, "ChildContent", (RenderFragment)(stack =>
		{
			stack.OpenComponent<MudPaper>(0);
			stack.AddComponentParameter(1, "Elevation", 5);
			stack.AddComponentParameter(2, "Width", "100%");
			stack.AddComponentParameter(3, "Height", "100%");
			stack.AddAttribute(4, "ChildContent", (RenderFragment)RenderPreview);
			stack.CloseComponent();
		}));
		__builder.CloseComponent();
	}

	/// <summary>
	/// Toolbar on top and editor below; the editor paper's max height leaves 56px for the toolbar,
	/// and a loading box stands in until the editor type is known.
	/// </summary>
	private void RenderEditorPanel(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudPaper>(0);
		__builder.AddComponentParameter(1, "Elevation", 25);
		__builder.AddAttribute(2, "ChildContent", (RenderFragment)(paper =>
		{
			paper.OpenComponent<MudToolBar>(0);
			paper.AddComponentParameter(1, "Dense", true);
			paper.AddComponentParameter(2, "Class", "px-0");
			paper.AddAttribute(3, "ChildContent", (RenderFragment)RenderToolbar);
			paper.CloseComponent();
		}));
		__builder.CloseComponent();

		__builder.OpenComponent<MudPaper>(3);
		__builder.AddComponentParameter(4, "Elevation", 5);
		__builder.AddComponentParameter(5, "Width", "100%");
		__builder.AddComponentParameter(6, "Height", "100%");
		__builder.AddComponentParameter(7, "MaxHeight", "calc(100% - 56px)");
		__builder.AddAttribute(8, "ChildContent", (RenderFragment)(paper =>
		{
			if (_editorType != null)
			{
				paper.AddContent(0, RenderEditor());
				return;
			}

			RenderLoadingBox(paper, 1, "120px", TR["Waiting for editor..."]);
		}));
		__builder.CloseComponent();
	}

	private void RenderToolbar(RenderTreeBuilder __builder)
	{
		// Generate is disabled while a report is awaited or for history entries, and Print is
		// disabled until a preview URL exists.
		RenderToolButton(__builder, 0, TR["Generate"], GenerateIcon, OnCreateReport_Click, IsCreateReportDisabled);
		RenderToolButton(__builder, 1, TR["Print"], PrintIcon, OnPrint_Click, IsPrintDisabled);

		__builder.OpenComponent<MudMenu>(2);
		__builder.AddComponentParameter(3, "Size", Size.Medium);
		__builder.AddComponentParameter(4, "MaxHeight", (int?)250);
		__builder.AddComponentParameter(5, "Dense", true);
		// The export menu is disabled while an export runs or before a preview URL exists.
		__builder.AddComponentParameter(6, "Disabled", _waitingForExport || IsExportDisabled);
		__builder.AddAttribute(7, "ActivatorContent", (RenderFragment)RenderExportActivator);
		__builder.AddAttribute(8, "ChildContent", (RenderFragment)(menu =>
		{
			foreach (var item in ExportItems)
			{
				menu.OpenComponent<MudMenuItem>(0);
				// Each loop pass has its own item variable, so every menu item exports its own
				// format.
				menu.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnExport_Click(item.Format)));
				menu.AddComponentParameter(2, "Icon", item.Icon);
				if (item.IconColor.HasValue)
					menu.AddComponentParameter(3, "IconColor", item.IconColor.Value);
				menu.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, TR[item.Text])));
				menu.CloseComponent();
			}
		}));
		__builder.CloseComponent();
	}

	/// <summary>
	/// The region gives each button its own sequence numbers, so several calls with different
	/// sequence values do not collide.
	/// </summary>
	private void RenderToolButton(RenderTreeBuilder __builder, int sequence, string text, string icon, Func<Task> onClick, bool disabled)
	{
		__builder.OpenRegion(sequence);
		__builder.OpenComponent<MudTooltip>(0);
		__builder.AddComponentParameter(1, "Text", text);
		__builder.AddComponentParameter(2, "Duration", 0d);
		__builder.AddComponentParameter(3, "Delay", 0d);
		__builder.AddAttribute(4, "ChildContent", (RenderFragment)(tooltip =>
		{
			tooltip.OpenComponent<MudIconButton>(0);
			tooltip.AddComponentParameter(1, "Icon", icon);
			tooltip.AddComponentParameter(2, "Color", Color.Inherit);
			tooltip.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
			tooltip.AddComponentParameter(4, "Disabled", disabled);
			tooltip.CloseComponent();
		}));
		__builder.CloseComponent();
		__builder.CloseRegion();
	}

	/// <summary>
	/// While exporting, a spinner is drawn over the download icon; otherwise a tooltip button
	/// without its own OnClick is shown and the surrounding MudMenu handles the click.
	/// </summary>
	private void RenderExportActivator(RenderTreeBuilder __builder)
	{
		if (_waitingForExport)
		{
			__builder.OpenComponent<MudStack>(0);
			__builder.AddComponentParameter(1, "Justify", (Justify?)Justify.Center);
			__builder.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
			__builder.AddAttribute(3, "ChildContent", (RenderFragment)(stack =>
			{
				stack.OpenComponent<MudIcon>(0);
				stack.AddComponentParameter(1, "Icon", DownloadIcon);
				stack.AddComponentParameter(2, "Class", "object-center absolute");
				stack.CloseComponent();

				stack.OpenComponent<MudProgressCircular>(3);
				stack.AddComponentParameter(4, "Indeterminate", true);
				stack.CloseComponent();
			}));
			__builder.CloseComponent();
			return;
		}

		__builder.OpenComponent<MudTooltip>(4);
		__builder.AddComponentParameter(5, "Text", TR["Download"]);
		__builder.AddComponentParameter(6, "Duration", 0d);
		__builder.AddComponentParameter(7, "Delay", 0d);
		__builder.AddAttribute(8, "ChildContent", (RenderFragment)(tooltip =>
		{
			tooltip.OpenComponent<MudIconButton>(0);
			tooltip.AddComponentParameter(1, "Icon", DownloadIcon);
			tooltip.AddComponentParameter(2, "Color", Color.Inherit);
			tooltip.AddComponentParameter(3, "Disabled", IsExportDisabled);
			tooltip.CloseComponent();
		}));
		__builder.CloseComponent();
	}

	/// <summary>
	/// Checked in order: a ready URL shows a PDF embed for non-FPX plugins or the
	/// WebReportContainer once loaded; then a pending request shows the waiting box with Cancel;
	/// then an ended report shows the aborted or error box; otherwise nothing is drawn.
	/// </summary>
	private void RenderPreview(RenderTreeBuilder __builder)
	{
		if (ReportURL != null && !ReportRequested)
		{
			if (Plugin != null && !Plugin.IsFpxPreview)
			{
				__builder.OpenElement(0, "embed");
				__builder.AddAttribute(1, "src", ReportURL);
				__builder.AddAttribute(2, "style", "width: 100%; height: 100%;");
				__builder.AddAttribute(3, "type", "application/pdf");
				__builder.CloseElement();
			}
			else if (_webReport != null)
			{
				__builder.OpenComponent<WebReportContainer>(4);
				__builder.AddComponentParameter(5, "WebReport", _webReport);
				__builder.CloseComponent();
			}
		}
		else if (ReportRequested)
		{
			RenderLoadingBox(__builder, 6, "140px", TR["Waiting for report..."], cancelClicked: CancelClicked);
		}
		else if (Report != null)
		{
			if (Report.Aborted)
				RenderLoadingBox(__builder, 7, "120px", TR["Report aborted!"], WarningIcon, Color.Warning);
			else
				RenderLoadingBox(__builder, 8, "120px", TR["Error occured while generating report!"], ErrorIcon, Color.Error);
		}
	}

	/// <summary>
	/// Optional parameters are added only when given, so LoadingBox keeps its own defaults; the
	/// width is fixed at 200px and the region isolates sequence numbers per call.
	/// </summary>
	private static void RenderLoadingBox(RenderTreeBuilder __builder, int sequence, string height, string text, string? icon = null, Color? iconColor = null, Action? cancelClicked = null)
	{
		__builder.OpenRegion(sequence);
		__builder.OpenComponent<LoadingBox>(0);
		if (cancelClicked != null)
			__builder.AddComponentParameter(1, "CancelClicked", cancelClicked);
		__builder.AddComponentParameter(2, "Width", "200px");
		__builder.AddComponentParameter(3, "Height", height);
		__builder.AddComponentParameter(4, "Text", text);
		if (icon != null)
			__builder.AddComponentParameter(5, "Icon", icon);
		if (iconColor.HasValue)
			__builder.AddComponentParameter(6, "IconColor", iconColor.Value);
		__builder.CloseComponent();
		__builder.CloseRegion();
	}
}
