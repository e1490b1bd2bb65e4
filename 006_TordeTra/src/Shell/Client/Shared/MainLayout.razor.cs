/*
 * Builds the app's root layout in code. The constructor sets up a MudBlazor theme once; rendering
 * then places the MudBlazor providers and app-level components first, followed by the main
 * content, which holds an app bar above the routed page. On initialization, font details fetched
 * from the API are passed to a JavaScript function. The same font family is also written into the
 * shared theme object.
 */
using TordeTra.Shared.Models.SystemInfo;
using TordeTra.Shared.ProxyClients;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http;

namespace TordeTra.Shell.Client.Shared
{
	public class MainLayout : LayoutComponentBase
	{
		private MudTheme _theme;

		private SystemInfoProxyClient<MainLayout>? _siClient;

		#region Injections

		[Inject] private IHttpClientFactory? clientFactory { get; set; }
		[Inject] private ILogger<MainLayout>? logger { get; set; }
		[Inject] private IJSRuntime? jsRuntime { get; set; }

		#endregion // Injections.

		public MainLayout()
		{
			_theme = new MudTheme()
			{
				PaletteLight = new PaletteLight()
				{
					Primary = "#005CAB",
					Secondary = "#00A9EB",
					Tertiary = "009C9E",
					Info = "00A9EB",
					Success = "2FA352",
					Warning = "F4981C",
					Error = "E13535",
					Dark = "495057",

					AppbarBackground = "005CAB",
					AppbarText = "#FFFFFF",
					Background = "#EFF0F1",
					Surface = "#FFFFFF",
				},
				LayoutProperties = new LayoutProperties()
				{
					DefaultBorderRadius = "8px"
				},
				Typography = new Typography()
				{
					Default = new DefaultTypography()
					{
						FontSize = "1rem",
						LineHeight = "1.2",
					},
					H6 = new H6Typography()
					{
						FontSize = "1.6rem",
						LineHeight = "1.2",
					},
					Button = new ButtonTypography()
					{
						FontSize = "1.2rem",
						LineHeight = "1.2",
					},
					Body2 = new Body1Typography()
					{
						FontSize = "1rem",
						LineHeight = "1.2",
					},
					Caption = new Body1Typography()
					{
						FontSize = "1rem",
						LineHeight = "1.2",
					},
					Subtitle1 = new Body1Typography()
					{
						FontSize = "1.2rem",
						LineHeight = "1.2",
					},
					Subtitle2 = new Body1Typography()
					{
						FontSize = "1rem",
						LineHeight = "1.2",
					},
					Body1 = new Body1Typography()
					{
						FontSize = "1.2rem",
						LineHeight = "1.2",
					},
				},
			};
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Sequence numbers are fixed literals tied to each source position, so the renderer
			// can diff frames between renders. Renumbering them inconsistently would defeat that
			// diffing.
			builder.OpenComponent<MudThemeProvider>(0);
			builder.AddComponentParameter(1, "Theme", _theme);
			builder.CloseComponent();

			builder.OpenComponent<MudDialogProvider>(2);
			builder.CloseComponent();

			builder.OpenComponent<MudSnackbarProvider>(3);
			builder.CloseComponent();

			builder.OpenComponent<MudPopoverProvider>(4);
			builder.CloseComponent();

			builder.OpenComponent<SystemWatcher>(5);
			builder.CloseComponent();

			builder.OpenComponent<PluginsApplier>(6);
			builder.CloseComponent();

			builder.OpenComponent<MudLayout>(7);
			// The layout's content is supplied as a nested render fragment. Its builder reuses the
			// same numbering sequence.
			builder.AddAttribute(8, "ChildContent", (RenderFragment)(layoutBuilder =>
			{
				layoutBuilder.OpenComponent<MudMainContent>(9);
				layoutBuilder.AddComponentParameter(10, "Class", "p-0 d-flex flex-column");
				layoutBuilder.AddComponentParameter(11, "Style", "height: 100vh; max-width: 100vw");
				layoutBuilder.AddAttribute(12, "ChildContent", (RenderFragment)(contentBuilder =>
				{
					contentBuilder.OpenComponent<AppBar>(13);
					contentBuilder.CloseComponent();
					// Body is the routed page, rendered after the app bar inside the full-height
					// column.
					contentBuilder.AddContent(14, Body);
				}));
				layoutBuilder.CloseComponent();
			}));
			builder.CloseComponent();
		}

		protected override async Task OnInitializedAsync()
		{
			// Font setup runs before the base initialization. Any failure from the API call or the
			// JavaScript call propagates out of initialization.
			await SetupAppFont();

			await base.OnInitializedAsync();
		}

		private async Task SetupAppFont()
		{
			// The client is created lazily and reused for later calls on this instance.
			if (_siClient == null)
			{
				_siClient = new SystemInfoProxyClient<MainLayout>(clientFactory.CreateClient("API"), logger);
			}

			FontInfo font = await _siClient.GetFontInfo();

			// The format comes from the file extension. For example, "x.woff2" gives ".woff2" and
			// then "woff2". Matching is case-sensitive, so ".TTF" or a missing extension yields
			// "".
			string format = Path.GetExtension(font.FileName) switch
			{
				".otf" => "opentype",
				".ttf" => "truetype",
				".woff" => "woff",
				".woff2" => "woff2",
				_ => ""
			};
			// This requires setSelectedFont to be defined on the JavaScript side.
			await jsRuntime.InvokeVoidAsync("setSelectedFont", font.Family, font.FileName, format, font.SizePT);

			// This mutates the same theme instance that was passed to MudThemeProvider.
			_theme.Typography.Default.FontFamily = [font.Family];
		}
	}
}
