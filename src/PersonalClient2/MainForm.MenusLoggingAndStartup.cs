/*
 * Handles the main window's Drop, Article, Tools and Help menu commands, its log pane, progress
 * bar, startup sequence and drop export. The menu handlers resolve a target drop, template, script
 * or article from the current selection or the blog tree, do nothing when none is found, and pass
 * it to form helpers such as ShowTemplateEditor or PostArticle. Log and the Progress setter go
 * through Control.Invoke, so other threads can call them and the work runs on the UI thread.
 * MainForm_Load runs once at startup, reports progress through RaiseLoadStatusUpdate, restores
 * menu and window state, sets Initialized, and then starts background drop synchronization and
 * opens files given on the command line.
 */
using System;
using System.Resources;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Crownwood.Magic;
using Crownwood.Magic.Common;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Menus;
using Galvirel.Applications.PowerBlog.BlogObjects;
using LogLevel = Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel;
using LogEventSeverity = Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.PersonalClient2.net.powerblog.services.version;
using Galvirel.Controls.CodeEditor.Document;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// MainForm class for PowerBlog Personal Client
	/// </summary>
	public partial class MainForm : Form
	{
        #region Form event handlers

        #region Drop Menu Events

        public void MainMenuDropImport_Recent_Articles_Click(object sender, System.EventArgs e)
        {
            // The target is the drop selected in the UI; if none is selected, the selected blog's
            // default drop is used instead, and nothing happens when neither exists.
            Drop d = null;
            if (SelectedDrop != null)
                d = SelectedDrop;
            else if (SelectedBlog != null)
                d = SelectedBlog.DefaultDrop;
            if (d != null)
                ImportRecentArticles(d);
        }

        public void MainMenuDropImport_All_Articles_Click(object sender, System.EventArgs e)
        {
            Drop d = null;
            if (SelectedDrop != null)
                d = SelectedDrop;
            else if (SelectedBlog != null)
                d = SelectedBlog.DefaultDrop;

            if (d != null)
                d.ImportAllPosts();
        }

        public void MainMenuDropImport_Templates_Click(object sender, System.EventArgs e)
        {
            Drop d = null;
            if (SelectedDrop != null)
                d = SelectedDrop;
            else if (SelectedBlog != null)
                d = SelectedBlog.DefaultDrop;
            if (d != null)
                ImportRemoteTemplates(d);
        }
        /// <summary>
        /// A cancelled dialog or a name that is blank after trimming leaves the drop's name
        /// unchanged; otherwise the value is stored as typed, without trimming.
        /// </summary>
        public void MainMenuDropRename_Click(object sender, System.EventArgs e)
        {
            Drop d = SelectedDrop;
            InputBox ib;
            if (d != null)
            {
                ib = new InputBox();
                ib.Caption = "Rename Drop";
                ib.Message = "Enter the drop name below:";
                ib.Value = d.Name;
                if ((ib.ShowDialog() != DialogResult.Cancel) && (ib.Value.Trim() != ""))
                    d.Name = ib.Value;
            }
        }

        public void MainMenuDropConfiguration_Click(object sender, System.EventArgs e)
        {
            // Unlike the import and rename handlers, this resolves the drop from the blog tree's
            // selected node rather than from SelectedDrop.
            Drop d = BlogTree.DropFromNode(BlogTree.SelectedNode);
            if ((d != null))
                ShowDropConfigUI(d);
        }

        public void MainMenuDropDescription_Click(object sender, System.EventArgs e)
        {
            Drop d = BlogTree.DropFromNode(BlogTree.SelectedNode);
            if ((d != null))
                ShowDropDescriptionDialog(d);
        }

        public void MainMenuDropTemplatesTemplate_Editor_Click(object sender, System.EventArgs e)
        {
            Drop d = BlogTree.DropFromNode(BlogTree.SelectedNode);
            if ((d != null))
            {
                ShowTemplateEditor(d);
            }
        }

        public void MainMenuDropTemplatesNew_Template_Click(object sender, System.EventArgs e)
        {
            Drop d = BlogTree.DropFromNode(BlogTree.SelectedNode);
            TemplateEditor te;
            if ((d != null))
            {
                // The editor has to be shown first so that StartNewTemplate acts on the editor
                // instance that ShowTemplateEditor returns.
                te = ShowTemplateEditor(d);
                te.StartNewTemplate();
            }
        }

        public void MainMenuDropTemplatesEdit_Template_Click(object sender, System.EventArgs e)
        {
            if (BlogTree.IsTemplateNode(BlogTree.SelectedNode))
                ShowTemplateEditor(BlogTree.SelectedNode);
        }

        public void MainMenuDropTemplatesDelete_Template_Click(object sender, System.EventArgs e)
        {
            // The user confirms before anything changes; Cancel leaves both the tree and the drop
            // untouched.
            DialogResult result = MessageBox.Show(this, "Delete this template?", "Delete?", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            if (result == DialogResult.Cancel)
                return;
            TreeNode tN = BlogTree.SelectedNode;
            Template tmplt = BlogTree.TemplateFromNode(tN);
            Drop d = BlogTree.DropFromNode(tN);
            // The template leaves the drop's collection only when both the template and its drop
            // resolve from the node, but the tree node is removed in every case once the user
            // confirms.
            if (tmplt != null && d != null)
                d.Templates.Remove(tmplt);
            tN.Remove();
        }

        public void MainMenuDropScriptsScript_Editor_Click(object sender, System.EventArgs e)
        {
            Drop d = BlogTree.DropFromNode(BlogTree.SelectedNode);
            if ((d != null))
                ShowScriptEditor(d);
        }

        public void MainMenuDropScriptsNew_Script_Click(object sender, System.EventArgs e)
        {
            Drop d = BlogTree.DropFromNode(BlogTree.SelectedNode);
            ScriptEditor se;
            if ((d != null))
            {
                se = ShowScriptEditor(d);
                se.StartNewScript();
            }
        }

        public void MainMenuDropScriptsEdit_Script_Click(object sender, System.EventArgs e)
        {
            if (BlogTree.IsScriptNode(BlogTree.SelectedNode))
                ShowScriptEditor(BlogTree.SelectedNode);
        }

        public void MainMenuDropScriptsDelete_Script_Click(object sender, System.EventArgs e)
        {
            DialogResult result = MessageBox.Show(this, "Delete this script?", "Delete?", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            if (result == DialogResult.Cancel)
                return;
            TreeNode tN = BlogTree.SelectedNode;
            Script scr = BlogTree.ScriptFromNode(tN);
            Drop d = BlogTree.DropFromNode(tN);
            // Here the node is removed only together with the script, so the tree and the drop's
            // Scripts collection stay in step.
            if (scr != null && d != null)
            {
                d.Scripts.Remove(scr);
                tN.Remove();
            }
        }

        public void MainMenuDropDisable_Click(object sender, System.EventArgs e)
        {
            Drop d = SelectedDrop;
            if (d != null)
            {
                // One handler serves both the Enable and Disable commands: it flips PublishEnabled
                // and then renames the menu item to offer the opposite action.
                d.PublishEnabled = !d.PublishEnabled;
                if (d.PublishEnabled)
                {
                    // The menu item is found by its current caption, so after enabling, the lookup
                    // uses "Enable" and renames it to "Disable"; the else branch does the reverse.
                    MenuCommand mCmd = MenuCmdByName(new string[] { "Drop", "Enable" });
                    if (mCmd != null)
                        mCmd.Text = "Disable";
                }
                else
                {
                    MenuCommand mCmd = MenuCmdByName(new string[] { "Drop", "Disable" });
                    if (mCmd != null)
                        mCmd.Text = "Enable";
                }
                UpdateView();
            }
        }

        public void MainMenuDropEnable_Click(object sender, System.EventArgs e)
        {
            // The Enable command shares the toggle above, because the same menu item carries both
            // captions.
            MainMenuDropDisable_Click(sender, e);
        }

        public void MainMenuDropRemove_Drop_Click(object sender, System.EventArgs e)
        {
            Drop d = SelectedDrop;
            int i;
            if (d != null)
            {
				// Any answer other than Cancel (or No) goes on to remove the drop.
				switch(MessageBox.Show(this, "Are you sure you want to remove the drop \"" + d.Name + " (" + d.Id + ")\"?", "Remove Drop?",MessageBoxButtons.OKCancel,MessageBoxIcon.Warning))
				{
					case DialogResult.Cancel:
						return;
					case DialogResult.No:
						return;
				}
				// Finds the first document tab that holds a BlogBrowser for the drop's owner blog
				// and unloads that drop's configuration from it. The type test is exact, so
				// subclasses of BlogBrowser are not matched.
				for (i=0;i<DocList.TabPages.Count;i++)
					if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser) && ((BlogBrowser)DocList.TabPages[i].Control).Blog == d.OwnerBlog)
					{
						((BlogBrowser)DocList.TabPages[i].Control).UnloadDropConfig(d);
						// A count of 1 means the drop being removed is the blog's last one, so the
						// browser is switched to the article view, which no longer needs a drop.
						if (((BlogBrowser)DocList.TabPages[i].Control).Blog.Drops.Count == 1)
							((BlogBrowser)DocList.TabPages[i].Control).CurrentView = BlogBrowser.BlogBrowserView.Article;
						break;
					}

                // The tree is rebuilt only when the drop was actually found and removed from its
                // owner blog.
                if (d.OwnerBlog.Drops.Remove(d))
                    BlogTree.UpdateTree();
            }
        }

        #endregion

        #region Article Menu Commands

        public void MainMenuArticlePublish_Article_Click(object sender, System.EventArgs e)
        {
            Article selArticle = SelectedArticle;
            if (selArticle != null)
                PostArticle(selArticle, true);
        }

        public void MainMenuArticleEdit_Article_Click(object sender, System.EventArgs e)
        {
            if (SelectedArticle != null)
                OpenArticle(SelectedArticle);
        }

        public void MainMenuArticlePrevious_Article_Click(object sender, System.EventArgs e)
        {
            // The previous/next commands act on the selected blog browser and only when it reports
            // that such an article exists.
            if (SelectedBlog != null && SelectedBlogBrowser.CanSelectPreviousArticle)
                SelectedBlogBrowser.SelectPreviousArticle();
        }

        public void MainMenuArticleNext_Article_Click(object sender, System.EventArgs e)
        {
            if (SelectedBlog != null && SelectedBlogBrowser.CanSelectNextArticle)
                SelectedBlogBrowser.SelectNextArticle();
        }

        public void MainMenuArticleDelete_Article_Click(object sender, System.EventArgs e)
        {
            if (SelectedArticle != null)
                QueryDeleteSelectedArticle();
        }

        public void MainMenuArticleView_In_Browser_Click(object sender, System.EventArgs e)
        {
            // The article's URL opens in the form's own browser tab; the next handler hands the
            // same URL to the external browser.
            if (SelectedArticle != null)
                OpenBrowser(SelectedArticle.Url);
        }

        public void MainMenuArticleView_In_External_Browser_Click(object sender, System.EventArgs e)
        {
            if (SelectedArticle != null)
                App.OpenExternalBrowser(SelectedArticle.Url);
        }
        #endregion

        #region Tools menu events

        public void MainMenuToolsOptions_Click(object sender, System.EventArgs e)
        {
            ShowOptionsDialog();
        }

		public void MainMenuToolsRegister_PowerBlog_Personal_Client_Click(object sender, System.EventArgs e)
		{
			Registration.GoUrl();
		}

		public void MainMenuToolsDownload_More_Drops_Click(object sender, System.EventArgs e)
		{
			// The application version is URL-encoded and appended to the query so the page
			// receives the installed version.
			OpenBrowser("http://www.blogclient.example/drops/?inApp=true&version=" + Galvirel.Applications.PowerBlog.BlogObjects.Util.UrlEncode(Application.ProductVersion));
		}

		public void MainMenuToolsSelect_A_Blog_Host_Click(object sender, System.EventArgs e)
		{
			OpenBrowser("http://www.blogclient.example/hosts/?inApp=true&version=" + Galvirel.Applications.PowerBlog.BlogObjects.Util.UrlEncode(Application.ProductVersion));
		}
		#endregion

		#region Help Menu Events

		public void MainMenuHelpContents_Click(object sender, System.EventArgs e)
		{
			OpenBrowser(App.Help.ContentsUrl);
		}

		public void MainMenuHelpSearch_For_Help_On_Click(object sender, System.EventArgs e)
		{
			OpenBrowser(App.Help.SearchUrl);
		}

		public void MainMenuHelpDiscussion_Click(object sender, System.EventArgs e)
		{
			OpenNewsgroup("news://news.blogclient.example/blogclient.discussion");
		}

		public void MainMenuHelpAbout_Click(object sender, System.EventArgs e)
		{
			// The About box reuses the splash screen in its about mode and shows it modeless.
			SplashScreen f = new SplashScreen();
			f.ShowingAbout = true;
			f.Show();
		}

		public void MainMenuHelpReport_a_Bug_Click(object sender, System.EventArgs e)
		{
			ShowBugReport();
		}
		#endregion

		#endregion

		#region Logging

		public System.Delegate Log_Delegate
		{
			get
			{
				// Builds a fresh delegate on each read, bound by name to this form's __Log method,
				// so Log can hand it to Control.Invoke.
				return System.Delegate.CreateDelegate(typeof(__Log_Delegate), this, "__Log");
			}
		}

		//overload Log method
		public void Log(string Text, LogLevel Level, LogEventSeverity Severity)
		{
			// Control.Invoke runs __Log on the form's UI thread and waits for it, so callers on
			// worker threads can log without touching controls directly.
			System.Delegate d = Log_Delegate;
			object[] parms = {Text, Level, Severity};
			Invoke(d, parms);
		}

		//overload Log method
		public void __Log(string Text, LogLevel Level, LogEventSeverity Severity)
		{
			// Messages whose level compares greater than the form's current LogLevel setting are
			// dropped before anything is shown or written.
			if (Level > LogLevel)
				return;
			Control currCtl = ActiveControl;
			bool focused = false;
			// When the user setting asks for it and the log tab is visible, the log tab is brought
			// forward and focused; focused records this so the previously active control can get
			// focus back at the end.
			if (App.UserViewSettings.FocusLogWindow && LogTab.Visible)
			{
				focused = true;
				OutputTabs.SelectedTab = LogTab;
				LogTab.Focus();
				txtLog.Focus();
			}
			// Severities that compare at or above Major pull focus to the log text and sound a
			// beep, whether or not the log tab was brought forward.
			if (Severity >= LogEventSeverity.Major)
			{
				txtLog.Focus();
				App.Beep();
			}

            // Minor, Major and Critical messages get a prefix; None, Exception and any other
            // severity are logged as given. For example, Critical turns "Disk full" into "CRITICAL
            // ERROR: Disk full".
            switch (Severity)
            {
                case LogEventSeverity.Minor:
                    Text = "Error: " + Text;
                    break;
                case LogEventSeverity.Major:
                    Text = "Major Error: " + Text;
                    break;
                case LogEventSeverity.Critical:
                    Text = "CRITICAL ERROR: " + Text;
                    break;
                default:
                    break;
            }

            if (App.UserViewSettings.LogToFile)
            {
                // The log file and its writer are created lazily on the first message logged with
                // file logging on. FileMode.Create truncates any earlier log, and the header with
                // product name, version and time is written once per writer.
                if (LogFileWriter == null)
                {
                    if (LogFile == null) LogFile = File.Open(App.AppDir + @"\PowerBlog.log", FileMode.Create, FileAccess.Write);
                    LogFileWriter = new StreamWriter(LogFile);
                    LogFileWriter.WriteLine(Application.ProductName + " " + Application.ProductVersion + " Log File created on " + System.DateTime.Now.ToString());
                    LogFileWriter.WriteLine("_____________________________________________________________________\r\n");
                }
                LogFileWriter.WriteLine(Text);
                // Flushing after every line keeps the file current even if the application ends
                // without closing the writer.
                LogFileWriter.Flush();
            }
            // The caret is moved to the end and scrolled into view before appending, so new text
            // appears at the bottom and stays visible.
            txtLog.SelectionLength = 0;
            txtLog.SelectionStart = txtLog.Text.Length;
            txtLog.ScrollToCaret();
            txtLog.AppendText(Text + "\r\n");
            if (focused && currCtl != null)
                currCtl.Focus();
		}

		public void Log(string Text, LogLevel Level)
		{
			Log(Text, Level, LogEventSeverity.None);
		}

		public void Log(string Text)
		{
			Log(Text, LogLevel.Normal, LogEventSeverity.None);
		}

		public void Log(Exception e)
		{
			// Exceptions are logged with message and stack trace at Debug level, so they are
			// dropped unless the current LogLevel lets Debug messages through.
			Log(e.Message + "\r\n" + e.StackTrace, LogLevel.Debug, LogEventSeverity.Exception);
		}

		private void txtLog_Enter(object sender, System.EventArgs e)
		{
			txtLog.Focus();
			// Entering the log box puts the caret at the end of the text and scrolls there, so the
			// newest entries are in view.
			txtLog.Select(txtLog.TextLength, 0);
			txtLog.ScrollToCaret();
		}

		#endregion

		#region Public methods

		public void OpenNewsgroup(string groupUrl)
		{
			App.OpenNewsgroup(groupUrl);
		}

		public void ExecAutoSaveBlog(Blog blog)
		{
			// Nothing is saved unless the user's AutoSaveBlogs setting is on; the verbose log line
			// is written before the save runs.
			if (UserConfig.AutoSaveBlogs)
			{
				Log("Autosaving blog \"" + blog.Name + "\" (" + blog.Id + ")  to file " + blog.SourceFile + "...", LogLevel.Verbose, LogEventSeverity.None);
				blog.Save();
			}
		}
		#endregion

		#region Private methods

		private bool CBln(object expr)
		{
			return App.CBln(expr);
		}

		#endregion

		#region Form startup

		private void MainForm_Load(object sender, System.EventArgs e)
        {
			// The numbers passed to RaiseLoadStatusUpdate rise from 40 to 90 as startup proceeds
			// through the steps below.
			RaiseLoadStatusUpdate("Checking for PowerBlog updates", 40);
			// Automatically check for updates if option specified.
			if (UserConfig.AutoUpdate)
			{
				try
				{
					// Setting the apartment state is attempted here before calling the web
					// service (only when it differs: Mono refuses the set on a running thread); any
					// failure in the update check is swallowed so startup continues.
					if (System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
						System.Threading.Thread.CurrentThread.ApartmentState = System.Threading.ApartmentState.STA;
					VersionSvc source = new VersionSvc();
					// A newer version is only offered when the service reports the installed
					// version as not current and then returns a non-empty version string.
					// System.Version throws on a malformed string, and the catch below absorbs
					// that.
					if (!source.isCurrentVersion("YOUR-VERSION-SERVICE-KEY", "PowerBlog.PersonalClient.2", Application.ProductVersion))
					{
						string currentVersion = source.getCurrentVersion("YOUR-VERSION-SERVICE-KEY", "PowerBlog.PersonalClient.2");
						if (currentVersion != "" && currentVersion != null)
						{
							System.Version newVersion = new System.Version(currentVersion);
							string DownloadURL = source.getCurrentDownloadURL("YOUR-VERSION-SERVICE-KEY", "PowerBlog.PersonalClient.2");
							if (MessageBox.Show(this, "There is a newer version of PowerBlog available for download.\r\n\r\nCURRENT VERSION: " + currentVersion + "\r\n\r\nINSTALLED VERSION: " + Application.ProductVersion + "\r\n\r\nDo you wish to download and install this version?", "Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								//update via the web
								App.OpenExternalBrowser(DownloadURL);
								// Accepting the update opens the download page and closes the
								// form, and the return skips the rest of startup.
								Close();
								return;
							}
						}

					}
				}
				catch
				{
				}
			}
			RaiseLoadStatusUpdate("Checking for drop updates", 50);
			// Remote drop type loading is switched on only when the local drop types loaded;
			// otherwise the user gets an error box and startup continues.
			if (UserConfig.AutoInstallDropUpdates)
				if (Globals.DropTypesLoaded)
					Galvirel.Applications.PowerBlog.BlogObjects.Globals.AutoLoadRemoteDropTypes = true;
				else
					MessageBox.Show(this,"Drop types not loaded. Please reinstall PowerBlog.", Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Error);

			object nav = null;
			// The same null object is passed by reference for all four optional navigation
			// arguments, loading a blank page into the embedded browser control.
			IETool.Navigate("about:blank", ref nav, ref nav, ref nav, ref nav);
			RaiseLoadStatusUpdate("Loading", 60);
			#region Configuration

			ConfigMenu();
			AddMouseMoveEventHandlers();

			#endregion
			RaiseLoadStatusUpdate("Retrieving Font List", 65);
			App.SystemFonts = FontFamily.Families;

            RaiseLoadStatusUpdate("Initializing Scripter", 70);
            Util.ResetScriptControl();
			RaiseLoadStatusUpdate("Setting up view", 80);
            MainToolbar_Resize(this, new System.EventArgs());
            DocList.Appearance = Crownwood.Magic.Controls.TabControl.VisualAppearance.MultiDocument;
			ConfigToolbar();
            Log("PowerBlog Personal Client 2\r\nThe Essential Weblog Publishing Client\r\n");

            OpenDialog.InitialDirectory = App.UserDir;
			SaveDialog.InitialDirectory = App.UserDir;

			MenuCommand mCmd = null;

            // The View menu's check marks are set to mirror the saved view settings for auto
            // preview, the preview pane and row hover highlighting.
            mCmd = MenuCmdByName(new string[] { "View", "AutoPreview" });
            mCmd.Checked = App.UserViewSettings.AutoPreview;

            mCmd = MenuCmdByName(new string[] { "View", "Preview Pane" });
            mCmd.Checked = App.UserViewSettings.DisplayPreviewPane;

            mCmd = MenuCmdByName(new string[] { "View", "Highlight Hover" });
            mCmd.Checked = App.UserViewSettings.ArticleListHoverRows;

			RaiseLoadStatusUpdate("Loading user default blogs, feeds, etc", 90);
            LoadUserDefaults();

			// The web tree tab is selected once before the blog tree tab, so startup ends with the
			// blog tree showing.
			ViewTabs.SelectedTab = WebTreeTab;
			ViewTabs.SelectedTab = BlogTreeTab;
			
			if (ViewSettings.MainForm_Maximize)
                WindowState = FormWindowState.Maximized;
			else
			{
				// A stored value of zero counts as unset, so the form keeps its designer position
				// or size for that edge; saved bounds are used only when the window was not
				// maximized.
				if (ViewSettings.MainForm_Top != 0)
					Top = ViewSettings.MainForm_Top;
				if (ViewSettings.MainForm_Left != 0)
					Left = ViewSettings.MainForm_Left;
				if (ViewSettings.MainForm_Height != 0)
					Height = ViewSettings.MainForm_Height;
				if (ViewSettings.MainForm_Width != 0)
					Width = ViewSettings.MainForm_Width;
			}

            // Initialized is set before the file queue is checked, drops are synchronized and
            // command-line files are opened.
            Initialized = true;

			App.CheckFileQueue();
			// Try synchronizing drops, but just start the thread.
			for (int i=0;i<LoadedBlogs.Count;i++)
				for (int j=0;j<LoadedBlogs[i].Drops.Count;j++)
					if (LoadedBlogs[i].Drops[j].SynchronizeOnLoad)
					{
						// Each drop flagged SynchronizeOnLoad starts its synchronization on a
						// background task and is logged, so startup does not wait for it. The same
						// is done for RSS and NNTP blogs below.
						Log("Synchronizing " + LoadedBlogs[i].Name + " : " + LoadedBlogs[i].Drops[j].Name + " in the background.");
						LoadedBlogs[i].Drops[j].Async_Synchronize();
					}

			for (int i=0;i<RssBlogs.Count;i++)
				for (int j=0;j<RssBlogs[i].Drops.Count;j++)
					if (RssBlogs[i].Drops[j].SynchronizeOnLoad)
					{
						Log("Synchronizing " + RssBlogs[i].Name + " : " + RssBlogs[i].Drops[j].Name + " in the background.");
						RssBlogs[i].Drops[j].Async_Synchronize();
					}

			for (int i=0;i<NntpBlogs.Count;i++)
				for (int j=0;j<NntpBlogs[i].Drops.Count;j++)
					if (NntpBlogs[i].Drops[j].SynchronizeOnLoad)
					{
						Log("Synchronizing " + NntpBlogs[i].Name + " : " + NntpBlogs[i].Drops[j].Name + " in the background.");
						NntpBlogs[i].Drops[j].Async_Synchronize();
					}

			// load files that were passed at the command line
			foreach (string ifn in App.StartupArgs)
				if (File.Exists(ifn))
				try
				{
					// Each command-line path that exists is dispatched by its lower-cased, trimmed
					// extension; unknown extensions are ignored.
					switch (MiscUtil.GetFileExtension(ifn).ToLower().Trim())
					{
						case ".blog":
							OpenBlog(ifn);
							break;
						case ".ba":
							XmlDocument articleImportDoc = new XmlDocument();
							// With XmlResolver set to null, the document loads without resolving
							// external resources such as DTDs.
							articleImportDoc.XmlResolver = null;
							articleImportDoc.Load(ifn);
							Blog tempBlog = new Blog();
							// The /article element is imported into a throwaway Blog, keeping the
							// ids from the file, and the first imported article is opened in the
							// editor.
							tempBlog.ImportArticles(true, Blog.ImportDuplicateIdOption.UseTargetId, articleImportDoc.SelectSingleNode("/article"));
							OpenArticle(tempBlog.Articles[0]);
							break;
						case ".drop":
							ShowImportDropDialog(ifn);
							break;
						default:
							break;
					}
				}
				catch (Exception exc) { Log(exc.Message + " : " + ifn, LogLevel.Minimal, LogEventSeverity.Critical); }

            ResourceSyntaxModeProvider rsM = new ResourceSyntaxModeProvider();
            // Syntax highlighting modes are read from an XML resource embedded in the assembly
            // that contains TemplateEditor and registered with the shared highlighting manager.
            rsM.LoadCallingSyntaxModes("Galvirel.Applications.PowerBlog.PersonalClient2.Resources.SyntaxModes.xml", typeof(TemplateEditor).Assembly);
            HighlightingManager.Manager.AddSyntaxModeFileProvider(rsM);
		}
		#endregion

		public bool ExportSelectedDrop()
		{
			Drop exportDrop = SelectedDrop;
			if (exportDrop == null)
				return false;
			return ExportDrop(exportDrop);
		}
		public bool ExportDrop(Drop drop)
		{
			SaveFileDialog sf = new SaveFileDialog();
			sf.Title = "Export Drop: " + drop.Name;
			sf.Filter = "Drop files (*.drop)|*.drop";
			// The default file name drops the characters : \ / * " ? > < | from the drop name; for
			// example "News: Daily/Weekly" becomes "News DailyWeekly.drop".
			sf.FileName = drop.Name.Replace(":","").Replace("\\","").Replace("/","").Replace("*","").Replace("\"","").Replace("?","").Replace(">","").Replace("<","").Replace("|","") + ".drop";
			if (sf.ShowDialog(this) == DialogResult.Cancel )
				return false;
			return ExportDrop(drop,sf.FileName);
		}

		public bool ExportDrop(Drop drop, string destFile)
		{
			try
			{
				XmlDocument xD = new XmlDocument();
				// The drop's XML node is copied into a new document through its OuterXml and saved
				// to the chosen path; any error is shown to the user and reported as false.
				xD.LoadXml(drop.DropNode.OuterXml);
				xD.Save(destFile);
				return true;
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message,"Error",MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		public bool ExportSelectedBlogDrops()
		{
			Blog exportBlog = SelectedBlog;
			if (exportBlog == null)
				return false;
			// A blog with no drops counts as a failed export.
			if (exportBlog.Drops.Count == 0)
				return false;
			DropList drops = exportBlog.Drops;
			bool result = true;
			// Each drop gets its own save dialog, and a cancel or error does not stop the loop.
			// With three drops and the second cancelled, the first and third are still written and
			// the method returns false.
			for (int i=0;i<drops.Count;i++)
			{
				if (!ExportDrop(drops[i]))
					result = false;
			}
			return result;
		}

		#region Progress bar

		public short Progress
		{
			get
			{
				return progress;
			}
			set
			{
				// The setter marshals to the UI thread through Control.Invoke and SetProgress,
				// while the getter returns the cached field directly.
				System.Delegate d = SetProgress_Delegate;
				object[] parms = { value };
				Invoke(d, parms);
			}
		}

		public void SetProgress(short p)
		{
			progress = p;
			StatusProgressBar.Text = p.ToString();
			// The same value is pushed to the publish queue, so the queue holds the same progress
			// value as the status bar.
			App.PublishQueue.Progress = p;
		}

		private System.Delegate SetProgress_Delegate
		{
			get
			{
				return System.Delegate.CreateDelegate(typeof(__SetProgress_Delegate), this, "SetProgress");
			}
		}


		private void PaintStatusProgressBar(System.Windows.Forms.StatusBarDrawItemEventArgs sbdevent)
		{
			// The bar is drawn 5 pixels to the right of the first status panel, 6 pixels down and
			// 12 pixels high, and its width in pixels equals the progress value; a progress of 50
			// draws a rectangle 50 pixels wide.
			sbdevent.Graphics.FillRectangle(ProgressPen.Brush, sbStatusBar.Panels[0].Width + 5, 6, progress, 12);
		}


		#endregion

		public void SynchronizeBlog(Blog blog)
		{
            if (blog == null)
                return;
			// The handlers are attached only for the duration of Synchronize and detached
			// afterwards, also when it throws, so repeated calls do not stack duplicate
			// subscriptions.
			Drop.DropEventHandler syncStarted = new Drop.DropEventHandler(Blog_DropSynchronizeStarted);
			blog.DropSynchronizeStarted += syncStarted;
			StatusUpdateEventHandler syncProgress = new StatusUpdateEventHandler(Blog_DropSynchronizeProgress);
			blog.DropSynchronizeProgress += syncProgress;
			Drop.DropEventHandler syncStopped = new Drop.DropEventHandler(Blog_DropSynchronizeStopped);
			blog.DropSynchronizeStopped += syncStopped;
			try
			{
				blog.Synchronize();
			}
			finally
			{
				blog.DropSynchronizeStarted -= syncStarted;
				blog.DropSynchronizeProgress -= syncProgress;
				blog.DropSynchronizeStopped -= syncStopped;
			}
			// After synchronizing, every open BlogBrowser tab showing this blog has its article
			// list reset, so new or changed articles show up; unlike drop removal, this loop does
			// not stop at the first match.
			for (int i=0;i<DocList.TabPages.Count;i++)
				if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser) && ((BlogBrowser) DocList.TabPages[i].Control).Blog == blog)
					((BlogBrowser)DocList.TabPages[i].Control).ResetArticleList();
		}

    }
}
