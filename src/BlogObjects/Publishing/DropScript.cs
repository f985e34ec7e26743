using System;
using System.Xml;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// A script as a drop holds it in its Scripts list.
	/// </summary>
	public class DropScript : Script
	{
		public DropScript(XmlElement element, EventHandler changed) : base(element, changed)
		{
		}
	}
}
