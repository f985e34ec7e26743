/*
 * Exercises publishing, importing and synchronizing against a news group on the local host,
 * through the main window, its blog tab and the publish queue. Results are read from the window's
 * log, from the group itself and from each article's drop reference settings. With builds a blog
 * with one news drop, opens it and runs a test body, then waits until the window's table of queue
 * event handlers is empty before closing. Call reaches private fields and methods by reflection,
 * and the log and list-view helpers read through it. Some tests run a small in-process news server
 * that demands a login or put an address-recording xdg-open on PATH, and three use Drop or
 * PublishQueue directly without a window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Nntp;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;

namespace Tests
{
	/// <summary>
	/// Publishing behind the licence check, with the main window listening to the queue, against
	/// the news server .ci/run starts.
	/// </summary>
	[Collection("GUI")]
	public class PublishTests
	{
		/// <summary>
		/// Url is the test group on the default news port; Bad points at port 1 on the same host,
		/// where the tests expect posting to fail.
		/// </summary>
		private const string Url = "news://127.0.0.1/local.test", Bad = "news://127.0.0.1:1/local.test";

		private static object Call(object o, string name, params object[] args)
		{
			BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = o.GetType().GetField(name, any);
			// A field of that name wins; otherwise a method is looked up by name and by the
			// runtime types of the arguments, so a null argument would throw at a.GetType().
			return field != null ? field.GetValue(o) : o.GetType().GetMethod(name, any, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(o, args);
		}

		private static string LogText(MainForm form)
		{
			return Gui.Run(delegate { return ((Control)Call(form, "txtLog")).Text; });
		}

		/// <summary>
		/// Waits until the log holds the text that many times.
		/// </summary>
		private static string WaitLog(MainForm form, string text, int times)
		{
			// Splitting on the text gives one more piece than there are occurrences, so Length >
			// times means at least that many; for example, times 2 needs three pieces.
			Gui.WaitFor(delegate { return LogText(form).Split(new string[] { text }, StringSplitOptions.None).Length > times; });
			// Read again after the wait, so the returned text may include lines added since the
			// condition was met.
			return LogText(form);
		}

		private static Drop AddDrop(Blog blog, string url)
		{
			Drop drop = blog.CreateDrop("NntpSubscription");
			drop.Url = url;
			return drop;
		}

		/// <summary>
		/// Starts the program with a blog of these articles and a news drop, open in its tab; then
		/// closes it once every queue item has unwired its handlers.
		/// </summary>
		private static void With(string url, string[] titles, Action<MainForm, Blog> test)
		{
			MainForm form = Gui.Start();
			Blog blog = Gui.Run(delegate
			{
				form.LogLevel = LogLevel.Debug;
				Blog b = new Blog();
				b.Name = "Publish test";
				AddDrop(b, url);
				foreach (string t in titles)
				{
					Article a = b.CreateArticle();
					// The GUID suffix keeps titles unique, so no lookup can match an article
					// posted to the shared group by an earlier run.
					a.Title = t + " " + Guid.NewGuid().ToString("N");
					a.Body = "Body of " + t;
				}
				form.LoadBlog(b);
				form.OpenBlog(b);
				return b;
			});
			// The blog tab must report that loading has finished before the test body touches it.
			Gui.WaitFor(delegate { return form.SelectedBlogBrowser != null && form.SelectedBlogBrowser.Status == "Loaded."; });
			try
			{
				test(form, blog);
				// Inside try, so a failing test body skips this wait and closes at once; only a
				// passing one waits for its queued work to unwire.
				Gui.WaitFor(delegate { return ((Hashtable)Call(form, "QueueEventHandlers")).Count == 0; });
			}
			finally
			{
				Gui.Run(delegate { form.LoadedBlogs.Clear(); });
				Gui.Close(form);
			}
		}

		private static string PostId(Article article, Drop drop)
		{
			// An empty postId means the article was never posted through that drop, which several
			// tests assert.
			return article.DropReferences[drop].Settings["postId"];
		}

		private static string Posted(string messageId)
		{
			// Returns the body the group holds for the message id; NntpException becomes null, so
			// callers can poll for a removed post.
			using (NntpClient client = new NntpClient(Url, null))
				try { return client.Article(messageId, new Hashtable()); }
				catch (NntpException) { return null; }
		}

		private static string Post(string subject)
		{
			string title = subject + " " + Guid.NewGuid().ToString("N");
			using (NntpClient client = new NntpClient(Url, null))
				client.Post("tester@example.com", title, null, "Body of " + subject);
			return title;
		}

		/// <summary>
		/// The article is in the group, its drop reference dated and its row in the tab updated.
		/// </summary>
		private static void Published(MainForm form, Article article, Drop drop)
		{
			Assert.Equal(article.Body, Posted(PostId(article, drop)));
			// A non-empty publishDate shows the post was recorded against this drop.
			Assert.NotEqual("", article.DropReferences[drop].Settings["publishDate"]);
			Assert.Equal("Published", Gui.Run(delegate
			{
				// Finds the list row whose Tag is the article; column 2 of that row holds its
				// status text.
				foreach (ListViewItem row in ((ListView)Call(form.SelectedBlogBrowser, "lvArticles")).Items)
					if (row.Tag == article)
						return row.SubItems[2].Text;
				return null;
			}));
		}

		private static Article Find(Blog blog, string title)
		{
			for (int i = 0; i < blog.Articles.Count; i++)
				if (blog.Articles[i].Title == title)
					return blog.Articles[i];
			return null;
		}

		[Fact]
		public void PublishBlogInEachMode()
		{
			With(Url, new string[] { "One", "Two" }, delegate (MainForm form, Blog blog)
			{
				Drop drop = blog.Drops[0];
				blog.Publish(Drop.PublishMode.New);
				string log = WaitLog(form, "publish completed successfully", 1);
				Assert.Contains("Publishing blog \"Publish test\"", log);
				Assert.Contains("publish progress in drop \"NntpSubscription\"", log);
				Assert.Contains("Publishing ended for blog \"Publish test\"", log);
				Published(form, blog.Articles[0], drop);
				Published(form, blog.Articles[1], drop);
				// Call reads PublishStarted, which must be null once publishing has ended.
				Assert.Null(Call(blog, "PublishStarted"));

				// A mode posts again the articles it takes: their post ids change.
				Gui.Run(delegate { blog.Articles[0].Body = "Changed"; blog.CreateArticle().Title = "Three"; });
				// Each changes entry marks, for One, Two and Three, whether that mode posted the
				// article again: New takes only the never-posted Three, NewAndUpdated only the
				// changed One, All takes all three and Remote takes none.
				Drop.PublishMode[] modes = { Drop.PublishMode.New, Drop.PublishMode.NewAndUpdated, Drop.PublishMode.All, Drop.PublishMode.Remote };
				string[] changes = { "--+", "+--", "+++", "---" };
				for (int i = 0; i < modes.Length; i++)
				{
					string[] ids = new string[3];
					for (int j = 0; j < 3; j++)
						ids[j] = PostId(blog.Articles[j], drop);
					blog.Publish(modes[i]);
					// Completions grow by one per run after the first publish, so run i waits for
					// i + 2 of them.
					WaitLog(form, "publish completed successfully", i + 2);
					string changed = "";
					for (int j = 0; j < 3; j++)
						changed += ids[j] == PostId(blog.Articles[j], drop) ? "-" : "+";
					Assert.Equal(changes[i], changed);
				}
				Published(form, blog.Articles[0], drop);

				// CurrentOnly posts through the default drop only.
				Drop other = Gui.Run(delegate { blog.Articles[1].Body = "Changed too"; return AddDrop(blog, Url); });
				blog.Publish(Drop.PublishMode.CurrentOnly);
				// Six completions: the first publish, the four modes and this run.
				WaitLog(form, "publish completed successfully", 6);
				Published(form, blog.Articles[1], drop);
				// An empty post id for the second drop shows that CurrentOnly did not post there.
				Assert.Equal("", PostId(blog.Articles[1], other));
			});
		}

		/// <summary>
		/// Publishing through one drop and posting one article through the queue log different
		/// start, progress and end lines, given per case.
		/// </summary>
		[Theory]
		[InlineData("drop", "Publishing ended for blog \"Publish test\"", "Starting publish of blog \"Publish test\"", "[0%]: Posting \"One")]
		[InlineData("article", "post and publish completed successfully", "Publishing article \"One", "publish progress: 0% - Posting to drop")]
		public void PublishDropOrPostArticle(string what, string ended, string started, string progress)
		{
			With(Url, new string[] { "One" }, delegate (MainForm form, Blog blog)
			{
				if (what == "drop")
					blog.Drops[0].PublishBlog(Drop.PublishMode.NewAndUpdated);
				else
					App.PublishQueue.AddQueueItem(new PublishQueueItem(typeof(Article).GetMethod("Post", new Type[] { typeof(bool) }), true, blog.Articles[0],
						QueueItemClass.Article, QueueItemAction.Post, Util.CreateId("QUEUEITEM", 25), true));
				string log = WaitLog(form, ended, 1);
				Assert.Contains(started, log);
				Assert.Contains(progress, log);
				Published(form, blog.Articles[0], blog.Drops[0]);
			});
		}

		[Fact]
		public void ResultPicksTheEventSound()
		{
			With(Url, new string[] { "Sound" }, delegate (MainForm form, Blog blog)
			{
				// The log line is written in the branch that plays the sound: success, partial, fail.
				Drop bad = Gui.Run(delegate { return AddDrop(blog, Bad); });
				// Run 0 enables only the good drop (success), run 1 both (partial) and run 2 only
				// the bad one (fail); the fail line goes on with the article title where the
				// others end the line.
				string[] outcomes = { "completed successfully.\r", "completed or was stopped.\r", "completed or was stopped. \"Sound" };
				for (int i = 0; i < 3; i++)
				{
					Gui.Run(delegate { bad.PublishEnabled = i > 0; blog.Drops[0].PublishEnabled = i < 2; });
					blog.Publish(Drop.PublishMode.All);
					// Replacing each \n with \r\n puts a \r before every line end, so outcomes
					// ending in \r match only at a line end, whichever line endings the log uses.
					Assert.Contains(") publish " + outcomes[i], WaitLog(form, ") publish completed", i + 1).Replace("\n", "\r\n"));
				}
			});
		}

		/// <summary>
		/// A news server that takes a post only after the login tester/secret.
		/// </summary>
		private static string FakeServer(List<string> heard)
		{
			// Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
			// the returned URL.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			// One background thread serves one connection at a time for the life of the process;
			// IsBackground keeps it from holding the process open.
			new Thread(delegate ()
			{
				while (true)
					using (TcpClient tcp = listener.AcceptTcpClient())
					{
						StreamReader reader = new StreamReader(tcp.GetStream());
						StreamWriter writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
						writer.WriteLine("200 ready");
						bool user = false, authed = false;
						// Every command line is recorded before it is answered; QUIT or a closed
						// connection ends the session.
						for (string line = reader.ReadLine(); line != null && line != "QUIT"; line = reader.ReadLine())
						{
							lock (heard)
								heard.Add(line);
							if (line == "POST" && authed)
							{
								writer.WriteLine("340 go on");
								// After an accepted POST, the article lines are skipped up to the
								// lone dot that ends them, and the 240 answer below then confirms
								// the post.
								while (reader.ReadLine() != ".") { }
							}
							// USER tester sets user and answers 381, and a later PASS secret sets
							// authed and answers 281. Other AUTHINFO lines get 481 and, once user
							// is set, also clear authed. Other commands get 200, except POST,
							// which gets 480 until the login succeeds.
							if (line.StartsWith("AUTHINFO"))
								writer.WriteLine((line == "AUTHINFO USER tester" ? user = true : user && (authed = line == "AUTHINFO PASS secret")) ? (authed ? "281 welcome" : "381 password") : "481 no");
							else
								writer.WriteLine(line != "POST" ? "200 ok" : authed ? "240 posted" : "480 login first");
						}
					}
			}) { IsBackground = true }.Start();
			return "news://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/local.test";
		}

		[Fact]
		public void LoginIsAskedAndSavedOrCancelled()
		{
			List<string> heard = new List<string>();
			With(FakeServer(heard), new string[] { "Secret", "Saved" }, delegate (MainForm form, Blog blog)
			{
				Drop drop = blog.Drops[0];
				// The answer fills in the login and ticks save, so the drop stores the login used
				// for later posts.
				Gui.Answer(delegate (Form f)
				{
					((Login)f).Username = "tester";
					((Login)f).Password = "secret";
					((CheckBox)Call(f, "chkSave")).Checked = true;
					f.DialogResult = DialogResult.OK;
					return true;
				});
				blog.Publish(Drop.PublishMode.New);
				WaitLog(form, "publish completed successfully", 1);
				Assert.Contains("asks for a login", Gui.Seen);
				Assert.Equal("tester:secret", drop.LoginId + ":" + drop.Password.DecodedValue);
				// The second article's post sends the saved login without asking.
				Assert.Equal(2, heard.FindAll(line => line == "AUTHINFO PASS secret").Count);
				Assert.NotEqual("", PostId(blog.Articles[1], drop));

				// A refused saved login is asked for; Cancel stops the publish: nothing more is
				// posted or asked.
				Gui.Run(delegate { drop.Password.DecodedValue = "wrong"; blog.CreateArticle().Title = "Not asked"; });
				heard.Clear();
				Gui.Answer(Gui.Press(DialogResult.Cancel));
				drop.PublishBlog(Drop.PublishMode.All);
				// Counts two end lines because the first publish already logged one.
				Assert.Contains("481 no", WaitLog(form, "Publishing ended for blog", 2));
				// Traces the whole connection: MODE READER gets 200, POST gets 480, the saved USER
				// gets 381 and PASS wrong gets 481, and after Cancel no further command arrives.
				Assert.Equal("MODE READER,POST,AUTHINFO USER tester,AUTHINFO PASS wrong", string.Join(",", heard.ToArray()));
				Assert.Equal("", PostId(blog.Articles[2], drop));
			});
		}

		[Fact]
		public void RemovingFromTheWebCancelsThePost()
		{
			With(Url, new string[] { "Removed" }, delegate (MainForm form, Blog blog)
			{
				Article article = blog.Articles[0];
				blog.Publish(Drop.PublishMode.New);
				WaitLog(form, "publish completed successfully", 1);
				string postId = PostId(article, blog.Drops[0]);
				Assert.NotNull(Posted(postId));
				// Two answers, queued in order, for the two dialogs the delete raises.
				Gui.Answer(Gui.Press(DialogResult.OK), Gui.Press(DialogResult.Yes));
				Assert.True(Gui.Run(delegate { return form.QueryDeleteArticle(article); }));
				Assert.Contains("Remove this article from the web as well?", Gui.Seen);
				Assert.True(article.Deleted);
				// The post id is emptied at once, but removal from the group can lag, hence up to
				// 50 polls 100 ms apart, about five seconds.
				Assert.Equal("", PostId(article, blog.Drops[0]));
				for (int i = 0; i < 50 && Posted(postId) != null; i++)
					Thread.Sleep(100);
				Assert.Null(Posted(postId));
			});
		}

		private static void SelectDrop(MainForm form, Drop drop)
		{
			Gui.Run(delegate
			{
				TreeView tree = (TreeView)Call(form, "BlogTree");
				Call(form, "BlogTree_Enter", tree, EventArgs.Empty);
				// Drop nodes sit two levels below the first root node, and their Tag is the drop
				// id followed by __DROP.
				foreach (TreeNode n in tree.Nodes[0].Nodes)
					foreach (TreeNode d in n.Nodes)
						if ((string)d.Tag == drop.Id + "__DROP")
							tree.SelectedNode = d;
			});
			Assert.Same(drop, Gui.Run(delegate { return form.SelectedDrop; }));
		}

		private static Crownwood.Magic.Menus.MenuCommand Menu(MainForm form, params string[] path)
		{
			// Wrapping path in an object array makes Call pass it as a single string[] argument
			// instead of spreading its items.
			return Gui.Run(delegate { return (Crownwood.Magic.Menus.MenuCommand)Call(form, "MenuCmdByName", new object[] { path }); });
		}

		[Fact]
		public void ImportRecentAndAllArticles()
		{
			// Posted oldest first before the window starts; in the body, maxRecentPosts 2 keeps
			// Import 0 out of the recent import while the all-articles import brings it in.
			string[] subjects = { Post("Import 0"), Post("Import 1"), Post("Import 2") };
			// Starts with no articles, so every article comes from the imports, and the later
			// drop-level imports must add nothing because all three are already present.
			With(Url, new string[0], delegate (MainForm form, Blog blog)
			{
				Gui.Run(delegate { blog.Drops[0].Settings["maxRecentPosts"] = "2"; form.MainMenuBlogImport_Recent_Articles_Click(null, null); });
				Assert.Null(Find(blog, subjects[0]));
				Assert.Equal("Body of Import 2", Find(blog, subjects[2]).Body);
				Assert.Equal("Import complete.", Gui.Run(delegate { return form.StatusText; }));
				Assert.Contains("Import completed for drop \"NntpSubscription\"", LogText(form));
				Assert.Equal(0, Gui.Run(delegate { return form.Progress; }));

				Gui.Run(delegate { form.MainMenuBlogImport_All_Articles_Click(null, null); });
				Assert.Equal("Body of Import 0", Find(blog, subjects[0]).Body);
				SelectDrop(form, blog.Drops[0]);
				int count = blog.Articles.Count;
				Gui.Run(delegate { form.MainMenuDropImport_All_Articles_Click(null, null); form.MainMenuDropImport_Recent_Articles_Click(null, null); });
				Assert.Equal(count, blog.Articles.Count);
				Assert.Contains("). 0 new or changed articles imported", LogText(form));
				Assert.False(Menu(form, "Drop", "Import Template(s)").Enabled);
			});
		}

		private static void Toolbar(MainForm form, string button)
		{
			// Raises the private toolbar click handler with the named private button field.
			Gui.Run(delegate { Call(form, "MainToolbar_ButtonClick", form, new ToolBarButtonClickEventArgs((ToolBarButton)Call(form, button))); });
		}

		[Fact]
		public void SynchronizeFromTheToolbarAndAtStart()
		{
			// A unique blog file in the home folder; the first window saves it with
			// SynchronizeOnLoad set on its drop.
			string path = Path.Combine(Gui.Home, Guid.NewGuid().ToString("N") + ".blog"), subject = Post("Sync");
			With(Url, new string[0], delegate (MainForm form, Blog blog)
			{
				Toolbar(form, "tbuttonSync");
				Assert.Equal("Body of Sync", Find(blog, subject).Body);
				Assert.Contains("Synchronizing blog \"Publish test\" with drop \"NntpSubscription\"", LogText(form));
				Gui.Run(delegate { blog.Drops[0].SynchronizeOnLoad = true; blog.SaveAs(path); });
			});
			// Listing the file as a default blog makes the next start load it and synchronize it.
			UserConfig.DefaultBlogs = new string[] { path };
			UserConfig.Save();
			// Posted after the first window closed, so only the start-up synchronization can bring
			// it in.
			subject = Post("At start");
			MainForm started = Gui.Start();
			// Reset right after the start and before the asserts, so a failure cannot leave this
			// default blog for later tests.
			UserConfig.DefaultBlogs = new string[0];
			UserConfig.Save();
			try
			{
				Assert.Contains("Synchronizing Publish test : NntpSubscription in the background.", LogText(started));
				Gui.WaitFor(delegate { return Find(started.LoadedBlogs[0], subject) != null; });
			}
			finally
			{
				Gui.Run(delegate { started.LoadedBlogs.Clear(); });
				Gui.Close(started);
			}
		}

		[Fact]
		public void PublishCommandsStopAtTheLicenceCheck()
		{
			// The test needs an unregistered program and fails here at once if it is registered.
			Assert.False(Registration.IsRegistered || Registration.CheckRegistration(false));
			With(Url, new string[] { "Licensed" }, delegate (MainForm form, Blog blog)
			{
				Gui.Run(delegate { form.SelectedBlogBrowser.SelectedArticle = blog.Articles[0]; });
				ArticleEditor editor = Gui.Run(delegate { ArticleEditor e = new ArticleEditor(blog.Articles[0]); e.Show(); return e; });
				// Five ways to publish: the blog menu, the toolbar, the article menu, the editor's
				// Post button and the drop menu.
				Action[] commands =
				{
					delegate { form.MainMenuBlogPublish_New__Updated_default_Click(null, null); },
					delegate { Toolbar(form, "tbuttonPublish"); },
					delegate { form.MainMenuArticlePublish_Article_Click(null, null); },
					delegate { foreach (Control c in editor.Controls) if (c.Text == "&Post") ((Button)c).PerformClick(); },
					delegate { SelectDrop(form, blog.Drops[0]); form.MainMenuDropPublish_New__Updated_default_Click(null, null); },
				};
				foreach (Action command in commands)
				{
					// Cancel is queued before each command, so the licence message is dismissed
					// without going on.
					Gui.Answer(Gui.Press(DialogResult.Cancel));
					Gui.Run(command);
					Assert.Contains("has expired. Please register.", Gui.Seen);
				}
				Gui.Run(delegate { editor.Close(); });
				// An empty post id shows that none of the five commands posted.
				Assert.Equal("", PostId(blog.Articles[0], blog.Drops[0]));

				// OK on the licence message opens a page in a browser tab instead, checked by the
				// tab's WindowId.
				Gui.Answer(Gui.Press(DialogResult.OK));
				Gui.Run(delegate { form.MainMenuBlogPublish_New__Updated_default_Click(null, null); });
				Assert.Equal("http://www.blogclient.example/App/PersonalClient/v2/UpgradeFree/", Gui.Run(delegate
				{
					return ((Galvirel.Applications.PowerBlog.Controls.WebBrowser)((Crownwood.Magic.Controls.TabControl)Call(form, "DocList")).SelectedTab.Control).WindowId;
				}));
			});
		}

		[Fact]
		public void RegisterOpensTheRegistrationPage()
		{
			// The system's browser: a script first on PATH as xdg-open that notes the address.
			string opened = Path.Combine(Gui.Home, "opened.txt"), bin = Path.Combine(Gui.Home, "bin");
			Directory.CreateDirectory(bin);
			File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
			Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
			// The Register item is found by its text prefix under Tools and must still be visible
			// after the click.
			With(Url, new string[0], delegate (MainForm form, Blog blog)
			{
				Crownwood.Magic.Menus.MenuCommand register = null;
				foreach (Crownwood.Magic.Menus.MenuCommand c in Menu(form, "Tools").MenuCommands)
					if (c.Text.StartsWith("&Register"))
						register = c;
				Gui.Run(delegate { register.PerformClick(); });
				Gui.WaitFor(delegate { return File.Exists(opened) && File.ReadAllText(opened).Contains("/App/PersonalClient/v2/Register/"); });
				Assert.True(Gui.Run(delegate { return register.Visible; }));
			});
		}

		[Fact]
		public void ModesTakeTheirArticles()
		{
			Blog blog = new Blog();
			Drop drop = blog.CreateDrop("NntpSubscription"), other = blog.CreateDrop("NntpSubscription");
			foreach (string title in new string[] { "N", "P", "C", "D" })
			{
				Article a = blog.CreateArticle();
				a.Title = title;
				a.Deleted = title == "D";
				// P is dated a minute ahead and C a minute back; N has no date and D is deleted.
				if (title == "P" || title == "C")
					a.DropReferences[drop].Settings["publishDate"] = DateTime.UtcNow.AddMinutes(title == "P" ? 1 : -1).ToString("o");
			}
			// Joins the titles ArticlesToPublish returns, in blog order, so "NC" means N then C.
			Func<Drop, Drop.PublishMode, string> titles = (d, mode) => string.Concat(Array.ConvertAll(d.ArticlesToPublish(mode).ToArray(), a => ((Article)a).Title));
			Assert.Equal("N", titles(drop, Drop.PublishMode.New));
			Assert.Equal("NC", titles(drop, Drop.PublishMode.NewAndUpdated));
			Assert.Equal("NPC", titles(drop, Drop.PublishMode.All));
			Assert.Equal("", titles(drop, Drop.PublishMode.Remote));
			Assert.Equal("NC", titles(drop, Drop.PublishMode.CurrentOnly));
			// The second drop has no dates either, yet CurrentOnly takes nothing through it,
			// unlike the first drop.
			Assert.Equal("", titles(other, Drop.PublishMode.CurrentOnly));
		}

		[Fact]
		public void FailedPostGivesAFailedResult()
		{
			Blog blog = new Blog();
			Drop drop = AddDrop(blog, Bad);
			blog.CreateArticle().Title = "Lost";
			List<string> log = new List<string>();
			drop.LogEvent += delegate (object sender, Drop.DropLogEventArgs e) { log.Add(e.LogEventSeverity + " " + e.Message); };
			// Runs the publish on this thread and returns the result directly, with no queue or
			// window.
			PublishResult result = drop.RunPublishBlog(Drop.PublishMode.All);
			Assert.False(result.PublishSuccess || result.PostSuccess);
			Assert.StartsWith("\"Lost\": ", result.Details);
			Assert.StartsWith("Minor Posting \"Lost\" failed", log[0]);
			// The failed post must leave no publish date behind.
			Assert.Equal("", blog.Articles[0].DropReferences[drop].Settings["publishDate"]);
		}

		[Fact]
		public void QueueRunsItemsInTurnBetweenStartAndStop()
		{
			// Items run in turn, each between its start and stop (B asks for none); C fails.
			List<string> notes = new List<string>();
			PublishQueue queue = new PublishQueue();
			queue.StartingQueueItem += delegate (object s, PublishQueue.QueueEventArgs e) { notes.Add("start " + e.Item.Id); };
			queue.StoppedQueueItem += delegate (object s, PublishQueue.QueueEventArgs e) { notes.Add("stop " + e.Item.Id); };
			// A, B and D call notes.Add with their id, B without start and stop events; C calls
			// RemoveAt(99) on a much shorter list and throws, so nothing is noted between its
			// start and stop.
			foreach (string id in new string[] { "A", "B", "C", "D" })
				queue.AddQueueItem(new PublishQueueItem(typeof(List<string>).GetMethod(id == "C" ? "RemoveAt" : "Add"), id != "B", notes,
					QueueItemClass.Blog, QueueItemAction.Publish, id, id == "C" ? (object)99 : id));
			// Waits while fewer than ten notes exist, up to 100 polls of 50 ms; nine are expected,
			// so the loop normally runs out its time and lets any extra note show up in the
			// comparison.
			for (int i = 0; i < 100 && notes.Count < 10; i++)
				Thread.Sleep(50);
			Assert.Equal("start A,A,stop A,B,start C,stop C,start D,D,stop D", string.Join(",", notes.ToArray()));

			// The program's queue has the main window as its one listener.
			MainForm form = Gui.Start();
			// Call returns the event's backing field, and its invocation list must hold exactly
			// one handler, the window's own.
			Delegate[] starting = ((Delegate)Call(App.PublishQueue, "StartingQueueItem")).GetInvocationList();
			Assert.Equal(new object[] { form, "PublishQueue_StartingQueueItem" }, new object[] { starting[0].Target, starting[0].Method.Name });
			Assert.Single(starting);
			Gui.Close(form);
		}
	}
}
