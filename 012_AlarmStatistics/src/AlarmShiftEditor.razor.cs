/*
 * Renders the parameter editor for the shift incident report. It shows a read-only begin/end
 * range, a "Split actions" checkbox and an object tree that receives RequestCOChildsFunc as a
 * named cascading value. On initialization it assigns TR from the cached localization file.
 * Outside history mode it then copies DateBegin and DateEnd from the deserialized result of
 * GetData(1). A begin date of DateTime.MaxValue, which AlarmShiftPlugin returns when it finds no
 * switch event, opens NoSwitchDialog both at startup and during ValidateParams. ValidateParams
 * also adds any message from the tree's own Validate call.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Tools;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using MudBlazor;

using System.Collections.Frozen;

namespace AlarmStatistics;

public class AlarmShiftEditor : AlarmEditor
{
	[Inject] private IDialogService DialogService { get; set; } = null!;
	[Inject] private ICacheLocalesService CacheTR { get; set; } = null!;

	public override Guid PluginGUID => AlarmShiftPluginInfo.PLUGIN_GUID;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudStack>(0);
		builder.AddComponentParameter(1, "Spacing", 0);
		builder.AddComponentParameter(2, "Class", "mud-height-full overflow-x-hidden overflow-y-scroll");
		// The range picker is always read-only, so the begin and end values normally come only
		// from the stored parameters read in OnInitializedAsync.
		builder.AddAttribute(3, "ChildContent", new RenderFragment(content =>
		{
			content.OpenComponent<RangeDateTime>(4);
			content.AddComponentParameter(5, "ReadOnly", true);
			content.AddComponentParameter(6, "BeginDateTime", _beginDate);
			content.AddComponentParameter(7, "BeginDateTimeChanged", EventCallback.Factory.Create<DateTime?>(this, value => _beginDate = value));
			content.AddComponentParameter(8, "EndDateTime", _endDate);
			content.AddComponentParameter(9, "EndDateTimeChanged", EventCallback.Factory.Create<DateTime?>(this, value => _endDate = value));
			content.CloseComponent();

			content.OpenComponent<MudCheckBox<bool>>(11);
			content.AddComponentParameter(12, "Color", Color.Primary);
			content.AddComponentParameter(13, "Dense", true);
			content.AddComponentParameter(14, "Class", "ml-1");
			// In history mode the checkbox only displays the stored choice.
			content.AddComponentParameter(15, "ReadOnly", IsHistory);
			content.AddComponentParameter(16, "Value", _splitActions);
			content.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _splitActions = value));
			content.AddAttribute(18, "ChildContent", new RenderFragment(label => label.AddContent(19, TR["Split actions"])));
			content.CloseComponent();

			// Any descendant that declares a cascading parameter named RequestChildsFunc of this
			// delegate type receives RequestCOChildsFunc.
			content.OpenComponent<CascadingValue<Func<string, Task<HashSet<CoreObject>>>>>(21);
			content.AddComponentParameter(22, "Value", new Func<string, Task<HashSet<CoreObject>>>(RequestCOChildsFunc));
			content.AddComponentParameter(23, "Name", "RequestChildsFunc");
			content.AddAttribute(24, "ChildContent", new RenderFragment(tree =>
			{
				tree.OpenComponent<FastTreeView<CoreObject>>(25);
				tree.AddComponentParameter(26, "Data", _coreObjects);
				tree.AddComponentParameter(27, "ShowPartlyCheck", true);
				tree.AddComponentParameter(28, "SendDataAction", new Action<string, byte>(SendData));
				tree.AddComponentParameter(29, "SetPresetAction", new Action<string, byte>(SetPreset));
				tree.AddComponentParameter(30, "Presets", _objectsTemplates);
				// The captured reference is what ValidateParams uses to run the tree's validation;
				// until the tree renders it stays null.
				tree.AddComponentReferenceCapture(33, value => ObjectsTreeView = (FastTreeView<CoreObject>)value);
				tree.CloseComponent();
			}));
			content.CloseComponent();
		}));
		builder.CloseComponent();
	}

	protected override async Task OnInitializedAsync()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/reports/plugins/AlarmStatistics.dll.tr");
		// Parameters are read only when TryDeserialize succeeds and yields a non-null model;
		// otherwise the dates keep their current values.
		if (!IsHistory && Helpers.TryDeserialize(await GetData(1), out ParamsModel? paramsModel, true) && paramsModel is not null)
		{
			_beginDate = paramsModel.DateBegin;
			_endDate = paramsModel.DateEnd;

			if (_beginDate == DateTime.MaxValue)
			{
				await DialogService.ShowAsync<NoSwitchDialog>(TR["Switch not found!"]);
			}
		}
		// The base initialization runs only after the localization and the dates are set.
		await base.OnInitializedAsync();
	}

	public override string[] ValidateParams()
	{
		var errors = new List<string>();

		if (_beginDate == DateTime.MaxValue)
		{
			errors.Add(TR["There are no switches for this user!"]);
			// ShowNoSwitchMessage is async void and is not awaited, so the error list is returned
			// without waiting for the dialog.
			ShowNoSwitchMessage();
		}

		// When the tree reference is still null, s is null and no tree error is added.
		var s = ObjectsTreeView?.Validate();
		if (!string.IsNullOrEmpty(s))
		{
			errors.Add(s);
		}
		// An empty array results when neither the date check nor the tree check reports a problem.
		return [.. errors];
	}

	private async void ShowNoSwitchMessage()
	{
		await DialogService.ShowAsync<NoSwitchDialog>(TR["Report cannot be generated!"]);
	}
}
