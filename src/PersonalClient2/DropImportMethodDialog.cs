using System;
using System.Drawing;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Asks where an imported drop file goes: into one of the loaded blogs, or into the program's
	/// scripted drops, which Add Drop offers.
	/// </summary>
	public class DropImportMethodDialog : Form
	{
		public enum ImportDropMethod
		{
			ToBlog,
			ToPB
		}

		private RadioButton optToBlog = new RadioButton();
		private RadioButton optToPB = new RadioButton();
		private ComboBox cboBlogs = new ComboBox();
		private Button btnOk;

		public DropImportMethodDialog()
		{
			Text = "Import Drop";
			ClientSize = new Size(360, 150);
			optToBlog.Text = "Add the drop to this &blog:";
			optToBlog.SetBounds(12, 12, 336, 22);
			cboBlogs.SetBounds(30, 38, 318, 22);
			cboBlogs.DropDownStyle = ComboBoxStyle.DropDownList;
			cboBlogs.DisplayMember = "Name";
			optToPB.Text = "Keep it with the &scripted drops that Add Drop offers";
			optToPB.SetBounds(12, 72, 336, 22);
			Controls.AddRange(new Control[] { optToBlog, cboBlogs, optToPB });
			btnOk = DialogButtons.Add(this, 192, 114);
			optToBlog.CheckedChanged += new EventHandler(UpdateState);
			cboBlogs.SelectedIndexChanged += new EventHandler(UpdateState);
			optToPB.Checked = true;
		}

		/// <summary>
		/// The blogs the drop can go into; the primary blog is chosen first.
		/// </summary>
		public BlogCollection Blogs
		{
			set
			{
				cboBlogs.Items.Clear();
				foreach (Blog blog in value)
					cboBlogs.Items.Add(blog);
				if (value.PrimaryBlog != null)
					cboBlogs.SelectedItem = value.PrimaryBlog;
				else if (cboBlogs.Items.Count > 0)
					cboBlogs.SelectedIndex = 0;
				UpdateState(this, EventArgs.Empty);
			}
		}

		public Blog SelectedBlog { get { return (Blog)cboBlogs.SelectedItem; } }

		public ImportDropMethod SelectedDropMethod
		{
			get { return optToBlog.Checked ? ImportDropMethod.ToBlog : ImportDropMethod.ToPB; }
			set
			{
				optToBlog.Checked = value == ImportDropMethod.ToBlog;
				optToPB.Checked = value == ImportDropMethod.ToPB;
			}
		}

		/// <summary>
		/// A drop can only go into a blog that is chosen.
		/// </summary>
		private void UpdateState(object sender, EventArgs e)
		{
			cboBlogs.Enabled = optToBlog.Checked;
			btnOk.Enabled = !optToBlog.Checked || cboBlogs.SelectedItem != null;
		}
	}
}
