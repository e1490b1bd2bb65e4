/*
 * Renders a paged, sortable table of report requests whose rows are fetched on demand from the
 * cascaded data service, with a status icon, period, template name, date, author and view/delete
 * buttons per row. The table calls ServerReload for each page, which passes the table state to the
 * data service. Deleting a report puts it in a pending set that disables its buttons until the
 * service raises its list-updated event. That event clears the set and reloads the table. Viewing
 * a report pushes it to the parent through the two-way SelectedReport binding and then fires
 * OnNextClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using TordeTra.Plugins.ReportsManager.Pages.Dialogs;
using TordeTra.Shared.Blazor.Services;

namespace TordeTra.Plugins.ReportsManager.Pages;
public class ReportsHistory : ComponentBase, IDisposable
{
	/// <summary>
	/// Filled by the reference capture during rendering; the list-updated handler uses it to force
	/// a reload, so it is only usable after the first render.
	/// </summary>
	MudTable<Data.ReportRequest> _reportsTable { get; set; }

	[Inject] private ICacheLocalesService CacheTR { get; set; }
	[Inject] private IDialogService DialogService { get; set; }
	/// <summary>
	/// Starts as a fresh LocalesService so labels can be looked up during the first render;
	/// OnInitializedAsync replaces it with the cached localization.
	/// </summary>
	private ILocalesService TR = new LocalesService();
	/// <summary>
	/// Cascaded from an ancestor and used without a null check in initialization, Dispose and every
	/// data call, so the component needs a DataService cascaded from an ancestor.
	/// </summary>
	[CascadingParameter] public Data.DataService Data { get; set; }
	[Parameter] public Data.ReportRequest SelectedReport { get; set; }
	[Parameter] public EventCallback<Data.ReportRequest> SelectedReportChanged { get; set; }
	[Parameter] public EventCallback OnNextClick { get; set; }

	/// <summary>
	/// Reports whose removal has been requested but not yet reflected by a list update. Membership
	/// disables the row's buttons and makes both click handlers return early, so one report cannot
	/// be removed twice.
	/// </summary>
	private HashSet<Data.ReportRequest> _pendingChangesList { get; set; } = [];

	private const string DateFormat = "dd.MM.yyyy HH:mm:ss";

	/// <summary>
	/// SVG path markup passed as the MudIcon Icon value.
	/// </summary>
	private const string WarningIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>";
	private const string ErrorIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-2h2v2zm0-4h-2V7h2v6z\"/>";
	private const string CheckIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.2L4.8 12l-1.4 1.4L9 19 21 7l-1.4-1.4L9 16.2z\"/>";
	private const string ViewIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4.5C7 4.5 2.73 7.61 1 12c1.73 4.39 6 7.5 11 7.5s9.27-3.11 11-7.5c-1.73-4.39-6-7.5-11-7.5zM12 17c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5zm0-8c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3z\"/>";
	private const string DeleteIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>";

	/// <summary>
	/// Each builder call takes a sequence number. Blazor diffs renders by these numbers, so each
	/// one must stay fixed to its position in the tree. A reorder needs new, still-unique numbers.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.AddMarkupContent(0, "<style>\n\t.selected {\n\tbackground-color: #1E88E5 !important;\n\t}\n\n\t.selected > td {\n\tcolor: white !important;\n\t}\n\n\t.selected > td .mud-input {\n\tcolor: white !important;\n\t}\n</style>\n\n");
		builder.OpenComponent<MudContainer>(1);
		builder.AddComponentParameter(2, "Fixed", true);
		builder.AddComponentParameter(3, "Style", "height: 100%; max-height:100%; width: 100%");
		builder.AddComponentParameter(4, "Class", "d-flex py-2");
		builder.AddAttribute(5, "ChildContent", (RenderFragment)(containerBuilder =>
		{
			containerBuilder.OpenComponent<MudTable<Data.ReportRequest>>(6);
			containerBuilder.AddComponentParameter(7, "Height", "100%");
			containerBuilder.AddComponentParameter(8, "Style", "width: 100%; max-height: calc(100vh - 241px)");
			// MudTable calls this delegate with paging and sort state whenever it needs a page,
			// including after ReloadServerData.
			containerBuilder.AddComponentParameter(9, "ServerData", new Func<TableState, CancellationToken, Task<TableData<Data.ReportRequest>>>(ServerReload));
			containerBuilder.AddComponentParameter(10, "FixedHeader", true);
			containerBuilder.AddComponentParameter(11, "Hover", true);
			containerBuilder.AddAttribute(12, "HeaderContent", (RenderFragment)(headerBuilder =>
			{
				// Each sortable header takes seven consecutive sequence numbers, from sequence to
				// sequence+6, so the next call starts seven higher (13, 20, 27…). The sort labels
				// are the strings the data service receives for sorting.
				AddSortableHeader(headerBuilder, 13, "status", TR["Status"], null);
				headerBuilder.AddMarkupContent(19, "\n\t\t\t");
				AddSortableHeader(headerBuilder, 20, "period", TR["Report period"], null);
				headerBuilder.AddMarkupContent(26, "\n\t\t\t");
				AddSortableHeader(headerBuilder, 27, "template", TR["Template"], null);
				headerBuilder.AddMarkupContent(33, "\n\t\t\t");
				// Only the date column sets an initial direction, so the first load is sorted by
				// date, newest first.
				AddSortableHeader(headerBuilder, 34, "date", TR["Date"], SortDirection.Descending);
				headerBuilder.AddMarkupContent(41, "\n\t\t\t");
				AddSortableHeader(headerBuilder, 42, "author", TR["Author"], null);
				headerBuilder.AddMarkupContent(48, "\n\t\t\t");
				headerBuilder.OpenComponent<MudTh>(49);
				headerBuilder.AddAttribute(50, "ChildContent", (RenderFragment)(labelBuilder =>
				{
					labelBuilder.AddContent(51, TR["Controls"]);
				}));
				headerBuilder.CloseComponent();
			}));
			containerBuilder.AddAttribute(52, "RowTemplate", (RenderFragment<Data.ReportRequest>)(report => rowBuilder =>
			{
				rowBuilder.OpenComponent<MudTd>(53);
				rowBuilder.AddComponentParameter(54, "DataLabel", TR["Status"]);
				rowBuilder.AddAttribute(55, "ChildContent", (RenderFragment)(cellBuilder =>
				{
					// Status mapping: no ReportDone value and Aborted gives the warning icon; no
					// value and not aborted gives the error icon; true gives the check icon; false
					// gives an indeterminate spinner for a report still in progress.
					if (!report.ReportDone.HasValue)
					{
						if (report.Aborted)
						{
							cellBuilder.OpenComponent<MudIcon>(56);
							cellBuilder.AddComponentParameter(57, "Icon", WarningIcon);
							cellBuilder.AddComponentParameter(58, "Color", Color.Warning);
							cellBuilder.CloseComponent();
							return;
						}
						cellBuilder.OpenComponent<MudIcon>(59);
						cellBuilder.AddComponentParameter(60, "Icon", ErrorIcon);
						cellBuilder.AddComponentParameter(61, "Color", Color.Error);
						cellBuilder.CloseComponent();
						return;
					}
					if (report.ReportDone.Value)
					{
						cellBuilder.OpenComponent<MudIcon>(62);
						cellBuilder.AddComponentParameter(63, "Icon", CheckIcon);
						cellBuilder.AddComponentParameter(64, "Color", Color.Success);
						cellBuilder.CloseComponent();
						return;
					}
					cellBuilder.OpenComponent<MudProgressCircular>(65);
					cellBuilder.AddComponentParameter(66, "Size", Size.Small);
					cellBuilder.AddComponentParameter(67, "Color", Color.Default);
					cellBuilder.AddComponentParameter(68, "Indeterminate", true);
					cellBuilder.CloseComponent();
				}));
				rowBuilder.CloseComponent();
				rowBuilder.AddMarkupContent(69, "\n\t\t\t");
				rowBuilder.OpenComponent<MudTd>(70);
				rowBuilder.AddComponentParameter(71, "DataLabel", TR["Report period"]);
				rowBuilder.AddAttribute(72, "ChildContent", (RenderFragment)(cellBuilder =>
				{
					cellBuilder.AddContent(73, report.BeginDate.ToString(DateFormat));
					cellBuilder.AddContent(74, " - ");
					cellBuilder.AddContent(75, report.EndDate.ToString(DateFormat));
				}));
				rowBuilder.CloseComponent();
				rowBuilder.AddMarkupContent(76, "\n\t\t\t");
				rowBuilder.OpenComponent<MudTd>(77);
				rowBuilder.AddComponentParameter(78, "DataLabel", TR["Template"]);
				rowBuilder.AddAttribute(79, "ChildContent", (RenderFragment)(cellBuilder =>
				{
					cellBuilder.AddContent(80, GetTemplateName(report.PluginId));
				}));
				rowBuilder.CloseComponent();
				rowBuilder.AddMarkupContent(81, "\n\t\t\t");
				rowBuilder.OpenComponent<MudTd>(82);
				rowBuilder.AddComponentParameter(83, "DataLabel", TR["Date"]);
				rowBuilder.AddAttribute(84, "ChildContent", (RenderFragment)(cellBuilder =>
				{
					cellBuilder.AddContent(85, report.Date.ToString(DateFormat));
				}));
				rowBuilder.CloseComponent();
				rowBuilder.AddMarkupContent(86, "\n\t\t\t");
				rowBuilder.OpenComponent<MudTd>(87);
				rowBuilder.AddComponentParameter(88, "DataLabel", TR["Author"]);
				rowBuilder.AddAttribute(89, "ChildContent", (RenderFragment)(cellBuilder =>
				{
					cellBuilder.AddContent(90, report.Author);
				}));
				rowBuilder.CloseComponent();
				rowBuilder.AddMarkupContent(91, "\n\t\t\t");
				rowBuilder.OpenComponent<MudTd>(92);
				rowBuilder.AddComponentParameter(93, "DataLabel", TR["Controls"]);
				rowBuilder.AddAttribute(94, "ChildContent", (RenderFragment)(cellBuilder =>
				{
					cellBuilder.OpenComponent<MudIconButton>(95);
					cellBuilder.AddComponentParameter(96, "Icon", ViewIcon);
					// Both buttons read the pending set on each render, so StateHasChanged after a
					// removal request greys them out.
					cellBuilder.AddComponentParameter(97, "Disabled", IsControlsDisabled(report));
					cellBuilder.AddComponentParameter(98, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnViewReportClick(report)));
					cellBuilder.AddComponentParameter(99, "Variant", Variant.Filled);
					cellBuilder.AddComponentParameter(100, "Color", Color.Primary);
					cellBuilder.AddComponentParameter(101, "Size", Size.Medium);
					cellBuilder.CloseComponent();
					cellBuilder.AddMarkupContent(102, "\n\t\t\t\t");
					cellBuilder.OpenComponent<MudIconButton>(103);
					cellBuilder.AddComponentParameter(104, "Icon", DeleteIcon);
					cellBuilder.AddComponentParameter(105, "Disabled", IsControlsDisabled(report));
					cellBuilder.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRemoveReportClick(report)));
					cellBuilder.AddComponentParameter(107, "Variant", Variant.Filled);
					cellBuilder.AddComponentParameter(108, "Color", Color.Error);
					cellBuilder.AddComponentParameter(109, "Size", Size.Medium);
					cellBuilder.CloseComponent();
				}));
				rowBuilder.CloseComponent();
			}));
			containerBuilder.AddAttribute(110, "PagerContent", (RenderFragment)(pagerBuilder =>
			{
				pagerBuilder.OpenComponent<MudTablePager>(111);
				pagerBuilder.AddComponentParameter(112, "RowsPerPageString", TR["Rows per page"]);
				// The {first_item}, {last_item} and {all_items} placeholders are left for
				// MudTablePager to fill; only the word between them is localized.
				pagerBuilder.AddComponentParameter(113, "InfoFormat", "{first_item}-{last_item} " + TR["Of"] + " {all_items}");
				pagerBuilder.CloseComponent();
			}));
			// Captures the rendered MudTable instance into _reportsTable.
			containerBuilder.AddComponentReferenceCapture(114, value => _reportsTable = (MudTable<Data.ReportRequest>)value);
			containerBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}

	private static void AddSortableHeader(RenderTreeBuilder builder, int sequence, string sortLabel, string title, SortDirection? initialDirection)
	{
		// Opens a header cell holding a sort label that shows the given title.
		builder.OpenComponent<MudTh>(sequence);
		builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(thBuilder =>
		{
			thBuilder.OpenComponent<MudTableSortLabel<Data.ReportRequest>>(sequence + 2);
			thBuilder.AddComponentParameter(sequence + 3, "SortLabel", sortLabel);
			// The InitialDirection parameter is only added when a direction is given, so the other
			// columns keep the table's default unsorted state.
			if (initialDirection.HasValue)
				thBuilder.AddComponentParameter(sequence + 4, "InitialDirection", initialDirection.Value);
			thBuilder.AddAttribute(sequence + 5, "ChildContent", (RenderFragment)(labelBuilder =>
			{
				labelBuilder.AddContent(sequence + 6, title);
			}));
			thBuilder.CloseComponent();
		}));
		builder.CloseComponent();
	}

	protected override async Task OnInitializedAsync()
	{
		// Loads the localization file and replaces the default TR, then re-renders so the headers
		// and pager show the translated text.
		TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");

		await InvokeAsync(StateHasChanged);

		// The handler is kept in a field so Dispose can unsubscribe the same delegate instance. It
		// runs through InvokeAsync because the event may be raised from outside the renderer's
		// synchronization context.
		Data.OnReportsListUpdated += _onReportsListUpdated = async () =>
		{
			await InvokeAsync(async () =>
			{
				// The pending set is cleared before the reload, so after the reload no row is
				// marked as pending.
				_pendingChangesList.Clear();

				await _reportsTable.ReloadServerData();
			});

			await InvokeAsync(StateHasChanged);
		};
	}


	/// <summary>
	/// Holds the subscribed list-updated handler; null until OnInitializedAsync has run.
	/// </summary>
	private Action _onReportsListUpdated;

	public void Dispose() => Data.OnReportsListUpdated -= _onReportsListUpdated;

	/// <summary>
	/// The table state carries page, page size, sort label and direction. The cancellation token is
	/// not forwarded to the data service.
	/// </summary>
	private async Task<TableData<Data.ReportRequest>> ServerReload(TableState state, CancellationToken cts)
	{
		var result = await Data.GetReports_Mud(state);
		return result;
	}

	protected void OnViewReportClick(Data.ReportRequest report)
	{
		// A report with a removal in flight cannot be opened.
		if (_pendingChangesList.Contains(report))
			return;

		// Sets the local value and then notifies the parent through the binding callback, so the
		// parent holds the chosen report before OnNextClick fires.
		SelectedReport = report;
		SelectedReportChanged.InvokeAsync(SelectedReport);
		OnNextClick.InvokeAsync();
	}

	protected async Task OnRemoveReportClick(Data.ReportRequest report)
	{
		// Ignores a second delete click while the first removal is pending.
		if (_pendingChangesList.Contains(report))
			return;

		// Dialog label: the template name, a fixed separator word, then the report date in the
		// same format as the table.
		var parameters = new DialogParameters<DeleteDialog>
		{
			{ x => x.ReportName, GetTemplateName(report.PluginId) + " от " + report.Date.ToString("dd.MM.yyyy HH:mm:ss") }
		};
		var dialog = await DialogService.ShowAsync<DeleteDialog>(TR["Delete Report"], parameters);
		var result = await dialog.Result;
		// Only an explicit cancel stops the removal; a null result does not match the pattern, so
		// execution continues.
		if (result is { Canceled: true })
			return;

		// The report is marked pending before the remote call, so its buttons are already treated
		// as disabled while RemoveReport runs.
		_pendingChangesList.Add(report);

		await Data.GetClient().RemoveReport(report);

		// Re-renders so the disabled buttons appear. The row stays until the service's
		// list-updated event triggers a reload.
		StateHasChanged();
	}

	protected string GetTemplateName(Guid pluginId)
	{
		// Returns an empty string when the plugin list is null or has no plugin with this id. For
		// example, a report whose plugin has been removed shows a blank template cell.
		var plugin = Data.GetReportPlugins()?.Find(x => x.Id == pluginId);
		return plugin?.Name ?? "";
	}

	/// <summary>
	/// Returns true exactly when the report is in the pending-removal set.
	/// </summary>
	protected bool IsControlsDisabled(Data.ReportRequest report)
	{
		if (_pendingChangesList.Contains(report))
			return true;
		return false;
	}
}
