/*
 * Notice dialog with only an acknowledge action. It loads translated texts, then closes with true.
 */
using TordeTra.Shared.Blazor.Services;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Pages.Dialogs
{
	public partial class LimitExceedDialog : ComponentBase
	{
		private ILocalesService TR = new LocalesService();


		[Inject]
		private ICacheLocalesService CacheTR { get; set; } = null!;

		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = null!;

		protected override async void OnInitialized()
		{
			TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");
			// InvokeAsync re-renders on the component's dispatcher, because this async void method
			// continues after its await.
			await InvokeAsync(StateHasChanged);
		}

		private void Submit() => MudDialog.Close(DialogResult.Ok(true));
	}
}
