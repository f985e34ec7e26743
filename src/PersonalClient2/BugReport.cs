/*
 * A fixed dialog that collects a bug description and the steps to reproduce it. On Send it hands a
 * mailto: link to App.OpenExternalBrowser, so the system's mail program opens a prefilled message
 * to ReportAddress. The dialog itself only builds the link.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Help > Report a Bug: the problem and the steps that show it; Send opens a mail to the
	/// report address with them and the program's version.
	/// </summary>
	public class BugReport : Form
	{
		public const string ReportAddress = "bugs@blogclient.example";

		private Label lblDescription = new Label();
		private TextBox txtDescription = new TextBox();
		private Label lblSteps = new Label();
		private TextBox txtSteps = new TextBox();
		private Button btnSend = new Button();
		private Button btnCancel = new Button();

		public BugReport()
		{
			#region Layout
			Text = "Report a Bug";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 300);
			lblDescription.Text = "What went wrong:";
			lblDescription.SetBounds(12, 12, 376, 18);
			txtDescription.Name = "txtDescription";
			txtDescription.Multiline = true;
			txtDescription.SetBounds(12, 32, 376, 90);
			lblSteps.Text = "Steps to reproduce it:";
			lblSteps.SetBounds(12, 130, 376, 18);
			txtSteps.Name = "txtSteps";
			txtSteps.Multiline = true;
			txtSteps.SetBounds(12, 150, 376, 100);
			btnSend.Name = "btnSend";
			btnSend.Text = "Send";
			btnSend.SetBounds(232, 263, 75, 25);
			btnSend.Click += new EventHandler(btnSend_Click);
			btnCancel.Text = "Cancel";
			btnCancel.SetBounds(313, 263, 75, 25);
			// Cancel needs no Click handler: its DialogResult closes the dialog, and as
			// CancelButton it also answers Esc.
			btnCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { lblDescription, txtDescription, lblSteps, txtSteps, btnSend, btnCancel });
			CancelButton = btnCancel;
			#endregion
		}

		private void btnSend_Click(object sender, EventArgs e)
		{
			// The body puts Application.ProductVersion first, then the description, then the
			// steps, with a blank CRLF line between the parts.
			string body = "Version: " + Application.ProductVersion + "\r\n\r\n" + txtDescription.Text + "\r\n\r\nSteps to reproduce:\r\n" + txtSteps.Text;
			// EscapeDataString percent-encodes the subject and the body, so spaces, line breaks, &
			// and ? in the user's text can't break the query; for example "Bug report" becomes
			// Bug%20report.
			App.OpenExternalBrowser("mailto:" + ReportAddress + "?subject=" + Uri.EscapeDataString("Bug report") + "&body=" + Uri.EscapeDataString(body));
			// When the form is shown with ShowDialog, setting DialogResult closes it and reports
			// OK once the mail link has been started.
			DialogResult = DialogResult.OK;
		}
	}
}
