/*
 * Code-behind for a loading box that shows sizing, text and icon parameters, loads its
 * translations from the cached locale service on initialization, and passes a cancel click to the
 * parent at most once.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

using TordeTra.Plugins.ReportsManager.Shared;
using TordeTra.Shared.Blazor.Services;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents;

public partial class LoadingBox : ComponentBase
{
	[Parameter] public string? Width { get; set; }
	[Parameter] public string? Height { get; set; }
	[Parameter] public string? Text { get; set; }
	[Parameter] public string? Icon { get; set; }
	[Parameter] public Color IconColor { get; set; }
	[Parameter] public Action? CancelClicked { get; set; }

	[Inject]
	private ICacheLocalesService CacheTR { get; set; } = null!;

	/// <summary>
	/// Starts as a fresh LocalesService so TR is non-null until the cached localization replaces
	/// it.
	/// </summary>
	private ILocalesService TR = new LocalesService();

	protected override async Task OnInitializedAsync()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");

		await base.OnInitializedAsync();
	}

	private bool _clicked = false;
	protected void OnCancelClick()
	{
		// Only the first click invokes CancelClicked; the flag is never reset here, so later
		// clicks are ignored.
		if (!_clicked)
		{
			_clicked = true;
			CancelClicked?.Invoke();
		}
	}
}
