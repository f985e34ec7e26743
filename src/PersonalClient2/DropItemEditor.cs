using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Edits a drop's named texts (its templates or its scripts) in a plain text box: the list of
	/// ids, the chosen one's text, and New, Save and Delete. Save writes to the drop and raises
	/// Saved; locked items can't be deleted.
	/// </summary>
	public class DropItemEditor : Form
	{
		public event EventHandler Saved;

		private string kind;
		private string caption;
		private Func<Drop, DropItemList> items;
		private Drop ownerDrop;
		private Template current = null;
		private bool selecting = false;
		private ListBox lstIds = new ListBox();
		private TextBox txtId = new TextBox();
		private TextBox txtText = new TextBox();
		private Button btnDelete;

		protected DropItemEditor(string kind, string caption, Func<Drop, DropItemList> items)
		{
			this.kind = kind;
			this.caption = caption;
			this.items = items;
			Text = caption;
			ClientSize = new Size(640, 440);
			lstIds.Dock = DockStyle.Left;
			lstIds.Width = 160;
			lstIds.IntegralHeight = false;
			lstIds.SelectedIndexChanged += new EventHandler(Ids_SelectedIndexChanged);
			txtText.Multiline = true;
			txtText.Dock = DockStyle.Fill;
			txtText.ScrollBars = ScrollBars.Both;
			txtText.WordWrap = false;
			txtText.AcceptsReturn = true;
			txtText.AcceptsTab = true;
			txtText.Font = new Font(FontFamily.GenericMonospace, 9F);
			Panel top = new Panel();
			top.Dock = DockStyle.Top;
			top.Height = 34;
			Label lblId = new Label();
			lblId.Text = "Id:";
			lblId.SetBounds(6, 9, 24, 20);
			txtId.SetBounds(32, 6, 200, 22);
			btnDelete = MakeButton("&Delete", 400, new EventHandler(Delete_Click));
			top.Controls.AddRange(new Control[] { lblId, txtId, btnDelete,
				MakeButton("&New", 240, new EventHandler(New_Click)),
				MakeButton("&Save", 320, new EventHandler(Save_Click)) });
			Controls.AddRange(new Control[] { txtText, top, lstIds });
			ShowItem(null);
		}

		private static Button MakeButton(string text, int x, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(x, 5, 75, 24);
			button.Click += click;
			return button;
		}

		/// <summary>
		/// The drop's list this editor edits.
		/// </summary>
		private DropItemList Items { get { return items(ownerDrop); } }

		public Drop OwnerDrop
		{
			get { return ownerDrop; }
			set
			{
				ownerDrop = value;
				Text = caption + ": " + value.Name;
				Items.ItemListChanged += new EventHandler(Items_ItemListChanged);
				FillList(null);
			}
		}

		/// <summary>
		/// Shows the item; null (an item not found) leaves the editor as it is.
		/// </summary>
		protected void SetCurrent(Template item)
		{
			if (item != null)
				ShowItem(item);
		}

		/// <summary>
		/// Starts a new item: its id and text are typed in, and Save adds it to the drop.
		/// </summary>
		protected void StartNew()
		{
			ShowItem(null);
			txtId.ReadOnly = false;
			txtText.Enabled = true;
			txtId.Focus();
		}

		/// <summary>
		/// Writes the text to the drop, adding the new item first when one was started.
		/// </summary>
		public void Save()
		{
			if (current == null)
			{
				string id = txtId.Text.Trim();
				if (txtId.ReadOnly || id == "")
				{
					MessageBox.Show(this, "Enter an id for the new " + kind + ".", "No id", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				if (Items[id] != null)
				{
					MessageBox.Show(this, "The drop already has a " + kind + " \"" + id + "\".", "Id in use", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				current = Items.Add(id);
			}
			current.Text = txtText.Text;
			ShowItem(current);
			if (Saved != null)
				Saved(this, EventArgs.Empty);
		}

		private void FillList(Template item)
		{
			ListIds();
			ShowItem(item == null && Items.Count > 0 ? Items[0] : item);
		}

		/// <summary>
		/// Lists the drop's ids, the shown item's chosen.
		/// </summary>
		private void ListIds()
		{
			selecting = true;
			lstIds.Items.Clear();
			foreach (Template t in Items)
				lstIds.Items.Add(t.Id);
			lstIds.SelectedItem = current == null ? null : current.Id;
			selecting = false;
		}

		private void ShowItem(Template item)
		{
			current = item;
			txtId.ReadOnly = true;
			txtId.Text = item == null ? "" : item.Id;
			txtText.Text = item == null ? "" : item.Text;
			txtText.Enabled = item != null;
			btnDelete.Enabled = item != null && !item.Locked;
			selecting = true;
			lstIds.SelectedItem = item == null ? null : item.Id;
			selecting = false;
		}

		/// <summary>
		/// The list follows the drop's items, also when the main window's delete commands take
		/// them out; a removed shown item gives way to the first.
		/// </summary>
		private void Items_ItemListChanged(object sender, EventArgs e)
		{
			if (current != null && !((IList)Items).Contains(current))
				FillList(null);
			else
				ListIds();
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			if (ownerDrop != null)
				Items.ItemListChanged -= new EventHandler(Items_ItemListChanged);
		}

		private void Ids_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!selecting && lstIds.SelectedItem != null)
				ShowItem(Items[(string)lstIds.SelectedItem]);
		}

		private void New_Click(object sender, EventArgs e)
		{
			StartNew();
		}

		private void Save_Click(object sender, EventArgs e)
		{
			Save();
		}

		private void Delete_Click(object sender, EventArgs e)
		{
			if (current == null || current.Locked)
				return;
			if (MessageBox.Show(this, "Delete this " + kind + "?", "Delete?", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
				return;
			Items.Remove(current);
			if (Saved != null)
				Saved(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The editor of a drop's templates.
	/// </summary>
	public class TemplateEditor : DropItemEditor
	{
		public TemplateEditor() : base("template", "Template Editor", drop => drop.Templates)
		{
		}

		public Template CurrentTemplate { set { SetCurrent(value); } }

		public void StartNewTemplate()
		{
			StartNew();
		}
	}

	/// <summary>
	/// The editor of a drop's scripts.
	/// </summary>
	public class ScriptEditor : DropItemEditor
	{
		public ScriptEditor() : base("script", "Script Editor", drop => drop.Scripts)
		{
		}

		public Script CurrentScript { set { SetCurrent(value); } }

		public void StartNewScript()
		{
			StartNew();
		}
	}
}
