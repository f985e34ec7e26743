using System;
using System.Collections;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public static partial class App
	{
		private static Queue fileQueue = new Queue();

		/// <summary>
		/// Opens the blog files queued for opening while the main window was loading. Nothing in
		/// the program queues files yet, so the queue is empty at start.
		/// </summary>
		public static void CheckFileQueue()
		{
			while (fileQueue.Count > 0)
				fMainForm.OpenBlog((string)fileQueue.Dequeue());
		}
	}
}
