/*
 * Extends the MudBlazor pattern mask with hour and minute digit slots and corrects them as the
 * user types. While the text is only partly aligned to the mask, a lone hour digit above 2 or a
 * lone minute digit above 5 gets a leading zero, and two-digit values are clamped to 23 and 59.
 * The final text gets the same clamping. Each field is located by finding its two repeated
 * placeholder letters in the mask and reading the text at that position.
 */
using MudBlazor;
using System.Text.RegularExpressions;

namespace TordeTra.Plugins.ReportsManager.Shared.Tools;

public partial class TimeMask : PatternMask
{
	private char _h;
	private char _m;

	private int _hour;
	private int _minute;


	public TimeMask(string mask, char hour = 'H', char minute = 'm') : base(mask)
	{
		_h = hour;
		_m = minute;

		// Adding these digit slots makes the base mask treat the hour and minute letters as digit
		// positions rather than literal characters.
		_maskChars = _maskChars.Concat(new MaskChar[] {
			MaskChar.Digit(hour),
			MaskChar.Digit(minute),
		}).ToArray();
	}

	protected override void ModifyPartiallyAlignedMask(string mask, string text, int maskOffset, ref int textIndex, ref int maskIndex, ref string alignedText)
	{
		if (string.IsNullOrEmpty(alignedText))
			return;

        HourLogic(mask, text, maskOffset, ref textIndex, ref maskIndex, ref alignedText);
		MinuteLogic(mask, text, maskOffset, ref textIndex, ref maskIndex, ref alignedText);
	}

	private void HourLogic(string mask, string text, int maskOffset, ref int textIndex, ref int maskIndex, ref string alignedText)
	{
		var partMask = new string(_h, 2);
		(var part, var partIndex) = Extract(partMask, mask, maskOffset, alignedText);

		if (part == null)
			return;
		if (!int.TryParse(part, out var numPart)) return;

        if (part.Length == 1)
		{
			// A first hour digit from 3 to 9 cannot begin a valid hour, so "5" becomes "05" and
			// maskIndex moves past the slot that was filled.
			if (numPart > 2)
			{
				alignedText = alignedText.Insert(partIndex, "0");
				maskIndex++;
			}
		}
		else if (part.Length == 2)
		{
			// Two digits above 23 are clamped and rewritten in place, so "27" becomes "23".
			var fixNum = FixHour(numPart);
			_hour = fixNum;
			if (fixNum != numPart)
				alignedText = alignedText.Remove(partIndex, 2).Insert(partIndex, $"{fixNum:D2}");
		}
	}

	private void MinuteLogic(string mask, string text, int maskOffset, ref int textIndex, ref int maskIndex, ref string alignedText)
	{
		var partMask = new string(_m, 2);
		(var part, var partIndex) = Extract(partMask, mask, maskOffset, alignedText);

		if (part == null)
			return;
		if (!int.TryParse(part, out var numPart)) return;

        if (part.Length == 1)
		{
			// A first minute digit from 6 to 9 cannot begin a valid minute, so "7" becomes "07".
			if (numPart > 5)
			{
				alignedText = alignedText.Insert(partIndex, "0");
				maskIndex++;
				_minute = numPart;
			}
		}
		else if (part.Length == 2)
		{
			var fixNum = FixMinute(numPart);
			if (fixNum != numPart)
				alignedText = alignedText.Remove(partIndex, 2).Insert(partIndex, $"{fixNum:D2}");

			_minute = fixNum;
		}

	}

	/// <summary>
	/// Returns 0 unless the mask contains the hour pair and the text holds two digits at that
	/// position.
	/// </summary>
	private int ExtractHour(string mask, string alignedText, int maskOffset)
	{
		var partMask = new string(_h, 2);

		if (mask.Contains(partMask))
		{
			(var part, var partIndex) = Extract(partMask, mask, maskOffset, alignedText);

            if (part == null || part.Length < 2)
				return 0;
			if (int.TryParse(part, out var numPart))
				return numPart;
		}

		return 0;
	}

	protected override string ModifyFinalText(string text)
	{
		try
		{
			var hMaskStr = new string(_h, 2);
			var mMaskStr = new string(_m, 2);
			var hasHour = Mask.Contains(hMaskStr);
			var hasMinute = Mask.Contains(mMaskStr);
			(var hourStr, var hourPartIndex) = Extract(hMaskStr, Mask, 0, text);
			(var minuteStr, var minutePartIndex) = Extract(mMaskStr, Mask, 0, text);
			var isHourCorrect = hourPartIndex >= 0;
			var isHourFull = hourStr?.Length == 2;
			var isMinuteCorrect = minutePartIndex >= 0;
			var isMinuteFull = minuteStr?.Length == 2;

			var otherHour = ExtractHour(Mask, text, 0);
			int.TryParse(hourStr ?? "", out int partHour);
			int.TryParse(minuteStr ?? "", out int partMinute);

			// Without a minute field the hour is forced to 0, which FixHour leaves unchanged, so
			// no hour correction happens.
			if (!hasMinute)
				otherHour = 0;

			// Hours are clamped only when a minute value was found, and minutes are clamped only
			// when an hour value was found.
			if (hasHour && (isMinuteCorrect || isMinuteFull))
			{
				var otherHourFix = FixHour(otherHour);
				if (otherHourFix != otherHour)
					text = text.Remove(hourPartIndex, 2).Insert(hourPartIndex, $"{otherHourFix:D2}");
			}
			if (hasMinute && (isHourCorrect || isHourFull))
			{
				var otherMinuteFix = FixMinute(partMinute);
				if (otherMinuteFix != partMinute)
					text = text.Remove(minutePartIndex, 2).Insert(minutePartIndex, $"{otherMinuteFix:D2}");
			}
		}
		catch (Exception)
		{
			// Any exception returns the text as changed up to that point.
			return text;
		}

		return text;
	}

	private int FixHour(int hour)
	{
		if (hour > 23)
			return 23;
		return hour;
	}

	private int FixMinute(int minute)
	{
		if (minute > 59)
			return 59;
		return minute;
	}

	private (string, int) Extract(string maskPart, string mask, int maskOffset, string alignedText)
	{
		// maskOffset maps the mask position onto the aligned text. With mask "HH:mm" and offset 0,
		// minutes sit at index 3, so text "12:4" yields ("4", 3). A part that is not all digits
		// returns (null, -1).
		var partIndex = mask.IndexOf(maskPart) - maskOffset;

		if (partIndex < 0 || partIndex >= alignedText.Length)
			return (null, -1);

		var part = alignedText.Substring(partIndex, Math.Min(maskPart.Length, alignedText.Length - partIndex));

		if (!ValidDigitRegularExpression().IsMatch(part))
			return (null, -1);

		return (part, partIndex);
	}

	/// <summary>
	/// Copies the placeholder letters so that this mask recognises the same fields as the other
	/// mask.
	/// </summary>
	public override void UpdateFrom(IMask other)
	{
		base.UpdateFrom(other);

		if (other is not TimeMask timeMask)
			return;

		_h = timeMask._h;
		_m = timeMask._m;
	}

	[GeneratedRegex("^\\d+$")]
	private static partial Regex ValidDigitRegularExpression();
}
