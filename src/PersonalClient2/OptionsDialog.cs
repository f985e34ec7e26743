/*
 * Shows four user settings from UserConfig in a fixed-size dialog and fills them from UserConfig
 * when the dialog is made. OK copies the controls back into UserConfig, calls Save and only then
 * closes with DialogResult.OK. Cancel or Escape closes with DialogResult.Cancel, and the dialog
 * writes nothing to UserConfig.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Tools > Options: edits the user's defaults; OK saves them and the program uses them at once.
	/// </summary>
	public class OptionsDialog : Form
	{
		private CheckBox chkAutoSaveBlogs = new CheckBox();
		private CheckBox chkAutoUpdate = new CheckBox();
		private CheckBox chkAutoInstallDropUpdates = new CheckBox();
		private Label lblStartupUrl = new Label();
		private TextBox txtStartupUrl = new TextBox();
		private Button btnOK = new Button();
		private Button btnCancel = new Button();

		public OptionsDialog()
		{
			#region Layout
			Text = "Options";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 170);
			// The three boxes are stacked 24 pixels apart (tops 12, 36 and 60), and the start-page
			// row sits below them at 90.
			Setup(chkAutoSaveBlogs, "chkAutoSaveBlogs", "Save blogs automatically after each change", 12);
			Setup(chkAutoUpdate, "chkAutoUpdate", "Check for updates at start", 36);
			Setup(chkAutoInstallDropUpdates, "chkAutoInstallDropUpdates", "Install drop updates", 60);
			lblStartupUrl.Text = "Start page:";
			lblStartupUrl.SetBounds(12, 93, 80, 20);
			txtStartupUrl.Name = "txtStartupUrl";
			txtStartupUrl.SetBounds(92, 90, 296, 20);
			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.SetBounds(232, 132, 75, 25);
			// btnOK has no DialogResult of its own, so the form stays open until btnOK_Click has
			// saved; the handler's last line is what closes it.
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.SetBounds(313, 132, 75, 25);
			// The button's DialogResult closes the modal dialog without running any code in this
			// class.
			btnCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { chkAutoSaveBlogs, chkAutoUpdate, chkAutoInstallDropUpdates, lblStartupUrl, txtStartupUrl, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			#endregion

			// The controls are filled only here, so a dialog object shown again after Cancel still
			// holds the unsaved edits, not the values in UserConfig.
			chkAutoSaveBlogs.Checked = UserConfig.AutoSaveBlogs;
			chkAutoUpdate.Checked = UserConfig.AutoUpdate;
			chkAutoInstallDropUpdates.Checked = UserConfig.AutoInstallDropUpdates;
			txtStartupUrl.Text = UserConfig.StartupUrl;
		}

		private void Setup(CheckBox box, string name, string text, int top)
		{
			box.Name = name;
			box.Text = text;
			box.SetBounds(12, top, 376, 20);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			UserConfig.AutoSaveBlogs = chkAutoSaveBlogs.Checked;
			UserConfig.AutoUpdate = chkAutoUpdate.Checked;
			UserConfig.AutoInstallDropUpdates = chkAutoInstallDropUpdates.Checked;
			UserConfig.StartupUrl = txtStartupUrl.Text;
			// Save runs before DialogResult is set. If it throws, the dialog stays open while
			// UserConfig already holds the new values in memory.
			UserConfig.Save();
			DialogResult = DialogResult.OK;
		}
	}
}
