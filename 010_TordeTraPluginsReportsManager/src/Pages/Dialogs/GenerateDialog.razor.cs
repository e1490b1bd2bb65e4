/*
 * Confirmation dialog for generating a report. It loads translated texts and closes with true, or
 * cancels.
 */
using TordeTra.Shared.Blazor.Services;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Pages.Dialogs
{
	public partial class GenerateDialog : ComponentBase
	{
		private ILocalesService TR = new LocalesService();


		[Inject]
		private ICacheLocalesService CacheTR { get; set; } = null!;

		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = null!;

		/// <summary>
		/// The first render uses a default LocalesService; the re-render after the await shows the
		/// cached translations.
		/// </summary>
		protected override async void OnInitialized()
		{
			TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");
			StateHasChanged();
		}
		private void Submit() => MudDialog.Close(DialogResult.Ok(true));
		private void Cancel() => MudDialog.Cancel();
	}
}
