using System;
using System.Collections.Generic;
using System.Threading;

namespace Galvirel.Threading
{
	/// <summary>
	/// Runs a method on a background thread. Every such thread is listed in Threads until the
	/// program takes it off at its close.
	/// </summary>
	public class AsyncCaller
	{
		private static List<Thread> threads = new List<Thread>();
		private Thread thread;

		public static List<Thread> Threads { get { return threads; } }

		public AsyncCaller(ThreadStart method)
		{
			thread = new Thread(method);
			thread.IsBackground = true;
			lock (threads)
			{
				threads.RemoveAll(t => !t.IsAlive && t.ThreadState != ThreadState.Unstarted);
				threads.Add(thread);
			}
			thread.Start();
		}

		public Thread Thread { get { return thread; } }
	}
}
