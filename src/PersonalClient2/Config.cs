/*
 * Stores the program's settings as XML files in App.UserDir. UserConfig keeps static properties
 * and ViewConfig keeps instance ones. ConfigFile reads or writes every public property of the
 * chosen kind by reflection, one element per property, named after it. A missing file or element
 * leaves the defaults in place, so properties can be added without breaking older files. Loading
 * converts the text back by the property's type, and string arrays are stored as lists of item
 * elements.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public enum IconSize
	{
		Small,
		Large
	}

	/// <summary>
	/// The user's defaults. They are static, as the program reads them from everywhere; the
	/// program hands out an instance as App.UserConfig.
	/// </summary>
	public class UserConfig
	{
		public static bool AutoSaveBlogs { get; set; }
		public static bool AutoUpdate { get; set; }
		public static bool AutoInstallDropUpdates { get; set; }
		public static string StartupUrl { get; set; } = "about:blank";
		public static string PrimaryDefaultBlog { get; set; } = "";
		public static string[] DefaultBlogs { get; set; } = new string[0];
		public static string[] DefaultWebs { get; set; } = new string[0];
		public static string[] DefaultRssSubscriptions { get; set; } = new string[0];
		public static string[] DefaultNewsgroupSubscriptions { get; set; } = new string[0];

		/// <summary>
		/// Computed on each use; App.UserDir creates the folder, so it exists before a file is
		/// written there.
		/// </summary>
		private static string FilePath { get { return Path.Combine(App.UserDir, "UserConfig.xml"); } }

		public static void Load()
		{
			// Passing null as the instance makes ConfigFile read and set the static properties.
			ConfigFile.Load(FilePath, typeof(UserConfig), null);
		}

		public static void Save()
		{
			ConfigFile.Save(FilePath, typeof(UserConfig), null);
		}
	}

	/// <summary>
	/// How the main window looks: every view choice, the log level and the window's bounds.
	/// </summary>
	public class ViewConfig
	{
		public bool AutoPreview { get; set; }
		public bool ArticleListHoverRows { get; set; }
		public bool DisplayLog { get; set; } = true;
		public bool DisplayMainToolbar { get; set; } = true;
		public bool DisplayMainToolbarCaptions { get; set; } = true;
		public bool DisplayPreviewPane { get; set; } = true;
		public bool DisplayStatusBar { get; set; } = true;
		public bool DisplayTitlePanel { get; set; } = true;
		public bool FocusLogWindow { get; set; }
		public bool LogToFile { get; set; }
		public LogLevel LogLevel { get; set; } = LogLevel.Normal;
		public IconSize MainToolbarIconSize { get; set; } = IconSize.Small;
		public bool MainForm_Maximize { get; set; }
		public int MainForm_Left { get; set; }
		public int MainForm_Top { get; set; }
		public int MainForm_Width { get; set; }
		public int MainForm_Height { get; set; }

		private static string FilePath { get { return Path.Combine(App.UserDir, "ViewConfig.xml"); } }

		public static ViewConfig Load()
		{
			// A fresh instance keeps its initializer defaults for any value the file lacks.
			ViewConfig config = new ViewConfig();
			ConfigFile.Load(FilePath, typeof(ViewConfig), config);
			return config;
		}

		public void Save()
		{
			ConfigFile.Save(FilePath, typeof(ViewConfig), this);
		}
	}

	/// <summary>
	/// Keeps the public properties of a settings class as one XML element each.
	/// </summary>
	internal static class ConfigFile
	{
		private static PropertyInfo[] Properties(Type type, object instance)
		{
			// A null instance selects the public static properties, otherwise the public instance
			// ones; properties of the other kind are left out.
			return type.GetProperties(BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance));
		}

		public static void Save(string path, Type type, object instance)
		{
			XmlDocument doc = new XmlDocument();
			// The root element takes the class name, e.g. ViewConfig, which Load doesn't check;
			// only the child names matter.
			XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement(type.Name));
			foreach (PropertyInfo property in Properties(type, instance))
			{
				XmlElement element = (XmlElement)root.AppendChild(doc.CreateElement(property.Name));
				object value = property.GetValue(instance, null);
				// A string array becomes one item element per entry, so an empty array gives an
				// empty element.
				if (value is string[])
					foreach (string item in (string[])value)
						element.AppendChild(doc.CreateElement("item")).InnerText = item;
				else
					element.InnerText = value.ToString();
			}
			doc.Save(path);
		}

		public static void Load(string path, Type type, object instance)
		{
			// With no file yet, for example on first start, every property keeps its default.
			if (!File.Exists(path))
				return;
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			foreach (PropertyInfo property in Properties(type, instance))
			{
				// A bare name in SelectSingleNode matches only a direct child of the root.
				XmlElement element = (XmlElement)doc.DocumentElement.SelectSingleNode(property.Name);
				if (element == null)
					continue;
				object value;
				// Enums are stored by name, so Enum.Parse reads "Large" back as IconSize.Large;
				// other types go through Convert.ChangeType, e.g. "True" to true.
				if (property.PropertyType == typeof(string[]))
				{
					ArrayList items = new ArrayList();
					foreach (XmlNode item in element.SelectNodes("item"))
						items.Add(item.InnerText);
					// ToArray(typeof(string)) gives a real string[], which SetValue needs for a
					// string[] property.
					value = items.ToArray(typeof(string));
				}
				else if (property.PropertyType.IsEnum)
					value = Enum.Parse(property.PropertyType, element.InnerText);
				else
					value = Convert.ChangeType(element.InnerText, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
				// With a null instance, SetValue sets the static property.
				property.SetValue(instance, value, null);
			}
		}
	}
}
