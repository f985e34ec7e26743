using System;

namespace Galvirel.Applications.PowerBlog
{
	/// <summary>
	/// Tells that a named string value changed, e.g. a blog's "Name" or a drop's "dropName".
	/// </summary>
	public class StringModifiedEventArgs : EventArgs
	{
		private string name;
		private string oldValue;
		private string newValue;

		public StringModifiedEventArgs(string name, string oldValue, string newValue)
		{
			this.name = name;
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		public string Name { get { return name; } }
		public string OldValue { get { return oldValue; } }
		public string NewValue { get { return newValue; } }
	}

	public delegate void StringModifiedEventHandler(object sender, StringModifiedEventArgs e);
}
