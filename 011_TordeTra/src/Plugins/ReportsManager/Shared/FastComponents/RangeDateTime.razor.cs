/*
 * Edits a begin/end date range that is bound two-way through parameter and Changed callback pairs,
 * offers preset ranges, and validates the order of the bounds. The private wrapper properties push
 * each change to the parent and run validation again only while an error is shown. Translations
 * load from the cached locale service on initialization.
 */
using TordeTra.Plugins.ReportsManager.Shared;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Shared.Blazor.Services;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.FastComponents;

public partial class RangeDateTime : IValidatableComponent
{
	#region Properties
	[Parameter]
	public DateTime? BeginDateTime { get; set; }
	[Parameter]
	public EventCallback<DateTime?> BeginDateTimeChanged { get; set; }
	/// <summary>
	/// The setter skips equal values, so setting the same date again raises no callback and no
	/// validation.
	/// </summary>
	private DateTime? _beginDateTime
	{
		get => BeginDateTime;
		set
		{
			if (BeginDateTime != value)
			{
				BeginDateTime = value;
				BeginDateTimeChanged.InvokeAsync(value);
				if (_hasValidationError) Validate();
			}
		}
	}

	[Parameter]
	public DateTime? EndDateTime { get; set; }
	[Parameter]
	public EventCallback<DateTime?> EndDateTimeChanged { get; set; }
	private DateTime? _endDateTime
	{
		get => EndDateTime;
		set
		{
			if (EndDateTime != value)
			{
				EndDateTime = value;
				EndDateTimeChanged.InvokeAsync(value);
				if (_hasValidationError) Validate();
			}
		}
	}

	[Parameter]
	public bool ReadOnly { get; set; }
	protected class DateTimeTemplate
	{
		public string Name = "";
		public Func<DateTime> From = () => DateTime.MinValue;
		public Func<DateTime> To = () => DateTime.MaxValue;
		public DateTimeTemplate(string name, Func<DateTime> from, Func<DateTime> to)
		{
			Name = name;
			From = from;
			To = to;
		}
	}

	[Inject] private ICacheLocalesService? CacheTR { get; set; } = null;
	private ILocalesService? TR = new LocalesService();

	/// <summary>
	/// Each bound is a lambda evaluated when the template is picked, so the range follows the clock
	/// at that moment. Ranges ending "now" stop at the current hour and minute, with seconds
	/// dropped. For the current week, if today is Wednesday (3) and the first day of the week is
	/// Monday (1), (3 - 1 + 7) % 7 = 2, so the range begins two days back, on Monday.
	/// </summary>
	protected List<DateTimeTemplate> Templates = new List<DateTimeTemplate>()
	{
		new DateTimeTemplate("Today",
			() => DateTime.Today,
			() => DateTime.Today + new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0)),
		new DateTimeTemplate("Yesterday",
			() => DateTime.Today.AddDays(-1),
			() => DateTime.Today.AddMilliseconds(-1)),
		new DateTimeTemplate("Current week",
			() => DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek - (int)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7)),
			() => DateTime.Today + new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0)),
		new DateTimeTemplate("Current month",
			() => new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1),
			() => DateTime.Today + new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0)),
		new DateTimeTemplate("Previous month",
			() => new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1),
			() => new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMilliseconds(-1)),
	};
	#endregion

	protected override async void OnInitialized()
	{
		TR = await CacheTR.GetLocalizationForFileAsync("web/plugins/ReportsManager.UI.dll.tr");

		StateHasChanged();
	}

	/// <summary>
	/// Begin is set before end. Each setter raises its own callback and, while an error is shown,
	/// runs Validate again.
	/// </summary>
	protected void OnTemplateMenuPick(DateTimeTemplate template)
	{
		_beginDateTime = template.From();
		_endDateTime = template.To();
	}

	bool _hasValidationError { get; set; }
	public void ClearValidationError()
	{
		_hasValidationError = false;
	}
	public string? Validate()
	{
		// Equal bounds count as an error; if either bound is missing the range passes. The message
		// shows, or goes, at once; while it shows, each date edit checks again.
		if (BeginDateTime.HasValue && EndDateTime.HasValue && BeginDateTime >= EndDateTime)
		{
			_hasValidationError = true;
			// The re-render is queued through InvokeAsync so the shown message updates whichever
			// context calls Validate.
			InvokeAsync(StateHasChanged);
			return TR["Begin date is later than end date"];
		}
		else
		{
			_hasValidationError = false;
			InvokeAsync(StateHasChanged);
			return null;
		}
	}

	/// <summary>
	/// Returns SVG image markup for a file under the plugin's asset folder. When disabled is true,
	/// it adds a 50% opacity filter.
	/// </summary>
	private string MakeSvgIcon(string imagePath, bool disabled = false)
	{
		string style = disabled ? "style=\"filter: opacity(0.5);\"" : string.Empty;
		return $"<image width=\"20\" height=\"20\" x=\"2px\" y=\"2px\" {style} xlink:href=\"/assets/web/plugins/ReportsManager.UI/{imagePath}\"/>";
	}
}
