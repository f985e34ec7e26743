/*
 * Manages blogs, RSS and newsgroup subscriptions, and web pages as tabs in the DocList tab strip.
 * LoadUserDefaults restores saved blogs, web sites and subscriptions from UserConfig at startup,
 * and SaveUserDefaults writes the current set back. Loading a blog registers it in the blog tree
 * and hooks its log and save events. Opening a blog also gives it a BlogBrowser tab, or reselects
 * the tab already showing that instance. RSS and NNTP blogs are kept in their own lists and trees
 * and are opened read-only. A timer synchronizes overdue RSS subscriptions one at a time while
 * keeping the UI responsive.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Security.Authentication;
using System.Xml;

using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Rss;
using Galvirel.Applications.PowerBlog.BlogObjects.Nntp;

using WebBrowser=Galvirel.Applications.PowerBlog.Controls.WebBrowser;
using LogLevel=Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel;
using LogEventSeverity=Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity;

using Hashtable=System.Collections.Hashtable;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Events
		/// <summary>
		/// Only the selected control may change the status bar, so background tabs loading at the
		/// same time do not overwrite it. A progress of -1 or less adds no percentage; status
		/// "Loading" with progress 40 becomes "Loading (40%)".
		/// </summary>
		private void BlogBrowser_StatusTextChange(object sender, StatusUpdateEventArgs e)
		{
			if (SelectedControl == (Control)sender)
			{
				string statusText = e.Status;
				if (e.Progress > -1) statusText += " (" + e.Progress + "%)";
				Progress = e.Progress;
				TempStatusText = statusText;
				// "Loaded." matches only when no percentage was appended; it restores the previous
				// status, while any other text moves an idle form into the browsing state.
				if (statusText == "Loaded.") RevertStatus();
				else if (CurrentStatus == StatusType.Idle) CurrentStatus = StatusType.BrowsingArticles;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Each default entry is tried on its own, and a failure is logged as critical and skipped,
		/// so one bad file or URL does not stop the rest from loading.
		/// </summary>
		public void LoadUserDefaults()
		{
			foreach (string blog in UserConfig.DefaultBlogs)
			{
				try
				{
					LoadBlog(blog);	// Use LoadBlog instead of OpenBlog to prevent auto-displaying the blog.
				}
				catch (Exception exc) { Log(exc.Message + " : " + blog, LogLevel.Minimal, LogEventSeverity.Critical); }
			}

			// The primary blog is matched by Id only after all blogs are loaded; if no loaded blog
			// has that Id, PrimaryBlog is left as it was.
			string primaryBlog = UserConfig.PrimaryDefaultBlog;
			foreach (Blog b in LoadedBlogs)
			{
				if (b.Id == primaryBlog) { LoadedBlogs.PrimaryBlog = b; break; }
			}

			// Sites are added straight to WebSites and WebTree rather than through AddWebSite, so
			// restoring them opens no browser tab.
			foreach (string webSite in UserConfig.DefaultWebs)
			{
				TreeNode aNode = CreateWebSiteNode(webSite, webSite);
				aNode.Tag = webSite;
				WebSites.Add(webSite, webSite);
				WebTree.Nodes.Add( aNode );
			}

			foreach (string url in UserConfig.DefaultRssSubscriptions)
			{
				try
				{
					Blog b = new Blog(url);
					OpenRssBlog(b, false, false);	// Use OpenRssBlog instead of OpenBlog to prevent auto-displaying the blog
				}
				catch (Exception exc) { Log(exc.Message + " : " + url, LogLevel.Minimal, LogEventSeverity.Critical); }
			}
			foreach (string url in UserConfig.DefaultNewsgroupSubscriptions)
			{
				try
				{
					Blog b = new Blog(url);
					OpenNntpBlog(b, false, false); // Use OpenNntpBlog instead of OpenBlog to prevent auto-displaying the blog
				}
				catch (Exception exc) { Log(exc.Message + " : " + url, LogLevel.Minimal, LogEventSeverity.Critical); }
			}

			// Runs only when nothing above opened a tab, because RSS and NNTP blogs were opened
			// with display off. A single loaded blog is shown; zero or several loaded blogs fall
			// back to the startup page in a browser tab.
			if (DocList.TabPages.Count == 0)
			{
				if (LoadedBlogs.Count == 1) 
				{
					try
					{ OpenBlog(LoadedBlogs[0]); }
					catch (Exception exc) { Log(exc.Message, LogLevel.Minimal, LogEventSeverity.Critical); }
				}
				else OpenBrowser();
			}
		}
		/// <summary>
		/// Blog files are saved first when AutoSaveBlogs is on; the lists below are then rebuilt
		/// from the current state and stored with a single UserConfig.Save at the end.
		/// </summary>
		public void SaveUserDefaults()
		{
			if (UserConfig.AutoSaveBlogs)
			{
				for (int i=0; i<LoadedBlogs.Count; i++) LoadedBlogs[i].Save();
				for (int i=0; i<RssBlogs.Count; i++) RssBlogs[i].Save();
				for (int i=0; i<NntpBlogs.Count; i++) NntpBlogs[i].Save();
			}

			ArrayList list = new ArrayList();
			// Blogs with a blank SourceFile are left out because LoadUserDefaults reloads blogs by
			// path.
			for (int i=0; i<LoadedBlogs.Count; i++) if (LoadedBlogs[i].SourceFile.Trim() != "") list.Add(LoadedBlogs[i].SourceFile);
			UserConfig.DefaultBlogs = (string[])list.ToArray(typeof(string));

			if (LoadedBlogs.PrimaryBlog != null) UserConfig.PrimaryDefaultBlog = LoadedBlogs.PrimaryBlog.Id;

			list.Clear();
			// Web sites are stored by node text, which LoadUserDefaults reads back as the URL.
			for (int i=0; i<WebTree.Nodes.Count; i++) list.Add(WebTree.Nodes[i].Text);
			UserConfig.DefaultWebs = (string[])list.ToArray(typeof(string));

			list.Clear();
			for (int i=0; i<RssBlogs.Count; i++) list.Add(RssBlogs[i].SourceFile);
			UserConfig.DefaultRssSubscriptions = (string[])list.ToArray(typeof(string));

			list.Clear();
			for (int i=0; i<NntpBlogs.Count; i++) list.Add(NntpBlogs[i].SourceFile);
			UserConfig.DefaultNewsgroupSubscriptions = (string[])list.ToArray(typeof(string));

			UserConfig.Save();
		}

		public UserConfig UserConfig
		{
			get { return App.UserConfig; }
		}

		public bool AddWebSite(string url) { return AddWebSite(url, url); }
		public bool AddWebSite(string url, string name) { return AddWebSite(url, name, true); }
		/// <summary>
		/// Any exception from adding the site, rebuilding the tree or navigating is shown in an
		/// error box and turned into a false result.
		/// </summary>
		public bool AddWebSite(string url, string name, bool showSite)
		{
			try
			{
				WebSites.Add(url, name);
				UpdateWebSiteTree();
				if (showSite) OpenBrowser(url);
				return true;
			}
			catch (Exception exc) {	MessageBox.Show(this, exc.Message, "Error while adding web site", MessageBoxButtons.OK, MessageBoxIcon.Error); return false; }
		}

		/// <summary>
		/// A "file:" URL is decoded to a local path first. An existing local file is loaded from
		/// disk unless a loaded blog already has that SourceFile, in which case that instance is
		/// returned. Anything else is treated as a URL to download.
		/// </summary>
		public Blog LoadBlog(string blogFile)
		{
			Blog blog = null;
			if (blogFile.Substring(0,5) == "file:") blogFile = App.FileUrlDecode(blogFile);
			if (File.Exists(blogFile))
			{
				foreach (Blog b in LoadedBlogs) if (b.SourceFile == blogFile) return b;

				blog = new Blog();
				LogEventHandler logHandler = new LogEventHandler(Blog_OtherLogEvent);
				blog.OtherLogEvent += logHandler;
				blog.Load(blogFile);
				// The handler is attached only while the file loads, so load messages are logged.
				// It is removed because LoadBlog(Blog) attaches the same handler permanently, and
				// keeping both would log each event twice.
				blog.OtherLogEvent -= logHandler;
			}
			else
			{
				try
				{
					string xml = Galvirel.Applications.PowerBlog.BlogObjects.Util.StringFromURL(blogFile);
					if (xml != null && xml != "")
					{
						// Anything before the first "<blog" is dropped. If the text has no
						// "<blog", Substring throws, the empty catch swallows it, and blog stays
						// null, which fails the load below.
						xml = xml.Substring(xml.IndexOf("<blog"), xml.Length - xml.IndexOf("<blog"));
						XmlDocument doc = new XmlDocument();
						// With no resolver, LoadXml does not fetch external DTDs or entities
						// referenced by the downloaded text.
						doc.XmlResolver = null;
						doc.LoadXml(xml);
						if (doc.OuterXml != "")
						{
							blog = new Blog(doc);
							blog.SourceFile = blogFile;
						}
					}
				}
				catch {}
				// Download, markup and parse failures are all reported to the caller as this
				// FileNotFoundException.
				if (blog == null) throw new FileNotFoundException("File " + blogFile + " doesn't exist!");
			}

			// Registration and duplicate checks are left to LoadBlog(Blog), so both the file path
			// and the URL path end up there.
			return LoadBlog(blog);
		}
		public Blog LoadBlog(Blog blog) { return LoadBlog(blog, false); }
		/// <summary>
		/// A blog already loaded, either as the same instance or with the same Id and SourceFile,
		/// is returned in place of the argument, so callers must use the returned Blog.
		/// BlogTree.AddBlog's result is the one hooked and returned.
		/// </summary>
		public Blog LoadBlog(Blog blog, bool open)
		{
			foreach (Blog b in LoadedBlogs)
			{
				if (b == blog)
				{
					if (open) OpenBlog(b);
					return b;
				}
				else if (b.Id == blog.Id && b.SourceFile == blog.SourceFile)
				{
					if (open) OpenBlog(b);
					return b;
				}
			}
			blog = BlogTree.AddBlog(blog);
			blog.OtherLogEvent += new LogEventHandler(Blog_OtherLogEvent);
			blog.Saved += new DescribedEventHandler(LogBlogSave);
			// Opening an editable blog with display on gives it a BlogBrowser tab.
			if (open) blog = OpenBlog(blog, true, false);

			return blog;
		}

		/// <summary>
		/// e.Description carries the save destination. The tree node is renamed because the blog's
		/// name may have changed since it was added.
		/// </summary>
		private void LogBlogSave(object sender, DescribedEventArgs e)
		{
			Blog blog = ((Blog)sender);
			Log("Blog \"" + blog.Name + "\" (" + blog.Id + ") saved to " + e.Description + ".", LogLevel.Normal);
			BlogTree.ResetBlogNodeText(blog, blog.Name);
		}

		public Blog OpenBlog(string blogFile)
		{
			Blog blog = LoadBlog(blogFile);
			return OpenBlog(blog);
		}
		public Blog OpenBlog(Blog blog) { return OpenBlog(blog, true, false); }
		/// <summary>
		/// bDisplay off skips all tab work. bNotEditable is passed as true for RSS and NNTP blogs
		/// so they are not registered as loaded blogs. A tab already showing this instance is
		/// reselected; for an editable blog, the blog is added to the tree if no loaded blog has
		/// its Id.
		/// </summary>
		public Blog OpenBlog(Blog blog, bool bDisplay, bool bNotEditable)
		{
			bool bLoadedBlog = false;
			if (bDisplay)
			{
				for (int i=0; i<DocList.TabPages.Count; i++)
				{
					if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
					{
						if (((BlogBrowser)DocList.TabPages[i].Control).Blog != null && ((BlogBrowser)DocList.TabPages[i].Control).Blog == blog)
						{
							DocList.SelectedTab = DocList.TabPages[i];
							DocList.TabPages[i].Focus();
							DocList.TabPages[i].Control.Select();
							if (!bNotEditable)
							{
							for (int j = 0; j < LoadedBlogs.Count; j++)
							{
								Blog b = LoadedBlogs[j];
								if (b.Id == blog.Id) bLoadedBlog = true;
							}
							if (!bLoadedBlog) BlogTree.AddBlog(blog);
						}

							return blog;
						}
					}
				}
			}

			if (!bNotEditable)
			{
			
			for (int i=0; i<LoadedBlogs.Count; i++) 
			{
				Blog b = LoadedBlogs[i]; 
				if (b.Id == blog.Id) bLoadedBlog = true;
			}
			// Swaps in the registered blog with the same Id, so a new tab shows that instance
			// rather than a second copy.
			if (bLoadedBlog) blog = LoadedBlogs[blog.Id];
			}

			if (bDisplay)
			{
				// Each new browser reports loading, status, article selection, context menu and
				// renames back to this form; the tab is titled with the blog's name.
				BlogBrowser newBrowser = new BlogBrowser(blog);
				newBrowser.BlogLoaded += new EventHandler(this.BlogBrowser_BlogLoaded);
				newBrowser.BlogLoading += new EventHandler(this.BlogBrowser_BlogLoading);
				newBrowser.SelectedArticleChanged +=new BlogBrowser.BlogBrowserArticleChangedEventHandler(BlogBrowser_SelectedArticleChanged);
				newBrowser.StatusTextChange += new TempStatusTextEventHandler(BlogBrowser_StatusTextChange);
				newBrowser.RequestArticleListContextMenu += new AxPBGrid6.__PBGrid_MouseUpEventHandler(BlogBrowser_RequestArticleListContextMenu);
				newBrowser.BlogNameChanged += new BasicBlogEventHandler(BlogBrowser_BlogNameChanged);
			
				// 	set up doc list tab
				Crownwood.Magic.Controls.TabPage newTabPage = new Crownwood.Magic.Controls.TabPage(blog.Name, newBrowser, ImageToIcon(new Bitmap(Images16.Images[IMG_BLOG])));

				DocList.TabPages.Add(newTabPage);
				// Called after adding the tab so the strip becomes visible with close buttons when
				// the first tab appears.
				CheckDocListVisibility();
				DocList.SelectedTab = newTabPage;
				newTabPage.Select();
			}

			return blog;
		}
		/// <summary>
		/// Selects the RSS tab, downloads and parses the feed, and fills an empty channel Source
		/// with the URL so the converted blog keeps its origin.
		/// </summary>
		public Blog OpenRssBlog(string url, bool showConfig, bool display)
		{
			RssListTab.Selected = true;
			string xml = BlogObjects.Util.StringFromURL(url);
			RssDocument rss = new RssDocument(xml);
			if (rss.Channel.Source == "") rss.Channel.Source = url;
			return OpenRssBlog(rss, showConfig, display);
		}
		public Blog OpenRssBlog(RssDocument rss, bool showConfig, bool display)
		{
			Blog blog = rss.ToBlog();
			// The converted blog's first drop is set to synchronize when loaded.
			blog.Drops[0].SynchronizeOnLoad = true;
			return OpenRssBlog(blog, showConfig, display);
		}
		/// <summary>
		/// If several RssSubscription drops exist, the last one found is used. A blog already in
		/// RssBlogs as the same instance only shows its config and tab; otherwise it is registered
		/// and given a drop if it has none.
		/// </summary>
		public Blog OpenRssBlog(Blog blog, bool showConfig, bool display)
		{
			bool hasRssDrop = false;
			Drop rssDrop = null;
			for (int i = 0; i < blog.Drops.Count; i++) { if (blog.Drops[i].Type == "RssSubscription") { hasRssDrop = true; rssDrop = blog.Drops[i]; } }

			for (int i=0; i<RssBlogs.Count; i++)
			{
				if (RssBlogs[i] == blog)
				{
					if (showConfig) ShowDropConfigUI(rssDrop);
					if (display) OpenBlog(blog);
					return blog;
				}
			}
			RssBlogs.Add(blog);

			if (!hasRssDrop)
			{
				rssDrop = blog.CreateDrop("RssSubscription");
			}

			bool found = false;
			// Tree nodes are matched by the blog Id kept in Tag, so reopening a subscription does
			// not add a second node.
			for (int i=0; i<RssTree.Nodes.Count; i++)
			{
				if (RssTree.Nodes[i].Tag != null && RssTree.Nodes[i].Tag.ToString() == blog.Id)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				TreeNode blogNode = new TreeNode(blog.Name, 47, 47);
				blogNode.Tag = blog.Id;
				RssTree.Nodes.Add(blogNode);
			}
			if (showConfig) ShowDropConfigUI(rssDrop);
			// Displayed with bNotEditable true, so the feed blog gets a tab without joining
			// LoadedBlogs.
			if (display) OpenBlog(blog, true, true);
			// A blog with no source file or a web URL as source is saved to UserDir\Rss\<Id>.blog,
			// creating the folder first.
			if (blog.SourceFile == "" || blog.SourceFile.StartsWith("http:") || blog.SourceFile.StartsWith("https:"))
			{
				string path = App.UserDir + "\\Rss\\" + blog.Id + ".blog";
				MiscUtil.CreatePath(MiscUtil.GetFileDir(path));
				blog.SaveAs(path);
			}
				
			return blog;
		}
		public Blog OpenNntpBlog(string url, bool showConfig, bool display)
		{
			
			NewsgroupsTab.Selected = true;
			Blog nntpBlog = new Blog();
			nntpBlog.Name = new Uri(url.Replace("news:", "nntp:")).AbsolutePath.Replace("/","");
			int matchingBlog = -1;
			for (int i=0; i<NntpBlogs.Count; i++)
			{
				for (int j=0; j<NntpBlogs[i].Drops.Count; j++)
				{
					if (NntpBlogs[i].Drops[j].Type == "NntpSubscription")
					{
						string nextUrl = new Uri(NntpBlogs[i].Drops[j].Url.Replace("news:", "nntp:")).AbsolutePath.Replace("/","");
						if (nextUrl == nntpBlog.Name) 
						{
							matchingBlog = i;
							break;
						}
					}
				}
				// Stops the outer loop as soon as the inner loop finds a match.
				if (matchingBlog > -1) break;
			}
			
			// A match is displayed here instead of subscribing again.
			if (matchingBlog > -1) return OpenBlog(NntpBlogs[matchingBlog], true, true);

			// A new subscription gets a drop pointing at the URL, is registered and synchronized
			// at once, then saved to UserDir\Nntp\<Id>.blog when it has no file or an nntp source.
			Drop nntpDrop = nntpBlog.CreateDrop("NntpSubscription");
			nntpDrop.Url = url;
			nntpDrop.SynchronizeOnLoad = true;
			nntpBlog = OpenNntpBlog(nntpBlog, showConfig, display);
			SynchronizeBlog(nntpBlog);
			if (nntpBlog.SourceFile == "" || nntpBlog.SourceFile.StartsWith("nntp:"))
			{
				string path =App.UserDir + "\\Nntp\\" + nntpBlog.Id + ".blog";
				MiscUtil.CreatePath(MiscUtil.GetFileDir(path));
				nntpBlog.SaveAs(path);
			}
				
			return nntpBlog;
		}
		
		/// <summary>
		/// Follows the same steps as the RSS overload, but returns the instance OpenBlog gives back
		/// and does not save a local copy.
		/// </summary>
		public Blog OpenNntpBlog(Blog blog, bool showConfig, bool display)
		{
			bool hasNntpDrop = false;
			Drop nntpDrop = null;
			for (int i = 0; i < blog.Drops.Count; i++) { if (blog.Drops[i].Type == "NntpSubscription") { hasNntpDrop = true; nntpDrop = blog.Drops[i]; } }

			for (int i=0; i<NntpBlogs.Count; i++)
			{
				if (NntpBlogs[i] == blog)
				{
					if (showConfig) ShowDropConfigUI(nntpDrop);
					if (display) blog = OpenBlog(blog, true, true);
					return blog;
				}
			}
			NntpBlogs.Add(blog);

			if (!hasNntpDrop)
			{
				nntpDrop = blog.CreateDrop("NntpSubscription");
			}

			bool found = false;
			for (int i=0; i<NntpTree.Nodes.Count; i++)
			{
				if (NntpTree.Nodes[i].Tag != null && NntpTree.Nodes[i].Tag.ToString() == blog.Id)
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				TreeNode blogNode = new TreeNode(blog.Name, 47, 47);
				blogNode.Tag = blog.Id;
				NntpTree.Nodes.Add(blogNode);
			}
			if (showConfig) ShowDropConfigUI(nntpDrop);
			if (display) blog = OpenBlog(blog, true, true);
			
			
			return blog;
		}
		/// <summary>
		/// A drop is due when LastSynchronized plus syncInterval minutes is before now; last sync
		/// 10:00 with interval 30 is due after 10:30. syncInterval must be an integer string. The
		/// tick blocks on each background sync, pumping messages with DoEvents until its thread
		/// ends, so drops sync one after another. Event handlers stay attached only for that sync.
		/// </summary>
		private void RssSyncTimer_Tick(object sender, System.EventArgs e)
		{
			// See if any (well, all) Rss blogs need syncing
			for (int i=0; i<RssBlogs.Count; i++)
			{
				Drop rssDrop = null;
				for (int j=0; j<RssBlogs[i].Drops.Count; j++)
				{
					if (RssBlogs[i].Drops[j].Type == "RssSubscription")
					{
						rssDrop = RssBlogs[i].Drops[j];
						if (rssDrop.LastSynchronized.AddMinutes(int.Parse(rssDrop.Settings["syncInterval"])) < System.DateTime.Now)
						{
							
							Drop.DropEventHandler started = new Drop.DropEventHandler(Rss_SynchronizeStarted);
							rssDrop.SynchronizeStarted += started;
							StatusUpdateEventHandler progress = new StatusUpdateEventHandler(Rss_SynchronizeProgress);
							rssDrop.SynchronizeProgress += progress;
							Drop.DropEventHandler stopped = new Drop.DropEventHandler(Rss_SynchronizeStopped);
							rssDrop.SynchronizeStopped += stopped;
							Galvirel.Threading.AsyncCaller caller = rssDrop.Async_Synchronize();
							while (caller.Thread.IsAlive)
							{
								Application.DoEvents();
								System.Threading.Thread.Sleep(0);
							}
							rssDrop.SynchronizeStarted -= started;
							rssDrop.SynchronizeProgress -= progress;
							rssDrop.SynchronizeStopped -= stopped;
						}
						
					}
					rssDrop = null; 
				}
			} 
		}

		/// <summary>
		/// While opening blogs, the status is kept as long as another BlogBrowser tab's status
		/// starts with "Loading"; only the last one to finish restores the status. That early
		/// return also skips UpdateView.
		/// </summary>
		private void BlogBrowser_BlogLoaded(object sender, EventArgs e)
		{
			if (CurrentStatus == StatusType.OpeningBlog)
			{
				for (int i=0; i<DocList.TabPages.Count; i++)
				{
					if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser) && DocList.TabPages[i].Control != sender)
					{
						BlogBrowser bb = (BlogBrowser)DocList.TabPages[i].Control;
						if (bb.Status.IndexOf("Loading") == 0) return;
					}
				}
				RevertStatus(StatusType.OpeningBlog);
			}
			UpdateView();
		}

		/// <summary>
		/// Puts the form into the opening-blog state before the view is refreshed.
		/// </summary>
		private void BlogBrowser_BlogLoading(object sender, EventArgs e)
		{
			if (CurrentStatus != StatusType.OpeningBlog) CurrentStatus = StatusType.OpeningBlog;
			UpdateView();
		}

		private void CheckDocListVisibility()
		{
			if (DocList.TabPages.Count > 0)
			{
				DocList.ShowClose = true;
				DocList.ShowArrows = true;
				DocList.Visible = true;
			}
			else 
			{
				DocList.ShowClose = false;
				DocList.ShowArrows = false;
				DocList.Visible = false;
			}
		}

		public WebBrowser OpenBrowser() { return OpenBrowser(UserConfig.StartupUrl); }
		public WebBrowser OpenBrowser(string Url) { return OpenBrowser(Url, Url, false); }
		/// <summary>
		/// Unless newWindow is set, a WebBrowser tab whose WindowId equals the URL (not the
		/// windowId argument) is reselected and navigated only if it shows a different page. The
		/// shorter overloads pass the URL as windowId, so both sides agree.
		/// </summary>
		public WebBrowser OpenBrowser(string Url, string windowId, bool newWindow)
		{
			if (!newWindow)
			{
				for (int i=0; i<DocList.TabPages.Count; i++)
				{
					if (DocList.TabPages[i].Control.GetType() == typeof(WebBrowser))
					{
						WebBrowser browser = (WebBrowser)DocList.TabPages[i].Control;
						if (browser.WindowId == Url)
						{
							DocList.SelectedIndex = i;
							if (browser.CurrentUrl != Url) browser.Navigate(Url);
							return browser;
						}
					}
				}
			}
			WebBrowser newWebBrowser = new WebBrowser();
			newWebBrowser.NavigateComplete += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(Browser_NavigateComplete);
			newWebBrowser.Browser.ProgressChange += new AxSHDocVw.DWebBrowserEvents2_ProgressChangeEventHandler(Browser_ProgressChange);
			newWebBrowser.TitleChanged += new StringModifiedEventHandler(Browser_TitleChanged);
			newWebBrowser.StatusTextChanged += new DescribedEventHandler(Browser_StatusTextChanged);

			//the navigate method, this loads a web page in the WebBrowser
			newWebBrowser.Navigate(Url);
			newWebBrowser.WindowId = windowId;

			// 	set up doc list tab
			Crownwood.Magic.Controls.TabPage newTabPage = new Crownwood.Magic.Controls.TabPage(Url, newWebBrowser, ImageToIcon(new Bitmap(Images16.Images[IMG_WEB])));
			// The tab is stored on the browser so Browser_TitleChanged can rename it later.
			newWebBrowser.Container = newTabPage;

			DocList.TabPages.Add(newTabPage);
			newWebBrowser.TitleChanged += new StringModifiedEventHandler(Browser_TitleChanged);
			CheckDocListVisibility();
			DocList.SelectedTab = newTabPage;
			newTabPage.Select(); 

			return newWebBrowser;
		}

		/// <summary>
		/// Returns false without any prompt when no blog browser or no article is selected.
		/// </summary>
		public bool QueryDeleteSelectedArticle()
		{
			Article art = null;
			if (SelectedBlogBrowser != null)
			{
				BlogBrowser bb = SelectedBlogBrowser;
				art = bb.SelectedArticle;
				if (art == null) return false;
				else return QueryDeleteArticle(art);
			}
			else return false;
		}

		public BlogBrowser GetOpenBlogBrowser(Blog blog)
		{
			for (int i=0; i<DocList.TabPages.Count; i++)
			{
				Control ctrl = DocList.TabPages[i].Control;
				if (ctrl.GetType() == typeof(BlogBrowser) && ((BlogBrowser)ctrl).Blog == blog)
					return (BlogBrowser)ctrl;
			}
			return null;
		}

		public bool QueryDeleteArticle(Article art) { return QueryDeleteArticle(art, this); }
		/// <summary>
		/// An article counts as posted when any drop reference has a non-empty publishDate. For a
		/// posted article, Yes removes the remote post, either through the open browser or directly
		/// through the owner blog, and No deletes it locally. An unposted article with no open tab
		/// is flagged Deleted on the first call and removed on a second call. The result is false
		/// only when a prompt is cancelled.
		/// </summary>
		public bool QueryDeleteArticle(Article art, IWin32Window window)
		{
			BlogBrowser bb = GetOpenBlogBrowser(art.OwnerBlog);
			
			bool posted = false;
			

			DialogResult result = MessageBox.Show(window, "Delete this article?", "Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);

			if (result == DialogResult.Cancel) return false;

			if (art.DropReferences.Count > 0)
			{
				for (int i=0; i<art.DropReferences.Count; i++)
				{
					if (art.DropReferences[i].Settings["publishDate"] != "") { posted = true; break; }
				}
			}

			if (posted)
			{
				result = MessageBox.Show(window, 
						"Remove this article from the web as well?", 
						"Remove from web?", 
						MessageBoxButtons.YesNoCancel, 
						MessageBoxIcon.Information);
				if (result == DialogResult.Cancel) return false;
				else if (result == DialogResult.OK || result == DialogResult.Yes)
				{
					if (bb != null) 
					{
						bb.RemovePost(art, true, art.Deleted);
						if (art.Deleted) bb.DeleteArticle(art);
						else art.Deleted = true;
					}
					else 
					{
						art.OwnerBlog.RemoveRemotePost(art, true, false);
					}
				}
				else
				{
					if (bb != null) bb.DeleteArticle(art);
					else art.Deleted = true;
				}
			}
			else
			{
				if (bb != null) bb.DeleteArticle(art);
				else if (art.Deleted) art.OwnerBlog.RemoveArticle(art);
				else art.Deleted = true;
			}
			return true;
		}

		#region Handlers
		private void Browser_StatusTextChanged(object sender, DescribedEventArgs e) { TempStatusText = e.Description; }
		/// <summary>
		/// Only the selected tab's browser updates the UI: selection-dependent state is refreshed,
		/// then the tab takes the new title. Any exception is ignored.
		/// </summary>
		private void Browser_TitleChanged(object sender, StringModifiedEventArgs e)
		{
			try
			{
				if (DocList.SelectedTab.Control == sender)
				{
					DocList_SelectionChanged( DocList, new System.EventArgs());
					((Crownwood.Magic.Controls.TabPage)((WebBrowser)sender).Container).Title=e.NewValue;
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		public System.Drawing.Icon ImageToIcon(Bitmap img)
		{
			return System.Drawing.Icon.FromHandle(img.GetHicon());
		}

		#endregion Methods
		#region Properties
		/// <summary>
		/// Returns an article only when the selected tab is a BlogBrowser in Article view;
		/// otherwise, including when there are no tabs, it returns null.
		/// </summary>
		public Article SelectedArticle 
		{
			get 
			{
				Article art = null;
				Control active = null;
				if (DocList.TabPages.Count > 0)
				{
					active = DocList.SelectedTab.Control;
					if (active != null)
					{
						switch( active.GetType().Name )
						{
							case ("BlogBrowser") :
							{
								if ( ((BlogBrowser)active).CurrentView == BlogBrowser.BlogBrowserView.Article)
								art = ((BlogBrowser)active).SelectedArticle;
								break;
							}
						}
					}
				}
				return art;
			}
			set
			{
				// A null value is ignored. OpenBlog makes the owner blog's tab selected, which
				// SelectedBlogBrowser relies on in the next line.
				if (value == null) return;
				OpenBlog(value.OwnerBlog);
				SelectedBlogBrowser.SelectedArticle = value;
			}
		}
		/// <summary>
		/// Checks in order: a BlogBrowser in Drop view; a blog tree node that is neither a blog nor
		/// an articles-type node; the blog tree tab's selected node; and finally the selected
		/// blog's default drop. Returns null if none of these gives a drop.
		/// </summary>
		public Drop SelectedDrop
		{
			get 
			{ 
				Drop currDrop = null;

				switch( SelectedControl.GetType().Name)
				{
					case("BlogBrowser"):
						if (((BlogBrowser)SelectedControl).CurrentView == BlogBrowser.BlogBrowserView.Drop) currDrop = ((BlogBrowser)SelectedControl).SelectedDrop;
						break;
					case("BlogTreeView") :	
						if (BlogTree.SelectedNode != null && !BlogTree.IsBlogNode(BlogTree.SelectedNode) && !BlogTree.IsArticlesTypeNode(BlogTree.SelectedNode)) currDrop = BlogTree.DropFromNode(BlogTree.SelectedNode);
						break;
				}


				if (currDrop == null && ViewTabs.SelectedTab == BlogTreeTab) currDrop = BlogTree.DropFromNode(BlogTree.SelectedNode);
				if (currDrop == null)
				{
					Blog blog = SelectedBlog;
					if (blog != null && blog.DefaultDrop != null) currDrop = blog.DefaultDrop;
				}
				
				return currDrop; 
			}
		}
		#endregion Properties
	}
}
