/*
 * Drives the main window's drop features on the shared UI thread that Gui provides. Each test
 * writes a blog file with two drops, opens it with Start, and queues dialog answers with
 * Gui.Answer. It then calls a menu handler and checks the blog objects and the tree. Answers must
 * be queued before the handler runs, because the handler blocks inside its modal dialog until
 * Gui's timer answers it. Private members are reached by reflection (Call, the BlogTree field,
 * MenuCmdByName), and controls are found by type through All. Dispose closes open item editors and
 * the loaded blogs before closing the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Joins the GUI collection, which disables parallel runs, so these tests take turns on the one
	/// UI thread and the static answer queue.
	/// </summary>
	[Collection("GUI")]
	public class DropTests : IDisposable
	{
		/// <summary>
		/// Public is left out, so Call and the field lookups see only non-public members.
		/// </summary>
		private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
		/// <summary>
		/// Fixed drop ids written into the blog file by Start, so tests can look the drops up with
		/// blog.Drops[Feed].
		/// </summary>
		private const string Feed = "DROPFEED000000000000", News = "DROPNEWS000000000000";
		private MainForm form;
		private Blog blog;
		private BlogTreeView tree;

		private static object Call(object target, string name, params object[] args)
		{
			// Matches on name and argument count only, not on parameter types; First throws when
			// nothing matches.
			return target.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
		}

		private static string TempFile(string name, string text)
		{
			// Home may not exist yet when a test calls this before any GUI call, for example the
			// round-trip test.
			Directory.CreateDirectory(Gui.Home);
			// A GUID prefix gives each call its own file, and name is the suffix: ".blog" gives 32
			// hex digits followed by .blog.
			string path = Path.Combine(Gui.Home, Guid.NewGuid().ToString("N") + name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// The main window with a blog of two drops: Feed (templates main, locked, and extra;
		/// script s1) and News.
		/// </summary>
		private void Start()
		{
			// Feed has syncInterval 60, a locked template main, an unlocked template extra and
			// script s1. News has a colon and a question mark in its name, which the export test
			// expects left out of the suggested file name.
			string file = TempFile(".blog", "<blog><name>Drops</name><drops><drop type=\"RssSubscription\" id=\"" + Feed + "\"><name>Feed</name>"
				+ "<settings><setting name=\"syncInterval\">60</setting></settings><templates><template id=\"main\" locked=\"true\">M</template><template id=\"extra\">X</template></templates>"
				+ "<scripts><script id=\"s1\">run()</script></scripts></drop>"
				+ "<drop type=\"NntpSubscription\" id=\"" + News + "\"><name>News: drop?</name></drop></drops></blog>");
			form = Gui.Start();
			// OpenBlog runs on the UI thread because it builds tree nodes; Gui.Start must come
			// first so that thread exists.
			blog = Gui.Run(() => form.OpenBlog(file));
			tree = (BlogTreeView)typeof(MainForm).GetField("BlogTree", Any).GetValue(form);
		}

		public void Dispose()
		{
			// Tests that never call Start leave form null, and there is nothing to close.
			if (form == null)
				return;
			Gui.Run(delegate
			{
				// ToArray takes a copy first, because closing a form removes it from
				// Application.OpenForms during the loop.
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is DropItemEditor).ToArray())
					f.Close();
				// Empties the loaded blogs before the window is closed below.
				form.LoadedBlogs.Clear();
			});
			Gui.Close(form);
		}

		private TreeNode Select(Drop drop, params int[] path)
		{
			return Gui.Run(delegate
			{
				// Indexes walk down from the drop node: children are Scripts (0) then Templates
				// (1), so Select(feed, 1, 2) is the third template.
				TreeNode node = tree.FindDropNode(drop);
				foreach (int i in path)
					node = node.Nodes[i];
				form.SelectedControl = tree;
				tree.SelectedNode = node;
				// Making the tree the selected control and calling UpdateView refresh the menus,
				// whose Enabled and Checked states tests read afterwards.
				form.UpdateView();
				return node;
			});
		}

		private Crownwood.Magic.Menus.MenuCommand Menu(params string[] path)
		{
			// The array is wrapped in object[] so it reaches MenuCmdByName as its single string[]
			// argument instead of being spread as params.
			return (Crownwood.Magic.Menus.MenuCommand)Call(form, "MenuCmdByName", new object[] { path });
		}

		private static IEnumerable<T> All<T>(Control c) where T : Control
		{
			// Direct children of type T come before any deeper ones, so First() prefers the
			// shallowest match.
			return c.Controls.OfType<T>().Concat(c.Controls.Cast<Control>().SelectMany(All<T>));
		}

		/// <summary>
		/// Fills the dialog in and closes it with OK.
		/// </summary>
		private static Func<Form, bool> Ok<T>(Action<T> fill) where T : Form
		{
			// Returning true tells Gui the dialog is answered, and setting DialogResult on a modal
			// form ends its ShowDialog.
			return delegate (Form f) { fill((T)f); f.DialogResult = DialogResult.OK; return true; };
		}

		private static Func<Form, bool> PickType(string name)
		{
			return Ok<AddDropDialog>(f =>
			{
				ListBox types = All<ListBox>(f).First();
				// Clearing first leaves only the chosen type selected.
				types.ClearSelected();
				// Matches on the item's ToString; for a scripted drop that is the file name, as
				// the scripted-drop test passes.
				types.SelectedItem = types.Items.Cast<object>().First(i => i.ToString() == name);
			});
		}

		/// <summary>
		/// Chooses to add the imported drop to the open blog, where two plain OKs install the file
		/// instead.
		/// </summary>
		private static readonly Func<Form, bool> ToBlog = Ok<DropImportMethodDialog>(f => f.SelectedDropMethod = DropImportMethodDialog.ImportDropMethod.ToBlog);

		/// <summary>
		/// Types the id (for a new item) and text into the editor and saves.
		/// </summary>
		private static void EditAndSave(DropItemEditor editor, string id, string text)
		{
			TextBox[] boxes = All<TextBox>(editor).ToArray();
			// A null id leaves the existing id alone, as when re-editing a saved script.
			if (id != null)
				boxes.First(b => !b.Multiline).Text = id;
			boxes.First(b => b.Multiline).Text = text;
			editor.Save();
		}

		[Fact]
		public void AddDropAsksDescriptionAndConfigurationAndCancelRemovesIt()
		{
			Start();
			Gui.Run(delegate { form.SelectedControl = tree; tree.SelectBlogNode(blog); });
			// Answers, in order, the type list, the next dialog with OK, and the Drop
			// Configuration window with Cancel; the count staying at 2 shows Cancel takes the new
			// drop away again.
			Gui.Answer(PickType("RssSubscription"), Gui.Press(DialogResult.OK), Gui.Press(DialogResult.Cancel));
			Gui.Run(() => form.MainMenuBlogNew_Drop_Publishing_Mechanism_Click(null, null));
			Assert.Contains("Drop Configuration", Gui.Seen);
			Assert.Equal(2, blog.Drops.Count);

			Gui.Answer(PickType("NntpSubscription"), Gui.Press(DialogResult.OK), Gui.Press(DialogResult.OK));
			Gui.Run(() => form.MainMenuDropNew_Drop_Click(null, null));
			Assert.Equal(3, blog.Drops.Count);
			// The new third drop gets a Scripts node and a Templates node, in that order.
			Assert.Equal(new[] { "Scripts", "Templates" }, Gui.Run(() => tree.FindDropNode(blog.Drops[2]).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));

			// The first OK answers the new-blog dialog; the other three are the same drop dialogs
			// as above, all with OK.
			Gui.Answer(Gui.Press(DialogResult.OK), PickType("RssSubscription"), Gui.Press(DialogResult.OK), Gui.Press(DialogResult.OK));
			Gui.Run(() => form.MainMenuFileAdd_New_Blog_Click(null, null));
			Assert.Contains(form.LoadedBlogs.Cast<Blog>(), b => b != blog && b.Drops.Count == 1 && b.Drops[0].Type == "RssSubscription");
		}

		[Fact]
		public void AddDropOffersAndImportsScriptedDropFiles()
		{
			// Scripted drops are .drop files in the application's Scripted Drops folder, outside
			// Gui.Home, so the finally block deletes this one.
			string dir = App.AppDir + "\\Scripted Drops";
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "Scripted" + Guid.NewGuid().ToString("N") + ".drop");
			File.WriteAllText(file, "<drop type=\"RssSubscription\"><name>Scripted</name></drop>");
			Start();
			try
			{
				// Scripted entries must carry the base Drop type for this to hold, so the filter
				// leaves only the two built-in kinds.
				Assert.Equal(new[] { "NntpSubscription", "RssSubscription" },
					AddDropDialog.DropTypeList().Cast<DropTypeDescriptor>().Where(d => d.Type != typeof(Drop)).Select(d => d.UsageName).OrderBy(n => n));
				Assert.Contains(AddDropDialog.DropTypeList().Cast<DropTypeDescriptor>(), d => d.UsageName == "CustomScriptedDrop:" + file);
				Gui.Run(delegate { form.SelectedControl = tree; tree.SelectBlogNode(blog); });
				Gui.Answer(PickType(Path.GetFileName(file)));
				Gui.Run(() => form.MainMenuDropNew_Drop_Click(null, null));
				// The drop takes its name from the file's name element and comes third, after Feed
				// and News.
				Assert.Equal("Scripted", blog.Drops[2].Name);
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void RenameDescriptionAndConfiguration()
		{
			Start();
			Drop feed = blog.Drops[Feed];
			TreeNode node = Select(feed);
			// A blank name is refused and the old name stays.
			Gui.Answer(Ok<InputBox>(f => f.Value = " "));
			Gui.Run(() => form.MainMenuDropRename_Click(null, null));
			Assert.Equal("Feed", feed.Name);
			Gui.Answer(Ok<InputBox>(f => f.Value = "Renamed"));
			Gui.Run(() => form.MainMenuDropRename_Click(null, null));
			Assert.Equal("Renamed", Gui.Run(() => node.Text));

			Gui.Answer(Ok<DescriptionDialog>(f => f.Value_Description = "About"));
			Gui.Run(() => form.MainMenuDropDescription_Click(null, null));
			Assert.Equal("About", feed.Description);

			// Ok<Form> answers whatever window opens. The grid's first row must hold syncInterval,
			// since 5 written to its second cell is expected there.
			Gui.Answer(Ok<Form>(f =>
			{
				All<TextBox>(f).First().Text = "http://127.0.0.1/feed";
				All<DataGridView>(f).First().Rows[0].Cells[1].Value = "5";
			}));
			Gui.Run(delegate
			{
				// Collapsing first lets the double click's expansion be seen at the end.
				node.Collapse();
				// lParam packs y in the high word and x in the low word: a node at X 20, Y 32
				// gives (34 << 16) | 25.
				IntPtr at = (IntPtr)((node.Bounds.Y + 2) << 16 | (node.Bounds.X + 5));
				// Win32 left button down, up, double click, up; wParam is 1 (MK_LBUTTON) while the
				// button is held and 0 after release.
				foreach (int message in new[] { 0x0201, 0x0202, 0x0203, 0x0202 })
					Call(tree, "WndProc", Message.Create(tree.Handle, message, (IntPtr)(message == 0x0202 ? 0 : 1), at));
			});
			Assert.Equal("http://127.0.0.1/feed", feed.Url);
			Assert.Equal("5", feed.Settings["syncInterval"]);
			Assert.True(Gui.Run(() => node.IsExpanded));
		}

		[Fact]
		public void DisablePrimaryAndRemove()
		{
			Start();
			Drop news = blog.Drops[News];
			TreeNode node = Select(news);
			// A left click inside the node switches the blog browser to the drop view for that
			// drop.
			Gui.Run(() => Call(form, "BlogTree_MouseUp", tree, new MouseEventArgs(MouseButtons.Left, 1, node.Bounds.X + 5, node.Bounds.Y + 2, 0)));
			Assert.Equal(BlogBrowser.BlogBrowserView.Drop, Gui.Run(() => form.SelectedBlogBrowser.CurrentView));
			Assert.Same(news, Gui.Run(() => form.SelectedBlogBrowser.SelectedDrop));
			Gui.Run(() => form.MainMenuDropDisable_Click(null, null));
			Assert.False(news.PublishEnabled);
			// Once the drop is disabled, the menu holds an Enable item; enabling it again brings
			// the Disable item back.
			Assert.Equal("Enable", Gui.Run(() => Menu("Drop", "Enable").Text));
			Gui.Run(() => form.MainMenuDropEnable_Click(null, null));
			Assert.NotNull(Gui.Run(() => Menu("Drop", "Disable")));

			Gui.Run(() => form.MainMenuDropPrimary_Click(null, null));
			Assert.Same(news, blog.DefaultDrop);
			Assert.True(Gui.Run(() => Menu("Drop", "Primary").Checked));

			Gui.Answer(Gui.Press(DialogResult.Cancel));
			Gui.Run(() => form.MainMenuDropRemove_Drop_Click(null, null));
			// The confirmation names the drop by its name, then its id in parentheses.
			Assert.Contains("remove the drop \"News: drop? (" + News + ")\"", Gui.Seen);
			Gui.Answer(Gui.Press(DialogResult.OK));
			Gui.Run(() => form.MainMenuDropRemove_Drop_Click(null, null));
			// An unknown id gives null instead of throwing.
			Assert.Null(blog.Drops[News]);
			Assert.Null(Gui.Run(() => tree.FindDropNode(news)));
		}

		[Fact]
		public void TemplatesAreAddedEditedAndDeletedButLockedOnesStay()
		{
			Start();
			Drop feed = blog.Drops[Feed];
			Select(feed);
			Gui.Run(delegate
			{
				// The new-template editor opens without blocking, so it is filled and saved in the
				// same UI call.
				form.MainMenuDropTemplatesNew_Template_Click(null, null);
				EditAndSave((TemplateEditor)form.OpenedTemplateEditors[Feed], "new1", "<p/>");
			});
			Assert.Equal("<p/>", feed.Templates["new1"].Text);
			// new1 is the third template node, after main and extra.
			TreeNode added = Select(feed, 1, 2);
			Assert.Equal("new1", added.Text);

			// The open editor shows another template while the menu deletes new1.
			TemplateEditor editor = (TemplateEditor)form.OpenedTemplateEditors[Feed];
			ListBox ids = Gui.Run(() => All<ListBox>(editor).First());
			Gui.Run(() => ids.SelectedItem = "extra");
			Gui.Answer(Gui.Press(DialogResult.OK));
			Gui.Run(() => form.MainMenuDropTemplatesDelete_Template_Click(null, null));
			Assert.Null(feed.Templates["new1"]);
			// Only main and extra are left in the tree.
			Assert.Equal(2, Gui.Run(() => tree.FindDropNode(feed).Nodes[1].Nodes.Count));
			// The open editor's id list loses new1 too, even though it showed another template.
			Assert.Equal(new object[] { "main", "extra" }, Gui.Run(() => ids.Items.Cast<object>().ToArray()));

			// main is locked, so its delete is disabled both in the menu and in the editor that a
			// double click opens.
			Select(feed, 1, 0);
			Assert.False(Gui.Run(() => Menu("Drop", "Templates", "Delete Template...").Enabled));
			Gui.Run(() => Call(form, "BlogTree_DoubleClick", tree, EventArgs.Empty));
			Assert.False(Gui.Run(() => All<Button>(editor).First(b => b.Text == "&Delete").Enabled));
			Assert.Equal("M", Gui.Run(() => All<TextBox>(editor).First(b => b.Multiline).Text));
		}

		[Fact]
		public void ScriptMenuAddsEditsAndDeletesScripts()
		{
			Start();
			Drop feed = blog.Drops[Feed];
			Select(feed);
			Gui.Run(delegate
			{
				form.MainMenuDropScriptsNew_Script_Click(null, null);
				EditAndSave((ScriptEditor)form.OpenedScriptEditors[Feed], "s2", "go()");
			});
			Assert.Equal("go()", feed.Scripts["s2"].Text);
			// s2 is the second child of Scripts, after s1.
			Select(feed, 0, 1);
			Gui.Run(delegate
			{
				form.MainMenuDropScriptsEdit_Script_Click(null, null);
				EditAndSave((ScriptEditor)form.OpenedScriptEditors[Feed], null, "stop()");
			});
			Assert.Equal("stop()", feed.Scripts["s2"].Text);
			// Deleting asks for a confirmation, answered here with OK.
			Gui.Answer(Gui.Press(DialogResult.OK));
			Gui.Run(() => form.MainMenuDropScriptsDelete_Script_Click(null, null));
			Assert.Null(feed.Scripts["s2"]);
			Assert.Equal(1, Gui.Run(() => tree.FindDropNode(feed).Nodes[0].Nodes.Count));
		}

		[Fact]
		public void ExportWritesDropFilesAndImportReadsThem()
		{
			Start();
			string file = Path.Combine(Gui.Home, "export.drop");
			string installed = App.AppDir + "\\Scripted Drops\\export.drop";
			try
			{
				Select(blog.Drops[News]);
				// Export All shows one dialog per drop, whose text includes the suggested names;
				// both are cancelled.
				Gui.Answer(Gui.Press(DialogResult.Cancel), Gui.Press(DialogResult.Cancel));
				Gui.Run(() => form.MainMenuFileExportAll_Drops_Click(null, null));
				Assert.Contains("News drop.drop", Gui.Seen);
				Assert.Contains("Feed.drop", Gui.Seen);
				// ExportDrop writes straight to the path and gives true on success.
				Assert.True(Gui.Run(() => form.ExportDrop(blog.Drops[News], file)));

				Gui.Answer(ToBlog);
				Gui.Run(() => form.ShowImportDropDialog(file));
				Assert.Equal("News: drop?", blog.Drops[2].Name);

				// Two OKs install the file as a scripted drop, an exact text copy in the
				// application folder.
				Gui.Answer(Gui.Press(DialogResult.OK), Gui.Press(DialogResult.OK));
				Assert.True(Gui.Run(() => form.ShowImportDropDialog(file)));
				Assert.Equal(File.ReadAllText(file), File.ReadAllText(installed));
				// A second install finds the copy and asks to overwrite; Cancel makes the import
				// give false.
				Gui.Answer(Gui.Press(DialogResult.OK), Gui.Press(DialogResult.Cancel));
				Assert.False(Gui.Run(() => form.ShowImportDropDialog(file)));
				Assert.Contains("overwrite", Gui.Seen);

				// A .plop file is read as a drop: the test expects plop in its name and element
				// names to turn into drop.
				string plop = TempFile(".plop", "<plop type=\"RssSubscription\"><name>Old plop</name><plopMode>x</plopMode></plop>");
				Gui.Answer(ToBlog);
				Gui.Run(() => form.ShowImportDropDialog(plop));
				Assert.Equal("Old drop", blog.Drops[3].Name);
				Assert.Contains("<dropMode>x</dropMode>", blog.Drops[3].DropNode.OuterXml);
			}
			finally { File.Delete(installed); }
		}

		[Fact]
		public void DropFileOnCommandLineOpensItsImport()
		{
			string file = TempFile(".drop", "<drop type=\"RssSubscription\"><name>Arg</name></drop>");
			// startupArgs is a private static of App; with a file in it, starting the window opens
			// that file's import dialog, which Cancel closes.
			FieldInfo args = typeof(App).GetField("startupArgs", Any);
			args.SetValue(null, new[] { file });
			Gui.Answer(Gui.Press(DialogResult.Cancel));
			MainForm started = Gui.Start();
			// Emptied before closing, so later windows start without arguments.
			args.SetValue(null, new string[0]);
			Gui.Close(started);
			Assert.Contains("Import Drop", Gui.Seen);
		}

		[Fact]
		public void DropXmlRoundTripKeepsSettingsTemplatesAndScripts()
		{
			// Runs without any window: a save and a reload must keep the type, settings, markup
			// characters, decoded password and load flag.
			Blog b = new Blog();
			Drop d = b.CreateDrop("NntpSubscription");
			d.Settings["maxRecentPosts"] = "7";
			d.Templates.Add("t").Text = "<b>T</b>";
			d.Scripts.Add("s").Text = "x < y";
			d.Password.DecodedValue = "pw";
			d.SynchronizeOnLoad = true;
			// Empty text only reserves the path; SaveAs writes over it.
			string file = TempFile(".blog", "");
			b.SaveAs(file);
			Drop read = new Blog(file).Drops[d.Id];
			Assert.Equal("NntpSubscription", read.Type);
			Assert.Equal("7", read.Settings["maxRecentPosts"]);
			Assert.Equal("<b>T</b>", read.Templates["t"].Text);
			Assert.Equal("x < y", read.Scripts["s"].Text);
			Assert.Equal("pw", read.Password.DecodedValue);
			Assert.True(read.SynchronizeOnLoad);
		}

		[Fact]
		public void TreeFindsTemplatesAndScriptsFromTheirNodes()
		{
			Start();
			Drop feed = blog.Drops[Feed];
			// s1 is the first child of Scripts and extra is the second child of Templates.
			TreeNode script = Select(feed, 0, 0), template = Select(feed, 1, 1);
			Gui.Run(delegate
			{
				Assert.Same(feed.Templates["extra"], tree.TemplateFromNode(template));
				Assert.Same(feed.Scripts["s1"], tree.ScriptFromNode(script));
				Assert.Same(feed, tree.DropFromNode(script));
				// A script node yields no template.
				Assert.Null(tree.TemplateFromNode(script));
				Assert.Same(feed.Templates, tree.TemplatesFromNode(template));
			});
		}
	}
}
