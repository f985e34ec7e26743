using System;
using System.Collections;
using System.Reflection;
using System.Threading;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	public enum QueueItemClass
	{
		Blog,
		Drop,
		Article
	}

	public enum QueueItemAction
	{
		Publish,
		Post,
		Update
	}

	/// <summary>
	/// A call waiting in the publish queue: a method, the object it runs on and its arguments.
	/// </summary>
	public class PublishQueueItem
	{
		private MethodInfo method;
		private bool raiseEvents;
		private object target;
		private QueueItemClass itemClass;
		private QueueItemAction action;
		private string id;
		private object[] arguments;
		private string text = "";

		/// <param name="raiseEvents">whether the queue announces the item's start and stop</param>
		public PublishQueueItem(MethodInfo method, bool raiseEvents, object target, QueueItemClass itemClass, QueueItemAction action, string id, params object[] arguments)
		{
			this.method = method;
			this.raiseEvents = raiseEvents;
			this.target = target;
			this.itemClass = itemClass;
			this.action = action;
			this.id = id;
			this.arguments = arguments;
		}

		public MethodInfo Method { get { return method; } }
		public bool RaiseEvents { get { return raiseEvents; } }
		public object Target { get { return target; } }
		public QueueItemClass Class { get { return itemClass; } }
		public QueueItemAction Action { get { return action; } }
		public string Id { get { return id; } }
		public object[] Arguments { get { return arguments; } }
		public string Text { get { return text; } set { text = value; } }
	}

	/// <summary>
	/// Runs publish work one item at a time on a worker thread.
	/// </summary>
	public class PublishQueue
	{
		public class QueueEventArgs : EventArgs
		{
			private PublishQueueItem item;
			public QueueEventArgs(PublishQueueItem item) { this.item = item; }
			public PublishQueueItem Item { get { return item; } }
		}

		public delegate void QueueEventHandler(object sender, QueueEventArgs e);

		private static PublishQueue defaultQueue = new PublishQueue();

		/// <summary>
		/// The program's queue.
		/// </summary>
		public static PublishQueue Default { get { return defaultQueue; } }

		public event EventHandler RequestExit;
		public event QueueEventHandler StartingQueueItem;
		public event QueueEventHandler StoppedQueueItem;

		private Queue items = new Queue();
		private Thread worker = null;
		private short progress = 0;
		private string activityText = "";

		/// <summary>
		/// The client's progress and status text while the queue works.
		/// </summary>
		public short Progress { get { return progress; } set { progress = value; } }
		public string ActivityText { get { return activityText; } set { activityText = value; } }

		public void AddQueueItem(PublishQueueItem item)
		{
			lock (items)
			{
				items.Enqueue(item);
				if (worker == null)
				{
					worker = new Thread(new ThreadStart(Run));
					worker.IsBackground = true;
					worker.Name = "PublishQueue";
					worker.Start();
				}
			}
		}

		private void Run()
		{
			while (true)
			{
				PublishQueueItem item;
				lock (items)
				{
					if (items.Count == 0)
					{
						worker = null;
						return;
					}
					item = (PublishQueueItem)items.Dequeue();
				}
				if (item.RaiseEvents && StartingQueueItem != null)
					StartingQueueItem(this, new QueueEventArgs(item));
				try
				{
					item.Method.Invoke(item.Target, item.Arguments);
				}
				catch (TargetInvocationException e)
				{
					// The queue goes on with the next item.
					Console.Error.WriteLine(item.Text + ": " + e.InnerException);
				}
				if (item.RaiseEvents && StoppedQueueItem != null)
					StoppedQueueItem(this, new QueueEventArgs(item));
			}
		}
	}
}
