using System;
using System.Drawing;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// The window that edits one article's title and body. The main window keeps one per
	/// article in App.EditorWindows, under its Id.
	/// </summary>
	public class ArticleEditor : Form
	{
		public event Article.ArticleEventHandler RequestDeleteArticle;

		private Article article;
		private BlogCollection blogs;
		private string id;
		private TextBox txtTitle = new TextBox();
		private TextBox txtBody = new TextBox();

		public ArticleEditor(Article article) : this(article, null)
		{
		}

		/// <summary>
		/// blogs: the loaded blogs, given when the article's blog is one of them; Save then also
		/// saves the blog's file when blogs save themselves.
		/// </summary>
		public ArticleEditor(Article article, BlogCollection blogs)
		{
			this.article = article;
			this.blogs = blogs;
			id = article.OwnerBlog.Id + "_" + article.Id + "_EDITOR";
			ClientSize = new Size(640, 480);
			Label lblTitle = new Label();
			lblTitle.Text = "Title:";
			lblTitle.SetBounds(8, 11, 40, 20);
			txtTitle.SetBounds(52, 8, 580, 20);
			txtTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtTitle.Text = article.Title;
			txtBody.Multiline = true;
			txtBody.AcceptsReturn = true;
			txtBody.AcceptsTab = true;
			txtBody.ScrollBars = ScrollBars.Vertical;
			txtBody.SetBounds(8, 36, 624, 400);
			txtBody.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			txtBody.Text = article.Body.Replace("\r\n", "\n").Replace("\n", "\r\n");
			Controls.AddRange(new Control[] { lblTitle, txtTitle, txtBody });
			AddButton("&Save", 8, delegate { Save(); });
			AddButton("&Post", 108, delegate { App.fMainForm.PostAndCloseEditor(this, article, false); });
			AddButton("Post && P&ublish", 208, delegate { App.fMainForm.PostAndCloseEditor(this, article, true); });
			AddButton("&Delete", 308, delegate
			{
				if (RequestDeleteArticle != null)
					RequestDeleteArticle(this, new Article.ArticleEventArgs(article));
			});
			AddButton("&Close", 408, delegate { Close(); });
			ShowTitle();
		}

		private void AddButton(string text, int left, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.SetBounds(left, 446, 96, 26);
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			button.Click += click;
			Controls.Add(button);
		}

		private void ShowTitle()
		{
			Text = "Article: " + article.Title + " - " + article.OwnerBlog.Name;
		}

		public Article Article { get { return article; } }

		/// <summary>
		/// The blog's id, the article's id and "EDITOR", joined by "_".
		/// </summary>
		public string Id { get { return id; } }

		/// <summary>
		/// Puts the edits into the article, which is kept from now on (no longer "new").
		/// </summary>
		public void UpdateToArticle()
		{
			article.Title = txtTitle.Text;
			article.Body = txtBody.Text.Replace("\r\n", "\n");
			if (MiscUtil.CBln(article.Settings["new"]))
				article.Settings["new"] = false.ToString();
			ShowTitle();
			App.fMainForm.UpdateArticle(article);
		}

		/// <summary>
		/// Puts the edits into the article; a loaded blog is saved too when blogs save themselves.
		/// </summary>
		public void Save()
		{
			UpdateToArticle();
			if (blogs != null && App.AutoSaveBlogs)
				article.OwnerBlog.Save();
		}
	}
}
