// TEMPORARY skeleton so the program compiles; replaced by the real classes.
using System;
using System.Collections;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.Controls
{
	public delegate void TempStatusTextEventHandler(object sender, StatusUpdateEventArgs e);

	public class BlogBrowser : UserControl
	{
		public enum BlogBrowserView { ArticleList, Article, Drop }
		public class BlogBrowserArticleChangedEventArgs : EventArgs { public Article SelectedArticle { get { return null; } } }
		public delegate void BlogBrowserArticleChangedEventHandler(object sender, BlogBrowserArticleChangedEventArgs e);
		public event EventHandler BlogLoaded;
		public event EventHandler BlogLoading;
		public event BasicBlogEventHandler BlogNameChanged;
		public event BlogBrowserArticleChangedEventHandler SelectedArticleChanged;
		public event TempStatusTextEventHandler StatusTextChange;
		public event AxPBGrid6.__PBGrid_MouseUpEventHandler RequestArticleListContextMenu;
		private Blog blog;
		public BlogBrowser(Blog blog) { this.blog = blog; }
		public Blog Blog { get { return blog; } }
		public void Article_PublishedStateChanged(object sender, Article.ArticleEventArgs e) { throw new NotImplementedException(); }
		public void CancelLoad() { }
		public bool CanSelectNextArticle { get { return false; } }
		public bool CanSelectPreviousArticle { get { return false; } }
		public Article CreateArticle() { return blog.CreateArticle(); }
		public BlogBrowserView CurrentView { get; set; }
		public void DeleteArticle(Article a) { throw new NotImplementedException(); }
		public ArticleFilter Filter { get; set; } = new ArticleFilter();
		public bool HoverRows { set { } }
		public bool Loading { get { return false; } }
		public void RemovePost(Article a, bool allDrops, bool removeArticle) { throw new NotImplementedException(); }
		public void ResetArticleList() { }
		public void ResetArticleListRow(Article a) { }
		public Article SelectedArticle { get; set; }
		public Drop SelectedDrop { get; set; }
		public void SelectNextArticle() { }
		public void SelectPreviousArticle() { }
		public void ShowFind() { }
		public bool ShowPreviewPane { set { } }
		public string Status { get { return ""; } }
		public void Unload() { }
		public void UnloadDropConfig(Drop d) { }
	}
}
namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public class ArticleEditor : Form
	{
		public event Article.ArticleEventHandler RequestDeleteArticle;
		public ArticleEditor(Article a) { Article = a; }
		public ArticleEditor(Article a, BlogCollection blogs) { Article = a; }
		public Article Article { get; private set; }
		public string Id { get { return Article.OwnerBlog.Id + "_" + Article.Id + "_EDITOR"; } }
		public void Save() { }
		public void UpdateToArticle() { }
	}
	public class EditorWindowList : CollectionBase
	{
		public ArticleEditor this[int i] { get { return (ArticleEditor)List[i]; } }
		public ArticleEditor this[string id] { get { foreach (ArticleEditor e in List) if (e.Id == id) return e; return null; } }
		public void Add(ArticleEditor e) { List.Add(e); }
		public void Remove(ArticleEditor e) { List.Remove(e); }
	}
	public static partial class App
	{
		private static EditorWindowList editorWindows = new EditorWindowList();
		public static EditorWindowList EditorWindows { get { return editorWindows; } }
	}
	public class ReplaceDialog : Form { public MainForm MainForm { set { } } }
}
