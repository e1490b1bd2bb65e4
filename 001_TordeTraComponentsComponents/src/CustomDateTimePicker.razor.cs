/*
 * Keeps a nullable date-time in two-way binding through Value and ValueChanged, edited either by
 * typing into separate date and time text boxes or through a popup calendar with day, month and
 * year views. Typed text goes through ValidDate or ValidTime, and popup choices go through Apply;
 * each route merges its part into Value in UpdateValue, which then raises ValueChanged. The popup
 * browses with tempValue while selectedDate and the hour, minute and second fields hold the
 * pending choice. OnParametersSet copies incoming values back into this state and rewrites both
 * text boxes through SetTextField.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace TordeTra.Components.Components;
public partial class CustomDateTimePicker
{
	/// <summary>
	/// Позволяет выбрать время работы элемента списка
	/// </summary>
	[Parameter]
	public bool VisibleTime { get; set; } = true;

	/// <summary>
	/// Выбранная дата
	/// </summary>
	[Parameter] public DateTime? Value { get; set; }

	/// <summary>
	/// Обработчик изменения даты
	/// </summary>
	[Parameter] public EventCallback<DateTime?> ValueChanged { get; set; }

	/// <summary>
	/// Отключить компонент по умолчанию
	/// </summary>
	[Parameter] public bool Disabled { get; set; } = false;

	private string testValue { get; set; }


	/// <summary>
	/// The day chosen in the popup; tempValue below is only the month and year being browsed, so
	/// the two can differ while navigating.
	/// </summary>
	private DateTime selectedDate = DateTime.Today;
	private DateTime tempValue = DateTime.Today;
	private bool showPicker;

	private MudTextField<string> dateField = new();
	private MudTextField<string> timeField = new();

	private int hours;
	private int minutes;
	private int seconds;
	private string _dateText = string.Empty;
	private string _timeText = string.Empty;


	private string[] weekDays = Array.Empty<string>();
	private List<(int Number, string Name)> months = [];

	private async Task ValidDate(string date)
	{
		_dateText = date;
		// Only the exact dd.MM.yyyy form is accepted, so partial input such as 05.03.20 fails
		// here.
		if (DateTime.TryParseExact(date, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateDate))
		{
			dateInput = dateDate;
			var _tempTimeText = _timeText;

			// The date is merged into Value keeping its time of day; if Value was null, the time
			// is midnight.
			await UpdateValue(date: dateInput);

			if (VisibleTime)
			{
				// If the time box was empty before the update, it is emptied again, because the
				// update can come back through OnParametersSet, whose SetTextField fills in the
				// time text.
				if (string.IsNullOrEmpty(_tempTimeText))
					_timeText = string.Empty;
				await timeField.FocusAsync();
			}
		}
		else
		{
			dateInput = DateTime.Now;
		}
	}

	private bool _isUpdating = false;

	private async Task ValidTime(string value)
	{
		// CorrectTime can rewrite _timeText and await, so a second change arriving meanwhile is
		// dropped until the flag is cleared.
		if (_isUpdating) //для корректной работы CorrectTime()
			return;
		_isUpdating = true;

		_timeText = value;
		await CorrectTime();

		_isUpdating = false;
		StateHasChanged();
	}

	private DateTime dateInput;

	private TimeSpan? timeInput;

	private async Task CorrectTime()
    {
		try
		{
			var timeParts = _timeText.Split(':');
			// Anything but three colon-separated parts, such as a half-typed "12:3", leaves the
			// time untouched.
			if (timeParts.Length != 3)
				return;

			// Each part is clamped, so "25:61:07" becomes 23:59:07 and the box is rewritten to
			// match.
			hours = Math.Clamp(int.Parse(timeParts[0]), 0, 23);
			minutes = Math.Clamp(int.Parse(timeParts[1]), 0, 59);
			seconds = Math.Clamp(int.Parse(timeParts[2]), 0, 59);

			var newTimeText = $"{hours:D2}:{minutes:D2}:{seconds:D2}";
			if (newTimeText != _timeText)
			{
				_timeText = newTimeText;
				await Task.Delay(1); //при правильном сдвиге времени, поле теряет фокус без этого таймаута
			}
			timeInput = new TimeSpan(hours, minutes, seconds);
			await UpdateValue(null, timeInput);
		}
		catch
		{
			// int.Parse throws on non-digit parts, which lands here and clears the parsed time
			// without changing Value.
			timeInput = null;
		}
	}

	private string FormattedDateTime => Value?.ToString(VisibleTime ? "dd.MM.yyyy HH:mm:ss" : "d", CultureInfo.InvariantCulture) ?? "";

	private string FormattedDateTimeOrDefault
	{
		get
		{
			// While time text exists the date box shows a date mask; otherwise a prompt is chosen
			// by VisibleTime.
			if (!string.IsNullOrEmpty(_timeText))
				return "__.__.____";

			if (!VisibleTime)
				return "Укажите дату";

			return "Укажите дату и время";
		}
	}

	private List<DateTime>? calendarDays => CalculateCalendarDays();

	/// <summary>
	/// Twelve years from yearRangeStart, shortened at the top so the list never passes
	/// DateTime.MaxValue.Year; start 9990 gives count 9999 - 9989 = 10, so 9990 to 9999.
	/// </summary>
	private List<int>? calendarYears => Enumerable.Range(
			yearRangeStart >= DateTime.MinValue.Year ? yearRangeStart : DateTime.MinValue.Year,
			yearRangeStart <= DateTime.MaxValue.Year - 11 ? 12 : DateTime.MaxValue.Year - (yearRangeStart - 1))
			.ToList();

	protected override void OnInitialized()
	{
		_today = DateTime.Today;
		weekDays = GetWeekDays();
		months = Enumerable.Range(1, 12)
			.Select(m => (m, CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(m)))
			.ToList();

		// With no Value, tempValue keeps today, so the year window opens around the current year.
		if (Value.HasValue)
		{
			tempValue = Value.Value;
			selectedDate = Value.Value.Date;
			hours = Value.Value.Hour;
			minutes = Value.Value.Minute;
			seconds = Value.Value.Second;
		}

		CalculateYearRange();
	}

	protected override void OnParametersSet()
	{
		// Only a non-null Value is copied back, so clearing the parameter leaves the text boxes as
		// they were.
		if (Value.HasValue)
		{
			tempValue = Value.Value;
			selectedDate = Value.Value.Date;
			hours = Value.Value.Hour;
			minutes = Value.Value.Minute;
			seconds = Value.Value.Second;

			SetTextField();
		}
	}

	private async Task HandleKeyDown(KeyboardEventArgs e)
	{
		// Backspace in an empty time box moves focus back to the date box.
		if (e.Key != "Backspace")
			return;
		if (string.IsNullOrEmpty(_timeText))
			await dateField.FocusAsync();
	}

	private static string[] GetWeekDays()
	{
		var culture = CultureInfo.CurrentCulture;
		var weekDays = culture.DateTimeFormat.AbbreviatedDayNames;

		// Стандартный первый день недели в .NET - воскресенье (индекс 0)
		// Нам нужно поместить понедельник в начало, поэтому сдвигаем массив
		return [.. weekDays.Skip(1), .. weekDays.Take(1)];
	}

	private void CalculateYearRange()
	{
		var currentYear = tempValue.Year;
		var windowSize = currentYear - 100;
		// The remainder is always 100 % 12 = 4, so the window starts four years back: 2024 gives
		// 2020 to 2031.
		var remainder = (currentYear - windowSize) % 12;

		yearRangeStart = currentYear - remainder >= DateTime.MinValue.Year ? currentYear - remainder : DateTime.MinValue.Year;
		yearRangeEnd = yearRangeStart + 11 <= DateTime.MaxValue.Year ? yearRangeStart + 11 : DateTime.MaxValue.Year;

		UpdateActiveDecade();
	}

	private List<DateTime> CalculateCalendarDays()
	{
		var firstDay = new DateTime(tempValue.Year, tempValue.Month, 1);
		// DayOfWeek counts Sunday as 0; mapping it to 7 gives a Monday-first offset. A month
		// starting on Wednesday (3) makes the grid start two days earlier, on a Monday.
		var startDay = (int)firstDay.DayOfWeek;
		if (startDay == 0) startDay = 7;
		var start = firstDay.AddDays(-startDay + 1);
		var daysInMonth = DateTime.DaysInMonth(tempValue.Year, tempValue.Month);
		// Six full weeks are shown except for December of the last year, where the grid stops at
		// the month's end so AddDays never goes past DateTime.MaxValue.
		if (firstDay.Year < DateTime.MaxValue.Year || firstDay.Month < DateTime.MaxValue.Month)
			return Enumerable.Range(0, 42)
				.Select(i => start.AddDays(i))
				.ToList();
		else
			return Enumerable.Range(0, (startDay - 1) + daysInMonth)
				.Select(i => start.AddDays(i))
				.ToList();
	}

	private DateTime? tempDate = null;
	private void TogglePicker()
	{
		showPicker = !showPicker;
		if (showPicker)
		{
			// Snapshot of Value taken on opening, so Cancel can restore it.
			tempDate = Value;
			SetValue();
			currentView = CalendarView.Days;
		}
	}

	private void SetValue()
	{
		if (Value.HasValue)
		{
			selectedDate = Value.Value.Date;
			tempValue = Value.Value;
			hours = Value.Value.Hour;
			minutes = Value.Value.Minute;
			seconds = Value.Value.Second;

		}
		else
		{
			// With no Value the popup starts at the current date and time of day.
			var now = DateTime.Now;
			selectedDate = now.Date;
			tempValue = now;
			hours = now.Hour;
			minutes = now.Minute;
			seconds = now.Second;
		}
	}

	private void SwitchView(CalendarView newView)
	{
		currentView = newView;

		if (newView == CalendarView.Years)
			CalculateYearRange();
	}

	private void NavigateBack()
	{
		switch (currentView)
		{
			case CalendarView.Days:
				// Stops at January of year 1, since AddMonths below DateTime.MinValue throws.
				tempValue = (tempValue.Month > DateTime.MinValue.Month || tempValue.Year > DateTime.MinValue.Year) ? tempValue.AddMonths(-1) : tempValue;
				break;
			case CalendarView.Months:
				tempValue = tempValue.Year > DateTime.MinValue.Year ? tempValue.AddYears(-1) : tempValue;
				break;
			case CalendarView.Years:
				// Steps ten years back, or near the bottom only as far as year 1: start 5 gives 1
				// + 3 = 4, so the start becomes 1.
				var decrementValue = yearRangeStart >= DateTime.MinValue.Year + 10 ? 10 : DateTime.MinValue.Year + (yearRangeStart - 2);
				yearRangeStart -= decrementValue;
				yearRangeEnd -= decrementValue;
				UpdateActiveDecade();
				break;
		}
	}

	private void NavigateForward()
	{
		switch (currentView)
		{
			case CalendarView.Days:
				tempValue = (tempValue.Month < DateTime.MaxValue.Month || tempValue.Year < DateTime.MaxValue.Year) ? tempValue.AddMonths(1) : tempValue;
				break;
			case CalendarView.Months:
				tempValue = tempValue.Year < DateTime.MaxValue.Year ? tempValue.AddYears(1) : tempValue;
				break;
			case CalendarView.Years:
				// Steps ten years forward, but no further than DateTime.MaxValue.Year.
				var incrementValue = yearRangeEnd <= DateTime.MaxValue.Year - 10 ? 10 : DateTime.MaxValue.Year - yearRangeEnd;
				yearRangeStart += incrementValue;
				yearRangeEnd += incrementValue;
				UpdateActiveDecade();
				break;
		}
	}

	private async Task SelectDate(DateTime date)
	{
		selectedDate = date;
		tempValue = date;

		// Without a time part, picking a day commits and closes at once; with one, Apply must be
		// called.
		if (!VisibleTime)
			await Apply();
	}

	private void SelectMonth(int month)
	{
		// Day is reset to 1 so moving from the 31st to a shorter month cannot build an invalid
		// date.
		tempValue = new DateTime(tempValue.Year, month, 1);
		currentView = CalendarView.Days;
	}

	private void SelectYear(int year)
	{
		// Day is reset to 1 so a 29 February cannot break in a non-leap year.
		tempValue = new DateTime(year, tempValue.Month, 1);
		currentView = CalendarView.Months;
		CalculateYearRange();
	}

	private void SetTextField()
	{
		if (VisibleTime)
		{
			dateInput = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day);
			_dateText = dateInput.ToString("dd.MM.yyyy");
			//временная заглушка для неправильного отображения введённого года меньшего 1900
			if (dateInput.Year < 1900 && _lastDateTime is not null)
			{
				// Runs without being awaited, so SetTextField returns first; it writes the
				// remembered date back, then focuses and blurs the date box after a re-render.
				_ = InvokeAsync(async () =>
				{
					await UpdateValue(date: _lastDateTime);
					await Task.Delay(1);
					await dateField.FocusAsync();
					StateHasChanged();
					await dateField.BlurAsync();
				});
			}
			_lastDateTime = dateInput;

			// Time comes from the separate hour, minute and second fields, clamped before TimeSpan
			// is built.
			timeInput = new TimeSpan(
						Math.Clamp(hours, 0, 23),
						Math.Clamp(minutes, 0, 59),
						Math.Clamp(seconds, 0, 59));
			_timeText = timeInput.Value.ToString(@"hh\:mm\:ss");
		}
		else
		{
			dateInput = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day);
			_dateText = dateInput.ToString("dd.MM.yyyy");
		}
	}

	private async Task Apply()
	{
		SetTextField();
		if (VisibleTime)
			await UpdateValue(date: dateInput, time: timeInput);
		else
			await UpdateValue(date: dateInput);
		showPicker = false;
	}

	private void Cancel()
	{
		// Only the bound property is reset; ValueChanged is not raised here.
		Value = tempDate;
		showPicker = false;
	}

	private async Task UpdateValue(DateTime? date = null, TimeSpan? time = null)
	{
		// With neither part given, nothing changes and no callback is raised.
		if (!date.HasValue && !time.HasValue)
			return;

		if (!Value.HasValue)
			Value = new DateTime();

		// Given parts replace those of Value and missing parts are kept: Value 05.03.2024 10:15:00
		// with only time 08:30:00 becomes 05.03.2024 08:30:00.
		if (date.HasValue && time.HasValue)
			Value = new DateTime(date.Value.Year, date.Value.Month, date.Value.Day,
				Math.Clamp(time.Value.Hours, 0, 23), Math.Clamp(time.Value.Minutes, 0, 59), Math.Clamp(time.Value.Seconds, 0, 59));
		else if (!date.HasValue && time.HasValue)
			Value = new DateTime(Value.Value.Year, Value.Value.Month, Value.Value.Day,
				Math.Clamp(time.Value.Hours, 0, 23), Math.Clamp(time.Value.Minutes, 0, 59), Math.Clamp(time.Value.Seconds, 0, 59));
		else if (date.HasValue && !time.HasValue)
			Value = new DateTime(date.Value.Year, date.Value.Month, date.Value.Day,
				Math.Clamp(Value.Value.Hour, 0, 23), Math.Clamp(Value.Value.Minute, 0, 59), Math.Clamp(Value.Value.Second, 0, 59));
		await ValueChanged.InvokeAsync(Value);
	}

	private string GetDayClass(DateTime day)
	{
		var classes = new List<string> { "calendar-day" };

		// Padding days from the neighbouring months get their own class.
		if (day.Month != tempValue.Month)
			classes.Add("other-month");
		if (day.Date == _today)
			classes.Add("today");
		if (day.Date == selectedDate.Date)
			classes.Add("selected-day");
		return string.Join(" ", classes);
	}

	enum CalendarView
	{
		Days,
		Months,
		Years
	}

	private CalendarView currentView = CalendarView.Days;
	private int yearRangeStart;
	private int yearRangeEnd;
	private DateTime _today = DateTime.Today;
	private DateTime? _lastDateTime;


	private void UpdateActiveDecade()
	{
		// A year inside the window picks its own decade; otherwise the decade holding most window
		// years wins, ties going to the later one: 2016 to 2027 gives 2010 four years and 2020
		// eight, so 2020.
		if (calendarYears.Contains(tempValue.Year))
			_activeDecadeStart = tempValue.Year / 10 * 10;
		else
		{
			if (calendarYears.Count == 0)
				return;
			var validYears = calendarYears.Where(x => x <= DateTime.MaxValue.Year && x >= DateTime.MinValue.Year);
			Dictionary<int, int> years = new();
			foreach (var decade in validYears)
			{
				var startYear = (decade / 10) * 10;
				years.TryGetValue(startYear, out var count);
				years[startYear] = count + 1;
			}

			var start = years.OrderByDescending(kv => kv.Value)
				.ThenByDescending(kv => kv.Key)
				.First();

			_activeDecadeStart = start.Key;
		}
	}

	private int _activeDecadeStart;

	private string GetYearClass(int year)
	{
		var classes = new List<string> { "year-cell" };

		if (year == tempValue.Year)
			classes.Add("selected-year");
		else if (year < _activeDecadeStart || year >= _activeDecadeStart + 10)
			classes.Add("other-year");

		return string.Join(" ", classes);
	}

}
