/*
 * Tests newsgroup subscriptions end to end against a live news server. PostToGroup and Present
 * talk to the server directly through NntpClient. The GUI tests add, view, synchronise and remove
 * subscriptions through the window's private handlers, reached by Member. Start empties the saved
 * default subscriptions, so each window opens with none. AddGroup queues the URL answer and any
 * further answers before it clicks. The last two tests use Blog and Drop objects with no window,
 * and both sides poll for up to about five seconds.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Nntp;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Newsgroup subscriptions against the news server .ci/run starts (group local.test).
	/// </summary>
	[Collection("GUI")]
	public class NntpTests
	{
		/// <summary>
		/// Tests expect the blog and its tree node to be named after the group part, local.test.
		/// </summary>
		private const string Url = "news://127.0.0.1/local.test";

		/// <summary>
		/// Posts as another user would, and waits until the server has filed the article.
		/// </summary>
		private static string PostToGroup(string subject, string body)
		{
			string messageId;
			using (NntpClient client = new NntpClient(Url, null))
				messageId = client.Post("tester@example.com", subject, null, body);
			// Up to 50 tries at 100 ms each; the id is returned either way.
			for (int i = 0; i < 50 && !Present(messageId); i++)
				Thread.Sleep(100);
			return messageId;
		}

		private static object Member(object o, string name, params object[] args)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = o.GetType().GetField(name, flags);
			// Looks for a field first and falls back to a method of that name, public or not; args
			// are used only for a method.
			return field != null ? field.GetValue(o) : o.GetType().GetMethod(name, flags).Invoke(o, args);
		}

		private static Article Find(Blog blog, string title)
		{
			Article found = null;
			for (int i = 0; i < blog.Articles.Count; i++)
				if (blog.Articles[i].Title == title)
				{
					// Fails if two articles share the title, which is why callers put a GUID in
					// each subject; gives null when none matches.
					Assert.Null(found);
					found = blog.Articles[i];
				}
			return found;
		}

		/// <summary>
		/// Starts the main window with no newsgroup subscriptions.
		/// </summary>
		private static MainForm Start()
		{
			// Saving an empty list means the window loads no subscriptions left by earlier tests.
			Gui.Run(delegate { UserConfig.Load(); UserConfig.DefaultNewsgroupSubscriptions = new string[0]; UserConfig.Save(); });
			return Gui.Start();
		}

		/// <summary>
		/// Newsgroups tab > Add Group with the URL; the drop's configuration window is closed with OK.
		/// </summary>
		private static void AddGroup(MainForm form, string url, params Func<Form, bool>[] more)
		{
			Func<Form, bool> enterUrl = delegate (Form f) { ((UrlDialog)f).Url = url; f.DialogResult = DialogResult.OK; return true; };
			Gui.Answer(enterUrl);
			// Each Answer call appends to one queue, so the URL dialog is answered first and the
			// more answers follow in order.
			Gui.Answer(more);
			Gui.Run(delegate { Member(form, "ViewDescAddButton4_Click", null, EventArgs.Empty); });
		}

		private static Blog ShownBlog(MainForm form)
		{
			return Gui.Run(delegate { return ((BlogBrowser)((Crownwood.Magic.Controls.TabControl)Member(form, "DocList")).SelectedTab.Control).Blog; });
		}

		private static TreeView Tree(MainForm form)
		{
			return (TreeView)Member(form, "NntpTree");
		}

		[Fact]
		public void AddGroupSubscribesAndAddingAgainOpensIt()
		{
			string subject = "Add " + Guid.NewGuid().ToString("N");
			PostToGroup(subject, "Hello, group.");
			MainForm form = Start();
			try
			{
				// The extra OK closes the configuration window of the new subscription.
				AddGroup(form, Url, Gui.Press(DialogResult.OK));
				Assert.True(Gui.AllAnswered);
				Blog blog = Gui.Run(delegate { return form.NntpBlogs[0]; });
				Assert.Equal("local.test", blog.Name);
				Assert.Equal("local.test", Gui.Run(delegate { return Tree(form).Nodes[0].Text; }));
				Assert.Equal("Hello, group.", Find(blog, subject).Body);
				Assert.Same(blog, ShownBlog(form));

				// The one there is opens; a new subscription would show its configuration window.
				AddGroup(form, Url, Gui.Press(DialogResult.Cancel));
				// The Cancel is still queued, since no configuration window opened.
				Assert.False(Gui.AllAnswered);
				// A throwaway modal form uses up that leftover answer so it cannot answer a dialog
				// in a later test.
				Gui.Run(delegate { new Form().ShowDialog(); });
				Assert.Equal(new int[] { 1, 1 }, Gui.Run(delegate { return new int[] { form.NntpBlogs.Count, Tree(form).Nodes.Count }; }));
				Assert.Same(blog, ShownBlog(form));
			}
			finally
			{
				Gui.Close(form);
			}
		}

		[Fact]
		public void AddGroupChecksTheUrl()
		{
			MainForm form = Start();
			try
			{
				// Neither malformed URL opens any further dialog; otherwise the call would stay
				// blocked.
				AddGroup(form, "news://");
				AddGroup(form, " ");
				// A host without a group shows the format message, closed with OK; Seen holds only
				// this call's dialogs, since each Answer clears it.
				AddGroup(form, "news://127.0.0.1", Gui.Press(DialogResult.OK));
				Assert.True(Gui.AllAnswered);
				Assert.Contains("An NNTP URL should look like this", Gui.Seen);
				Assert.Equal(0, Gui.Run(delegate { return form.NntpBlogs.Count; }));
			}
			finally
			{
				Gui.Close(form);
			}
		}

		[Fact]
		public void SubscriptionIsKeptAndViewedFromTheTree()
		{
			MainForm form = Start();
			AddGroup(form, Url, Gui.Press(DialogResult.OK));
			Blog blog = Gui.Run(delegate { return form.NntpBlogs[0]; });
			// Closing stores the subscription file's path as the only default subscription, in the
			// Nntp folder under the user directory.
			Gui.Close(form);
			Assert.Equal(new string[] { blog.SourceFile }, UserConfig.DefaultNewsgroupSubscriptions);
			// Backslashes are swapped so a Windows-style path compares with the Path.Combine
			// result.
			Assert.Equal(Path.Combine(App.UserDir, "Nntp"), Path.GetDirectoryName(blog.SourceFile.Replace('\\', '/')));
			Assert.True(File.Exists(blog.SourceFile));

			form = Gui.Start();
			try
			{
				Blog loaded = Gui.Run(delegate { return form.NntpBlogs[0]; });
				Assert.Equal(blog.Id, loaded.Id);
				// The reloaded blog has at least the articles saved before, and there was at least
				// one.
				Assert.True(loaded.Articles.Count >= blog.Articles.Count && blog.Articles.Count > 0);
				Gui.Run(delegate
				{
					Tree(form).SelectedNode = Tree(form).Nodes[0];
					Member(form, "NewsgroupsTree_MouseUp", Tree(form), new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				});
				Assert.Same(loaded, ShownBlog(form));
				// Viewing an already shown group again, by menu or by double click, must add no
				// tab.
				int tabs = Gui.Run(delegate { return ((Crownwood.Magic.Controls.TabControl)Member(form, "DocList")).TabPages.Count; });
				Gui.Run(delegate { Member(form, "NewsgroupContextMenu_View_Click", null, EventArgs.Empty); });
				Gui.Run(delegate { Member(form, "NntpTree_DoubleClick", null, EventArgs.Empty); });
				Assert.Equal(tabs, Gui.Run(delegate { return ((Crownwood.Magic.Controls.TabControl)Member(form, "DocList")).TabPages.Count; }));
			}
			finally
			{
				Gui.Close(form);
			}
		}

		[Fact]
		public void SynchronizeAndRemoveFromTheTree()
		{
			MainForm form = Start();
			try
			{
				AddGroup(form, Url, Gui.Press(DialogResult.OK));
				Blog blog = Gui.Run(delegate { return form.NntpBlogs[0]; });
				string subject = "Sync " + Guid.NewGuid().ToString("N");
				// Posted after subscribing, so only the Sync menu can bring it in.
				PostToGroup(subject, "Later.");
				Gui.Run(delegate
				{
					Tree(form).SelectedNode = Tree(form).Nodes[0];
					Member(form, "NewsgroupContextMenu_Sync_Click", null, EventArgs.Empty);
				});
				Assert.Equal("Later.", Find(blog, subject).Body);

				Gui.Answer(Gui.Press(DialogResult.Cancel));
				Gui.Run(delegate { Member(form, "NewsgroupContextMenu_Remove_Click", null, EventArgs.Empty); });
				Assert.Contains("Remove newsgroup subscription \"local.test\"?", Gui.Seen);
				Assert.Equal(1, Gui.Run(delegate { return form.NntpBlogs.Count; }));
				Gui.Answer(Gui.Press(DialogResult.OK));
				Gui.Run(delegate { Member(form, "NewsgroupContextMenu_Remove_Click", null, EventArgs.Empty); });
				Assert.Equal(0, Gui.Run(delegate { return form.NntpBlogs.Count + Tree(form).Nodes.Count; }));
			}
			finally
			{
				Gui.Close(form);
			}
		}

		[Fact]
		public void HelpDiscussionShowsTheErrorAndGoesOn()
		{
			MainForm form = Start();
			try
			{
				// The OK closes the error box; the window stays up and no subscription is added.
				Gui.Answer(Gui.Press(DialogResult.OK));
				Gui.Run(delegate { form.MainMenuHelpDiscussion_Click(null, null); });
				Assert.True(Gui.AllAnswered);
				Assert.Contains("news.blogclient.example", Gui.Seen);
				Assert.Equal(0, Gui.Run(delegate { return form.NntpBlogs.Count; }));
				Assert.True(Gui.Run(delegate { return form.Visible; }));
			}
			finally
			{
				Gui.Close(form);
			}
		}

		[Fact]
		public void ReadingTakesHeadersAndBodyOncePerArticle()
		{
			string subject = "Read " + Guid.NewGuid().ToString("N");
			// A line starting with a dot and an empty line must come back unchanged through NNTP's
			// dot handling.
			PostToGroup(subject, "First line\r\n.starts with a dot\r\n\r\nLast line");
			Blog blog = new Blog();
			Drop drop = blog.CreateDrop("NntpSubscription");
			drop.Url = Url;
			drop.Synchronize();
			Article article = Find(blog, subject);
			Assert.Equal("First line\r\n.starts with a dot\r\n\r\nLast line", article.Body);
			// The article's date must be within five minutes of now, compared in UTC.
			Assert.True(Math.Abs((DateTime.Parse(article.CreateDateString).ToUniversalTime() - DateTime.UtcNow).TotalMinutes) < 5);
			int count = blog.Articles.Count;
			// A second sync must not add the same articles again.
			drop.Synchronize();
			Assert.Equal(count, blog.Articles.Count);
		}

		[Fact]
		public void PostingAndCancellingThroughTheDrop()
		{
			Blog blog = new Blog();
			blog.Author = "Blog Writer";
			blog.AuthorEmail = "writer@example.com";
			Drop drop = blog.CreateDrop("NntpSubscription");
			drop.Url = Url;
			Article article = blog.CreateArticle();
			article.Title = "Post " + Guid.NewGuid().ToString("N");
			article.Body = "Posted from the blog.";
			article.Post(true);
			// The server's message id is kept in the drop reference's postId setting.
			string postId = article.DropReferences[drop].Settings["postId"];
			Hashtable headers = new Hashtable();
			using (NntpClient client = new NntpClient(Url, null))
				Assert.Equal("Posted from the blog.", client.Article(postId, headers));
			Assert.Equal(article.Title, headers["subject"]);
			// The From header is built from the blog's author and email.
			Assert.Equal("\"Blog Writer\" <writer@example.com>", headers["from"]);
			drop.Synchronize();
			// Synchronizing matches the posted article to the existing one instead of adding a
			// copy.
			Assert.Same(article, Find(blog, article.Title));

			// Removing the remote post clears postId, and the article disappears from the server
			// after a short poll.
			blog.RemoveRemotePost(article, true, false);
			Assert.Equal("", article.DropReferences[drop].Settings["postId"]);
			for (int i = 0; i < 50 && Present(postId); i++)
				Thread.Sleep(100);
			Assert.False(Present(postId));
		}

		private static bool Present(string messageId)
		{
			using (NntpClient client = new NntpClient(Url, null))
				try
				{
					client.Article(messageId, new Hashtable());
					return true;
				}
				catch (NntpException)
				{
					return false;
				}
		}
	}
}
