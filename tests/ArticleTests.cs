/*
 * Drives the main form's article commands through the running program, then checks the blog's
 * articles, the rows of the article list and the messages shown. Each GUI test starts the form
 * with a blog built in code and calls menu handlers on the GUI thread through Gui.Run. It queues
 * answers for modal dialogs with Gui.Answer before the call that opens them, and reaches private
 * controls by reflection. A finally block closes the form, so a failed assertion doesn't leave the
 * window open. The last two tests check ArticleFilter and Blog.ImportArticles without any window.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace Tests
{
	/// <summary>
	/// xUnit runs tests that share a collection one after another, so these never overlap with the
	/// other "GUI" classes on the one program window.
	/// </summary>
	[Collection("GUI")]
	public class ArticleTests
	{
		/// <summary>
		/// Reads a non-public instance field of the object's runtime type. GetField with these
		/// flags skips private fields declared on base classes, so such a name gives null, and
		/// GetValue then throws.
		/// </summary>
		private static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		/// <summary>
		/// Starts the program with a blog of these articles (a title starting with "-" is deleted)
		/// open in its tab.
		/// </summary>
		private static MainForm Start(out Blog blog, params string[] titles)
		{
			MainForm form = Gui.Start();
			// Builds and loads the blog on the GUI thread. Gui.Run hands back the delegate's
			// return value, which is how the blog reaches the out parameter.
			blog = Gui.Run(delegate
			{
				Blog b = new Blog();
				b.Name = "Articles test";
				foreach (string t in titles)
				{
					// "-Gone" becomes the deleted article "Gone" with the body "Body of Gone". The
					// Find and Replace tests search these bodies.
					Article a = b.CreateArticle();
					a.Title = t.TrimStart('-');
					a.Body = "Body of " + a.Title;
					a.Deleted = t.StartsWith("-");
				}
				form.LoadBlog(b);
				form.OpenBlog(b);
				return b;
			});
			// Waits for the tab's browser to report "Loaded.", so the first step doesn't act on a
			// browser still filling its list.
			Gui.WaitFor(delegate { return form.SelectedBlogBrowser != null && form.SelectedBlogBrowser.Status == "Loaded."; });
			return form;
		}

		private static void Close(MainForm form)
		{
			// Empties LoadedBlogs before closing, so the close finds no blog left to ask about.
			Gui.Run(delegate { form.LoadedBlogs.Clear(); });
			Gui.Close(form);
		}

		/// <summary>
		/// Clicks the blog's Articles (or Deleted Articles) node and waits for the list.
		/// </summary>
		private static void ShowArticles(MainForm form, Blog blog, bool deleted)
		{
			TreeView tree = (TreeView)Field(form, "BlogTree");
			Gui.Run(delegate
			{
				// Only the first blog's child nodes are searched. A node is matched by its Tag,
				// which is the blog id followed by "__ARTICLES" or "__DELETEDARTICLES".
				foreach (TreeNode n in tree.Nodes[0].Nodes)
					if ((string)n.Tag == blog.Id + (deleted ? "__DELETEDARTICLES" : "__ARTICLES"))
						tree.SelectedNode = n;
			});
			// Selecting the node starts the list load, so this waits for Loading to turn false
			// before rows are read.
			Gui.WaitFor(delegate { return !form.SelectedBlogBrowser.Loading; });
		}

		private static string Rows(MainForm form)
		{
			return Gui.Run(delegate
			{
				// Each row's text is followed by ";", so "One" and "Two" give "One;Two;" and an
				// empty list gives "".
				string rows = "";
				foreach (ListViewItem row in ((ListView)Field(form.SelectedBlogBrowser, "lvArticles")).Items)
					rows += row.Text + ";";
				return rows;
			});
		}

		private static void Select(MainForm form, Blog blog, string title)
		{
			Gui.Run(delegate
			{
				// The loop doesn't stop at a match, so the last article with that title is
				// selected. With no match the selection stays as it was.
				for (int i = 0; i < blog.Articles.Count; i++)
					if (blog.Articles[i].Title == title)
						form.SelectedBlogBrowser.SelectedArticle = blog.Articles[i];
			});
		}

		/// <summary>
		/// Answers a file dialog: picks the file type (1-based) and the file, then presses its
		/// Save or Open button.
		/// </summary>
		private static Func<Form, bool> ChooseFile(string path, int type)
		{
			return delegate (Form f)
			{
				// The type is 1-based: type 2 picks index 1 in the first drop-down list that holds
				// at least two entries.
				foreach (Control c in f.Controls)
					if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDownList && ((ComboBox)c).Items.Count >= type)
						((ComboBox)c).SelectedIndex = type - 1;
				// The path goes into the editable combo box, the one with DropDown style, before
				// the accept button is pressed.
				foreach (Control c in f.Controls)
					if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
						c.Text = path;
				((Button)f.AcceptButton).PerformClick();
				return true;
			};
		}

		[Fact]
		public void BrowseShowsArticlesAndDeletedArticlesAndSteps()
		{
			Blog blog;
			// Makes "One", a deleted "Gone" and "Two". Each view should show only its own kind.
			MainForm form = Start(out blog, "One", "-Gone", "Two");
			try
			{
				ShowArticles(form, blog, true);
				Assert.Equal("Gone;", Rows(form));
				ShowArticles(form, blog, false);
				Assert.Equal("One;Two;", Rows(form));
				Select(form, blog, "One");
				// Next from "One" moves to "Two". The status text is the blog name, ": " and the
				// title, and "Two", the last article, allows only a step back.
				Gui.Run(delegate { form.MainMenuArticleNext_Article_Click(null, null); });
				Assert.Equal("Two", Gui.Run(delegate { return form.SelectedArticle.Title; }));
				Assert.Equal("Articles test: Two", Gui.Run(delegate { return form.TempStatusText; }));
				Assert.False(Gui.Run(delegate { return form.SelectedBlogBrowser.CanSelectNextArticle; }));
				Assert.True(Gui.Run(delegate { return form.SelectedBlogBrowser.CanSelectPreviousArticle; }));
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void FindSelectsTheNextArticleHoldingTheText()
		{
			Blog blog;
			MainForm form = Start(out blog, "One", "Two", "Three");
			try
			{
				Gui.Run(delegate
				{
					form.MainMenuEditFind_Click(null, null);
					// The Find dialog is taken as the newest open form. "of two" matches only
					// "Body of Two".
					Form find = Application.OpenForms[Application.OpenForms.Count - 1];
					((TextBox)Field(find, "txtFind")).Text = "of two";
					((Button)find.AcceptButton).PerformClick();
					find.Close();
				});
				Assert.Equal("Two", Gui.Run(delegate { return form.SelectedArticle.Title; }));
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void NewArticleIsKeptOnlyOnceSaved()
		{
			Blog blog;
			MainForm form = Start(out blog, "One");
			try
			{
				Gui.Run(delegate
				{
					// The article from File > New is saved before its editor closes. The one from
					// Blog > New closes unsaved and must not be kept.
					form.MainMenuFileNew_Blog_Article_Click(null, null);
					ArticleEditor editor = App.EditorWindows[0];
					((TextBox)Field(editor, "txtTitle")).Text = "Fresh";
					editor.Save();
					editor.Close();
					form.MainMenuBlogNew_Blog_Article_Click(null, null);
					App.EditorWindows[0].Close();
				});
				// The list is filled in the background, so this polls until the saved article
				// shows.
				Gui.WaitFor(delegate { return Rows(form) == "One;Fresh;"; });
				Assert.Equal(2, blog.Articles.Count);
				Assert.True(blog.Dirty);
				Assert.Equal(0, Gui.Run(delegate { return App.EditorWindows.Count; }));
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void EditOpensOneEditorPerArticleAndHoldsTheMainWindow()
		{
			Blog blog;
			MainForm form = Start(out blog, "One");
			try
			{
				Select(form, blog, "One");
				Gui.Run(delegate
				{
					// A second Edit on the same article must bring back the first editor, whose Id
					// is blog id, "_", article id, "_EDITOR".
					form.MainMenuArticleEdit_Article_Click(null, null);
					form.MainMenuArticleEdit_Article_Click(null, null);
				});
				Assert.Equal(1, Gui.Run(delegate { return App.EditorWindows.Count; }));
				Assert.Equal(blog.Id + "_" + blog.Articles[0].Id + "_EDITOR", Gui.Run(delegate { return App.EditorWindows[0].Id; }));
				// With an editor open, closing the main form leaves it undisposed. Closing the
				// open articles then leaves no editor window.
				Gui.Run(delegate { form.Close(); });
				Assert.False(Gui.Run(delegate { return form.IsDisposed; }));
				Gui.Run(delegate { form.MainMenuBlogClose_Open_Articles_Click(null, null); });
				Assert.Equal(0, Gui.Run(delegate { return App.EditorWindows.Count; }));
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void DeleteMovesToDeletedThenRemovesAndAsksAboutPosts()
		{
			Blog blog;
			MainForm form = Start(out blog, "One", "Posted");
			try
			{
				Select(form, blog, "One");
				// One OK answers the delete confirmation. The first delete only marks the article
				// deleted and drops it from the live list.
				Gui.Answer(Gui.Press(DialogResult.OK));
				Gui.Run(delegate { form.MainMenuArticleDelete_Article_Click(null, null); });
				Assert.True(blog.Articles[0].Deleted);
				Assert.Equal("Posted;", Rows(form));
				ShowArticles(form, blog, true);
				Select(form, blog, "One");
				// Deleting again from the Deleted Articles view removes the article from the blog.
				Gui.Answer(Gui.Press(DialogResult.OK));
				Gui.Run(delegate { form.MainMenuArticleDelete_Article_Click(null, null); });
				Assert.Single(blog.Articles);
				Assert.Equal("", Rows(form));

				ShowArticles(form, blog, false);
				// Gives "Posted" a publish date under a drop reference, which makes delete ask
				// whether to remove it from the web. Answering No still marks it deleted.
				Gui.Run(delegate { blog.Articles[0].DropReferences[new Blog().CreateDrop("NntpSubscription")].Settings["publishDate"] = DateTime.UtcNow.ToString("o"); });
				Select(form, blog, "Posted");
				Gui.Answer(Gui.Press(DialogResult.OK), Gui.Press(DialogResult.No));
				Gui.Run(delegate { form.MainMenuArticleDelete_Article_Click(null, null); });
				Assert.Contains("Remove this article from the web as well?", Gui.Seen);
				Assert.True(blog.Articles[0].Deleted);
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void SaveArticleCopyWritesArticleFileAndHtml()
		{
			Blog blog;
			MainForm form = Start(out blog, "Copied");
			string ba = Path.Combine(Gui.Home, "copy.ba"), html = Path.Combine(Gui.Home, "copy.html");
			try
			{
				Select(form, blog, "Copied");
				// Type 1 writes the article as XML with /article/title. Type 2 writes HTML with
				// the title in an h1.
				Gui.Answer(ChooseFile(ba, 1));
				Gui.Run(delegate { form.MainMenuFileSave_Article_copy_As__Click(null, null); });
				Gui.Answer(ChooseFile(html, 2));
				Gui.Run(delegate { form.MainMenuFileSave_Article_copy_As__Click(null, null); });
				XmlDocument doc = new XmlDocument();
				doc.Load(ba);
				Assert.Equal("Copied", doc.SelectSingleNode("/article/title").InnerText);
				Assert.Contains("<h1>Copied</h1>", File.ReadAllText(html));
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void ImportTakesBlogAndArticleFilesRenamingDuplicates()
		{
			Blog blog;
			MainForm form = Start(out blog, "Here");
			string source = Path.Combine(Gui.Home, "source.blog"), single = Path.Combine(Gui.Home, "single.ba"), page = Path.Combine(Gui.Home, "page.htm");
			try
			{
				string id = blog.Articles[0].Id;
				// The blog file's article reuses the id of "Here". The checks below expect the
				// imported article to take that id and "Here" to get another.
				File.WriteAllText(source, "<blog><articles><article id=\"" + id + "\"><title>From blog</title></article></articles></blog>");
				File.WriteAllText(single, "<article id=\"A1\"><title>From ba</title></article>");
				File.WriteAllText(page, "<html><head><title>From html</title></head><body><p>Page text</p></body></html>");
				foreach (string[] file in new string[][] { new string[] { source, "1" }, new string[] { single, "2" }, new string[] { page, "3" } })
				{
					// Each import is answered with OK to a first message, then the file and its
					// type (1 blog, 2 article, 3 HTML), then OK to "Import complete.".
					Gui.Answer(Gui.Press(DialogResult.OK), ChooseFile(file[0], int.Parse(file[1])), Gui.Press(DialogResult.OK));
					Gui.Run(delegate { form.MainMenuFileImportBlog_Articles_Click(null, null); });
					Assert.Contains("Import complete.", Gui.Seen);
				}
				Gui.WaitFor(delegate { return Rows(form) == "Here;From blog;From ba;From html;"; });
				Assert.Equal("From blog", blog.Articles[id].Title);
				Assert.NotEqual(id, blog.Articles[0].Id);
				// The HTML page's body markup becomes the article body.
				Assert.Equal("<p>Page text</p>", blog.Articles[3].Body);
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void ArticleFileOnTheCommandLineOpensInAnEditor()
		{
			string file = Path.Combine(Gui.Home, "start.ba");
			File.WriteAllText(file, "<article id=\"S1\"><title>Started</title><body>text</body></article>");
			FieldInfo args = typeof(App).GetField("startupArgs", BindingFlags.Static | BindingFlags.NonPublic);
			// startupArgs is a private static field of App, set before start so the form opens the
			// file as if given on the command line.
			args.SetValue(null, new string[] { file });
			MainForm form = Gui.Start();
			try
			{
				// Cleared straight after start, so later starts don't open the file again.
				args.SetValue(null, new string[0]);
				Assert.Equal("Started", Gui.Run(delegate { return App.EditorWindows[0].Article.Title; }));
				Gui.Run(delegate { App.EditorWindows[0].Close(); });
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void ReplaceChangesTheSelectedBlogsArticles()
		{
			Blog blog;
			MainForm form = Start(out blog, "Cat one", "Two cats");
			try
			{
				// The OK answers the message that reports the count.
				Gui.Answer(Gui.Press(DialogResult.OK));
				Gui.Run(delegate
				{
					// Both "cat"s sit in the second article's title and body, which makes 2
					// replacements. "Cat one" is left alone, so the match keeps case.
					form.MainMenuEditReplace_Click(null, null);
					Form replace = Application.OpenForms[Application.OpenForms.Count - 1];
					((TextBox)Field(replace, "txtFind")).Text = "cat";
					((TextBox)Field(replace, "txtReplace")).Text = "dog";
					foreach (Control c in replace.Controls)
						if (c.Text == "Replace &All")
							((Button)c).PerformClick();
					replace.Close();
				});
				Assert.Contains("2 replacement(s) made", Gui.Seen);
				Assert.Equal("Two dogs", blog.Articles[1].Title);
				Assert.Equal("Body of Two dogs", blog.Articles[1].Body);
				Assert.Equal("Cat one", blog.Articles[0].Title);
			}
			finally
			{
				Close(form);
			}
		}

		[Fact]
		public void FilterLetsThroughDeletedOrOtherArticles()
		{
			Blog blog = new Blog();
			Article live = blog.CreateArticle(), gone = blog.CreateArticle();
			gone.Deleted = true;
			ArticleFilter deleted = new ArticleFilter();
			deleted.ShowDeleted = true;
			deleted.ShowUndeleted = false;
			// A default filter passes only live articles. Turning ShowDeleted on and ShowUndeleted
			// off reverses that.
			Assert.True(new ArticleFilter().Matches(live));
			Assert.False(new ArticleFilter().Matches(gone));
			Assert.True(deleted.Matches(gone));
			Assert.False(deleted.Matches(live));
		}

		[Fact]
		public void ImportWithTargetIdReplacesTheArticleOfThatId()
		{
			Blog target = new Blog(), source = new Blog();
			Article old = target.CreateArticle();
			XmlElement node = (XmlElement)source.CreateArticle().ArticleNode;
			// Gives an article node from another blog the id of the target's article. UseTargetId
			// must then replace that article, not add a second one.
			node.SetAttribute("id", old.Id);
			Article imported = target.ImportArticles(true, Blog.ImportDuplicateIdOption.UseTargetId, node);
			Assert.Single(target.Articles);
			Assert.Same(imported, target.Articles[old.Id]);
		}
	}
}
