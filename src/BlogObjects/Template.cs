using System;
using System.Xml;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// A named piece of text a drop keeps, kept as an element whose text is the content.
	/// </summary>
	public class Template
	{
		private XmlElement element;
		private EventHandler changed;

		public Template(XmlElement element, EventHandler changed)
		{
			this.element = element;
			this.changed = changed;
		}

		internal XmlElement Element { get { return element; } }

		public string Id { get { return element.GetAttribute("id"); } }

		/// <summary>
		/// A locked item can be edited but not deleted.
		/// </summary>
		public bool Locked { get { return XmlData.Flag(element, "locked", false); } }

		public string Text
		{
			get { return element.InnerText; }
			set
			{
				if (element.InnerText == value)
					return;
				element.InnerText = value;
				changed(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// A drop's script: its text is kept and edited like a template's.
	/// </summary>
	public class Script : Template
	{
		public Script(XmlElement element, EventHandler changed) : base(element, changed)
		{
		}
	}
}
