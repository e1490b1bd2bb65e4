/*
 * Yields a doubling wait time that starts from 1 second and throws TimeoutException once it passes
 * a break limit, which is 128 seconds by default or 2^iterBreak seconds.
 */
using System;
namespace TordeTra.Shared.Tools;

public class GrowingTimeout
{
	private readonly TimeSpan _breakTime;

	private TimeSpan _timeout = TimeSpan.FromSeconds(1);

	public GrowingTimeout() => _breakTime = TimeSpan.FromSeconds(128);
	public GrowingTimeout(TimeSpan breakTime) => _breakTime = breakTime;
	public GrowingTimeout(int iterBreak)
	{
		if (iterBreak < 0)
			throw new ArgumentException("Number of iters must be equal or more than 0!", nameof(iterBreak));
		
		double breakSeconds = Math.Pow(2, iterBreak);
		
        _breakTime = TimeSpan.FromSeconds(breakSeconds);
	}

	/// <summary>
	/// Doubles before checking, so the default yields 2, 4 … 128 seconds and the eighth call (256)
	/// throws, as does every later call.
	/// </summary>
	public TimeSpan Next()
	{
		_timeout *= 2;
		ThrowTimeoutException();
		return _timeout;
	}

	public void ThrowTimeoutException()
	{
		if (_timeout > _breakTime)
			throw new TimeoutException("Growing timeout reach break time!");
	}
}
