using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Twips = Microsoft.VisualBasic.Compatibility.VB6.Support;

namespace Galvirel.Applications.PowerBlog.Controls
{
	public delegate void TempStatusTextEventHandler(object sender, StatusUpdateEventArgs e);

	/// <summary>
	/// A blog's tab: the list of the articles its filter lets through with a preview of the
	/// selected one, or the selected drop.
	/// </summary>
	public class BlogBrowser : UserControl
	{
		#region Event types
		/// <summary>
		/// ArticleList until an article is selected, Article from then on; Drop shows the drop.
		/// </summary>
		public enum BlogBrowserView
		{
			ArticleList,
			Article,
			Drop
		}

		public class BlogBrowserArticleChangedEventArgs : EventArgs
		{
			private Article selectedArticle;

			public BlogBrowserArticleChangedEventArgs(Article selectedArticle)
			{
				this.selectedArticle = selectedArticle;
			}

			public Article SelectedArticle { get { return selectedArticle; } }
		}

		public delegate void BlogBrowserArticleChangedEventHandler(object sender, BlogBrowserArticleChangedEventArgs e);
		#endregion

		public event EventHandler BlogLoading;
		public event EventHandler BlogLoaded;
		public event BlogBrowserArticleChangedEventHandler SelectedArticleChanged;
		public event TempStatusTextEventHandler StatusTextChange;
		public event BasicBlogEventHandler BlogNameChanged;
		public event AxPBGrid6.__PBGrid_MouseUpEventHandler RequestArticleListContextMenu;

		/// <summary>
		/// Rows added per tick while the list loads.
		/// </summary>
		private const int LoadChunk = 50;

		private Blog blog;
		private ArticleFilter filter = new ArticleFilter();
		private BlogBrowserView view = BlogBrowserView.ArticleList;
		private Drop selectedDrop = null;
		private Queue pending = new Queue();
		private int total = 0;
		private bool started = false;
		private bool loading = false;
		private bool hoverRows = false;
		private string status = "";
		private Article reselect = null;
		private ListViewItem hoverRow = null;
		private Timer loadTimer = new Timer();
		private SplitContainer split = new SplitContainer();
		private ListView lvArticles = new ListView();
		private TextBox txtPreview = new TextBox();
		private Panel pnlDrop = new Panel();
		private Label lblDrop = new Label();
		private Button btnDropConfig = new Button();

		public BlogBrowser(Blog blog)
		{
			this.blog = blog;
			filter.Description = "all non-deleted";
			lvArticles.View = View.Details;
			lvArticles.FullRowSelect = true;
			lvArticles.MultiSelect = false;
			lvArticles.HideSelection = false;
			lvArticles.Dock = DockStyle.Fill;
			lvArticles.SelectedIndexChanged += new EventHandler(Articles_SelectedIndexChanged);
			lvArticles.DoubleClick += new EventHandler(Articles_DoubleClick);
			lvArticles.MouseUp += new MouseEventHandler(Articles_MouseUp);
			lvArticles.MouseMove += new MouseEventHandler(Articles_MouseMove);
			lvArticles.MouseLeave += delegate { HoverRow(null); };
			txtPreview.Multiline = true;
			txtPreview.ReadOnly = true;
			txtPreview.ScrollBars = ScrollBars.Both;
			txtPreview.Dock = DockStyle.Fill;
			split.Dock = DockStyle.Fill;
			split.Orientation = Orientation.Horizontal;
			split.Panel1.Controls.Add(lvArticles);
			split.Panel2.Controls.Add(txtPreview);
			lblDrop.SetBounds(12, 12, 600, 60);
			btnDropConfig.Text = "Configuration...";
			btnDropConfig.SetBounds(12, 80, 120, 24);
			btnDropConfig.Click += new EventHandler(DropConfig_Click);
			pnlDrop.Dock = DockStyle.Fill;
			pnlDrop.Visible = false;
			pnlDrop.Controls.AddRange(new Control[] { lblDrop, btnDropConfig });
			Controls.AddRange(new Control[] { split, pnlDrop });
			loadTimer.Interval = 10;
			loadTimer.Tick += delegate { LoadRows(LoadChunk); };
			blog.SettingChanged += new StringModifiedEventHandler(Blog_SettingChanged);
			blog.Articles.ArticleListChanged += new Article.ArticleEventHandler(Articles_ListChanged);
			ShowPreviewPane = App.UserViewSettings.DisplayPreviewPane;
			HoverRows = App.UserViewSettings.ArticleListHoverRows;
			SelectedDrop = null;
		}

		#region Properties
		public Blog Blog { get { return blog; } }

		/// <summary>
		/// Which articles are listed; setting it reloads the list.
		/// </summary>
		public ArticleFilter Filter
		{
			get { return filter; }
			set
			{
				filter = value;
				if (started)
					ResetArticleList();
			}
		}

		public BlogBrowserView CurrentView
		{
			get { return view; }
			set
			{
				view = value;
				pnlDrop.Visible = value == BlogBrowserView.Drop;
				split.Visible = !pnlDrop.Visible;
			}
		}

		public Article SelectedArticle
		{
			get { return lvArticles.SelectedItems.Count > 0 ? (Article)lvArticles.SelectedItems[0].Tag : null; }
			set
			{
				if (!started)
					ResetArticleList();
				FinishLoad();
				ListViewItem row = RowOf(value);
				if (row == null)
					return;
				row.Selected = true;
				row.Focused = true;
				row.EnsureVisible();
			}
		}

		/// <summary>
		/// The drop the Drop view shows.
		/// </summary>
		public Drop SelectedDrop
		{
			get { return selectedDrop; }
			set
			{
				selectedDrop = value;
				lblDrop.Text = value == null ? "No drop selected." : "Drop: " + value.Name + "\r\nType: " + value.Type + "\r\nURL: " + value.Url;
				btnDropConfig.Enabled = value != null && value.UsesConfigUI;
			}
		}

		public bool CanSelectNextArticle { get { return SelectedIndex + 1 < lvArticles.Items.Count; } }
		public bool CanSelectPreviousArticle { get { return SelectedIndex > 0; } }
		public bool Loading { get { return loading; } }

		/// <summary>
		/// "Loading..." while the list fills, "Loaded." once it is full.
		/// </summary>
		public string Status { get { return status; } }

		public bool ShowPreviewPane
		{
			set { split.Panel2Collapsed = !value; }
		}

		/// <summary>
		/// Whether the row under the mouse is highlighted.
		/// </summary>
		public bool HoverRows
		{
			set
			{
				hoverRows = value;
				HoverRow(null);
			}
		}

		private int SelectedIndex { get { return lvArticles.SelectedIndices.Count > 0 ? lvArticles.SelectedIndices[0] : -1; } }
		#endregion

		#region Article list
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!started)
				ResetArticleList();
		}

		/// <summary>
		/// Lists the blog's articles again, a chunk per timer tick, keeping the selection.
		/// </summary>
		public void ResetArticleList()
		{
			if (!loading)
				reselect = SelectedArticle;
			loadTimer.Stop();
			started = true;
			HoverRow(null);
			lvArticles.Items.Clear();
			ShowPreview(null);
			lvArticles.Columns.Clear();
			lvArticles.Columns.Add("Title", 300, HorizontalAlignment.Left);
			lvArticles.Columns.Add("Date", 180, HorizontalAlignment.Left);
			lvArticles.Columns.Add("Published", 140, HorizontalAlignment.Left);
			if (App.UserViewSettings.AutoPreview)
				lvArticles.Columns.Add("Preview", 400, HorizontalAlignment.Left);
			pending.Clear();
			for (int i = 0; i < blog.Articles.Count; i++)
				if (filter.Matches(blog.Articles[i]))
					pending.Enqueue(blog.Articles[i]);
			total = pending.Count;
			loading = true;
			if (BlogLoading != null)
				BlogLoading(this, EventArgs.Empty);
			SetStatus("Loading...", 0);
			loadTimer.Start();
		}

		private void LoadRows(int count)
		{
			lvArticles.BeginUpdate();
			for (; pending.Count > 0 && count > 0; count--)
				FillRow(lvArticles.Items.Add(""), (Article)pending.Dequeue());
			lvArticles.EndUpdate();
			if (pending.Count > 0)
				SetStatus("Loading...", (short)(100 - pending.Count * 100 / total));
			else
				EndLoad();
		}

		private void FinishLoad()
		{
			if (loading)
				LoadRows(int.MaxValue);
		}

		private void EndLoad()
		{
			loadTimer.Stop();
			pending.Clear();
			loading = false;
			if (reselect != null)
				SelectedArticle = reselect;
			reselect = null;
			SetStatus("Loaded.", -1);
			if (BlogLoaded != null)
				BlogLoaded(this, EventArgs.Empty);
		}

		/// <summary>
		/// Stops filling the list; the rows loaded so far stay.
		/// </summary>
		public void CancelLoad()
		{
			if (loading)
				EndLoad();
		}

		private void SetStatus(string text, short progress)
		{
			status = text;
			if (StatusTextChange != null)
				StatusTextChange(this, new StatusUpdateEventArgs(text, progress));
		}

		/// <summary>
		/// Adds, refreshes or drops the article's row, as the blog and the filter now have it.
		/// </summary>
		public void ResetArticleListRow(Article article)
		{
			if (!started)
				return;
			FinishLoad();
			ListViewItem row = RowOf(article);
			if (article.ArticleNode.ParentNode == null || !filter.Matches(article))
			{
				if (row == null)
					return;
				// A removed selected row hands the selection on to the row that takes its place.
				int index = row.Selected ? row.Index : -1;
				row.Remove();
				if (index >= 0 && lvArticles.Items.Count > 0)
					SelectedArticle = (Article)lvArticles.Items[Math.Min(index, lvArticles.Items.Count - 1)].Tag;
				return;
			}
			FillRow(row != null ? row : lvArticles.Items.Add(""), article);
			if (article == SelectedArticle)
				ShowPreview(article);
		}

		private ListViewItem RowOf(Article article)
		{
			foreach (ListViewItem row in lvArticles.Items)
				if (row.Tag == article)
					return row;
			return null;
		}

		private void FillRow(ListViewItem row, Article article)
		{
			string[] texts = { article.Title, article.CreateDateString, PublishedState(article), Excerpt(article.Body) };
			row.Tag = article;
			for (int i = 0; i < lvArticles.Columns.Count; i++)
			{
				if (row.SubItems.Count <= i)
					row.SubItems.Add("");
				row.SubItems[i].Text = texts[i];
			}
		}

		/// <summary>
		/// Published once a drop holds a post of it; changed when edited after that post.
		/// </summary>
		private static string PublishedState(Article article)
		{
			string state = "Not published";
			for (int i = 0; i < article.DropReferences.Count; i++)
			{
				if (article.DropReferences[i].Settings["publishDate"] == "")
					continue;
				if (article.ChangedSincePost(article.DropReferences[i]))
					return "Changed since post";
				state = "Published";
			}
			return state;
		}

		/// <summary>
		/// The body's first words as plain text, for AutoPreview.
		/// </summary>
		private static string Excerpt(string body)
		{
			string text = Regex.Replace(System.Net.WebUtility.HtmlDecode(Regex.Replace(body, "<[^>]*>", " ")), "\\s+", " ").Trim();
			return text.Length > 120 ? text.Substring(0, 120) + "..." : text;
		}

		public Article CreateArticle()
		{
			Article article = blog.CreateArticle();
			ResetArticleListRow(article);
			SelectedArticle = article;
			return article;
		}

		public void SelectNextArticle()
		{
			if (CanSelectNextArticle)
				SelectedArticle = (Article)lvArticles.Items[SelectedIndex + 1].Tag;
		}

		public void SelectPreviousArticle()
		{
			if (CanSelectPreviousArticle)
				SelectedArticle = (Article)lvArticles.Items[SelectedIndex - 1].Tag;
		}

		/// <summary>
		/// Opens the find box over the listed articles' titles and bodies.
		/// </summary>
		public void ShowFind()
		{
			new ReplaceDialog(this).Show(FindForm());
		}

		/// <summary>
		/// Selects the next listed article, after the selected one and round again, whose title
		/// or body holds the text (in any case); false when none does.
		/// </summary>
		internal bool FindNext(string text)
		{
			FinishLoad();
			int count = lvArticles.Items.Count;
			int start = SelectedIndex;
			for (int i = 1; i <= count; i++)
			{
				Article article = (Article)lvArticles.Items[(start + i) % count].Tag;
				if (article.Title.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 || article.Body.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					SelectedArticle = article;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The first delete moves the article to the deleted ones; deleting it again removes it
		/// from its blog.
		/// </summary>
		public void DeleteArticle(Article article)
		{
			if (article.Deleted)
				article.OwnerBlog.RemoveArticle(article);
			else
				article.Deleted = true;
			ResetArticleListRow(article);
		}

		/// <summary>
		/// Takes the article's posts off the web, from all drops or the default one.
		/// </summary>
		public void RemovePost(Article article, bool allDrops, bool removeArticle)
		{
			article.OwnerBlog.RemoveRemotePost(article, allDrops, removeArticle);
			// The caller may flag the article as deleted once this returns: the row is refreshed
			// after that.
			BeginInvoke(new Article.ArticleEventHandler(Article_PublishedStateChanged), new object[] { this, new Article.ArticleEventArgs(article) });
		}

		public void Article_PublishedStateChanged(object sender, Article.ArticleEventArgs e)
		{
			ResetArticleListRow(e.Article);
		}

		/// <summary>
		/// Stops loading and lets go of the blog, as the tab closes.
		/// </summary>
		public void Unload()
		{
			CancelLoad();
			blog.SettingChanged -= new StringModifiedEventHandler(Blog_SettingChanged);
			blog.Articles.ArticleListChanged -= new Article.ArticleEventHandler(Articles_ListChanged);
			lvArticles.Items.Clear();
		}

		/// <summary>
		/// Leaves the Drop view's drop before that drop is removed.
		/// </summary>
		public void UnloadDropConfig(Drop drop)
		{
			if (selectedDrop == drop)
				SelectedDrop = null;
		}
		#endregion

		#region Handlers
		private void Articles_SelectedIndexChanged(object sender, EventArgs e)
		{
			Article article = SelectedArticle;
			ShowPreview(article);
			if (article == null)
				return;
			if (view == BlogBrowserView.ArticleList)
				CurrentView = BlogBrowserView.Article;
			if (SelectedArticleChanged != null)
				SelectedArticleChanged(this, new BlogBrowserArticleChangedEventArgs(article));
		}

		private void ShowPreview(Article article)
		{
			txtPreview.Text = article == null ? "" : Regex.Replace(Util.GenerateArticleHtml(article), "\r?\n", "\r\n");
		}

		private void Articles_DoubleClick(object sender, EventArgs e)
		{
			if (SelectedArticle != null)
				App.fMainForm.OpenArticle(SelectedArticle);
		}

		/// <summary>
		/// A right click selects the row under the mouse and asks for the article menu, with the
		/// position in twips as the grid gave it.
		/// </summary>
		private void Articles_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			ListViewItem row = lvArticles.GetItemAt(e.X, e.Y);
			if (row != null)
				SelectedArticle = (Article)row.Tag;
			if (RequestArticleListContextMenu != null)
				RequestArticleListContextMenu(lvArticles, new AxPBGrid6.__PBGrid_MouseUpEvent(2, 0, e.X * Twips.TwipsPerPixelX(), e.Y * Twips.TwipsPerPixelY()));
		}

		private void Articles_MouseMove(object sender, MouseEventArgs e)
		{
			if (hoverRows)
				HoverRow(lvArticles.GetItemAt(e.X, e.Y));
		}

		private void HoverRow(ListViewItem row)
		{
			if (row == hoverRow)
				return;
			if (hoverRow != null)
				hoverRow.BackColor = lvArticles.BackColor;
			hoverRow = row;
			if (row != null)
				row.BackColor = SystemColors.Info;
		}

		/// <summary>
		/// A change made on the UI thread (an import, a discarded new article) comes before the
		/// article's fields are set: the row is refreshed once the UI thread is free. Articles a
		/// background synchronization adds show when the list is refreshed.
		/// </summary>
		private void Articles_ListChanged(object sender, Article.ArticleEventArgs e)
		{
			if (IsHandleCreated && !InvokeRequired)
				BeginInvoke(new Article.ArticleEventHandler(Article_PublishedStateChanged), new object[] { this, e });
		}

		private void Blog_SettingChanged(object sender, StringModifiedEventArgs e)
		{
			if (e.Name == "Name" && BlogNameChanged != null)
				BlogNameChanged(this, new BasicBlogEventArgs(blog, "Name", e.NewValue));
		}

		private void DropConfig_Click(object sender, EventArgs e)
		{
			if (selectedDrop.ShowConfigUI(true, FindForm()) == DialogResult.OK)
				SelectedDrop = selectedDrop;
		}
		#endregion
	}
}
