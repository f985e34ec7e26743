// Stand-in for the Crownwood.Magic library (menu bar, menu commands, popup menu), written from its
// callers in the main form. The menus are built on the Windows Forms ToolStrip menus. One command
// may sit in the menu bar and in popups at the same time, so the Windows Forms items of a submenu
// are made anew from the commands each time it opens.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Common;
using Crownwood.Magic.Menus;

namespace Crownwood.Magic.Collections
{
	public class MenuCommandCollection : CollectionBase
	{
		internal event EventHandler Changed;

		public MenuCommand this[int index]
		{
			get { return (MenuCommand)List[index]; }
		}

		/// <summary>
		/// The command whose Text is exactly the given text ('&amp;' included), or null.
		/// </summary>
		public MenuCommand this[string text]
		{
			get
			{
				foreach (MenuCommand command in List)
					if (command.Text == text)
						return command;
				return null;
			}
		}

		public MenuCommand Add(MenuCommand command)
		{
			List.Add(command);
			return command;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			OnChanged();
		}

		protected override void OnClearComplete()
		{
			OnChanged();
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
}

namespace Crownwood.Magic.Menus
{
	public delegate void CommandHandler(MenuCommand item);

	public enum Animation
	{
		None,
		System
	}

	/// <summary>
	/// A menu command. Text "-" makes a separator; '&amp;' marks the access key, "&amp;&amp;" is
	/// a literal '&amp;'. A command with child commands opens a submenu.
	/// </summary>
	public class MenuCommand
	{
		private string text = "";
		private bool isChecked;
		private bool enabled = true;
		private bool visible = true;
		private readonly MenuCommandCollection commands = new MenuCommandCollection();

		public event EventHandler Click;
		internal event EventHandler Changed;

		public MenuCommand()
		{
			commands.Changed += new EventHandler(Commands_Changed);
		}

		public MenuCommand(string text) : this()
		{
			this.text = text;
		}

		public string Text
		{
			get { return text; }
			set { text = value; OnChanged(); }
		}

		public string Description { get; set; }

		public bool Checked
		{
			get { return isChecked; }
			set { isChecked = value; OnChanged(); }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; OnChanged(); }
		}

		public bool Visible
		{
			get { return visible; }
			set { visible = value; OnChanged(); }
		}

		public MenuCommandCollection MenuCommands
		{
			get { return commands; }
		}

		public void PerformClick()
		{
			if (Click != null)
				Click(this, EventArgs.Empty);
		}

		private void Commands_Changed(object sender, EventArgs e)
		{
			OnChanged();
		}

		private void OnChanged()
		{
			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Makes the Windows Forms menu items for commands.
	/// </summary>
	internal static class MenuItems
	{
		internal static ToolStripItem Make(MenuCommand command, CommandHandler highlighted)
		{
			if (command.Text == "-")
				return new ToolStripSeparator();
			ToolStripMenuItem item = new ToolStripMenuItem();
			item.Tag = command;
			Update(item);
			item.Click += delegate
			{
				if (command.MenuCommands.Count == 0)
					command.PerformClick();
			};
			item.MouseEnter += delegate
			{
				if (highlighted != null)
					highlighted(command);
			};
			item.DropDownOpening += delegate
			{
				Fill(item.DropDownItems, command.MenuCommands, highlighted);
			};
			return item;
		}

		/// <summary>
		/// Shows the command's current state on its item. A submenu gets a placeholder child until
		/// it opens, so that it can open at all.
		/// </summary>
		internal static void Update(ToolStripMenuItem item)
		{
			MenuCommand command = (MenuCommand)item.Tag;
			item.Text = command.Text;
			item.Enabled = command.Enabled;
			item.Checked = command.Checked;
			item.Visible = command.Visible;
			if (command.MenuCommands.Count > 0 && item.DropDownItems.Count == 0)
				item.DropDownItems.Add(" ");
		}

		internal static void Fill(ToolStripItemCollection items, MenuCommandCollection commands, CommandHandler highlighted)
		{
			ToolStripItem[] old = new ToolStripItem[items.Count];
			items.CopyTo(old, 0);
			items.Clear();
			foreach (ToolStripItem item in old)
				item.Dispose();
			foreach (MenuCommand command in commands)
				if (command.Visible)
					items.Add(Make(command, highlighted));
		}
	}

	/// <summary>
	/// The menu bar: one item per command of MenuCommands. Selected is raised with the command
	/// the mouse highlights.
	/// </summary>
	public class MenuControl : MenuStrip
	{
		private readonly MenuCommandCollection commands = new MenuCommandCollection();
		private readonly ArrayList shown = new ArrayList();

		public event CommandHandler Selected;

		public MenuControl()
		{
			Dock = DockStyle.Top;
			commands.Changed += new EventHandler(Commands_Changed);
		}

		public MenuCommandCollection MenuCommands
		{
			get { return commands; }
		}

		public Animation AnimateStyle { get; set; }

		public int AnimateTime { get; set; }

		public Direction Direction { get; set; }

		public Color HighlightTextColor { get; set; }

		public VisualStyle Style { get; set; }

		private void Commands_Changed(object sender, EventArgs e)
		{
			foreach (MenuCommand command in shown)
				command.Changed -= new EventHandler(Command_Changed);
			shown.Clear();
			Items.Clear();
			foreach (MenuCommand command in commands)
			{
				command.Changed += new EventHandler(Command_Changed);
				shown.Add(command);
				Items.Add(MenuItems.Make(command, new CommandHandler(OnSelected)));
			}
		}

		private void Command_Changed(object sender, EventArgs e)
		{
			foreach (ToolStripItem item in Items)
				if (item.Tag == sender && item is ToolStripMenuItem)
					MenuItems.Update((ToolStripMenuItem)item);
		}

		private void OnSelected(MenuCommand command)
		{
			if (Selected != null)
				Selected(command);
		}
	}

	/// <summary>
	/// A context menu made from MenuCommands.
	/// </summary>
	public class PopupMenu
	{
		private static ContextMenuStrip last;
		private readonly MenuCommandCollection commands = new MenuCommandCollection();

		public MenuCommandCollection MenuCommands
		{
			get { return commands; }
		}

		/// <summary>
		/// Shows the menu at the given screen point and returns at once: the chosen command
		/// raises its Click, and the result is always null.
		/// </summary>
		public MenuCommand TrackPopup(Point screenPos)
		{
			if (last != null)
				last.Dispose();
			last = new ContextMenuStrip();
			MenuItems.Fill(last.Items, commands, null);
			last.Show(screenPos);
			return null;
		}
	}
}
