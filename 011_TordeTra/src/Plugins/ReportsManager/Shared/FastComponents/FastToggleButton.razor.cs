/*
 * Renders a 40px icon button that flips its own Toggled state on each click. It shows Icon or
 * ToggledIcon as a 20×20 MudImage and reports the new state through ToggledChanged, so a parent
 * can bind Toggled two-way.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents
{
	public class FastToggleButton : ComponentBase
	{
		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			__builder.OpenElement(0, "button");
			__builder.AddAttribute(1, "class", "mud-button-root mud-icon-button mud-primary-text hover:mud-primary-hover mud-ripple mud-ripple-icon");
			__builder.AddAttribute(2, "style", _iconStyle);
			// Each click runs OnToggle_Click; after the handler completes, the component
			// re-renders with the image that matches the new state.
			__builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnToggle_Click));
			__builder.OpenComponent<MudImage>(4);
			__builder.AddComponentParameter(5, "Src", RuntimeHelpers.TypeCheck<string>(ToggleIcon));
			__builder.AddComponentParameter(6, "Alt", "icon");
			__builder.AddComponentParameter(7, "Width", RuntimeHelpers.TypeCheck<int?>(20));
			__builder.AddComponentParameter(8, "Height", RuntimeHelpers.TypeCheck<int?>(20));
			__builder.CloseComponent();
			__builder.CloseElement();
		}

		private string _iconStyle = "width: 40px; height: 40px";

		[Parameter]
		public bool Toggled { get; set; } = false;

		[Parameter]
		public EventCallback<bool> ToggledChanged { get; set; }

		[Parameter]
		public string Icon { get; set; } = "";

		[Parameter]
		public string ToggledIcon { get; set; } = "";

		/// <summary>
		/// Picks the image source from the current Toggled value: true gives ToggledIcon and false
		/// gives Icon. Either may still be the empty default.
		/// </summary>
		protected string ToggleIcon
		{
			get
			{
				if(Toggled)
				{
					return ToggledIcon;
				}

				return Icon;
			}
		}

		/// <summary>
		/// Toggled is flipped before the callback runs, so the parent receives the new state: a
		/// button that was false reports true. If the parent also binds Toggled, its next parameter
		/// pass replaces the local value.
		/// </summary>
		protected async Task OnToggle_Click()
		{
			Toggled = !Toggled;

			_iconStyle = (!Toggled ? "width: 40px; height: 40px" : "width: 40px; height: 40px;");

			await ToggledChanged.InvokeAsync(Toggled);
		}
	}
}
