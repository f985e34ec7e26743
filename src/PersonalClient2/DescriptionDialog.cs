/*
 * A plain dialog with one text box per part of a blog's or drop's description, stacked by
 * DialogLayout. Its properties read and write the boxes' text directly, so values set before
 * showing appear as the initial text, and the edits are read after the dialog closes.
 */
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Edits the description of a blog or a drop: its name, description, web address and author.
	/// The caller sets the title and the values and reads them back unless cancelled.
	/// </summary>
	public class DescriptionDialog : Form
	{
		private TextBox txtName;
		private TextBox txtDescription;
		private TextBox txtBrowseUrl;
		private TextBox txtAuthor;
		private TextBox txtAuthorEmail;
		private TextBox txtAuthorNickname;
		private TextBox txtAuthorUrl;

		public DescriptionDialog()
		{
			// y starts at the top margin, and each AddField moves it below the new field, so End
			// can size the dialog to fit.
			int y = 12;
			DialogLayout.Begin(this);
			Text = "Description";
			txtName = DialogLayout.AddField(this, "&Name:", ref y, 1);
			// Four lines give a multiline box 4*16+6 = 70 pixels tall; the other fields are
			// single-line boxes.
			txtDescription = DialogLayout.AddField(this, "&Description:", ref y, 4);
			txtBrowseUrl = DialogLayout.AddField(this, "&Browse URL:", ref y, 1);
			txtAuthor = DialogLayout.AddField(this, "&Author:", ref y, 1);
			txtAuthorEmail = DialogLayout.AddField(this, "&E-mail:", ref y, 1);
			txtAuthorNickname = DialogLayout.AddField(this, "Nic&kname:", ref y, 1);
			txtAuthorUrl = DialogLayout.AddField(this, "Author &URL:", ref y, 1);
			DialogLayout.End(this, y, "OK");
		}

		/// <summary>
		/// True when Cancel, Esc or the window's close box ended a ShowDialog call; OK leaves
		/// DialogResult as OK.
		/// </summary>
		public bool Cancel { get { return DialogResult == DialogResult.Cancel; } }
		public string Value_Name { get { return txtName.Text; } set { txtName.Text = value; } }
		public string Value_Description { get { return txtDescription.Text; } set { txtDescription.Text = value; } }
		public string BrowseUrl { get { return txtBrowseUrl.Text; } set { txtBrowseUrl.Text = value; } }
		public string Author { get { return txtAuthor.Text; } set { txtAuthor.Text = value; } }
		public string AuthorEmail { get { return txtAuthorEmail.Text; } set { txtAuthorEmail.Text = value; } }
		public string AuthorNickname { get { return txtAuthorNickname.Text; } set { txtAuthorNickname.Text = value; } }
		public string AuthorUrl { get { return txtAuthorUrl.Text; } set { txtAuthorUrl.Text = value; } }
	}
}
