// Stand-in for the Crownwood.Magic library (tab control and page, and the enums the designer
// sets), written from its callers in the main form. The tabs are built on the Windows Forms
// TabControl: each page sits, docked, in a Windows Forms TabPage of an inner TabControl. The menu
// types are in CrownwoodMenus.cs.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Common
{
	public enum Direction
	{
		Horizontal,
		Vertical
	}

	public enum VisualStyle
	{
		IDE,
		Plain
	}
}

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// A page of a TabControl: a panel whose Title shows on its tab and whose Control fills it.
	/// </summary>
	public class TabPage : Panel
	{
		private string title = "";
		private Control control;
		private int imageIndex = -1;
		internal TabControl Owner;
		internal System.Windows.Forms.TabPage Host;

		public TabPage()
		{
		}

		public TabPage(string title, Control control, Icon icon)
		{
			Title = title;
			Control = control;
			Icon = icon;
		}

		public string Title
		{
			get { return title; }
			set
			{
				title = value;
				if (Host != null)
					Host.Text = value;
			}
		}

		/// <summary>
		/// The hosted control, docked to fill the page; null for a page whose children were added
		/// to its Controls directly.
		/// </summary>
		public Control Control
		{
			get { return control; }
			set
			{
				if (control != null)
					Controls.Remove(control);
				control = value;
				if (value != null)
				{
					value.Dock = DockStyle.Fill;
					Controls.Add(value);
				}
			}
		}

		public Icon Icon { get; set; }

		public ImageList ImageList { get; set; }

		public int ImageIndex
		{
			get { return imageIndex; }
			set
			{
				imageIndex = value;
				if (Host != null)
					Host.ImageIndex = value;
			}
		}

		/// <summary>
		/// True while this is the selected page of its TabControl; setting true selects it.
		/// </summary>
		public bool Selected
		{
			get { return Owner != null && Owner.SelectedTab == this; }
			set
			{
				if (value && Owner != null)
					Owner.SelectedTab = this;
			}
		}
	}

	public class TabPageCollection : CollectionBase
	{
		private readonly TabControl owner;

		internal TabPageCollection(TabControl owner)
		{
			this.owner = owner;
		}

		public TabPage this[int index]
		{
			get { return (TabPage)List[index]; }
		}

		public TabPage Add(TabPage page)
		{
			if (!List.Contains(page))
				List.Add(page);
			return page;
		}

		public void AddRange(TabPage[] pages)
		{
			foreach (TabPage page in pages)
				Add(page);
		}

		public void Remove(TabPage page)
		{
			if (List.Contains(page))
				List.Remove(page);
		}

		public bool Contains(TabPage page)
		{
			return List.Contains(page);
		}

		public int IndexOf(TabPage page)
		{
			return List.IndexOf(page);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			owner.PageAdded((TabPage)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			owner.PageRemoved((TabPage)value, index);
		}

		protected override void OnClear()
		{
			for (int i = Count - 1; i >= 0; i--)
				RemoveAt(i);
		}
	}

	/// <summary>
	/// A tab control over pages of type TabPage, with an optional close button that raises
	/// ClosePressed. SelectionChanged follows every change of SelectedTab, by the user or by code.
	/// </summary>
	public class TabControl : Control
	{
		public enum VisualAppearance
		{
			MultiDocument,
			MultiForm,
			MultiBox
		}

		private readonly System.Windows.Forms.TabControl tabs = new System.Windows.Forms.TabControl();
		private readonly Button closeButton = new Button();
		private readonly TabPageCollection pages;
		private TabPage selected;
		private bool updating;

		public event EventHandler SelectionChanged;
		public event EventHandler ClosePressed;

		public TabControl()
		{
			pages = new TabPageCollection(this);
			tabs.Dock = DockStyle.Fill;
			tabs.Alignment = TabAlignment.Bottom;
			tabs.SelectedIndexChanged += new EventHandler(Tabs_SelectedIndexChanged);
			closeButton.Paint += new PaintEventHandler(CloseButton_Paint);
			closeButton.FlatStyle = FlatStyle.Flat;
			closeButton.Size = new Size(18, 18);
			closeButton.TabStop = false;
			closeButton.Visible = false;
			closeButton.Click += new EventHandler(CloseButton_Click);
			Controls.Add(tabs);
			Controls.Add(closeButton);
			closeButton.BringToFront();
		}

		public TabPageCollection TabPages
		{
			get { return pages; }
		}

		/// <summary>
		/// The selected page, null when there are none. Setting a page that is not in TabPages
		/// does nothing.
		/// </summary>
		public TabPage SelectedTab
		{
			get { return selected; }
			set
			{
				if (value != null && pages.Contains(value))
					ChangeSelection(value);
			}
		}

		public int SelectedIndex
		{
			get { return selected == null ? -1 : pages.IndexOf(selected); }
			set
			{
				if (value >= 0 && value < pages.Count)
					ChangeSelection(pages[value]);
			}
		}

		public bool ShowClose
		{
			get { return closeButton.Visible; }
			set { closeButton.Visible = value; }
		}

		public bool ShowArrows { get; set; }

		public bool IDEPixelArea { get; set; }

		public VisualAppearance Appearance { get; set; }

		public ImageList ImageList
		{
			get { return tabs.ImageList; }
			set { tabs.ImageList = value; }
		}

		public bool Multiline
		{
			get { return tabs.Multiline; }
			set { tabs.Multiline = value; }
		}

		/// <summary>
		/// Tabs above the pages when true, below them (the default) when false.
		/// </summary>
		public bool PositionTop
		{
			get { return tabs.Alignment == TabAlignment.Top; }
			set
			{
				tabs.Alignment = value ? TabAlignment.Top : TabAlignment.Bottom;
				PerformLayout();
			}
		}

		internal void PageAdded(TabPage page)
		{
			page.Owner = this;
			page.Host = new System.Windows.Forms.TabPage(page.Title);
			page.Host.ImageIndex = page.ImageIndex;
			page.Dock = DockStyle.Fill;
			page.Host.Controls.Add(page);
			// The first page is shown (and its controls load) as it is added: it is the selected
			// one by then, and SelectionChanged follows.
			TabPage previous = selected;
			if (selected == null)
				selected = page;
			updating = true;
			tabs.TabPages.Add(page.Host);
			updating = false;
			selected = previous;
			ChangeSelection(previous == null ? page : previous);
		}

		internal void PageRemoved(TabPage page, int index)
		{
			TabPage next = selected;
			if (page == selected)
				next = pages.Count == 0 ? null : pages[Math.Min(index, pages.Count - 1)];
			// The next page is shown before the old one goes: the inner control (under Mono) does
			// not show the content of a page it selects by itself on a removal.
			updating = true;
			if (next != null)
				tabs.SelectedTab = next.Host;
			page.Host.Controls.Remove(page);
			tabs.TabPages.Remove(page.Host);
			page.Host.Dispose();
			updating = false;
			page.Host = null;
			page.Owner = null;
			ChangeSelection(next);
		}

		/// <summary>
		/// Shows the given page (or none) and raises SelectionChanged when the selection changed.
		/// </summary>
		private void ChangeSelection(TabPage page)
		{
			if (page != null && tabs.SelectedTab != page.Host)
			{
				updating = true;
				tabs.SelectedTab = page.Host;
				updating = false;
			}
			if (page == selected)
				return;
			selected = page;
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		private void Tabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating)
				return;
			foreach (TabPage page in pages)
				if (page.Host == tabs.SelectedTab)
					ChangeSelection(page);
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			if (ClosePressed != null && selected != null)
				ClosePressed(this, EventArgs.Empty);
		}

		private void CloseButton_Paint(object sender, PaintEventArgs e)
		{
			int far = closeButton.Width - 6;
			e.Graphics.DrawLine(SystemPens.ControlText, 5, 5, far, far);
			e.Graphics.DrawLine(SystemPens.ControlText, far, 5, 5, far);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int top = PositionTop ? 2 : ClientSize.Height - closeButton.Height - 2;
			closeButton.Location = new Point(ClientSize.Width - closeButton.Width - 2, top);
		}
	}
}
