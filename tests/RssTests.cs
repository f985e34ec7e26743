/*
 * Drives the main window's RSS subscription features on the GUI thread through Gui.Run, reaching
 * private MainForm handlers and fields by reflection, and also checks the feed reader and the
 * exporter on their own. Feeds are RSS 2.0 text built by Feed and then either written under
 * Gui.Home or answered by a local HttpListener. Tests compare article titles, RssTree nodes and
 * open tabs. WithForm clears the subscriptions and closes the window even when a test fails. The
 * listener is started once; later Serve calls only swap the text it answers with.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Rss;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace Tests
{
	[Collection("GUI")]
	public class RssTests
	{
		/// <summary>
		/// Text that every request answers with, read on the listener thread and replaced by each
		/// Serve call.
		/// </summary>
		private static string served;
		/// <summary>
		/// Null until the first Serve; after that the same listener and port are reused.
		/// </summary>
		private static string address;

		/// <summary>
		/// A feed whose items are g1, g2, … with these titles; an item titled "~x" has no guid.
		/// </summary>
		private static string Feed(string channel, params string[] titles)
		{
			// Item i gets link /i, body "Body i", day 0i and guid gi, so titles ("One", "~Two")
			// give item 1 with guid g1 and item 2 titled "Two" with no guid element.
			string items = "";
			for (int i = 1; i <= titles.Length; i++)
				items += "<item><title>" + titles[i - 1].TrimStart('~') + "</title><link>http://127.0.0.1/" + i + "</link><description>Body " + i
					+ "</description><pubDate>Mon, 0" + i + " Jan 2024 10:00:00 GMT</pubDate>" + (titles[i - 1][0] == '~' ? "" : "<guid>g" + i + "</guid>") + "</item>";
			return "<?xml version=\"1.0\"?>\n<rss version=\"2.0\"><channel><title>" + channel + "</title><link>http://127.0.0.1/</link><description>About "
				+ channel + "</description>" + items + "</channel></rss>";
		}

		private static string WriteFeed(string name, string text)
		{
			// Writing the same name again overwrites the file, which lets a test change the feed
			// that a subscription reads from its path.
			string path = Path.Combine(Gui.Home, name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// Serves the text over http on 127.0.0.1 and answers its address.
		/// </summary>
		private static string Serve(string text)
		{
			served = text;
			if (address != null)
				return address;
			// Port 0 makes the system pick a free port; the probe is stopped so that HttpListener
			// can bind to that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			HttpListener http = new HttpListener();
			http.Prefixes.Add(address);
			http.Start();
			// Answers every request, whatever its path, with the current served text encoded as
			// UTF-8; a background thread does not keep the test process alive.
			Thread thread = new Thread(delegate ()
			{
				while (true)
				{
					HttpListenerContext c = http.GetContext();
					byte[] bytes = Encoding.UTF8.GetBytes(served);
					c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					c.Response.Close();
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return address;
		}

		/// <summary>
		/// With no args it reads a field, otherwise it invokes a method; handlers are passed as
		/// (sender, EventArgs).
		/// </summary>
		private static object Member(MainForm form, string name, params object[] args)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			if (args.Length == 0)
				return typeof(MainForm).GetField(name, flags).GetValue(form);
			return typeof(MainForm).GetMethod(name, flags).Invoke(form, args);
		}

		private static Func<Form, bool> Url(string url)
		{
			// Answer for Gui.Answer: it puts the URL into the UrlDialog being shown and accepts it
			// with OK.
			return delegate (Form f) { ((UrlDialog)f).Url = url; f.DialogResult = DialogResult.OK; return true; };
		}

		private static string Titles(Blog blog)
		{
			return Gui.Run(delegate
			{
				string titles = "";
				// Titles are joined with a trailing ';' each, e.g. "One;Two;", read on the GUI
				// thread.
				for (int i = 0; i < blog.Articles.Count; i++)
					titles += blog.Articles[i].Title + ";";
				return titles;
			});
		}

		/// <summary>
		/// The tabs showing the blog.
		/// </summary>
		private static int Tabs(MainForm form, Blog blog)
		{
			return Gui.Run(delegate
			{
				int count = 0;
				// Counts only BlogBrowser pages whose Blog compares equal to this blog with ==.
				foreach (Crownwood.Magic.Controls.TabPage page in ((Crownwood.Magic.Controls.TabControl)Member(form, "DocList")).TabPages)
					if (page.Control is BlogBrowser && ((BlogBrowser)page.Control).Blog == blog)
						count++;
				return count;
			});
		}

		private static TreeView Tree(MainForm form)
		{
			return (TreeView)Member(form, "RssTree");
		}

		private static Blog Subscribe(MainForm form, string name, params string[] titles)
		{
			string path = WriteFeed(name, Feed(name, titles));
			// The local file path serves as the feed's location.
			return Gui.Run(delegate { return form.OpenRssBlog(path, false, false); });
		}

		private static void SelectLast(MainForm form)
		{
			// The newest subscription is expected to be the last tree node.
			Gui.Run(delegate { Tree(form).SelectedNode = Tree(form).Nodes[Tree(form).Nodes.Count - 1]; });
		}

		/// <summary>
		/// Runs the test on a started main window, then forgets the subscriptions and closes it.
		/// </summary>
		private static void WithForm(Action<MainForm> test)
		{
			MainForm form = Gui.Start();
			try
			{
				test(form);
			}
			finally
			{
				// Runs before Close so that the closed window does not keep this test's
				// subscriptions.
				Gui.Run(delegate { form.RssBlogs.Clear(); });
				Gui.Close(form);
			}
		}

		[Fact]
		public void AddRssShowsTheFeedAndItsArticles()
		{
			string url = Serve(Feed("Served News", "First", "Second"));
			WithForm(delegate (MainForm form)
			{
				// Queued answers: the URL dialog, then OK on the message box that follows.
				Gui.Answer(Url(url), Gui.Press(DialogResult.OK));
				Gui.Run(delegate { Member(form, "ViewDescAddButton3_Click", null, EventArgs.Empty); });
				Assert.True(Gui.AllAnswered);
				Assert.Contains("Enter the URL of the RSS feed to add.", Gui.Seen);
				Blog blog = Gui.Run(delegate { return form.RssBlogs[form.RssBlogs.Count - 1]; });
				Assert.Equal("Served News", Gui.Run(delegate { return Tree(form).Nodes[Tree(form).Nodes.Count - 1].Text; }));
				Assert.Equal(url, blog.Drops[0].Url);
				Assert.Equal("First;Second;", Titles(blog));
				Assert.Equal(1, Tabs(form, blog));
				// The feed is held in RssBlogs, not among the loaded blogs.
				Assert.Null(form.LoadedBlogs[blog.Id]);
				// The subscription is saved as <Id>.blog under the Rss folder of App.UserDir.
				Assert.True(File.Exists(Path.Combine(Path.Combine(App.UserDir, "Rss"), blog.Id + ".blog")));
			});
		}

		[Fact]
		public void AddRssIgnoresEmptyUrlsAndReportsNonFeeds()
		{
			string page = WriteFeed("page.html", "<html><body>No feed</body></html>");
			WithForm(delegate (MainForm form)
			{
				foreach (string url in new string[] { "", "http://" })
				{
					Gui.Answer(Url(url));
					Assert.False(Gui.Run(delegate { return form.ShowAddRssDialog(); }));
				}
				Gui.Answer(Url(page), Gui.Press(DialogResult.OK));
				Assert.False(Gui.Run(delegate { return form.ShowAddRssDialog(); }));
				// The same message is both shown and written to the log.
				Assert.Contains("The document is not an RSS 2.0 feed.", Gui.Seen);
				Assert.Contains("The document is not an RSS 2.0 feed.", Gui.Run(delegate { return form.txtLog.Text; }));
				// A sum of zero means neither the list nor the tree got an entry.
				Assert.Equal(0, Gui.Run(delegate { return form.RssBlogs.Count + Tree(form).Nodes.Count; }));
			});
		}

		[Fact]
		public void ViewOpensTheFeedByClickDoubleClickAndMenu()
		{
			WithForm(delegate (MainForm form)
			{
				Blog blog = Subscribe(form, "Viewed", "One");
				// Each entry holds a handler name, a sender and event args; the MouseUp is a left
				// click at (5, 5).
				object[][] calls = { new object[] { "RssTree_DoubleClick", null, EventArgs.Empty }, new object[] { "RssContextMenu_View_Click", null, EventArgs.Empty },
					new object[] { "RssTree_MouseUp", Tree(form), new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) } };
				foreach (object[] call in calls)
				{
					Assert.Equal(0, Tabs(form, blog));
					SelectLast(form);
					Gui.Run(delegate { Member(form, (string)call[0], call[1], call[2]); });
					Assert.Equal(1, Tabs(form, blog));
					// Closing the last tab makes the next round start again with no tab for the
					// blog.
					Gui.Run(delegate { form.CloseDocListPage(((Crownwood.Magic.Controls.TabControl)Member(form, "DocList")).TabPages.Count - 1); });
				}
			});
		}

		[Fact]
		public void SynchronizeFromTheMenuReadsTheFeedAgain()
		{
			WithForm(delegate (MainForm form)
			{
				Blog blog = Subscribe(form, "Synced", "One", "Two");
				// Rewrites the very file the subscription reads from, since Subscribe wrote it
				// under the same name.
				WriteFeed("Synced", Feed("Synced", "One changed", "Two", "Three"));
				SelectLast(form);
				Gui.Run(delegate { Member(form, "RssContextMenu_Sync_Click", null, EventArgs.Empty); });
				// "One changed" replaces item g1 instead of being added beside it.
				Assert.Equal("One changed;Two;Three;", Titles(blog));
				Assert.Contains("Synchronizing blog \"Synced\"", Gui.Run(delegate { return form.txtLog.Text; }));
			});
		}

		[Fact]
		public void TimerSynchronizesOnlyFeedsThatAreDue()
		{
			WithForm(delegate (MainForm form)
			{
				Blog blog = Subscribe(form, "Timed", "One");
				WriteFeed("Timed", Feed("Timed", "One", "Two"));
				// Right after subscribing the feed is not due, so this tick leaves "One;".
				Gui.Run(delegate { Member(form, "RssSyncTimer_Tick", null, EventArgs.Empty); });
				Assert.Equal("One;", Titles(blog));
				// 61 minutes ago is past the 60-minute syncInterval that ToBlog sets, so the next
				// tick reads the feed.
				Gui.Run(delegate { blog.Drops[0].LastSynchronized = DateTime.Now.AddMinutes(-61); });
				Gui.Run(delegate { Member(form, "RssSyncTimer_Tick", null, EventArgs.Empty); });
				Assert.Equal("One;Two;", Titles(blog));
				Assert.True(blog.Drops[0].LastSynchronized > DateTime.Now.AddMinutes(-1));
				Assert.Contains("Synchronization ended for Timed", Gui.Run(delegate { return form.txtLog.Text; }));
			});
		}

		[Fact]
		public void RemoveAsksFirst()
		{
			WithForm(delegate (MainForm form)
			{
				Blog blog = Subscribe(form, "Removed", "One");
				SelectLast(form);
				Gui.Answer(Gui.Press(DialogResult.Cancel));
				Gui.Run(delegate { Member(form, "RssContextMenu_Remove_Click", null, EventArgs.Empty); });
				Assert.Contains("Remove RSS subscription \"Removed\"?", Gui.Seen);
				Assert.Same(blog, form.RssBlogs[blog.Id]);
				Gui.Answer(Gui.Press(DialogResult.OK));
				Gui.Run(delegate { Member(form, "RssContextMenu_Remove_Click", null, EventArgs.Empty); });
				Assert.Equal(0, Gui.Run(delegate { return form.RssBlogs.Count + Tree(form).Nodes.Count; }));
			});
		}

		[Fact]
		public void SubscriptionsAreKeptAndSynchronizedAtTheNextStart()
		{
			MainForm form = Gui.Start();
			// Not inside WithForm, so closing keeps the subscription in
			// UserConfig.DefaultRssSubscriptions.
			Blog blog = Subscribe(form, "Kept", "One");
			WriteFeed("Kept", Feed("Kept", "One changed", "Two"));
			Gui.Close(form);
			Assert.Contains(blog.Id + ".blog", string.Join(" ", UserConfig.DefaultRssSubscriptions));
			WithForm(delegate (MainForm again)
			{
				Blog kept = Gui.Run(delegate { return again.RssBlogs[blog.Id]; });
				Assert.Equal("Kept", Gui.Run(delegate { return Tree(again).Nodes[0].Text; }));
				// The next start synchronizes without blocking, so the test polls for the new
				// titles.
				Gui.WaitFor(delegate { return Titles(kept) == "One changed;Two;"; });
			});
		}

		[Fact]
		public void FeedIsReadIntoChannelItemsAndBlog()
		{
			// A leading byte order mark is accepted.
			RssDocument rss = new RssDocument("\uFEFF" + Feed("Read", "One", "~Two"));
			Assert.Equal("Read|http://127.0.0.1/|About Read|2", rss.Channel.Title + "|" + rss.Channel.Link + "|" + rss.Channel.Description + "|" + rss.Channel.Items.Length);
			RssItem item = rss.Channel.Items[0];
			Assert.Equal("One|http://127.0.0.1/1|Body 1|Mon, 01 Jan 2024 10:00:00 GMT|g1", item.Title + "|" + item.Link + "|" + item.Description + "|" + item.PubDate + "|" + item.Guid);
			rss.Channel.Source = "feed.xml";
			Blog blog = rss.ToBlog();
			Assert.Equal("Read", blog.Name);
			Assert.IsType<RssSubscription>(blog.Drops[0]);
			// ToBlog makes one RssSubscription drop whose Url is the channel Source, with a
			// 60-minute interval and Synchronize supported.
			Assert.Equal("feed.xml|60|True", blog.Drops[0].Url + "|" + blog.Drops[0].Settings["syncInterval"] + "|" + blog.Drops[0].SupportList["Synchronize"]);
			Assert.Equal("Two|Body 2|http://127.0.0.1/2|Mon, 02 Jan 2024 10:00:00 GMT", blog.Articles[1].Title + "|" + blog.Articles[1].Body + "|" + blog.Articles[1].Url + "|" + blog.Articles[1].CreateDateString);
			// Assert.Throws wants exactly Exception, not a subclass.
			Assert.Throws<Exception>(delegate { new RssDocument("<html><body/></html>"); });
		}

		[Fact]
		public void SecondSynchronizationUpdatesRatherThanDuplicates()
		{
			RssDocument rss = new RssDocument(Feed("Twice", "One", "~Two"));
			// The blog is parsed from one text but synchronizes from the file named by Source.
			rss.Channel.Source = WriteFeed("Twice", Feed("Twice", "One changed", "~Two", "Three"));
			Blog blog = rss.ToBlog();
			int stopped = 0;
			blog.DropSynchronizeStopped += delegate { stopped++; };
			blog.Synchronize();
			blog.Synchronize();
			// Neither sync duplicates anything, not even "Two", which has no guid.
			Assert.Equal("One changed;Two;Three;", Titles(blog));
			// DropSynchronizeStopped fires once for each Synchronize.
			Assert.Equal(2, stopped);
		}

		[Fact]
		public void ExportIsAFeedOfTheArticlesNotDeleted()
		{
			Blog blog = new Blog();
			blog.Name = "Exported";
			blog.CreateArticle().Title = "Kept";
			// The deleted article must be left out of the export.
			blog.CreateArticle().Deleted = true;
			RssDocument rss = new RssDocument(blog.ToRss().XmlDocument.OuterXml);
			Assert.Equal("Exported", rss.Channel.Title);
			// Exported guids are the article ids.
			Assert.Equal("Kept|" + blog.Articles[0].Id, rss.Channel.Items[0].Title + "|" + rss.Channel.Items[0].Guid);
			Assert.Single(rss.Channel.Items);
		}
	}
}
