/*
 * An empty class whose protected Execute method does nothing.
 */
namespace AlarmStatistics;

public class _Imports
{
	protected void Execute()
	{
	}
}
