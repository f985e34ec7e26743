/*
 * A fixed-size dialog that asks for a user name and password and whether to keep them. A caller
 * can set Message, Username and Password before showing it, then read Username, Password and Save.
 * Which button closed it is given by the DialogResult that each button carries.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms
{
	/// <summary>
	/// Asks for the login a drop's server wants, and whether the drop keeps it.
	/// </summary>
	public class Login : Form
	{
		private Label lblMessage = new Label();
		private TextBox txtUsername = new TextBox();
		private TextBox txtPassword = new TextBox();
		private CheckBox chkSave = new CheckBox();

		public Login()
		{
			Text = "Login";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 160);
			lblMessage.SetBounds(10, 10, 300, 32);
			lblMessage.Text = "Enter your login for this drop.";
			txtPassword.PasswordChar = '*';
			chkSave.SetBounds(100, 100, 210, 20);
			chkSave.Text = "Save the login in the drop";
			Controls.AddRange(new Control[] { lblMessage, chkSave });
			AddField("User name:", txtUsername, 48);
			AddField("Password:", txtPassword, 74);
			// Each button carries its DialogResult, so Enter closes the dialog as OK and Esc
			// closes it as Cancel.
			AcceptButton = AddButton("OK", DialogResult.OK, 150);
			CancelButton = AddButton("Cancel", DialogResult.Cancel, 235);
		}

		/// <summary>
		/// The caption sits at x 10 and 3 pixels lower than the box so their text lines up. The box
		/// starts at x 100, the same as the save checkbox.
		/// </summary>
		private void AddField(string label, TextBox box, int top)
		{
			Label caption = new Label();
			caption.SetBounds(10, top + 3, 88, 20);
			caption.Text = label;
			box.SetBounds(100, top, 210, 20);
			Controls.AddRange(new Control[] { caption, box });
		}

		private Button AddButton(string text, DialogResult result, int left)
		{
			Button button = new Button();
			button.SetBounds(left, 128, 75, 24);
			button.Text = text;
			button.DialogResult = result;
			Controls.Add(button);
			return button;
		}

		public string Message
		{
			// This is write-only and replaces the default prompt. The 32-pixel-high label fits
			// about two lines.
			set { lblMessage.Text = value; }
		}

		public string Username
		{
			get { return txtUsername.Text; }
			set { txtUsername.Text = value; }
		}

		public string Password
		{
			get { return txtPassword.Text; }
			set { txtPassword.Text = value; }
		}

		public bool Save
		{
			// This is read-only and starts unchecked, so the caller sees false unless the user
			// ticks it.
			get { return chkSave.Checked; }
		}
	}
}
