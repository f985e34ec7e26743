using System;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// An event that carries one line of text: a file name, a status or a template name.
	/// </summary>
	public class DescribedEventArgs : EventArgs
	{
		private string description;

		public DescribedEventArgs(string description)
		{
			this.description = description == null ? "" : description;
		}

		public string Description { get { return description; } }
	}

	public delegate void DescribedEventHandler(object sender, DescribedEventArgs e);

	/// <summary>
	/// A blog setting that changed: the blog, the setting's name and its new value.
	/// </summary>
	public class BasicBlogEventArgs : EventArgs
	{
		private Blog blog;
		private string name;
		private object value;

		public BasicBlogEventArgs(Blog blog, string name, object value)
		{
			this.blog = blog;
			this.name = name;
			this.value = value;
		}

		public Blog Blog { get { return blog; } }
		public string Name { get { return name; } }
		public object Value { get { return value; } }
	}

	public delegate void BasicBlogEventHandler(object sender, BasicBlogEventArgs e);

	/// <summary>
	/// A log line raised by the object model for the client's log pane.
	/// </summary>
	public class LogEventArgs : EventArgs
	{
		private string message;
		private string function;
		private LogLevel logLevel;
		private LogEventSeverity severity;

		public LogEventArgs(string message, string function, LogLevel logLevel, LogEventSeverity severity)
		{
			this.message = message;
			this.function = function == null ? "" : function;
			this.logLevel = logLevel;
			this.severity = severity;
		}

		public string Message { get { return message; } }
		public string Function { get { return function; } }
		public LogLevel LogLevel { get { return logLevel; } }
		public LogEventSeverity LogEventSeverity { get { return severity; } }
	}

	public delegate void LogEventHandler(object sender, LogEventArgs e);
}
