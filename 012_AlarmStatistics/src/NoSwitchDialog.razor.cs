/*
 * Warning dialog with a large warning icon, the fixed text "There are no switches for this user!"
 * and an Ok button. The button closes the dialog with DialogResult.Ok(true). The body text does
 * not depend on the title the editor passes when it opens the dialog. TR starts as a fresh
 * LocalesService so the first render has something to read. OnInitialized then replaces it with
 * the cached localization and requests a re-render, so the texts update once loading finishes.
 */
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Blazor.Services;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

namespace AlarmStatistics;

public class NoSwitchDialog : ComponentBase
{
	/// <summary>
	/// Supplied by MudBlazor's dialog host; Submit uses it to close the dialog.
	/// </summary>
	[CascadingParameter] IMudDialogInstance MudDialog { get; set; } = null!;

	[Inject] private ICacheLocalesService CacheTR { get; set; } = null!;

	private ILocalesService TR = new LocalesService();

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", new RenderFragment(content =>
		{
			content.OpenComponent<MudStack>(2);
			content.AddComponentParameter(3, "Row", true);
			content.AddAttribute(4, "ChildContent", new RenderFragment(row =>
			{
				row.OpenComponent<MudIcon>(5);
				// Inline SVG path markup passed as the icon content.
				row.AddComponentParameter(6, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>");
				row.AddComponentParameter(7, "Size", Size.Large);
				row.AddComponentParameter(8, "Color", Color.Warning);
				row.CloseComponent();

				row.OpenComponent<MudText>(10);
				row.AddAttribute(11, "ChildContent", new RenderFragment(text => text.AddContent(12, TR["There are no switches for this user!"])));
				row.CloseComponent();
			}));
			content.CloseComponent();
		}));
		builder.AddAttribute(13, "DialogActions", new RenderFragment(actions =>
		{
			actions.OpenComponent<MudButton>(14);
			actions.AddComponentParameter(15, "Color", Color.Primary);
			actions.AddComponentParameter(16, "Variant", Variant.Filled);
			actions.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Submit));
			actions.AddAttribute(18, "ChildContent", new RenderFragment(label => label.AddContent(19, TR["Ok"])));
			actions.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Because this is async void, the first render happens with the initial TR and the loaded one
	/// appears on the following render.
	/// </summary>
	protected override async void OnInitialized()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/reports/plugins/AlarmStatistics.dll.tr");
		// InvokeAsync runs StateHasChanged on the renderer's synchronization context after the
		// await.
		await InvokeAsync(StateHasChanged);
	}

	private void Submit() => MudDialog.Close(DialogResult.Ok(true));
}
