/*
 * A dialog for a blog's publishing switch and default drop. The Blog setter fills the controls
 * from the blog, and closing with OK writes back only the values that differ from the blog's.
 * DialogLayout stacks the controls from the top, carrying y through each call.
 */
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Edits a blog's own settings: whether it publishes and which drop its blog-level commands
	/// use. OK writes the changed ones back to the blog.
	/// </summary>
	public class BlogConfig : Form
	{
		private Blog blog;
		private CheckBox chkPublishEnabled = new CheckBox();
		private ComboBox cboDefaultDrop = new ComboBox();

		public BlogConfig()
		{
			int y = 12;
			DialogLayout.Begin(this);
			Text = "Blog Configuration";
			chkPublishEnabled.Text = "&Publishing enabled";
			DialogLayout.Add(this, chkPublishEnabled, ref y);
			DialogLayout.AddLabel(this, "&Default drop:", ref y);
			cboDefaultDrop.DropDownStyle = ComboBoxStyle.DropDownList;
			DialogLayout.Add(this, cboDefaultDrop, ref y);
			DialogLayout.End(this, y, "OK");
		}

		public Blog Blog
		{
			set
			{
				blog = value;
				Text = "Blog Configuration: " + blog.Name;
				chkPublishEnabled.Checked = blog.PublishEnabled;
				cboDefaultDrop.Items.Clear();
				// The combo box items follow the order of blog.Drops, so a combo index is also an
				// index into Drops, and OnClosed relies on that.
				for (int i = 0; i < blog.Drops.Count; i++)
				{
					cboDefaultDrop.Items.Add(blog.Drops[i].Name);
					if (blog.Drops[i] == blog.DefaultDrop)
						cboDefaultDrop.SelectedIndex = i;
				}
				// With no drops the list stays empty and disabled, SelectedIndex stays -1, and
				// OnClosed leaves DefaultDrop alone.
				cboDefaultDrop.Enabled = blog.Drops.Count > 0;
			}
		}

		protected override void OnClosed(System.EventArgs e)
		{
			// blog is still null if the setter was never called, and then nothing is written.
			if (DialogResult == DialogResult.OK && blog != null)
			{
				if (blog.PublishEnabled != chkPublishEnabled.Checked)
					blog.PublishEnabled = chkPublishEnabled.Checked;
				if (cboDefaultDrop.SelectedIndex >= 0 && blog.Drops[cboDefaultDrop.SelectedIndex] != blog.DefaultDrop)
					blog.DefaultDrop = blog.Drops[cboDefaultDrop.SelectedIndex];
			}
			base.OnClosed(e);
		}
	}
}
