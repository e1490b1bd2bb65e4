/*
 * Renders a clickable image button inside a MudBlazor tooltip by building the render tree in code.
 * Tooltip supplies the tooltip text and decides whether it shows at all. Icon, Width and Height go
 * to the inner MudImage. Disabled sets the HTML attribute, and clicks pass through a private
 * handler that checks it again before raising OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents;

public class FastIconButton : ComponentBase
{
  private bool _disabled;
  private string _icon = "";
  private string _tooltip;

  private int _width = 20;
  private int _height = 20;

  /// <summary>
  /// Fixed size of the button element itself. Width and Height only size the inner image, so with
  /// the defaults a 20x20 icon sits inside a 40x40 button.
  /// </summary>
  private string _iconStyle = $"width: 40px; height: 40px";
  [Parameter]
  public bool Disabled
  {
    get => _disabled;
    set => _disabled = value;
  }

  [Parameter]
  public string Icon
  {
    get => _icon;
    set => _icon = value;
  }

  [Parameter]
  public string Tooltip
  {
    get => _tooltip;
    set => _tooltip = value;
  }

  [Parameter]
  public int Width
  {
    get => _width;
    set => _width = value;
  }

  [Parameter]
  public int Height
  {
    get => _height;
    set => _height = value;
  }

  [Parameter]
  public EventCallback OnClick { get; set; }

  protected override void BuildRenderTree(RenderTreeBuilder __builder)
  {
    __builder.OpenComponent<MudTooltip>(0);
    // A null Tooltip is passed on as an empty string, so MudTooltip never receives null text.
    __builder.AddComponentParameter(1, "Text", ((object)Tooltip) ?? string.Empty);
    __builder.AddComponentParameter(2, "Duration", 0d);
    __builder.AddComponentParameter(3, "Delay", 0d);
    // With a null or empty Tooltip the hover popup is turned off, so the button shows no tooltip.
    __builder.AddComponentParameter(4, "ShowOnHover", !string.IsNullOrEmpty(Tooltip));
    __builder.AddAttribute(5, "ChildContent", (RenderFragment)(__builder2 => {
        __builder2.OpenElement(6, "button");
        __builder2.AddAttribute(7, "disabled", Disabled);
        __builder2.AddAttribute(8, "class", "mud-button-root mud-icon-button mud-primary-text hover:mud-primary-hover mud-ripple mud-ripple-icon");
        __builder2.AddAttribute(9, "style", _iconStyle);
        // The click is bound to OnButton_Click rather than to OnClick directly, so the Disabled
        // check runs first.
        __builder2.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(10, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object)this, new Func<System.Threading.Tasks.Task>(this.OnButton_Click)));
        __builder2.OpenElement(11, "span");
        __builder2.AddAttribute(12, "class", "mud-icon-button-label");
        __builder2.OpenComponent<MudImage>(13);
        __builder2.AddComponentParameter(14, "Src", Icon);
        __builder2.AddComponentParameter(15, "Alt", "icon");
        __builder2.AddComponentParameter(16, "Width", (global::System.Nullable<int>)Width);
        __builder2.AddComponentParameter(17, "Height", (global::System.Nullable<int>)Height);
        __builder2.CloseComponent();
        __builder2.CloseElement();
        __builder2.CloseElement();
    }));
    __builder.CloseComponent();
  }

  protected async Task OnButton_Click()
  {
    // A click that arrives while Disabled is true is dropped, and OnClick is never invoked.
    if (Disabled)
    {
      return;
    }
    await OnClick.InvokeAsync();
  }
}
