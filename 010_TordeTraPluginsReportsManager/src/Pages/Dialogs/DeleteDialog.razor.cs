/*
 * Confirmation dialog for deleting a named report. It loads translated texts when it starts and
 * closes with true on confirm, or cancels.
 */
using TordeTra.Shared.Blazor.Services;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Pages.Dialogs
{
	public partial class DeleteDialog : ComponentBase
	{
		private ILocalesService TR = new LocalesService();


		[Inject]
		private ICacheLocalesService CacheTR { get; set; } = null!;

		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = null!;
		[Parameter]
		public string ReportName { get; set; } = "";

		/// <summary>
		/// Until the asynchronous load finishes, TR holds a default LocalesService. StateHasChanged
		/// then re-renders with the loaded texts.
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
