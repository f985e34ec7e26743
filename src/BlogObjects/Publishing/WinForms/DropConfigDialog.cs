/*
 * Builds the configuration window for one drop. The constructor lays out the controls at fixed
 * pixel positions through AddRow and AddEditorRow, then fills them from the drop. SettingNames
 * decides which rows the settings grid gets. The editor buttons pass the id shown in their combo
 * box to the drop's OnShowTemplateEditor or OnShowScriptEditor. OnClosed copies the edited values
 * back only when the window closed with OK.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Galvirel.Applications.PowerBlog.PersonalClient2;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms
{
	/// <summary>
	/// A drop's configuration window: its address, login, synchronization, its settings and the
	/// way to its template and script editors. OK writes the values back; Cancel leaves the drop
	/// as it was.
	/// </summary>
	public class DropConfigDialog : Form
	{
		private Drop drop;
		private TextBox txtUrl = new TextBox();
		private TextBox txtLoginId = new TextBox();
		private TextBox txtPassword = new TextBox();
		private CheckBox chkSynchronize = new CheckBox();
		private DataGridView grdSettings = new DataGridView();
		private ComboBox cboTemplates = new ComboBox();
		private ComboBox cboScripts = new ComboBox();

		public DropConfigDialog(Drop drop)
		{
			this.drop = drop;
			Text = "Drop Configuration: " + drop.Name + " (" + drop.Type + ")";
			ClientSize = new Size(440, 420);

			// Each row puts its label at x 12 and its control at x 108, with rows 28 pixels apart
			// (12, 40, 68). The checkbox takes y 96 and the grid y 124.
			AddRow("&Url:", txtUrl, 12, 320);
			AddRow("&Login id:", txtLoginId, 40, 200);
			AddRow("&Password:", txtPassword, 68, 200);
			txtPassword.PasswordChar = '*';
			chkSynchronize.Text = "&Synchronize on load";
			chkSynchronize.SetBounds(108, 96, 320, 22);
			AddRow("Se&ttings:", grdSettings, 124, 320);
			// This is set after AddRow, which gave the grid a height of 22. The grid now runs from
			// y 124 to 294, which is above the templates row at 306.
			grdSettings.Height = 170;
			grdSettings.Columns.Add("name", "Name");
			grdSettings.Columns.Add("value", "Value");
			grdSettings.Columns[0].Width = 120;
			grdSettings.Columns[1].Width = 196;
			grdSettings.AllowUserToDeleteRows = false;
			grdSettings.RowHeadersVisible = false;
			// AddEditorRow casts every list item to Template, so both the Templates and the
			// Scripts lists must hold Template instances.
			AddEditorRow("T&emplates:", cboTemplates, 306, drop.Templates, new EventHandler(TemplateEditor_Click));
			AddEditorRow("Sc&ripts:", cboScripts, 336, drop.Scripts, new EventHandler(ScriptEditor_Click));

			DialogButtons.Add(this, 272, 384);
			Controls.Add(chkSynchronize);

			txtUrl.Text = drop.Url;
			txtLoginId.Text = drop.LoginId;
			txtPassword.Text = drop.Password.DecodedValue;
			chkSynchronize.Checked = drop.SynchronizeOnLoad;
			// Name cells of existing settings are read-only, so only their values can be edited.
			// Adding rows is left on, so the grid's blank last row lets the user type a new name
			// and value.
			foreach (string name in SettingNames(drop))
				grdSettings.Rows[grdSettings.Rows.Add(name, drop.Settings[name])].Cells[0].ReadOnly = true;
		}

		/// <summary>
		/// The settings the window offers: those the drop has, and the ones its features read.
		/// </summary>
		public static ArrayList SettingNames(Drop drop)
		{
			ArrayList names = new ArrayList();
			// Setting names keep the order of the settings/setting elements, and a repeated name
			// is added once. Feature names are then appended if missing. For example, a drop with
			// no setting elements whose SupportList has Synchronize and ImportRecentPosts set
			// gives [syncInterval, maxRecentPosts].
			foreach (XmlElement setting in drop.DropNode.SelectNodes("settings/setting"))
				if (!names.Contains(setting.GetAttribute("name")))
					names.Add(setting.GetAttribute("name"));
			if (drop.SupportList["Synchronize"] && !names.Contains("syncInterval"))
				names.Add("syncInterval");
			if (drop.SupportList["ImportRecentPosts"] && !names.Contains("maxRecentPosts"))
				names.Add("maxRecentPosts");
			return names;
		}

		private void AddRow(string label, Control control, int y, int width)
		{
			Label lbl = new Label();
			lbl.Text = label;
			lbl.SetBounds(12, y + 3, 90, 20);
			control.SetBounds(108, y, width, 22);
			Controls.AddRange(new Control[] { lbl, control });
		}

		private void AddEditorRow(string label, ComboBox ids, int y, IList items, EventHandler open)
		{
			AddRow(label, ids, y, 200);
			foreach (Template item in items)
				ids.Items.Add(item.Id);
			// Selecting the first id means the Editor button has an id to pass without the user
			// choosing one.
			if (ids.Items.Count > 0)
				ids.SelectedIndex = 0;
			Button btnOpen = new Button();
			btnOpen.Text = "Editor...";
			btnOpen.SetBounds(316, y - 1, 112, 24);
			btnOpen.Click += open;
			Controls.Add(btnOpen);
		}

		private void TemplateEditor_Click(object sender, EventArgs e)
		{
			// Text is the shown id, or "" when the list is empty. It is passed unchanged.
			drop.OnShowTemplateEditor(cboTemplates.Text);
		}

		private void ScriptEditor_Click(object sender, EventArgs e)
		{
			drop.OnShowScriptEditor(cboScripts.Text);
		}

		/// <summary>
		/// Closed with OK, the window writes its values back to the drop.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// With Cancel or any other result, nothing is written, so the drop keeps its values.
			if (DialogResult != DialogResult.OK)
				return;
			// This commits a cell still being edited, so its typed value is included in the rows
			// read below.
			grdSettings.EndEdit();
			drop.Url = txtUrl.Text;
			drop.LoginId = txtLoginId.Text;
			// The password, the synchronize flag and each setting are assigned only when they
			// differ, so their setters run only for a real change.
			if (drop.Password.DecodedValue != txtPassword.Text)
				drop.Password.DecodedValue = txtPassword.Text;
			if (drop.SynchronizeOnLoad != chkSynchronize.Checked)
				drop.SynchronizeOnLoad = chkSynchronize.Checked;
			foreach (DataGridViewRow row in grdSettings.Rows)
			{
				// Convert.ToString turns a null cell into "". An untouched new row therefore gives
				// the name "" and is skipped, and a null value is stored as "".
				string name = Convert.ToString(row.Cells[0].Value).Trim();
				string value = Convert.ToString(row.Cells[1].Value);
				if (name != "" && drop.Settings[name] != value)
					drop.Settings[name] = value;
			}
		}
	}
}
