/*
 * Logs when the browser window is minimized and how long it stayed so, rendering only a hidden
 * paragraph. A timer polls the JavaScript function isMinimized each second; only changes against
 * the last seen status are logged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TordeTra.Shell.Client.Shared
{
	public class WindowMinimizedLogger : ComponentBase, IAsyncDisposable
	{
		[Inject]
		private ILogger<WindowMinimizedLogger> Logger { get; set; } = null!;
		[Inject]
		private IJSRuntime JSRuntime { get; set; } = null!;

		protected Timer? _timer;

		private long lastTimestamp;
		private bool lastWindowStatus;

		protected override void BuildRenderTree(RenderTreeBuilder __builder)
		{
			__builder.AddMarkupContent(0, "<p style=\"display: none\"></p>");
		}

		protected override void OnInitialized()
		{
			// A due time of 0 runs the first check at once, then every 1000 ms.
			_timer = new Timer(CheckMinimized!, null, 0, 1000);
		}

		private async void CheckMinimized(object state)
		{
			bool windowMinimized = await IsMinimized();

			// lastWindowStatus starts false, so an unminimized window logs nothing.
			if (windowMinimized == lastWindowStatus) return;

			if (windowMinimized)
			{
				lastTimestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
				Logger.LogInformation("Window minimized");
			}
			else
			{
				// Whole seconds only; 65 seconds prints as "0:01:05".
				TimeSpan duration = TimeSpan.FromSeconds(DateTimeOffset.Now.ToUnixTimeSeconds() - lastTimestamp);
				Logger.LogInformation("Window restored after: " + duration.ToString("g"));
			}

			lastWindowStatus = windowMinimized;
		}

		[JSInvokable]
		private async Task<bool> IsMinimized()
		{
			return await JSRuntime.InvokeAsync<bool>("isMinimized");
		}

		public async ValueTask DisposeAsync()
		{
			if (_timer is not null)
			{
				// Stops further callbacks before the timer is released.
				_timer.Change(-1, -1);
				await _timer.DisposeAsync();
				_timer = null;
			}
		}
	}
}
