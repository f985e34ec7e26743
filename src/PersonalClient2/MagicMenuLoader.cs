using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Menus;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Builds menu commands from a menu definition: nested &lt;item text="..." description="..."
	/// checked="true"&gt; elements, text "-" for a separator. Each command without children is
	/// joined to the form's public handler named "MainMenu" + the texts of its path + "Click",
	/// compared with every character that is not a letter or digit removed on both sides; a
	/// command with no such handler stays unjoined.
	/// </summary>
	public class MagicMenuLoader
	{
		public static void LoadMenu(Form form, ImageList images, MenuCommandCollection commands, XmlNode menuNode)
		{
			Hashtable handlers = new Hashtable();
			foreach (MethodInfo method in form.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.ReturnType == typeof(void) && parameters.Length == 2
					&& parameters[0].ParameterType == typeof(object) && parameters[1].ParameterType == typeof(EventArgs))
					handlers[Key(method.Name)] = method;
			}
			AddItems(form, handlers, commands, menuNode, "MainMenu");
		}

		private static void AddItems(Form form, Hashtable handlers, MenuCommandCollection commands, XmlNode node, string path)
		{
			foreach (XmlElement element in node.SelectNodes("item"))
			{
				MenuCommand command = new MenuCommand(element.GetAttribute("text"));
				command.Description = element.GetAttribute("description");
				command.Checked = element.GetAttribute("checked") == "true";
				if (element.SelectSingleNode("item") != null)
					AddItems(form, handlers, command.MenuCommands, element, path + command.Text);
				else if (command.Text != "-")
				{
					MethodInfo handler = (MethodInfo)handlers[Key(path + command.Text + "Click")];
					if (handler != null)
						command.Click += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, handler);
				}
				commands.Add(command);
			}
		}

		/// <summary>
		/// The name with every character that is not a letter or digit removed.
		/// </summary>
		private static string Key(string name)
		{
			StringBuilder key = new StringBuilder();
			foreach (char c in name)
				if (char.IsLetterOrDigit(c))
					key.Append(c);
			return key.ToString();
		}
	}
}
