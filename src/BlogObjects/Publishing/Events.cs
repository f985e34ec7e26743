using System;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// Progress of a long task: a status text, a percentage (-1 = none) and the objects it is about.
	/// </summary>
	public class StatusUpdateEventArgs : EventArgs
	{
		private string status;
		private short progress;
		private object[] contextObjects;

		public StatusUpdateEventArgs(string status, short progress) : this(status, progress, new object[0])
		{
		}

		public StatusUpdateEventArgs(string status, short progress, object[] contextObjects)
		{
			this.status = status;
			this.progress = progress;
			this.contextObjects = contextObjects;
		}

		public string Status { get { return status; } }
		public short Progress { get { return progress; } }
		public object ContextObjects { get { return contextObjects; } }
	}

	public delegate void StatusUpdateEventHandler(object sender, StatusUpdateEventArgs e);

	/// <summary>
	/// A drop's server asks for a login. Listeners fill in LoginId and Password or set Cancel.
	/// </summary>
	public class CredentialsRequestedEventArgs : EventArgs
	{
		private Drop drop;
		private string message;
		private string loginId;
		private string password;
		private bool cancel = false;

		public CredentialsRequestedEventArgs(Drop drop, string message, string loginId, string password)
		{
			this.drop = drop;
			this.message = message;
			this.loginId = loginId;
			this.password = password;
		}

		public Drop Drop { get { return drop; } }
		public string Message { get { return message; } }
		public string LoginId { get { return loginId; } set { loginId = value; } }
		public string Password { get { return password; } set { password = value; } }
		public bool Cancel { get { return cancel; } set { cancel = value; } }
	}

	public delegate void CredentialsRequestedEventHandler(object sender, CredentialsRequestedEventArgs e);

	/// <summary>
	/// How a publish went: every step done, the posts done, and what went wrong.
	/// </summary>
	public class PublishResult
	{
		private bool publishSuccess;
		private bool postSuccess;
		private string details;

		public PublishResult(bool publishSuccess, bool postSuccess, string details)
		{
			this.publishSuccess = publishSuccess;
			this.postSuccess = postSuccess;
			this.details = details;
		}

		public bool PublishSuccess { get { return publishSuccess; } }
		public bool PostSuccess { get { return postSuccess; } }
		public string Details { get { return details; } }
	}
}
