/*
 * Runs queued actions one at a time on a long-running background task. Each Add, Insert, Clear or
 * Dispose releases the semaphore once; the loop then wakes, pops the item at the end of the list,
 * runs it, and logs any exception so the loop keeps going. Because items come off the end, Add
 * gives last-in-first-out order, and Insert places an action behind everything already queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;

namespace TordeTra.Shared.Tools
{
	[UnsupportedOSPlatform("browser")]
	public class AlwaysTaskWithQueue : IDisposable
	{
		private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);
		private readonly List<Action> queueList = new();
		
		public AlwaysTaskWithQueue()
		{
			Task.Factory.StartNew(Process, TaskCreationOptions.LongRunning);
		}
		
		private void Process()
		{
			try
			{
				
				while (true)
				{
					semaphore.Wait();

					// Wake-ups can outnumber items, because the initial count of one, Clear,
					// Dispose and RunAllQueries all leave extra counts, so an empty list just goes
					// back to waiting.
					var nextTask = TakeLast();
					if (nextTask == null)
						continue;
					try
					{
						nextTask();
					}
					catch (Exception e)
					{
						Console.Error.WriteLine(e);
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				throw;
			}
		}
			
		public void Add(Action taskGenerator)
		{
			lock (queueList)
				queueList.Add(taskGenerator.Invoke);
			semaphore.Release();
		}
		public void Insert(Action taskGenerator)
		{
			lock (queueList)
				queueList.Insert(0, taskGenerator.Invoke);
			semaphore.Release();
		}

		public void RunAllQueries()
		{
			// Drains the list on the caller's thread in the same end-first order; the lock in
			// TakeLast still hands each item to only one of this loop and the background loop.
			while (TakeLast() is { } lastTask)
				lastTask();
		}

		private Action? TakeLast()
		{
			lock (queueList)
			{
				var last = queueList.LastOrDefault();
				if (last != null)
					queueList.RemoveAt(queueList.Count - 1);
				return last;
			}
		}

		public void Clear()
		{
			lock (queueList)
				queueList.Clear();
			semaphore.Release();
		}
		
		public void Dispose()
		{
			lock (queueList)
				queueList.Clear();
			semaphore.Release();
		}
	}
}
