using System;
using System.Xml;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// Named string settings kept as &lt;setting name="…"&gt;value&lt;/setting&gt; children of a
	/// &lt;settings&gt; element. A missing setting reads as "".
	/// </summary>
	public class SettingCollection
	{
		private XmlElement owner;
		private EventHandler changed;

		public SettingCollection(XmlElement owner, EventHandler changed)
		{
			this.owner = owner;
			this.changed = changed;
		}

		private XmlElement Setting(string name)
		{
			XmlElement settings = XmlData.Child(owner, "settings");
			foreach (XmlElement s in settings.SelectNodes("setting"))
				if (s.GetAttribute("name") == name)
					return s;
			XmlElement setting = owner.OwnerDocument.CreateElement("setting");
			setting.SetAttribute("name", name);
			settings.AppendChild(setting);
			return setting;
		}

		public string this[string name]
		{
			get
			{
				XmlNode settings = owner.SelectSingleNode("settings");
				if (settings != null)
					foreach (XmlElement s in settings.SelectNodes("setting"))
						if (s.GetAttribute("name") == name)
							return s.InnerText;
				return "";
			}
			set
			{
				XmlElement setting = Setting(name);
				if (setting.InnerText == value)
					return;
				setting.InnerText = value;
				if (changed != null)
					changed(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// A secret kept in its element base64-encoded, read and written in plain text.
	/// </summary>
	public class EncodedValue
	{
		private XmlElement element;
		private EventHandler changed;

		public EncodedValue(XmlElement element, EventHandler changed)
		{
			this.element = element;
			this.changed = changed;
		}

		public string DecodedValue
		{
			get { return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(element.InnerText)); }
			set
			{
				element.InnerText = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value == null ? "" : value));
				if (changed != null)
					changed(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Reading and writing the child elements that hold the objects' fields.
	/// </summary>
	internal static class XmlData
	{
		public static XmlElement Child(XmlElement parent, string name)
		{
			XmlElement child = (XmlElement)parent.SelectSingleNode(name);
			if (child == null)
				child = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
			return child;
		}

		public static string Text(XmlElement parent, string name)
		{
			XmlNode child = parent.SelectSingleNode(name);
			return child == null ? "" : child.InnerText;
		}

		/// <summary>
		/// Sets the child's text and answers whether it changed.
		/// </summary>
		public static bool SetText(XmlElement parent, string name, string value)
		{
			if (value == null)
				value = "";
			if (Text(parent, name) == value)
				return false;
			Child(parent, name).InnerText = value;
			return true;
		}

		public static bool Flag(XmlElement element, string name, bool defaultValue)
		{
			string value = element.GetAttribute(name);
			return value == "" ? defaultValue : bool.Parse(value);
		}
	}
}
