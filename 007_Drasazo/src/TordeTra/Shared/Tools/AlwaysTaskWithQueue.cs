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

					var nextTask = queueList.LastOrDefault();
					if (nextTask == null)
						continue;
					
					queueList.Remove(nextTask);
					nextTask();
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
			queueList.Add(taskGenerator.Invoke);
			semaphore.Release();
		}
		public void Insert(Action taskGenerator)
		{
			queueList.Insert(0, taskGenerator.Invoke);
			semaphore.Release();
		}

		public void RunAllQueries()
		{
			while (queueList.Count > 0)
			{
				var lastTask = queueList.Last();
				queueList.Remove(lastTask);
				lastTask();
			}
		}

		public void Clear()
		{
			queueList.Clear();
			semaphore.Release();
		}
		
		public void Dispose()
		{
			queueList.Clear();
			semaphore.Release();
		}
	}
}
