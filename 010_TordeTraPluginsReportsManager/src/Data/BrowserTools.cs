/*
 * Wraps the browser's script runtime for Blazor components. It registers one resize listener,
 * reads element and viewport sizes, and passes resize notifications to subscribers as ViewportSize
 * values.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TordeTra.Plugins.ReportsManager.Data
{
	public class BrowserTools
    {
	    private IJSRuntime _jsRuntime;

	    public event EventHandler<ViewportSize>? OnBrowserResize;

	    /// <summary>
	    /// The runtime is stored only on the first call, so the listener is registered once and
	    /// later calls do nothing.
	    /// </summary>
	    public async Task Init(IJSRuntime jsRuntime)
	    {
		    if (_jsRuntime == null)
		    {
			    _jsRuntime = jsRuntime;
			    await _jsRuntime.InvokeAsync<string>(
				    "resizeListener", DotNetObjectReference.Create(this));
		    }
	    }

	    public async Task<ElementRect?> GetElementRect(ElementReference elRef)
	    {
		    // Before Init has run, this returns null instead of calling into script.
		    if (_jsRuntime == null)
			    return null;

		    return await _jsRuntime.InvokeAsync<ElementRect>("getElementRect", elRef);
	    }

	    public async Task<ViewportSize> GetViewportSize()
	    {
		    if (_jsRuntime == null)
			    return null;

		    return await _jsRuntime.InvokeAsync<ViewportSize>("getDimensions");
	    }

	    /// <summary>
	    /// The JSInvokable attribute lets script code call this through the reference passed in
	    /// Init. Each call raises OnBrowserResize with the given width and height.
	    /// </summary>
	    [JSInvokable]
	    public void InvokeBrowserResize(int width, int height)
	    {
		    var vpSize = new ViewportSize(width, height);
		    OnBrowserResize?.Invoke(this, vpSize);
	    }
	}

	public class ElementRect
	{
		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
		public double Left { get; set; }
	}

	public class ViewportSize
	{
		public int Width { get; set; }
		public int Height { get; set; }

		public ViewportSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}
}
