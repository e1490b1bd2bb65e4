/*
 * Code-behind for one tab's view. It loads translations, switches the bound TabViewModel into
 * editor mode on "next", and colors the history and non-history switch buttons from the model's
 * IsHistory flag.
 */
using TordeTra.Plugins.ReportsManager.Pages.Dialogs;
using TordeTra.Plugins.ReportsManager.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using TordeTra.Shared.Blazor.Services;

namespace TordeTra.Plugins.ReportsManager.Pages
{
	public partial class TabView : ComponentBase
	{
		private ILocalesService TR = new LocalesService();


		[Inject]
		private ICacheLocalesService CacheTR { get; set; } = null!;

		[Parameter]
		public TabViewModel Model { get; set; } = null!;

		protected override async Task OnInitializedAsync()
		{
			TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");
			await InvokeAsync(StateHasChanged);
		}


		private async Task OnNextClick()
		{
			// The model's IsEditor setter raises OnEditorChanged only if the value actually
			// changes.
			Model.IsEditor = true;
			await InvokeAsync(StateHasChanged);
		}

		/// <summary>
		/// Exactly one of the two buttons is Primary. For example, with IsHistory true, the history
		/// button gets Primary and the other gets Default.
		/// </summary>
		private Color GetSwitchColor(bool historyButton)
		{
			if (historyButton)
			{
				return Model.IsHistory ? Color.Primary : Color.Default;
			}
			else
			{
				return Model.IsHistory ? Color.Default : Color.Primary;
			}

		}
	}
}
