/*
 * Provides a draggable vertical divider: script calls into the JSInvokable pointer methods through
 * .NET object references registered under this instance's Id. Pointer-down starts a drag and
 * subscribes to pointer moves, each move repositions a 4px preview bar, and pointer-up saves that
 * position in LastPosX, drops the move subscription and calls Redraw so the parent can lay itself
 * out again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TordeTra.Plugins.ReportsManager;

public partial class DragDivider : ComponentBase, IAsyncDisposable {
	[Inject] private IJSRuntime? JSRuntime { get; set; }

	[Parameter] public Func<Task>? Redraw { get; set; } = null;
	[Parameter] public double Default { get; set; } = 0;
	[Parameter] public double? Min { get; set; } = null;
	[Parameter] public double? Max { get; set; } = null;

	/// <summary>
	/// Each instance gets its own Id, so every JS registration and removal touches only this
	/// divider.
	/// </summary>
	private string Id = $"RM_Splitter_{Guid.NewGuid()}";
	private int lastDefault = 0;

	public bool isDragging = false;

	public double? LastPosX = null;
	public double? LastPosY = null;
	private double?  _puppetPosX = null;

	protected override async void OnInitialized() {
		await JSRuntime.InvokeVoidAsync("RM_OnPointerDownEvent.Register", DotNetObjectReference.Create(this), Id);
		await JSRuntime.InvokeVoidAsync("OnPointerUpEvent.Register", DotNetObjectReference.Create(this), Id);
		base.OnInitialized();
	}

	protected override void OnParametersSet() {
		if (lastDefault != Default) {
			// The ??= seeds a position only while it is still null, so a position already set by
			// dragging is kept.
			LastPosX ??= Default;
			LastPosY ??= Default;
			_puppetPosX ??= Default;

			Default = lastDefault;
		}
	}

	private string PuppetSplitterStyle() {
		return $"position: absolute;" +
		       $"left: {_puppetPosX}px;" +
		       $"height: 100%;" +
		       $"width: 4px;" +
		       $"background-color: var(--mud-palette-gray-default);" +
		       $"z-index: 100;";
	}

	[JSInvokable]
	public async Task OnPointerDown() {
		isDragging = true;
		// Pointer moves are subscribed only for the length of a drag and removed again in
		// OnPointerUp.
		await JSRuntime.InvokeVoidAsync("OnPointerMoveEvent.Register", DotNetObjectReference.Create(this), Id);
	}

	[JSInvokable]
	public async Task OnPointerUp() {
		if (!isDragging) {
			return;
		}

		isDragging = false;
		// The preview position becomes the stored position only once the drag ends.
		LastPosX = _puppetPosX;

		await JSRuntime.InvokeVoidAsync("OnPointerMoveEvent.Remove", Id);
		await Redraw();
	}

	[JSInvokable]
	public async Task OnPointerMove(float clientX, float clientY) {
		if (!isDragging) {
			return;
		}

		// Example: clientX 250 with Min 100 and Max 200 gives 240, which stays 240 after Min and
		// becomes 200 after Max; if Min exceeds Max, Max wins because it is applied last.
		_puppetPosX = (clientX - 10.0f);

		if (Min != null) {
			_puppetPosX = Math.Max(_puppetPosX.Value, Min.Value);
		}

		if (Max != null) {
			_puppetPosX = Math.Min(_puppetPosX.Value, Max.Value);
		}

		await InvokeAsync(StateHasChanged);
	}

	public ValueTask DisposeAsync() {
		// Removes all three registrations made under this Id.
		JSRuntime.InvokeVoidAsync("OnPointerMoveEvent.Remove", Id);
		JSRuntime.InvokeVoidAsync("OnPointerUpEvent.Remove", Id);
		return JSRuntime.InvokeVoidAsync("RM_OnPointerDownEvent.Remove", Id);
	}
}
