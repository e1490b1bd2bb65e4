/*
 * Wraps ChildContent in a div that shows a bottom-centred MudPopover holding Text while the
 * pointer is over it. The pointer enter and leave handlers set _visible, which feeds the popover's
 * Open parameter. ShouldRender stops re-renders while Disable is set. If Disable turns true while
 * the tip is open, OnParametersSet hides it and asks for exactly one more render so the popover is
 * taken out.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents;

public class FastToolTip : ComponentBase
{
	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		__builder.OpenElement(0, "div");
		__builder.AddAttribute(1, "onpointerenter", EventCallback.Factory.Create<PointerEventArgs>(this, HandlePointerEnter));
		__builder.AddAttribute(2, "onpointerleave", EventCallback.Factory.Create<PointerEventArgs>(this, HandlePointerLeave));
		__builder.AddContent(3, ChildContent);
		// While disabled, the popover is not emitted at all and only the wrapped content renders.
		if(!Disable)
		{
			__builder.OpenComponent<MudPopover>(4);
			__builder.AddComponentParameter(5, "Open", RuntimeHelpers.TypeCheck<bool>(_visible));
			// Zero duration and zero delay make the popover open and close at once as the pointer
			// enters and leaves.
			__builder.AddComponentParameter(6, "Duration", RuntimeHelpers.TypeCheck<double>(0.0));
			__builder.AddComponentParameter(7, "Delay", RuntimeHelpers.TypeCheck<double>(0.0));
			__builder.AddComponentParameter(8, "AnchorOrigin", RuntimeHelpers.TypeCheck<Origin>(Origin.BottomCenter));
			__builder.AddComponentParameter(9, "TransformOrigin", RuntimeHelpers.TypeCheck<Origin>(Origin.TopCenter));
			__builder.AddComponentParameter(10, "Paper", RuntimeHelpers.TypeCheck<bool>(false));
			__builder.AddComponentParameter(11, "Class", "mud-tooltip mud-tooltip-default mud-tooltip-bottom-center");
			__builder.AddAttribute(12, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder2)
			{
				__builder2.OpenElement(13, "div");
				__builder2.AddAttribute(14, "class", "d-flex flex-column");
				__builder2.OpenComponent<MudText>(15);
				__builder2.AddComponentParameter(16, "Typo", RuntimeHelpers.TypeCheck<Typo>(Typo.button));
				__builder2.AddComponentParameter(17, "Style", "padding: 0px");
				__builder2.AddAttribute(18, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder __builder3)
				{
					__builder3.AddContent(19, Text);
				});
				__builder2.CloseComponent();
				__builder2.CloseElement();
			});
			__builder.CloseComponent();
		}
		__builder.CloseElement();
	}

	[Parameter]
	public string Text { get; set; }

	[Parameter]
	public bool Disable { get; set; }

	[Parameter]
	public RenderFragment ChildContent { get; set; }

	protected bool _visible = false;
	private bool _forceRender = false;

	/// <summary>
	/// Runs on every parameter pass. The pointer handlers ignore events while disabled, so this is
	/// the only place a tip that was open when Disable flipped gets closed. _forceRender is needed
	/// because ShouldRender would otherwise refuse the render that removes it.
	/// </summary>
	protected override void OnParametersSet()
	{
		if(Disable && _visible)
		{
			_visible = false;
			_forceRender = true;
		}
	}

	/// <summary>
	/// Ignored while disabled, so _visible cannot change through the pointer until Disable is
	/// cleared.
	/// </summary>
	private void HandlePointerEnter()
	{
		if(!Disable)
		{
			_visible = true;
		}
	}

	private void HandlePointerLeave()
	{
		if(!Disable)
		{
			_visible = false;
		}
	}

	/// <summary>
	/// Worked cases: when enabled, the result is always true. When disabled and hidden, the result
	/// is false, so new Text or ChildContent is not drawn. Right after OnParametersSet hides the
	/// tip, _forceRender allows one render and is then reset.
	/// </summary>
	protected override bool ShouldRender()
	{
		if(_forceRender)
		{
			_forceRender = false;
			return true;
		}

		if((Disable && _visible) || !Disable)
		{
			return true;
		}

		return false;
	}
}
