using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Asks whether the blog to add is a new one or an existing blog file.
	/// </summary>
	public class NewOrOpenBlogDialog : Form
	{
		private RadioButton rbNew = new RadioButton();
		private RadioButton rbOpen = new RadioButton();

		public NewOrOpenBlogDialog()
		{
			int y = 12;
			DialogLayout.Begin(this);
			Text = "Add Blog";
			DialogLayout.AddLabel(this, "Which blog do you want to add to your list?", ref y);
			rbNew.Text = "Start a &new blog";
			rbNew.Checked = true;
			DialogLayout.Add(this, rbNew, ref y);
			rbOpen.Text = "&Open an existing blog file (*.blog)";
			DialogLayout.Add(this, rbOpen, ref y);
			DialogLayout.End(this, y, "OK");
		}

		public bool Cancel { get { return DialogResult == DialogResult.Cancel; } }

		/// <summary>
		/// 0 for a new blog, 1 for a blog file.
		/// </summary>
		public int Value
		{
			get { return rbOpen.Checked ? 1 : 0; }
			set
			{
				rbOpen.Checked = value == 1;
				rbNew.Checked = value != 1;
			}
		}
	}
}
