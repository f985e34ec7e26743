using System;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// A kind of drop the user can add: a built-in drop type, or a scripted drop file whose
	/// UsageName is "CustomScriptedDrop:" and the file's path.
	/// </summary>
	public class DropTypeDescriptor
	{
		private string usageName;
		private Type type;

		public DropTypeDescriptor(string usageName, Type type)
		{
			this.usageName = usageName;
			this.type = type;
		}

		public string UsageName { get { return usageName; } }
		public Type Type { get { return type; } }

		public override string ToString()
		{
			return usageName.StartsWith("CustomScriptedDrop:") ? Galvirel.MiscUtil.GetFileName(usageName.Substring(19)) : usageName;
		}
	}
}
