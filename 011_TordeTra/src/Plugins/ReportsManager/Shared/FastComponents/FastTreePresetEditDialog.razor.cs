/*
 * Edits a list of presets in a MudDialog table; each row shows a name, a rename toggle and a
 * delete button. Renaming is a two-click cycle driven by OnEditClick. The first click on a row
 * stores it in _selectedTemplate and copies its name into _editName, which turns that row's name
 * cell into an input. A second click, or Enter in the input, validates the name, commits it and
 * clears both fields. Renames change the preset objects and deletes remove entries from Templates;
 * Cancel reverts neither, and OK returns the current Templates list.
 */
using System.Collections.Generic;
using System.Linq;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Blazor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents;

public class FastTreePresetEditDialog : ComponentBase
{
	/// <summary>
	/// Text typed into the row being renamed. OnEditClick resets it to empty whenever an edit
	/// finishes.
	/// </summary>
	protected string _editName = string.Empty;

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenComponent<MudDialog>(0);
		__builder.AddAttribute(1, "DialogContent", (RenderFragment)delegate(RenderTreeBuilder __builder2)
		{
			// Table rows come from Templates. The fragments that follow supply the column widths,
			// the two header cells and the cells for each row.
			__Blazor.TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreePresetEditDialog.TypeInference.CreateMudTable_0<FastTreePreset>(__builder2, 2, 3, Templates, 4, "300px", 5, true, 6, true, 7, true
			, 8, (RenderFragment)delegate(RenderTreeBuilder __builder3)
			{
				__builder3.AddMarkupContent(9, "<col>\n\t\t\t\t<col width=\"96px\">");
			}

			, 10, (RenderFragment)delegate(RenderTreeBuilder __builder3)
            {
                __builder3.OpenComponent<MudTh>(11);
                __builder3.AddComponentParameter(12, "Style", "text-align:center");
                __builder3.AddAttribute(13, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder4)
                {
					__builder4.AddContent(14, TR["Name"]);
                });
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(15, "\n\t\t\t\t");
				__builder3.OpenComponent<MudTh>(16);
				__builder3.AddComponentParameter(17, "Style", "text-align:center");
				__builder3.AddAttribute(18, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder4)
				{
					__builder4.AddContent(19, TR["Controls"]);
				});
				__builder3.CloseComponent();
            }

			, 20, (FastTreePreset context) => (RenderTreeBuilder __builder4) =>
			{
				__builder4.OpenComponent<MudTd>(21);
				__builder4.AddComponentParameter(22, "DataLabel", "Name");
				__builder4.AddAttribute(23, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder5)
				{
                    // Only the row that is the selected preset object renders an input; every
                    // other row shows its stored name.
                    if(_selectedTemplate == context)
                    {
						// The input validates through ValidateName against its own row, so that
						// row's current name does not count as a duplicate. It sends key presses
						// to Input_KeyUp and binds its text two-way to _editName.
						__Blazor.TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreePresetEditDialog.TypeInference.CreateMudInput_1<string>(__builder5, 24, 25, (v) => ValidateName(v, context), 26, Variant.Text, 27, true, 28, true, 29, "width: 100%", 30, Margin.Dense, 31, 100, 32, EventCallback.Factory.Create<KeyboardEventArgs>(this, Input_KeyUp), 33, true, 34, "false", 35, "none", 36, _editName, 37, EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _editName = __value, _editName)));
					}
					else
                    {
						__builder5.AddContent(38, context.Name);
                    }
				});
				__builder4.CloseComponent();
				__builder4.AddMarkupContent(39, "\n\t\t\t\t");
				__builder4.OpenComponent<MudTd>(40);
				__builder4.AddComponentParameter(41, "DataLabel", "Control");
				__builder4.AddAttribute(42, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder5)
				{
					__builder5.OpenComponent<MudTooltip>(43);
					__builder5.AddComponentParameter(44, "Text", RuntimeHelpers.TypeCheck<string>(TR["Rename"]));
					__builder5.AddAttribute(45, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder6)
					{
						__builder6.OpenComponent<MudToggleIconButton>(46);
						__builder6.AddComponentParameter(47, "Icon", RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>"));
						__builder6.AddComponentParameter(48, "ToggledIcon", RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.2L4.8 12l-1.4 1.4L9 19 21 7l-1.4-1.4L9 16.2z\"/>"));
						// The toggle's state is derived from the selection rather than kept by the
						// button. Selecting another row therefore turns the previous row's toggle
						// off on the next render.
						__builder6.AddComponentParameter(49, "Toggled", RuntimeHelpers.TypeCheck<bool>(_selectedTemplate == context));
						// Any toggle change, on or off, calls OnEditClick for this row. The bool
						// is ignored; OnEditClick compares against _selectedTemplate to decide
						// whether to start or finish the edit.
						__builder6.AddComponentParameter(50, "ToggledChanged", RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, (bb) => OnEditClick(context))));
						__builder6.AddComponentParameter(51, "Variant", RuntimeHelpers.TypeCheck<Variant>(Variant.Filled));
						__builder6.AddComponentParameter(52, "Color", RuntimeHelpers.TypeCheck<Color>(Color.Primary));
						__builder6.AddComponentParameter(53, "ToggledColor", RuntimeHelpers.TypeCheck<Color?>(Color.Success));
						__builder6.AddComponentParameter(54, "Size", RuntimeHelpers.TypeCheck<Size>(Size.Small));
						__builder6.AddComponentParameter(55, "ToggledSize", RuntimeHelpers.TypeCheck<Size?>(Size.Small));
						__builder6.CloseComponent();
					});
					__builder5.CloseComponent();
					__builder5.AddMarkupContent(56, "\n\t\t\t\t\t");
					__builder5.OpenComponent<MudTooltip>(57);
					__builder5.AddComponentParameter(58, "Text", RuntimeHelpers.TypeCheck<string>(TR["Delete"]));
					__builder5.AddAttribute(59, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder6)
					{
						__builder6.OpenComponent<MudIconButton>(60);
						__builder6.AddComponentParameter(61, "Icon", RuntimeHelpers.TypeCheck<string>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>"));
						// Removes the row at once through OnDeleteClick.
						__builder6.AddComponentParameter(62, "OnClick", RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, (bb) => OnDeleteClick(context))));
						__builder6.AddComponentParameter(63, "Variant", RuntimeHelpers.TypeCheck<Variant>(Variant.Filled));
						__builder6.AddComponentParameter(64, "Color", RuntimeHelpers.TypeCheck<Color>(Color.Error));
						__builder6.AddComponentParameter(65, "Size", RuntimeHelpers.TypeCheck<Size>(Size.Small));
						__builder6.CloseComponent();
					});
					__builder5.CloseComponent();
				});
				__builder4.CloseComponent();
			}

			);
		});
		__builder.AddAttribute(66, "DialogActions", (RenderFragment)delegate(RenderTreeBuilder __builder2)
		{
			__builder2.OpenComponent<MudButton>(67);
			__builder2.AddComponentParameter(68, "Color", RuntimeHelpers.TypeCheck<Color>(Color.Primary));
			__builder2.AddComponentParameter(69, "OnClick", RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, Submit)));
			__builder2.AddAttribute(70, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder3)
			{
				__builder3.AddContent(71, TR["Ok"]);
			});
			__builder2.CloseComponent();
			__builder2.AddMarkupContent(72, "\n\t\t");
			__builder2.OpenComponent<MudButton>(73);
			__builder2.AddComponentParameter(74, "OnClick", RuntimeHelpers.TypeCheck<EventCallback<MouseEventArgs>>(EventCallback.Factory.Create<MouseEventArgs>(this, Cancel)));
			__builder2.AddAttribute(75, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder3)
			{
				__builder3.AddContent(76, TR["Close"]);
			});
			__builder2.CloseComponent();
		});
		__builder.CloseComponent();
	}

	[Inject]
	private ICacheLocalesService CacheTR { get; set; }

	private ILocalesService TR = new LocalesService();

	[Parameter]
	public List<FastTreePreset> Templates { get; set; }

	/// <summary>
	/// The row currently being renamed, or null when none is; it is compared with table rows by
	/// reference.
	/// </summary>
	protected FastTreePreset _selectedTemplate = null;

	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; }

	/// <summary>
	/// Awaits the cached translations and then calls StateHasChanged, so labels first drawn with
	/// the initial TR are redrawn.
	/// </summary>
	protected override async void OnInitialized()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");

		StateHasChanged();
	}

	/// <summary>
	/// Trace: with nothing selected, clicking row A takes the else branch, copies A.Name into
	/// _editName and selects A. Clicking A again transforms the text and validates it. If
	/// ValidateName returns empty, A.Name takes the new value and the list is re-sorted. Either way
	/// the selection and _editName are cleared, so an invalid name is dropped. Clicking row B while
	/// A is selected switches the edit to B without saving A.
	/// </summary>
	protected void OnEditClick(FastTreePreset template)
	{
		if(_selectedTemplate == template)
		{
			_editName = Tools.Helpers.TransformPresetName(_editName);

			if(_selectedTemplate != null && string.IsNullOrEmpty(ValidateName(_editName, _selectedTemplate)))
			{
				_selectedTemplate.Name = _editName;
				// OrderBy builds a new list, so from this point Templates no longer refers to the
				// list that was passed in. Submit returns this current list.
				Templates = Templates.OrderBy(x => x.Name).ToList();
			}

			_selectedTemplate = null;
			_editName = string.Empty;
		}
		else
		{
			if(template != null)
			{
				_editName = template.Name;
			}

			_selectedTemplate = template;
		}
	}

	/// <summary>
	/// Removes the preset from Templates; the selection and _editName are left as they are.
	/// </summary>
	protected void OnDeleteClick(FastTreePreset template)
	{
		Templates.Remove(template);
	}

	/// <summary>
	/// Both Enter and NumpadEnter finish the edit. Passing _selectedTemplate makes OnEditClick see
	/// the same row again and take the commit branch.
	/// </summary>
	protected void Input_KeyUp(KeyboardEventArgs key)
	{
		if(key.Code == "Enter" || key.Code == "NumpadEnter")
		{
			OnEditClick(_selectedTemplate);
		}
	}

	/// <summary>
	/// Returns an empty string for a valid name, otherwise a translated message. The value is
	/// transformed first, so the checks apply to the form that would be saved.
	/// </summary>
	protected string ValidateName(string value, FastTreePreset context)
	{
		value = Tools.Helpers.TransformPresetName(value);

		if(string.IsNullOrEmpty(value))
		{
			return TR["Name cannot be empty!"];
		}

		// Any other preset (different Id) with exactly the same name, compared case-sensitively,
		// counts as a duplicate; the row's own entry is skipped by Id.
		if(Templates.Find(x => context.Id != x.Id && x.Name == value) != null)
		{
			return TR["Template with the same name exists!"];
		}

		return string.Empty;
	}

	private void Submit()
	{
		// Returns the current Templates list, with every rename and deletion made so far, as the
		// OK result.
		MudDialog.Close(DialogResult.Ok(Templates));
	}

	private void Cancel()
	{
		// Closes the dialog as cancelled; edits already made to the presets and to Templates stay
		// in place.
		MudDialog.Cancel();
	}
}
