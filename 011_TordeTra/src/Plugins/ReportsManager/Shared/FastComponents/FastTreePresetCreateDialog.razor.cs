/*
 * Shows a MudDialog with one form text field for a new preset name, plus OK and Cancel buttons.
 * The form's validity is bound to _success, which enables OK. The field is checked by the
 * caller-supplied CheckNameFunc and is bound two-way to Name. OK closes the dialog with the name
 * passed through Tools.Helpers.TransformPresetName, and Cancel cancels it. Labels come from TR,
 * which starts as a new LocalesService and is replaced once the cached localization loads.
 */
using System;
using TordeTra.Shared.Blazor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents;

public class FastTreePresetCreateDialog : ComponentBase
{
	/// <summary>
	/// Mirrors MudForm's IsValid. It is false until the form reports the input valid, so OK starts
	/// disabled.
	/// </summary>
	private bool _success;

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudDialog>(0);
		__builder.AddAttribute(1, "DialogContent", (RenderFragment)delegate(RenderTreeBuilder __builder2)
		{
			__builder2.OpenComponent<MudPaper>(2);
			__builder2.AddComponentParameter(3, "Width", "400px");
			__builder2.AddComponentParameter(4, "Elevation", RuntimeHelpers.TypeCheck<int>(0));
			__builder2.AddAttribute(5, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder3)
			{
				__builder3.OpenComponent<MudForm>(6);
				__builder3.AddComponentParameter(7, "IsValid", RuntimeHelpers.TypeCheck<bool>(_success));
				// Two-way binding: each validity change reported by the form is written to
				// _success, and the resulting re-render updates the OK button's Disabled state.
				__builder3.AddComponentParameter(8, "IsValidChanged", RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _success = __value, _success))));
				__builder3.AddAttribute(9, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder4)
				{
					// The field shows Name and writes edits back to it, validates with
					// CheckNameFunc, and takes its label and empty-name message from TR.
					__Blazor.TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreePresetCreateDialog.TypeInference.CreateMudTextField_0<string>(__builder4, 10, 11, CheckNameFunc, 12, true, 13, TR["Name"], 14, Margin.Dense, 15, Variant.Outlined, 16, true, 17, TR["Name cannot be empty!"], 18, 100, 19, "false", 20, "none", 21, Name, 22, EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Name = __value, Name)));
				});
				__builder3.CloseComponent();
			});
			__builder2.CloseComponent();
		});
		__builder.AddAttribute(23, "DialogActions", (RenderFragment)delegate(RenderTreeBuilder __builder2)
		{
			__builder2.OpenComponent<MudButton>(24);
			// OK stays disabled until the form reports valid input.
			__builder2.AddComponentParameter(25, "Disabled", RuntimeHelpers.TypeCheck<bool>(!_success));
			__builder2.AddComponentParameter(26, "Color", RuntimeHelpers.TypeCheck<Color>(Color.Primary));
			__builder2.AddComponentParameter(27, "OnClick", RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, Submit)));
			__builder2.AddAttribute(28, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder3)
			{
				__builder3.AddContent(29, TR["Ok"]);
			});
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(30, "\n\t\t");
			__builder2.OpenComponent<MudButton>(31);
			__builder2.AddComponentParameter(32, "OnClick", RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, Cancel)));
			__builder2.AddAttribute(33, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder3)
			{
				__builder3.AddContent(34, TR["Cancel"]);
			});
			__builder2.CloseComponent();
		});
		__builder.CloseComponent();
	}

	[Inject]
	private ICacheLocalesService CacheTR { get; set; }

	/// <summary>
	/// Starts as a fresh LocalesService so the first render has something to look labels up in
	/// before the cached translations arrive.
	/// </summary>
	private ILocalesService TR = new LocalesService();

	protected string Name { get; set; } = "";

	/// <summary>
	/// Passed straight to the text field as its validation function; it defaults to null.
	/// </summary>
	[Parameter]
	public Func<string, string> CheckNameFunc { get; set; } = null;

	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; }

	/// <summary>
	/// Awaits the cached translations and then calls StateHasChanged, so labels first drawn with
	/// the initial TR are redrawn with the loaded ones.
	/// </summary>
	protected override async void OnInitialized()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");

		StateHasChanged();
	}

	private void Submit()
	{
		// Hands the transformed name to whoever awaits the dialog result; the Name property itself
		// keeps the raw text.
		MudDialog.Close(DialogResult.Ok(Tools.Helpers.TransformPresetName(Name)));
	}

	private void Cancel()
	{
		// Closes the dialog as cancelled, so the caller receives no name.
		MudDialog.Cancel();
	}
}
