/*
 * Holds a count of microseconds since the Unix epoch and converts it to and from long and local
 * DateTime values.
 */
namespace Drasazo
{
using Drasazo.Interop;
using System;
using System.Runtime.CompilerServices;

public class UnixTimestamp
{
	public long data;

	public UnixTimestamp(long data)
	{
		this.data = data;
	}

	public static explicit operator UnixTimestamp(long v)
	{
		return new UnixTimestamp(v);
	}

	public static implicit operator DateTime(UnixTimestamp ut)
	{
		// Splits microseconds into whole milliseconds and the rest: 1500123 becomes 1500
		// milliseconds plus 123 microseconds.
		DateTimeOffset offset = DateTimeOffset.FromUnixTimeMilliseconds(ut.data / 1000L);
		offset = offset.AddMicroseconds(ut.data % 1000L);
		return offset.LocalDateTime;
	}

	public static explicit operator UnixTimestamp(DateTime ut)
	{
		return new UnixTimestamp(new DateTimeOffset(ut).ToUnixTimeMilliseconds() * 1000L + ut.Microsecond);
	}

	public static implicit operator long(UnixTimestamp v)
	{
		return v.data;
	}
}

}
