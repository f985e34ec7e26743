/*
 * Exercises web browsing in the main window: the start page, the site list in WebTree, tabs
 * holding embedded browsers, toolbar buttons and hand-off to the external browser. Pages are html
 * files under Gui.Home, addressed by file URIs. Start saves a UserConfig holding only the given
 * start page and sites, so each window opens from known settings. The static constructor puts the
 * stubs directory first on PATH, so that xdg-open calls land in OpenedLog, which Opened polls.
 * Front waits until the front browser has finished navigating before it reports.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using TabControl = Crownwood.Magic.Controls.TabControl;
using WebBrowser = Galvirel.Applications.PowerBlog.Controls.WebBrowser;

namespace Tests
{
	[Collection("GUI")]
	public class WebTests
	{
		private static readonly string OpenedLog = Path.Combine(Gui.Home, "opened.log");

		static WebTests()
		{
			// The stand-in xdg-open first on PATH records what the external browser is given.
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the base directory until a folder containing stubs/xdg-open is found.
			while (!File.Exists(Path.Combine(dir, "stubs/xdg-open")))
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			// ':' is the Unix PATH separator.
			Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
			// Tells the xdg-open script in stubs where to record the addresses it receives.
			Environment.SetEnvironmentVariable("XDG_OPEN_LOG", OpenedLog);
		}

		private static string Page(string title, string body = "")
		{
			// A fresh Guid name gives every page its own URL; CreateDirectory makes sure Gui.Home
			// exists.
			string path = Path.Combine(Directory.CreateDirectory(Gui.Home).FullName, Guid.NewGuid().ToString("N") + ".html");
			File.WriteAllText(path, "<html><head><title>" + title + "</title></head><body>" + body + "</body></html>");
			// The file URI is also the text that tree nodes and Front report.
			return new Uri(path).AbsoluteUri;
		}

		/// <summary>Starts with no blog or subscription, this start page and these web sites.</summary>
		private static MainForm Start(string startUrl, params string[] webs)
		{
			Gui.Run(delegate
			{
				UserConfig.StartupUrl = startUrl;
				UserConfig.DefaultWebs = webs;
				// No blogs or subscriptions are kept, so only browser tabs appear.
				UserConfig.DefaultBlogs = UserConfig.DefaultRssSubscriptions = UserConfig.DefaultNewsgroupSubscriptions = new string[0];
				// Saved before Gui.Start so that the new window reads these settings.
				UserConfig.Save();
			});
			return Gui.Start();
		}

		private static object Member(MainForm form, string name, params object[] args)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			FieldInfo field = typeof(MainForm).GetField(name, flags);
			// Prefers a field of that name and otherwise calls the method, so methods with no
			// parameters can be invoked too.
			return field != null ? field.GetValue(form) : typeof(MainForm).GetMethod(name, flags).Invoke(form, args);
		}

		private static TabControl Tabs(MainForm form) { return (TabControl)Member(form, "DocList"); }
		private static TreeView WebTree(MainForm form) { return (TreeView)Member(form, "WebTree"); }

		/// <summary>The front tab's address and title once its page has loaded.</summary>
		private static string Front(MainForm form)
		{
			// Recomputed on each poll as "url title"; the last value is returned once the
			// browser's LocationURL equals its CurrentUrl.
			string front = null;
			Gui.WaitFor(delegate
			{
				WebBrowser b = form.SelectedWebBrowser;
				front = b == null ? "" : b.CurrentUrl + " " + Tabs(form).SelectedTab.Title;
				return b != null && b.Browser.LocationURL == b.CurrentUrl;
			});
			return front;
		}

		private static Func<Form, bool> EnterUrl(string url)
		{
			return delegate (Form f) { ((UrlDialog)f).Url = url; f.DialogResult = DialogResult.OK; return true; };
		}

		private static string Opened(string url)
		{
			// Each recorded address ends with a newline.
			Gui.WaitFor(delegate { return File.Exists(OpenedLog) && File.ReadAllText(OpenedLog).Contains(url + "\n"); });
			return url;
		}

		[Fact]
		public void StartPageOpensInATabTitledByThePage()
		{
			string start = Page("Start Here");
			MainForm form = Start(start);
			try
			{
				Assert.Equal(start + " Start Here", Front(form));
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void AddedSiteShowsOpensAndIsKeptAcrossRestart()
		{
			string kept = Page("Kept"), site = Page("Site"), later = Page("Later");
			MainForm form = Start("about:blank", kept);
			Gui.Answer(EnterUrl("http://"), EnterUrl(site));
			AddSite(form);
			Assert.Equal(Sorted(kept), Sites(form));
			AddSite(form);
			// An added site is also opened in the front tab.
			Assert.Equal(site + " Site", Front(form));
			Assert.Equal(Sorted(kept, site), Sites(form));
			Gui.Close(form);

			// Gui.Start without Start keeps the configuration saved at close.
			form = Gui.Start();
			try
			{
				Assert.Equal(Sorted(kept, site), Sites(form));
				Gui.Answer(EnterUrl(later));
				AddSite(form);
				Assert.Equal(Sorted(kept, site, later), Sites(form));
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void SiteViewDoubleClickAndRemove()
		{
			string one = Page("One"), two = Page("Two"), three = Page("Three");
			MainForm form = Start("about:blank", one, two);
			try
			{
				// Baseline that holds the start page tab.
				int tabs = Gui.Run(delegate { return Tabs(form).TabPages.Count; });
				Select(form, one);
				Gui.Run(delegate { Member(form, "WebTree_DoubleClick", null, EventArgs.Empty); });
				Assert.Equal(one + " One", Front(form));
				Gui.Run(delegate { Member(form, "WebsContextMenu_View_Click", null, EventArgs.Empty); });
				// View on the site already open reuses the tab that the double-click opened.
				Assert.Equal(tabs + 1, Gui.Run(delegate { return Tabs(form).TabPages.Count; }));
				// A right click on one while two is selected: Remove in its menu takes one. The menu
				// is stopped as it opens, and the test chooses Remove.
				Select(form, two);
				Gui.Run(delegate { ((ContextMenu)Member(form, "WebsContextMenu")).Popup += delegate { throw new OperationCanceledException(); }; });
				Assert.Throws<Exception>(() => Gui.Run(delegate
				{
					foreach (TreeNode n in WebTree(form).Nodes)
						if (n.Text == one) Member(form, "WebTree_MouseUp", WebTree(form), new MouseEventArgs(MouseButtons.Right, 1, n.Bounds.X + 5, n.Bounds.Y + 2, 0));
				}));
				Gui.Run(delegate { Member(form, "WebsContextMenu_Remove_Click", null, EventArgs.Empty); });
				Assert.Equal(Sorted(two), Sites(form));
				Gui.Run(delegate { form.AddWebSite(three); });
				Assert.Equal(Sorted(two, three), Sites(form));
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void NewWebBrowserAndNewExternal()
		{
			string start = Page("Start");
			MainForm form = Start(start);
			try
			{
				// Closing the start tab first shows that New Web Browser opens the start page
				// again.
				Gui.Run(delegate { form.CloseDocListPage(0); form.MainMenuViewNew_Web_Browser_Click(null, null); });
				Assert.Equal(start + " Start", Front(form));
				Gui.Run(delegate { form.MainMenuViewNew_External_Web_Browser_Click(null, null); });
				Opened(start);
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void BlogAndArticleViewInBrowserAndExternal()
		{
			string blogPage = Page("Blog"), dropPage = Page("Drop"), articlePage = Page("Article");
			MainForm form = Start("about:blank");
			try
			{
				Blog blog = new Blog(), dropOnly = new Blog();
				blog.Url = blogPage;
				// This blog has no Url of its own, so viewing it uses its drop's address.
				dropOnly.CreateDrop("RssSubscription").Url = dropPage;
				Article article = blog.CreateArticle();
				article.Url = articlePage;
				foreach (Blog b in new[] { blog, dropOnly })
				{
					string url = b == blog ? blogPage : dropPage;
					// OpenBlog before each menu click makes this blog the selected one.
					Gui.Run(delegate { form.OpenBlog(b, true, true); form.MainMenuBlogView_In_Browser_Click(null, null); });
					Assert.StartsWith(url + " ", Front(form));
					Gui.Run(delegate { form.OpenBlog(b, true, true); form.MainMenuBlogView_In_External_Browser_Click(null, null); });
					Opened(url);
				}
				Gui.Run(delegate
				{
					form.OpenBlog(blog, true, true);
					form.SelectedBlogBrowser.SelectedArticle = article;
					form.SelectedBlogBrowser.CurrentView = BlogBrowser.BlogBrowserView.Article;
					// External first, so the in-app tab opened next is the one in front for Front.
					form.MainMenuArticleView_In_External_Browser_Click(null, null);
					form.MainMenuArticleView_In_Browser_Click(null, null);
				});
				Assert.Equal(articlePage + " Article", Front(form));
				Opened(articlePage);
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void ToolbarBrowseRefreshAndStop()
		{
			string site = Page("Site", "before");
			MainForm form = Start("about:blank", site);
			try
			{
				Select(form, site);
				Toolbar(form, "tbuttonBrowse");
				Assert.Equal(site + " Site", Front(form));
				// Changes the page on disk so that Refresh has new content to show.
				File.WriteAllText(new Uri(site).LocalPath, "<html><head><title>Site</title></head><body>after</body></html>");
				Toolbar(form, "tbuttonRefresh");
				Toolbar(form, "tbuttonStop");
				Assert.Contains("after", Gui.Run(delegate { return form.SelectedWebBrowser.Browser.Text; }));
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void ToolsAndHelpPagesOpenInTabs()
		{
			MainForm form = Start("about:blank");
			try
			{
				string[] ids = Gui.Run(delegate
				{
					form.MainMenuToolsDownload_More_Drops_Click(null, null);
					form.MainMenuToolsSelect_A_Blog_Host_Click(null, null);
					form.MainMenuHelpContents_Click(null, null);
					form.MainMenuHelpSearch_For_Help_On_Click(null, null);
					string[] result = new string[Tabs(form).TabPages.Count];
					for (int i = 0; i < result.Length; i++)
						result[i] = ((WebBrowser)Tabs(form).TabPages[i].Control).WindowId;
					return result;
				});
				// Tab 0 is the about:blank start page, followed by one tab for each call in order.
				Assert.Equal(5, ids.Length);
				Assert.StartsWith("http://www.blogclient.example/drops/?inApp=true&version=", ids[1]);
				Assert.StartsWith("http://www.blogclient.example/hosts/?inApp=true&version=", ids[2]);
				Assert.Equal(new[] { App.Help.ContentsUrl, App.Help.SearchUrl }, new[] { ids[3], ids[4] });
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void CloseCloseAllAndTheCloseButton()
		{
			MainForm form = Start("about:blank");
			try
			{
				Gui.Run(delegate
				{
					form.OpenBrowser(Page("A"));
					form.OpenBlog(new Blog(), true, true);
					form.OpenBrowser(Page("B"));
				});
				// The start page plus the three opened here.
				Assert.Equal(4, Gui.Run(delegate { return Tabs(form).TabPages.Count; }));
				Gui.Run(delegate { form.MainMenuFileClose_Click(null, null); });
				Gui.Run(delegate { Member(form, "DocList_ClosePressed", null, EventArgs.Empty); });
				// File Close and the close button each take one tab.
				Assert.Equal(2, Gui.Run(delegate { return Tabs(form).TabPages.Count; }));
				Gui.Run(delegate { form.MainMenuFileClose_All_Click(null, null); });
				Assert.Equal(0, Gui.Run(delegate { return Tabs(form).TabPages.Count; }));
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void OneTabPerAddressAndTheTitleAndStatusReachTheWindow()
		{
			string a = Page("A"), b = Page("B");
			MainForm form = Start("about:blank");
			try
			{
				WebBrowser first = Gui.Run(delegate { return form.OpenBrowser(a); });
				Front(form);
				// Opening an address already open returns its existing browser; b adds the only
				// new tab.
				Assert.Same(first, Gui.Run(delegate { form.OpenBrowser(b); return form.OpenBrowser(a); }));
				Assert.Equal(3, Gui.Run(delegate { return Tabs(form).TabPages.Count; }));
				// The three-argument form with true returns a different browser even for a.
				Assert.NotSame(first, Gui.Run(delegate { return form.OpenBrowser(a, a, true); }));
				// The status bar and the progress bar follow the page, until the pointer moves.
				Assert.Equal("Done 100", Gui.Run(delegate
				{
					// Brings the first browser's tab to the front before it navigates.
					Tabs(form).SelectedTab = (Crownwood.Magic.Controls.TabPage)first.Container;
					first.Navigate(b, true);
					return form.TempStatusText + " " + form.Progress;
				}));
				Assert.Equal(b + " B", Front(form));
			}
			finally { Gui.Close(form); }
		}

		[Fact]
		public void WebTreeSiteAndFolderNodes()
		{
			string site = Page("Site");
			MainForm form = Start("about:blank");
			try
			{
				TreeNode folder = Gui.Run(delegate
				{
					TreeNode f = form.CreateWebSiteFolder("Folder");
					f.Nodes.Add(form.CreateWebSiteNode(site, site));
					WebTree(form).Nodes.Add(f);
					WebTree(form).SelectedNode = f;
					Member(form, "WebsContextMenu_View_Click", null, EventArgs.Empty);
					return f;
				});
				// View on a folder opens nothing, so only the start tab remains.
				Assert.Equal(1, Gui.Run(delegate { return Tabs(form).TabPages.Count; }));
				// The folder yields the address of its only child.
				Assert.Equal(site, Gui.Run(delegate { return form.WebTreeUrl(folder); }));
				Gui.Run(delegate { WebTree(form).SelectedNode = folder.Nodes[0]; Member(form, "WebsContextMenu_View_Click", null, EventArgs.Empty); });
				Assert.Equal(site + " Site", Front(form));
			}
			finally { Gui.Close(form); }
		}

		private static void AddSite(MainForm form)
		{
			Gui.Run(delegate { Member(form, "ViewDescAddButton2_Click", null, EventArgs.Empty); });
		}

		private static void Select(MainForm form, string url)
		{
			Gui.Run(delegate
			{
				foreach (TreeNode n in WebTree(form).Nodes)
					if (n.Text == url) WebTree(form).SelectedNode = n;
			});
		}

		private static void Toolbar(MainForm form, string button)
		{
			Gui.Run(delegate { Member(form, "MainToolbar_ButtonClick", null, new ToolBarButtonClickEventArgs((ToolBarButton)Member(form, button))); });
		}

		private static string Sorted(params string[] urls)
		{
			// Ordinal sorting makes the comparison independent of tree order and culture.
			Array.Sort(urls, StringComparer.Ordinal);
			return string.Join(" ", urls);
		}

		private static string Sites(MainForm form)
		{
			return Gui.Run(delegate
			{
				string[] texts = new string[WebTree(form).Nodes.Count];
				for (int i = 0; i < texts.Length; i++) texts[i] = WebTree(form).Nodes[i].Text;
				return Sorted(texts);
			});
		}
	}
}
