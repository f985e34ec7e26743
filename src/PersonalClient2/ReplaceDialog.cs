/*
 * Builds one of two dialogs, depending on whether a BlogBrowser is passed in. Without one, it is a
 * Replace dialog with Find Next, Replace All and Close, and it works on the main form's selected
 * blog. With one, it is a shorter Find dialog that searches only that browser. Find Next hands the
 * search to the browser's FindNext. Replace All edits the articles itself, counts the matches and
 * asks an open browser of that blog to reload its list. In Replace mode the MainForm setter must
 * be called before either button is used, because mainForm starts as null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Finds text in the articles of the selected blog's tab and replaces it in all the selected
	/// blog's articles. Opened for a blog browser, it is that browser's find box only.
	/// </summary>
	public class ReplaceDialog : Form
	{
		private MainForm mainForm = null;
		private BlogBrowser browser;
		private TextBox txtFind = new TextBox();
		private TextBox txtReplace = new TextBox();

		public ReplaceDialog() : this(null)
		{
		}

		internal ReplaceDialog(BlogBrowser browser)
		{
			this.browser = browser;
			// The missing browser alone decides the title, the height, the second row and which
			// buttons exist.
			bool replace = browser == null;
			Text = replace ? "Replace" : "Find";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			// In Replace mode, 104 fits two rows and a button row at 70; in Find mode, 76 fits one
			// row and buttons at 42.
			ClientSize = new Size(420, replace ? 104 : 76);
			AddRow("Find what:", txtFind, 12);
			if (replace)
				AddRow("Replace with:", txtReplace, 40);
			// The buttons sit 30 pixels below the last row: a row at 40 gives 70, a row at 12
			// gives 42.
			int top = replace ? 70 : 42;
			AcceptButton = AddButton("&Find Next", 100, top, new EventHandler(FindNext_Click));
			if (replace)
				AddButton("Replace &All", 200, top, new EventHandler(ReplaceAll_Click));
			// Close takes the left of 300 after Replace All at 200, or takes Replace All's place
			// at 200 in Find mode.
			CancelButton = AddButton("Close", replace ? 300 : 200, top, delegate { Close(); });
		}

		private void AddRow(string text, TextBox box, int top)
		{
			Label label = new Label();
			label.Text = text;
			// The label sits 3 pixels below the box's top, at left 12 and 86 wide; the box starts
			// at 100.
			label.SetBounds(12, top + 3, 86, 20);
			box.SetBounds(100, top, 308, 20);
			Controls.AddRange(new Control[] { label, box });
		}

		private Button AddButton(string text, int left, int top, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(left, top, 92, 26);
			button.Click += click;
			Controls.Add(button);
			return button;
		}

		public MainForm MainForm
		{
			set { mainForm = value; }
		}

		private void FindNext_Click(object sender, EventArgs e)
		{
			// The target is chosen before the empty-text check, so in Replace mode mainForm is
			// read even when the text is empty.
			BlogBrowser target = browser != null ? browser : mainForm.SelectedBlogBrowser;
			if (txtFind.Text == "")
				return;
			if (target == null)
				MessageBox.Show(this, "Open a blog to search its articles.", "Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else if (!target.FindNext(txtFind.Text))
				MessageBox.Show(this, "\"" + txtFind.Text + "\" was not found.", "Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Replaces the text, matching case, in every title and body of the selected blog.
		/// </summary>
		private void ReplaceAll_Click(object sender, EventArgs e)
		{
			string find = txtFind.Text;
			Blog blog = mainForm.SelectedBlog;
			// Empty text or no selected blog returns silently, with no message.
			if (find == "" || blog == null)
				return;
			int count = 0;
			for (int i = 0; i < blog.Articles.Count; i++)
			{
				Article article = blog.Articles[i];
				count += (article.Title.Length - article.Title.Replace(find, "").Length + article.Body.Length - article.Body.Replace(find, "").Length) / find.Length;
				article.Title = article.Title.Replace(find, txtReplace.Text);
				article.Body = article.Body.Replace(find, txtReplace.Text);
			}
			// Only an open browser of this blog is refreshed; if none is open, the changed
			// articles are not redisplayed here.
			BlogBrowser bb = mainForm.GetOpenBlogBrowser(blog);
			if (bb != null)
				bb.ResetArticleList();
			MessageBox.Show(this, count + " replacement(s) made in blog \"" + blog.Name + "\".", "Replace", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
