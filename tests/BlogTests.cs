/*
 * Drives the main form's blog commands and checks how the program starts and closes: default
 * blogs, new, open, add, save, remove, primary blog, description, configuration and the publish
 * toggle. The Rules region checks the blog file format, Dirty and the tree's node tags without the
 * form. Start writes UserConfig before showing the form, since the form reads its default blogs
 * and auto-save setting from there at start. Modal dialogs are answered by handlers queued with
 * Gui.Answer before the call that opens them. Dispose undoes the saved settings and start-up
 * arguments, so the next start doesn't load this test's files.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Shares the "GUI" collection so xUnit never runs these at the same time as ArticleTests on
	/// the one program window.
	/// </summary>
	[Collection("GUI")]
	public class BlogTests : IDisposable
	{
		private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		/// <summary>
		/// xUnit makes a new instance for each test, so each test writes its blog files in a fresh
		/// directory under Gui.Home.
		/// </summary>
		private string dir = Path.Combine(Gui.Home, "blogs-" + Guid.NewGuid().ToString("N"));
		private MainForm form;

		public BlogTests()
		{
			Directory.CreateDirectory(dir);
		}

		public void Dispose()
		{
			// Undoes a command-line file set by a test, so later starts open nothing.
			typeof(App).GetField("startupArgs", Any).SetValue(null, new string[0]);
			if (form != null && !form.IsDisposed)
			{
				// Only a form still open is closed. LoadedBlogs is emptied first, so the close has
				// no unsaved blog to ask about.
				Gui.Run(delegate { form.LoadedBlogs.Clear(); });
				Gui.Close(form);
			}
			// DefaultBlogs is written back to the saved settings, because the next Gui.Start reads
			// it from there.
			UserConfig.DefaultBlogs = new string[0];
			UserConfig.Save();
		}

		#region Helpers
		private MainForm Start(params string[] defaultBlogs)
		{
			// Auto-save is off, so closing with unsaved blogs asks first. The auto-save test turns
			// it on after start.
			UserConfig.DefaultBlogs = defaultBlogs;
			UserConfig.PrimaryDefaultBlog = "";
			UserConfig.AutoSaveBlogs = false;
			UserConfig.Save();
			return form = Gui.Start();
		}

		private string BlogFile(string name)
		{
			Blog blog = new Blog();
			blog.Name = name;
			// The tree later shows this file as "Name [Name.blog]".
			blog.SaveAs(Path.Combine(dir, name + ".blog"));
			return blog.SourceFile;
		}

		private static object Private(object o, string name)
		{
			// Walks up the base types, unlike Field in ArticleTests, so private fields of a base
			// class are found too. Gives null if no type declares the name.
			for (Type t = o.GetType(); t != null; t = t.BaseType)
				if (t.GetField(name, Any) != null)
					return t.GetField(name, Any).GetValue(o);
			return null;
		}

		private void Call(string method, params object[] args)
		{
			// Invokes a non-public handler of MainForm on the GUI thread. An exception from the
			// handler arrives wrapped in a TargetInvocationException.
			Gui.Run(delegate { typeof(MainForm).GetMethod(method, Any).Invoke(form, args); });
		}

		private BlogTreeView Tree { get { return (BlogTreeView)Private(form, "BlogTree"); } }

		private void Select(Blog blog)
		{
			// Making the tree the selected control makes the blog commands act on the blog whose
			// node is selected.
			Gui.Run(delegate { Tree.SelectBlogNode(blog); form.SelectedControl = Tree; });
		}

		private Blog[] BlogsInTabs()
		{
			// Lists the blog of each tab in tab order. Tabs that hold anything but a BlogBrowser
			// are skipped.
			return Gui.Run(delegate { return ((Crownwood.Magic.Controls.TabControl)Private(form, "DocList")).TabPages.Cast<Crownwood.Magic.Controls.TabPage>().Select(p => p.Control).OfType<BlogBrowser>().Select(b => b.Blog).ToArray(); });
		}

		private string NodeText(int i)
		{
			return Gui.Run(delegate { return Tree.Nodes[i].Text; });
		}

		/// <summary>
		/// Answers the file dialog with that path, as typing it and pressing Open/Save does.
		/// </summary>
		private static Func<Form, bool> PickFile(string path)
		{
			return delegate (Form f)
			{
				// Reads the file dialog's private fields through the form's "owner" field. It
				// types the path into the file name box and presses Open/Save.
				object dialog = Private(f, "owner");
				((ComboBox)Private(dialog, "fileNameComboBox")).Text = path;
				((Button)Private(dialog, "openSaveButton")).PerformClick();
				return true;
			};
		}

		private static Func<Form, bool> Answer<T>(Action<T> edit) where T : Form
		{
			// The cast throws if another dialog comes up. Setting DialogResult to OK closes the
			// modal form as accepted.
			return delegate (Form f) { edit((T)f); f.DialogResult = DialogResult.OK; return true; };
		}

		private Crownwood.Magic.Menus.MenuCommand Menu(params string[] path)
		{
			// MenuCmdByName is looked up by its string[] parameter, and each string names the next
			// menu down, as in "Blog", "Enabled".
			return Gui.Run(delegate { return (Crownwood.Magic.Menus.MenuCommand)typeof(MainForm).GetMethod("MenuCmdByName", Any, null, new Type[] { typeof(string[]) }, null).Invoke(form, new object[] { path }); });
		}
		#endregion

		#region Jobs
		[Fact]
		public void AddBlogButtonStartsAUniqueUntitledBlogAndOpensIt()
		{
			// With "Untitled Blog 1" loaded, the new blog must be named "Untitled Blog 2". The
			// description dialog just reports the name it proposes.
			Start(BlogFile("Untitled Blog 1"));
			string name = null;
			Gui.Answer(Gui.Press(DialogResult.OK), Answer<DescriptionDialog>(d => name = d.Value_Name), Gui.Press(DialogResult.Cancel));
			Call("ViewDescAddButton_Click", null, EventArgs.Empty);
			Assert.Equal("Untitled Blog 2", name);
			Blog blog = Gui.Run(() => form.LoadedBlogs[1]);
			Assert.Equal("Untitled Blog 2", NodeText(1));
			Assert.Equal(new string[] { "Articles", "Deleted Articles", "Drops" }, Gui.Run(() => Tree.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));
			Assert.Contains(blog, BlogsInTabs());
		}

		[Fact]
		public void FileNewBlogClearsTheListAndCancelAbandonsTheNewBlog()
		{
			// The one default blog is the only tab.
			Start(BlogFile("One"));
			// Cancel on the description dialog still leaves the list and the tabs empty.
			Gui.Answer(Gui.Press(DialogResult.Cancel));
			Gui.Run(delegate { form.MainMenuFileNew_Blog_Click(null, null); });
			Assert.Contains("Blog Description", Gui.Seen);
			Assert.Equal(0, Gui.Run(() => form.LoadedBlogs.Count));
			Assert.Empty(BlogsInTabs());

			// With no tab open, the new blog's tab is the first.
			Gui.Answer(Gui.Press(DialogResult.OK), Gui.Press(DialogResult.Cancel));
			Gui.Run(delegate { form.MainMenuFileNew_Blog_Click(null, null); });
			Assert.Equal(new Blog[] { Gui.Run(() => form.LoadedBlogs[0]) }, BlogsInTabs());
		}

		[Fact]
		public void OpenBlogLoadsTheFileOnce()
		{
			string path = BlogFile("Open Me");
			Start();
			Gui.Answer(PickFile(path));
			Gui.Run(delegate { form.MainMenuFileOpen_Blog_Click(null, null); });
			// The toolbar's add button asks first whether to make or open a blog, and 1 answers
			// open. Opening the same file twice must still load it once.
			Gui.Answer(Answer<NewOrOpenBlogDialog>(d => d.Value = 1), PickFile(path));
			Call("MainToolbar_ButtonClick", null, new ToolBarButtonClickEventArgs((ToolBarButton)Private(form, "tbuttonAddBlog")));
			Assert.Equal(1, Gui.Run(() => form.LoadedBlogs.Count));
			Assert.Equal("Open Me [Open Me.blog]", NodeText(0));
			Assert.Single(BlogsInTabs());
		}

		[Fact]
		public void AddBlogRejectsOtherFileTypes()
		{
			string path = Path.Combine(dir, "notes.txt");
			// The file holds valid blog XML, yet its .txt extension is refused with a message.
			File.WriteAllText(path, "<blog/>");
			Start();
			Gui.Answer(PickFile(path), Gui.Press(DialogResult.OK));
			Gui.Run(delegate { form.MainMenuFileAdd_Blog_Click(null, null); });
			Assert.Contains("File type not recognized: " + path, Gui.Seen);
			Assert.Equal(0, Gui.Run(() => form.LoadedBlogs.Count));
		}

		[Fact]
		public void StartLoadsTheDefaultBlogsAndTheCommandLineFile()
		{
			string missing = Path.Combine(dir, "gone.blog"), named = BlogFile("Named");
			typeof(App).GetField("startupArgs", Any).SetValue(null, new string[] { named });
			// "missing" names no file, so it is only logged. The default blog loads first and the
			// command-line file second.
			Start(BlogFile("Default"), missing);
			Assert.Equal(new string[] { "Default", "Named" }, BlogsInTabs().Select(b => b.Name).ToArray());
			Assert.Contains("File " + missing + " doesn't exist!", Gui.Run(() => form.txtLog.Text));
		}

		[Fact]
		public void FileAndHttpUrlsLoad()
		{
			// Random.Next's upper bound is exclusive, so the port lies between 20000 and 59999.
			string url = "http://127.0.0.1:" + new Random().Next(20000, 60000) + "/";
			HttpListener server = new HttpListener();
			server.Prefixes.Add(url);
			server.Start();
			// Answers a single request with a page that holds the blog XML inside HTML.
			new Thread(delegate ()
			{
				HttpListenerContext c = server.GetContext();
				byte[] page = Encoding.UTF8.GetBytes("<html><pre><blog id=\"BLOGWEB\"><name>Web</name></blog>");
				c.Response.OutputStream.Write(page, 0, page.Length);
				c.Response.Close();
			}).Start();
			Start();
			Assert.Equal("Local", Gui.Run(() => form.LoadBlog(new Uri(BlogFile("Local")).AbsoluteUri).Name));
			Blog web = Gui.Run(() => form.LoadBlog(url));
			server.Stop();
			// A blog read from a URL keeps that URL as its SourceFile.
			Assert.Equal("Web " + url, web.Name + " " + web.SourceFile);
			Assert.Equal(2, Gui.Run(() => form.LoadedBlogs.Count));
		}

		[Fact]
		public void SaveCommandsWriteTheBlogAndLogIt()
		{
			Start();
			Blog blog = new Blog();
			blog.Name = "Saved";
			Gui.Run(() => form.LoadBlog(blog, true));
			string first = Path.Combine(dir, "first.blog"), second = Path.Combine(dir, "second.blog");
			// The blog has no file yet, so Save asks for a path, logs the save and puts the file
			// name in the node.
			Gui.Answer(PickFile(first));
			Gui.Run(delegate { form.MainMenuFileSave_Blog_Click(null, null); });
			Assert.Contains("Blog \"Saved\" (" + blog.Id + ") saved to " + first + ".", Gui.Run(() => form.txtLog.Text));
			Assert.Equal("Saved [first.blog]", NodeText(0));
			Gui.Answer(PickFile(second));
			Gui.Run(delegate { form.MainMenuFileSave_Blog_As_Click(null, null); });
			Assert.Equal("Saved [second.blog]", NodeText(0));
			blog.Description = "all";
			// Save All writes to second.blog, the path Save As set. The toolbar save then writes
			// Author there too, and reloading the file checks both.
			Gui.Run(delegate { form.MainMenuFileSave_All_Click(null, null); });
			Assert.False(blog.Dirty);
			blog.Author = "toolbar";
			Select(blog);
			Call("MainToolbar_ButtonClick", null, new ToolBarButtonClickEventArgs((ToolBarButton)Private(form, "tbuttonSaveBlog")));
			Assert.Equal("toolbar", new Blog(second).Author);
			Assert.Equal("all", new Blog(second).Description);
		}

		[Fact]
		public void AutoSaveBlogsSavesOnCloseWithoutAsking()
		{
			string path = BlogFile("Auto");
			Start(path);
			// Set after start and not written to the saved settings, so only this form sees it.
			// Closing must then save without a dialog.
			UserConfig.AutoSaveBlogs = true;
			Gui.Run(delegate { form.LoadedBlogs[0].Description = "kept"; });
			Gui.Close(form);
			Assert.Equal("kept", new Blog(path).Description);
		}

		[Fact]
		public void RemoveBlogAsksSavesAndClosesItsTab()
		{
			string path = BlogFile("Gone");
			Start(path);
			Blog blog = Gui.Run(() => form.LoadedBlogs[0]);
			blog.Description = "last words";
			Select(blog);
			// Cancel on the first question keeps the blog loaded.
			Gui.Answer(Gui.Press(DialogResult.Cancel));
			Gui.Run(delegate { form.MainMenuBlogRemove_Click(null, null); });
			Assert.Equal(1, Gui.Run(() => form.LoadedBlogs.Count));
			// OK confirms the removal, and Yes answers "Save blog before removing it?", so the
			// file gets the unsaved description.
			Gui.Answer(Gui.Press(DialogResult.OK), Gui.Press(DialogResult.Yes));
			Call("mnuRemoveBlog_Click", null, EventArgs.Empty);
			Assert.Contains("Save blog before removing it?", Gui.Seen);
			Assert.Equal(0, Gui.Run(() => form.LoadedBlogs.Count + Tree.Nodes.Count));
			Assert.Empty(BlogsInTabs());
			Assert.Equal("last words", new Blog(path).Description);
		}

		[Fact]
		public void PrimaryBlogIsBoldAndKeptWithTheBlogsAcrossRestart()
		{
			Start(BlogFile("First"), BlogFile("Second"));
			Select(Gui.Run(() => form.LoadedBlogs[1]));
			Gui.Run(delegate { form.MainMenuBlogPrimary_Click(null, null); });
			// The primary blog's node is drawn in bold.
			Assert.True(Gui.Run(() => Tree.Nodes[1].NodeFont.Bold));
			Gui.Close(form);
			// The second start reads the saved settings, so the primary blog and its bold node
			// must survive the restart.
			form = Gui.Start();
			Assert.Equal("Second", Gui.Run(() => form.LoadedBlogs.PrimaryBlog.Name));
			Assert.True(Gui.Run(() => Tree.Nodes[1].NodeFont.Bold && !Tree.Nodes[0].NodeFont.Bold));
		}

		[Fact]
		public void DescriptionEditsTheBlog()
		{
			Start(BlogFile("Plain"));
			Select(Gui.Run(() => form.LoadedBlogs[0]));
			// The name changes but the file stays, so the node shows "Fancy [Plain.blog]".
			Gui.Answer(Answer<DescriptionDialog>(d => { d.Value_Name = "Fancy"; d.AuthorEmail = "a@b.example"; }));
			Gui.Run(delegate { form.MainMenuBlogDescription_Click(null, null); });
			Blog blog = Gui.Run(() => form.LoadedBlogs[0]);
			Assert.Equal("a@b.example", blog.AuthorEmail);
			Assert.Equal("Fancy [Plain.blog]", NodeText(0));
		}

		[Fact]
		public void ConfigurationSetsPublishingAndTheDefaultDrop()
		{
			Start(BlogFile("Configured"));
			Blog blog = Gui.Run(() => form.LoadedBlogs[0]);
			Gui.Run(delegate { blog.CreateDrop("RssSubscription"); blog.CreateDrop("RssSubscription"); });
			Select(blog);
			Gui.Answer(Answer<BlogConfig>(d =>
			{
				// Single() throws unless the dialog has exactly one check box and one combo box.
				// Index 1 picks the second of the two drops as default.
				d.Controls.OfType<CheckBox>().Single().Checked = false;
				d.Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
			}));
			Gui.Run(delegate { form.MainMenuBlogConfiguration_Click(null, null); });
			Assert.False(blog.PublishEnabled);
			Assert.Equal(blog.Drops[1], blog.DefaultDrop);
		}

		[Fact]
		public void EnabledTogglesPublishingWithItsCheckMark()
		{
			Start(BlogFile("Toggled"));
			Blog blog = Gui.Run(() => form.LoadedBlogs[0]);
			Select(blog);
			// UpdateView refreshes the menu, so the Enabled command's check mark follows
			// PublishEnabled while the command stays enabled.
			Gui.Run(delegate { form.MainMenuBlogEnabled_Click(null, null); form.UpdateView(); });
			Assert.False(blog.PublishEnabled);
			Assert.False(Menu("Blog", "Enabled").Checked);
			Assert.True(Menu("Blog", "Enabled").Enabled);
			Gui.Run(delegate { form.MainMenuBlogEnabled_Click(null, null); });
			Assert.True(blog.PublishEnabled && Menu("Blog", "Enabled").Checked);
		}

		[Fact]
		public void ClosingListsDirtyBlogsAndCancelKeepsTheProgramOpen()
		{
			string path = BlogFile("Dirty");
			Start(path);
			Gui.Run(delegate { form.LoadedBlogs[0].Description = "unsaved"; });
			string listed = null;
			Gui.Answer(delegate (Form f)
			{
				// The closing dialog lists each unsaved blog as a checked item, written as Blog:
				// "Name".
				listed = string.Join("|", f.Controls.OfType<CheckedListBox>().Single().CheckedItems.Cast<string>());
				f.DialogResult = DialogResult.Cancel;
				return true;
			});
			Gui.Run(delegate { form.Close(); });
			Assert.Equal("Blog: \"Dirty\"", listed);
			// Cancel leaves the form open. OK then saves the blog and records it in the saved
			// default blogs.
			Assert.False(form.IsDisposed);
			Gui.Answer(Gui.Press(DialogResult.OK));
			Gui.Close(form);
			Assert.Equal("unsaved", new Blog(path).Description);
			Assert.Equal(new string[] { path }, UserConfig.DefaultBlogs);
		}
		#endregion

		#region Rules
		[Fact]
		public void BlogFileRoundTripsEveryMember()
		{
			Blog blog = new Blog();
			blog.Name = "N";
			blog.Description = "D";
			blog.Url = "http://blog.example/";
			blog.Author = "A";
			blog.AuthorEmail = "E";
			blog.AuthorNickname = "K";
			blog.AuthorUrl = "http://author.example/";
			blog.PublishEnabled = false;
			blog.CreateArticle().Title = "T";
			blog.CreateDrop("RssSubscription");
			blog.DefaultDrop = blog.CreateDrop("RssSubscription");
			string path = Path.Combine(dir, "round.blog");
			Assert.True(blog.SaveAs(path));
			Blog copy = new Blog(path);
			// Compares the whole round trip at once. The default drop is the second of the two
			// drops, and SourceFile becomes the path just saved to.
			Assert.Equal(new object[] { blog.Id, "N", "D", "http://blog.example/", "A", "E", "K", "http://author.example/", false, "T", 2, blog.Drops[1].Id, path },
				new object[] { copy.Id, copy.Name, copy.Description, copy.Url, copy.Author, copy.AuthorEmail, copy.AuthorNickname, copy.AuthorUrl,
					copy.PublishEnabled, copy.Articles[0].Title, copy.Drops.Count, copy.DefaultDrop.Id, copy.SourceFile });
		}

		[Fact]
		public void DirtyIsSetByAChangeAndClearedByASave()
		{
			// A blog just read from its file is clean. Changing an article's title afterwards must
			// mark the blog dirty.
			Blog blog = new Blog(BlogFile("Clean"));
			Assert.False(blog.Dirty);
			Article article = blog.CreateArticle();
			blog.SaveAs(blog.SourceFile);
			article.Title = "changed";
			Assert.True(blog.Dirty);
			blog.SaveAs(blog.SourceFile);
			Assert.False(blog.Dirty);
		}

		[Fact]
		public void TreeNodeTagsNameTheBlog()
		{
			Blog blog = new Blog();
			Gui.Run(delegate
			{
				BlogTreeView tree = new BlogTreeView();
				tree.AddBlog(blog);
				TreeNode node = tree.Nodes[0];
				// Each tag is the blog id plus a suffix: the blog node, then Articles, Deleted
				// Articles and Drops. BlogFromNode maps a child node back to its blog.
				Assert.Equal(new string[] { "__BLOG", "__ARTICLES", "__DELETEDARTICLES", "__DROPS" },
					new TreeNode[] { node, node.Nodes[0], node.Nodes[1], node.Nodes[2] }.Select(n => n.Tag.ToString().Replace(blog.Id, "")).ToArray());
				Assert.Same(blog, tree.BlogFromNode(node.Nodes[2]));
			});
		}
		#endregion
	}
}
