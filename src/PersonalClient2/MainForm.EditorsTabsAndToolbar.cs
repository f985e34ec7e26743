/*
 * Works out what the user is acting on (template, script, blog, web browser or blog browser) from
 * the focused control and the selected document tab, and routes toolbar buttons, tab closing and
 * form shutdown to match. Article editors open as separate windows tracked in App.EditorWindows.
 * The three handlers wired to each editor are stored in EditorWindowEventHandlers under the
 * editor's Id plus a suffix, so CloseArticleEditor can detach exactly those delegates later.
 * Shutdown runs in two phases: Closing can cancel while editors remain open or blogs are not
 * cleared, and Closed aborts the remaining threads.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Threading;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Menus;
using TabPage = Crownwood.Magic.Controls.TabPage;
using WebBrowser = Galvirel.Applications.PowerBlog.Controls.WebBrowser;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns the template behind the tree's selected node, but only when the focused control
        /// is a BlogTreeView and that node is a template node rather than a blog or articles-type
        /// node; in every other case it returns null.
        /// </summary>
        public Template SelectedTemplate
        {
            get
            {
                Template result = null;
                // The switch compares the runtime type's simple name, so a control whose class has
                // any other name falls through and the result stays null.
                switch (SelectedControl.GetType().Name)
                {
                    case "BlogTreeView":
                        if (BlogTree.SelectedNode != null && !BlogTree.IsBlogNode(BlogTree.SelectedNode) && !BlogTree.IsArticlesTypeNode(BlogTree.SelectedNode) && BlogTree.IsTemplateNode(BlogTree.SelectedNode)) result = BlogTree.TemplateFromNode(BlogTree.SelectedNode);
                        break;
                }
                return result;
            }
        } //SelectedTemplate

        /// <summary>
        /// Follows the same rules as SelectedTemplate, but accepts script nodes instead of template
        /// nodes.
        /// </summary>
        public Script SelectedScript
        {
            get
            {
                Script result = null;
                switch (SelectedControl.GetType().Name)
                {
                    case "BlogTreeView":
                        if (BlogTree.SelectedNode != null && !BlogTree.IsBlogNode(BlogTree.SelectedNode) && !BlogTree.IsArticlesTypeNode(BlogTree.SelectedNode) && BlogTree.IsScriptNode(BlogTree.SelectedNode)) result = BlogTree.ScriptFromNode(BlogTree.SelectedNode);
                        break;
                }
                return result;
            }
        } //SelectedScript

        /// <summary>
        /// Checks the focused control first, then falls back to the control hosted in the selected
        /// document tab. Any exception, such as DocList.SelectedTab being null, is swallowed and
        /// null is returned.
        /// </summary>
        public WebBrowser SelectedWebBrowser
        {
            get
            {
                try
                {
                    // This is an exact type match, so a subclass of WebBrowser is not returned.
                    if (SelectedControl.GetType() == typeof(WebBrowser)) return (WebBrowser)SelectedControl;
                    if (DocList.SelectedTab.Control.GetType() == typeof(WebBrowser)) return (WebBrowser)DocList.SelectedTab.Control;
                }
                catch { }
                return null;
            }
        } //SelectedWebBrowser

        /// <summary>
        /// Uses the same focus-then-tab lookup as SelectedWebBrowser, applied to BlogBrowser.
        /// </summary>
        public BlogBrowser SelectedBlogBrowser
        {
            get
            {
                try
                {
                    if (SelectedControl.GetType() == typeof(BlogBrowser)) return (BlogBrowser)SelectedControl;
                    if (DocList.SelectedTab.Control.GetType() == typeof(BlogBrowser)) return (BlogBrowser)DocList.SelectedTab.Control;
                }
                catch { }
                return null;
            }
        } //SelectedBlogBrowser

        /// <summary>
        /// Resolves the blog that toolbar and menu actions apply to. A BlogBrowser yields its own
        /// blog and the tree yields the blog of its selected node; any other control yields null.
        /// </summary>
        public Blog SelectedBlog
        {
            get
            {
                // While the tree's context menu is active, the tree's selected node decides the
                // blog, whatever control has focus.
                if (TreeContextMenu) return BlogTree.BlogFromNode(BlogTree.SelectedNode);
                Control _toCheck = SelectedControl;
                // When a web page has focus, the blog selected in the tree is used instead, so
                // blog actions still have a target while browsing.
                if (SelectedControl.GetType() == typeof(WebBrowser)) _toCheck = BlogTree;
                Blog result = null;
                switch (_toCheck.GetType().Name)
                {
                    case "BlogBrowser":
                        result = ((BlogBrowser)_toCheck).Blog;
                        break;
                    case "BlogTreeView":
                        // With no node selected, the tree's PrimaryBlog is used, as long as the
                        // tree has at least one node.
                        if (BlogTree.SelectedNode != null) result = BlogTree.BlogFromNode(BlogTree.SelectedNode);
                        else if (BlogTree.Nodes.Count > 0) result = BlogTree.PrimaryBlog;
                        break;
                }
                return result;
            }
        } //SelectedBlog

        #region ArticleEditor Support
        /// <summary>
        /// Passes fromAE as true because the editor has already closed; CloseArticleEditor then
        /// unhooks and untracks it without calling Close again.
        /// </summary>
        private void ArticleEditor_Closed(object sender, System.EventArgs e)
        {
            CloseArticleEditor((ArticleEditor)sender, true);
        }

        /// <summary>
        /// Runs only when no earlier handler cancelled the close.
        /// </summary>
        private void ArticleEditor_Closing(object sender, CancelEventArgs e)
        {
            if (!e.Cancel)
            {
                Article _owning = ((ArticleEditor)sender).Article;
                // An article whose "new" setting converts to true is removed from its owner blog
                // when its editor closes.
                if (_owning != null && Galvirel.MiscUtil.CBln(_owning.Settings["new"]))
                {
                    _owning.OwnerBlog.RemoveArticle(_owning);
                }
                try
                {
                    // Drops the stored Closing handler entry at this point; any exception from the
                    // removal is ignored.
                    EditorWindowEventHandlers.Remove(((ArticleEditor)sender).Id + "_Closing");
                }
                catch { }
            }
        }

        /// <summary>
        /// Skips events that are already handled. The editor is closed only after
        /// QueryDeleteArticle confirms, and fromAE stays false so the form is closed from here.
        /// </summary>
        private void ArticleEditor_RequestDeleteArticle(object sender, Article.ArticleEventArgs e)
        {
            if (!e.Handled)
            {
                if (QueryDeleteArticle(((ArticleEditor)sender).Article, (ArticleEditor)sender))
                {
                    e.Handled = true;
                    CloseArticleEditor((ArticleEditor)sender);
                }
            }
        }

        public void CloseArticleEditor(ArticleEditor ae)
        {
            CloseArticleEditor(ae, false);
        }

        /// <summary>
        /// Reverses the wiring done in OpenArticle, using the same Id-based keys, then drops those
        /// keys, closes the form and removes it from App.EditorWindows. The key removal, Close and
        /// list removal each sit in their own try, so one failing step does not skip the ones after
        /// it.
        /// </summary>
        public void CloseArticleEditor(ArticleEditor ae, bool fromAE)
        {
            // Each key is the editor Id plus a suffix, for example Id "e1" gives "e1_Closing",
            // "e1_Closed" and "e1_Delete".
            ae.Closing -= (CancelEventHandler)EditorWindowEventHandlers[ae.Id + "_Closing"];
            ae.Closed -= (System.EventHandler)EditorWindowEventHandlers[ae.Id + "_Closed"];
            ae.RequestDeleteArticle -= (Article.ArticleEventHandler)EditorWindowEventHandlers[ae.Id + "_Delete"];
            try
            {
                EditorWindowEventHandlers.Remove(ae.Id + "_Closing");
                EditorWindowEventHandlers.Remove(ae.Id + "_Closed");
                EditorWindowEventHandlers.Remove(ae.Id + "_Delete");
            }
            catch { }
            try
            {
                // When called from the editor's own Closed event, the form is already closing, so
                // Close is skipped.
                if (fromAE == false) ae.Close();
            }
            catch { }
            try
            {
                App.EditorWindows.Remove(ae);
            }
            catch { }
        }

        /// <summary>
        /// A null article does nothing. Any exception is reported in an error box that includes the
        /// stack trace.
        /// </summary>
        public void OpenArticle(Article art)
        {
            try
            {
                if (art != null)
                {
                    ArticleEditor ae = null;

                    // Example: blog Id "b1" and article Id "7" give the key "b1_7_EDITOR".
                    string _key = art.OwnerBlog.Id + "_" + art.Id + "_EDITOR";
                    // An existing editor is reused only if it holds this same article; it is
                    // shown, restored if minimized and focused rather than opened twice.
                    if (App.EditorWindows[_key] != null && App.EditorWindows[_key].Article == art)
                    {
                        ae = App.EditorWindows[_key];
                        ae.Show();
                        if (ae.WindowState == FormWindowState.Minimized) ae.WindowState = FormWindowState.Normal;
                        ae.Focus();
                    }
                    else
                    {
                        BlogCollection _collection = null;
                        // The editor receives the LoadedBlogs list only when the article's owner
                        // blog is one of the loaded blogs; otherwise the single-argument
                        // constructor is used.
                        for (int i = 0; i < LoadedBlogs.Count; i++) if (LoadedBlogs[i] == art.OwnerBlog) { _collection = LoadedBlogs; break; }

                        if (_collection != null) ae = new ArticleEditor(art, LoadedBlogs);
                        else ae = new ArticleEditor(art);
                        System.EventHandler _hnClosed = new EventHandler(this.ArticleEditor_Closed);
                        ae.Closed += _hnClosed;
                        CancelEventHandler _hnClosing = new CancelEventHandler(this.ArticleEditor_Closing);
                        ae.Closing += _hnClosing;
                        Article.ArticleEventHandler _hnRequestDeleteArticle = new Article.ArticleEventHandler(this.ArticleEditor_RequestDeleteArticle);
                        ae.RequestDeleteArticle += _hnRequestDeleteArticle;
                        // These delegate instances are kept so CloseArticleEditor can unsubscribe
                        // the exact objects that were added here.
                        EditorWindowEventHandlers.Add(ae.Id + "_Closed", _hnClosed);
                        EditorWindowEventHandlers.Add(ae.Id + "_Closing", _hnClosing);
                        EditorWindowEventHandlers.Add(ae.Id + "_Delete", _hnRequestDeleteArticle);
                        App.EditorWindows.Add(ae);
                        ae.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                string _msg = ex.Message;
                _msg += "\r\n\r\n" + ex.StackTrace;
                MessageBox.Show(this, _msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Create New Article
        /// <summary>
        /// Tries three sources in order: the current blog browser, then the selected blog, then a
        /// blog created through the new-blog dialog. It returns null when the dialog is declined or
        /// still leaves no blog selected.
        /// </summary>
        public Article CreateArticle()
        {
            if (SelectedBlogBrowser != null)
            {
                BlogBrowser bb = SelectedBlogBrowser;
                return bb.CreateArticle();
            }
            else if (SelectedBlog != null)
            {
                // Looks for an open BlogBrowser tab that shows the selected blog, so the article
                // is created through that browser rather than directly on the blog.
                bool _tabPageFound = false;
                for (int i = 0; i < DocList.TabPages.Count; i++)
                {
                    Control _page = DocList.TabPages[i].Control;
                    if (_page.GetType() == typeof(BlogBrowser) && ((BlogBrowser)_page).Blog == SelectedBlog)
                    {
                        _tabPageFound = true;
                        // Selecting the tab lets SelectedBlogBrowser return this browser through
                        // its selected-tab fallback, because the focused control was already found
                        // not to be a BlogBrowser.
                        DocList.SelectedIndex = i;
                        break;
                    }
                }
                if (_tabPageFound) return SelectedBlogBrowser.CreateArticle();
                else return SelectedBlog.CreateArticle();
            }
            else if (ShowNewBlogDialog() && SelectedBlog != null)
            {
                // SelectedBlog is read again after the dialog, so this repeats the tab lookup for
                // the blog the dialog just selected.
                bool _tabPageFound = false;
                for (int i = 0; i < DocList.TabPages.Count; i++)
                {
                    Control _page = DocList.TabPages[i].Control;
                    if (_page.GetType() == typeof(BlogBrowser) && ((BlogBrowser)_page).Blog == SelectedBlog)
                    {
                        _tabPageFound = true;
                        DocList.SelectedIndex = i;
                        break;
                    }
                }
                if (_tabPageFound) return SelectedBlogBrowser.CreateArticle();
                else return SelectedBlog.CreateArticle();
            }
            else return null;
        }
        #endregion

        #region Toolbar Events
        /// <summary>
        /// Dispatches on the string form of each button's Tag; a tag that matches no case does
        /// nothing.
        /// </summary>
        private void MainToolbar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            string _tbButton = e.Button.Tag.ToString();
            switch (_tbButton)
            {
                case "NewArticle":
                    StartNewArticle();
                    break;
                case "AddBlog":
                    ShowAddBlogDialog();
                    break;
                case "OpenBlog":
                    ShowOpenBlogDialog();
                    break;
                case "SaveBlog":
                    if (SelectedBlog != null) SelectedBlog.Save();
                    break;
                case "AddDrop":
                    ShowNewDropDialog(SelectedBlog);
                    break;
                case "Publish":
                    // Publishes the selected blog with PublishMode.CurrentOnly.
                    if (SelectedBlog != null) PublishBlog(SelectedBlog, Drop.PublishMode.CurrentOnly);
                    break;
                case "Down":
                    NavDown();
                    break;
                case "Up":
                    NavUp();
                    break;
                case "Browse":
                    // Picks a URL in priority order: the selected article, then the selected drop,
                    // then one based on the focused control. URLs that are empty or whitespace are
                    // skipped.
                    if (SelectedArticle != null)
                    {
                        if (SelectedArticle.Url.Trim() != "") OpenBrowser(SelectedArticle.Url);
                    }
                    else if (SelectedDrop != null)
                    {
                        if (SelectedDrop.Url.Trim() != "") OpenBrowser(SelectedDrop.Url);
                    }
                    else if (SelectedControl != null)
                    {
                        if (SelectedControl.GetType() == typeof(BlogBrowser))
                        {
                            string _url = ((BlogBrowser)SelectedControl).Blog.Url;
                            if (_url.Trim() != "") OpenBrowser(_url);
                        }
                        else if (SelectedControl.GetType() == typeof(BlogTreeView))
                        {
                            Blog _blog = ((BlogTreeView)SelectedControl).BlogFromNode(((BlogTreeView)SelectedControl).SelectedNode);
                            if (_blog != null && _blog.Url.Trim() != "") OpenBrowser(_blog.Url);
                        }
                        else if (SelectedControl == WebTree)
                        {
                            // WebTree and RssTree are matched by reference, and each node's Tag is
                            // passed to OpenBrowser as the address. The web tree only opens nodes
                            // that IsWebSiteNode accepts.
                            if (IsWebSiteNode(((TreeView)SelectedControl).SelectedNode)) OpenBrowser(((TreeView)SelectedControl).SelectedNode.Tag.ToString());
                        }
                        else if (SelectedControl == RssTree)
                        {
                            if (((TreeView)SelectedControl).SelectedNode != null) OpenBrowser(((TreeView)SelectedControl).SelectedNode.Tag.ToString());
                        }
                    }
                    break;
                case "Synchronize":
                    // With no tab open, c is null and the selected blog is synchronized.
                    Control c = SelectedTabControl;
                    // A BlogBrowser in the selected tab takes precedence over the blog selected in
                    // the tree.
                    if (c != null && c.GetType() == typeof(BlogBrowser))
                    {
                        SynchronizeBlog(((BlogBrowser)c).Blog);
                    }
                    else if (SelectedBlog != null)
                    {
                        SynchronizeBlog(SelectedBlog);
                    }
                    break;
                // Does nothing when no tab is selected. A blog browser reloads its article list
                // and a web browser reloads its page.
                case "Refresh":
                    Control c2 = SelectedTabControl;
                    if (c2 == null) break;
                    if (c2.GetType() == typeof(BlogBrowser))
                    {
                        ((BlogBrowser)c2).ResetArticleList();
                    }
                    else if (c2.GetType() == typeof(WebBrowser))
                    {
                        // Refresh2 takes its optional level by reference, so a null local is
                        // passed.
                        object _o = null;
                        ((WebBrowser)c2).Browser.Refresh2(ref _o);
                    }
                    break;
                // Acts on the selected tab's control rather than SelectedControl, so Stop still
                // works while focus is in a tree. MainForm_Closing also triggers this case.
                case "Stop":
                    if (DocList.SelectedTab != null)
                    {
                        Control _c1 = DocList.SelectedTab.Control;
                        Type _type = _c1.GetType();
                        if (_type == typeof(BlogBrowser)) ((BlogBrowser)_c1).CancelLoad();
                        else if (_type == typeof(WebBrowser)) ((WebBrowser)_c1).Browser.Stop();
                    }
                    break;
                case "Delete":
                    // Delete applies only while a blog browser is current.
                    if (SelectedBlogBrowser != null) QueryDeleteSelectedArticle();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Collapses or expands all four description panels together, using the first button's
        /// ImageIndex (51 or 48) as the only record of the current state.
        /// </summary>
        private void cmdHideViewDesc_Click(object sender, EventArgs e)
        {
            if (cmdHideViewDesc.ImageIndex == 51)
            {
                cmdHideViewDesc.ImageIndex = 48;
                cmdHideViewDesc2.ImageIndex = 48;
                cmdHideViewDesc3.ImageIndex = 48;
                cmdHideViewDesc4.ImageIndex = 48;
                // A collapsed height keeps just the button row visible, for example a button at
                // Top 4 with Height 16 gives a height of 22.
                ViewDescPanel.Height = cmdHideViewDesc.Top + cmdHideViewDesc.Height + 2;
                ViewDescPanel2.Height = cmdHideViewDesc2.Top + cmdHideViewDesc2.Height + 2;
                ViewDescPanel3.Height = cmdHideViewDesc3.Top + cmdHideViewDesc3.Height + 2;
                ViewDescPanel4.Height = cmdHideViewDesc4.Top + cmdHideViewDesc4.Height + 2;
            }
            else
            {
                cmdHideViewDesc.ImageIndex = 51;
                cmdHideViewDesc2.ImageIndex = 51;
                cmdHideViewDesc3.ImageIndex = 51;
                cmdHideViewDesc4.ImageIndex = 51;
                ViewDescPanel.Height = 64;
                ViewDescPanel2.Height = 64;
                ViewDescPanel3.Height = 64;
                ViewDescPanel4.Height = 64;
            }
            // Focus moves to the description label after the toggle.
            lblViewDesc.Select();
        }

        /// <summary>
        /// Only the first panel's width is read, so the other three panels are laid out as if they
        /// had the same width.
        /// </summary>
        private void ViewDescPanel_Resize(object sender, EventArgs e)
        {
            // Keeps the button 4 pixels from the right edge, for example a panel width of 200 and
            // a button width of 20 give Left 176.
            cmdHideViewDesc.Left = ViewDescPanel.Width - cmdHideViewDesc.Width - 4;
            cmdHideViewDesc2.Left = cmdHideViewDesc.Left;
            cmdHideViewDesc3.Left = cmdHideViewDesc.Left;
            cmdHideViewDesc4.Left = cmdHideViewDesc.Left;
            lblViewDesc.Width = ViewDescPanel.Width - lblViewDesc.Left;
            lblViewDesc2.Width = lblViewDesc.Width;
            lblViewDesc3.Width = lblViewDesc.Width;
            lblViewDesc4.Width = lblViewDesc.Width;
        }

        /// <summary>
        /// Closing the log tab also unchecks the View, Log, Show Log menu item and stores
        /// DisplayLog as false. That menu path must exist, because MenuCmdByName returns null when
        /// it is not found.
        /// </summary>
        public void CloseOutputTab(TabPage tab)
        {
            if (tab.Name == "LogTab")
            {
                MenuCmdByName("View", "Log", "Show Log").Checked = false;
                App.UserViewSettings.DisplayLog = false;
            }

            OutputTabs.TabPages.Remove(tab);
            CheckOutputTabsVisibility();
        }

        /// <summary>
        /// Closes whichever output tab is currently selected.
        /// </summary>
        private void OutputTabs_ClosePressed(object sender, System.EventArgs e)
        {
            CloseOutputTab(OutputTabs.SelectedTab);
        }
        /// <summary>
        /// Hides the output tab strip and its splitter together when no pages remain, and shows
        /// both otherwise.
        /// </summary>
        private void CheckOutputTabsVisibility()
        {
            if (OutputTabs.TabPages.Count == 0)
            {
                OutputTabs.Visible = false;
                LogSplitter.Visible = false;
            }
            else
            {
                OutputTabs.Visible = true;
                LogSplitter.Visible = true;
            }
        }

        /// <summary>
        /// On a right-click, the first context menu item is enabled only while some log text is
        /// selected.
        /// </summary>
        private void txtLog_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) LogContextMenu.MenuItems[0].Enabled = txtLog.SelectionLength > 0;
        }

        private void txtLog_StyleChanged(object sender, System.EventArgs e)
        {
            // The flag keeps the handler from re-entering itself if setting Font raises
            // StyleChanged again, so the log font is forced back to Courier New 8.25.
            if (!bLogFontResetting) { bLogFontResetting = true; txtLog.Font = new System.Drawing.Font("Courier New", 8.25f); bLogFontResetting = false; }
        }

        /// <summary>
        /// Keeps SelectedControl in step with the active tab and updates the title, icon and status
        /// bar state to match the type of control the tab hosts.
        /// </summary>
        private void DocList_SelectionChanged(object sender, EventArgs e)
        {
            if (DocList.SelectedTab != null)
            {
                SelectedControl = DocList.SelectedTab.Control;
                if (SelectedControl != null)
                {
                    if (SelectedControl.GetType() == typeof(BlogBrowser))
                    {
                        BlogTitle.Text = ((BlogBrowser)SelectedControl).Blog.Name;
                        // Uses the default drop's icon when the blog has a default drop, and a
                        // stock image from Images16 otherwise.
                        if (((BlogBrowser)SelectedControl).Blog.DefaultDrop != null) BlogTitlePic.Image = ((BlogBrowser)SelectedControl).Blog.DefaultDrop.Icon16.ToBitmap();
                        else BlogTitlePic.Image = Images16.Images[14];
                        if (((BlogBrowser)SelectedControl).CurrentView == BlogBrowser.BlogBrowserView.ArticleList) CurrentStatus = StatusType.BrowsingArticles;
                        else CurrentStatus = StatusType.EditingDrop;
                        // Selects the matching blog node only for blogs in LoadedBlogs, and only
                        // when the tree's current node belongs to a different blog.
                        for (int i = 0; i < LoadedBlogs.Count; i++) if (LoadedBlogs[i] == ((BlogBrowser)SelectedControl).Blog)
                            {
                                if (BlogTree.BlogFromNode(BlogTree.SelectedNode) != LoadedBlogs[i]) BlogTree.SelectBlogNode(LoadedBlogs[i]);
                                break;
                            }
                    }
                    else if (SelectedControl.GetType() == typeof(WebBrowser))
                    {
                        BlogTitlePic.Image = Images16.Images[IMG_WEB];
                        BlogTitle.Text = ((WebBrowser)SelectedControl).Title;
                        CurrentStatus = StatusType.BrowsingWeb;
                    }
                }
            }
        }

        /// <summary>
        /// After each navigation, IETool's document becomes Util.SharedHtmlDocument; the cast
        /// requires an mshtml HTMLDocument.
        /// </summary>
        private void IETool_NavigateComplete(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
        {
            Util.SharedHtmlDocument = (mshtml.HTMLDocument)IETool.Document;
        }

        /// <summary>
        /// Final teardown after the form has closed: stops live AsyncCaller threads, removes any
        /// remaining tabs, then aborts the background thread if there is one.
        /// </summary>
        private void MainForm_Closed(object sender, System.EventArgs e)
        {
            TimerWindow _closeTimer = new TimerWindow();

            // Walks backwards so that RemoveAt does not shift entries that have not been visited
            // yet; finished threads are removed without being aborted.
            for (int i = AsyncCaller.Threads.Count - 1; i >= 0; i--)
            {
                if (AsyncCaller.Threads[i].IsAlive) AsyncCaller.Threads[i].Abort();
                AsyncCaller.Threads.RemoveAt(i);
            }

            for (int i = DocList.TabPages.Count - 1; i >= 0; i--)
            {
                DocList.TabPages.RemoveAt(i);
            }

            if (Globals.BgThread != null) Globals.BgThread.Abort();
        }

        /// <summary>
        /// While any editor window is open, the first one is brought forward and the close is
        /// cancelled, so editors must be closed before the main form.
        /// </summary>
        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (App.EditorWindows.Count > 0)
                {
                    App.EditorWindows[0].Show();
                    if (App.EditorWindows[0].WindowState == FormWindowState.Minimized) App.EditorWindows[0].WindowState = FormWindowState.Normal;
                    App.EditorWindows[0].Focus();
                    e.Cancel = true;
                }
            }
            catch { }

            if (e.Cancel) { }
            else
            {

                try
                {
                    // Simulates a Stop click through the toolbar dispatcher; this works only while
                    // tbuttonStop's Tag reads "Stop".
                    MainToolbar_ButtonClick(MainToolbar, new ToolBarButtonClickEventArgs(tbuttonStop));
                    // Pumps the message queue four times so work queued by stopping can run before
                    // the tabs are torn down.
                    Application.DoEvents();
                    Application.DoEvents();
                    Application.DoEvents();
                    Application.DoEvents();
                }
                catch { }

                // Each pass closes the page at index i.
                for (int i = 0; i < DocList.TabPages.Count; i++)
                {
                    Control _dlControl = DocList.TabPages[i].Control;
                    Type _dlType = _dlControl.GetType();
                    if (_dlType == typeof(WebBrowser)) ((WebBrowser)_dlControl).Browser.Stop();
                    if (_dlType == typeof(BlogBrowser)) ((BlogBrowser)_dlControl).CancelLoad();
                    // CloseDocListPage removes page i, and i-- followed by the loop's i++ brings
                    // the index back to 0, so the loop keeps closing the first page until none
                    // remain.
                    DocList.SelectedIndex = i;
                    CloseDocListPage(i);
                    i--;
                }
                SaveUserDefaults();
                // If QueryClearBlogs returns false the close is cancelled, although the tabs have
                // already been closed by this point.
                if (!QueryClearBlogs()) e.Cancel = true;

                if (!e.Cancel)
                {
                    // A minimized window matches neither branch, so the previously saved position
                    // and size are kept.
                    if (WindowState == FormWindowState.Maximized) ViewSettings.MainForm_Maximize = true;
                    else if (WindowState == FormWindowState.Normal)
                    {
                        ViewSettings.MainForm_Maximize = false;
                        ViewSettings.MainForm_Left = this.Left;
                        ViewSettings.MainForm_Top = this.Top;
                        ViewSettings.MainForm_Width = this.Width;
                        ViewSettings.MainForm_Height = this.Height;
                    }
                    // Removes any pages still present from last to first, selecting each one and
                    // pumping messages before removing it.
                    for (int i = DocList.TabPages.Count - 1; i >= 0; i--)
                    {
                        DocList.SelectedTab = DocList.TabPages[i];
                        Application.DoEvents();
                        DocList.TabPages.Remove(DocList.SelectedTab);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the selected document tab.
        /// </summary>
        private void DocList_ClosePressed(object sender, System.EventArgs e)
        {
            if (DocList.SelectedTab != null)
            {
                // Clears SelectedControl when it is the closing tab's control, so the Selected
                // properties stop pointing at an unloaded control.
                if (DocList.SelectedTab.Control == SelectedControl) SelectedControl = null;
                CloseDocListPage(DocList.SelectedTab);
            }
        }

        public void CloseDocListPage(int pageIndex)
        {
            CloseDocListPage(DocList.TabPages[pageIndex]);
        }

        /// <summary>
        /// Unloads the hosted control before detaching it and removing the tab, then refreshes the
        /// tab strip's visibility and the view.
        /// </summary>
        public void CloseDocListPage(TabPage tb)
        {
            DocList.SelectedTab = tb;
            // The control is kept in c so its type can still be checked after tb.Control has been
            // cleared.
            Control c = tb.Control;
            if (c.GetType() == typeof(WebBrowser)) ((WebBrowser)c).Unload();
            if (c.GetType() == typeof(BlogBrowser))
            {
                BlogBrowser b = (BlogBrowser)c;
                try
                {
                    // When the tree's selected node belongs to this blog, the blog node itself is
                    // selected; any exception here is ignored.
                    if (BlogTree.BlogFromNode(BlogTree.SelectedNode) == b.Blog) BlogTree.SelectBlogNode(b.Blog);
                }
                catch { }
                b.Unload();
            }
            // The control is detached before removal, so the page no longer refers to the unloaded
            // control.
            tb.Control = null;
            DocList.TabPages.Remove(tb);
            CheckDocListVisibility();
            // When the last tab closes, the status is reverted for the type of control that was
            // just closed.
            if (DocList.TabPages.Count == 0)
            {
                if (c.GetType() == typeof(BlogBrowser)) RevertStatus(StatusType.BrowsingArticles);
                if (c.GetType() == typeof(WebBrowser)) RevertStatus(StatusType.BrowsingWeb);
            }
            UpdateView();
        }

        private void LogMenuCopyAll_Click(object sender, System.EventArgs e)
        {
            // Strips every CR and then turns each LF into CRLF, so mixed endings come out uniform,
            // for example "a\r\nb\nc" becomes "a\r\nb\r\nc". Passing true keeps the data on the
            // clipboard after the application exits.
            Clipboard.SetDataObject(txtLog.Text.Replace("\r", "").Replace("\n", "\r\n"), true);
        }

        /// <summary>
        /// Applies the same line-ending normalisation as above, but only to the selected text.
        /// </summary>
        private void LogMenuCopy_Click(object sender, System.EventArgs e)
        {
            Clipboard.SetDataObject(txtLog.SelectedText.Replace("\r", "").Replace("\n", "\r\n"), true);
        }

        /// <summary>
        /// The four add buttons open the dialogs for adding a blog, a web site, an RSS feed and a
        /// newsgroup, in that order.
        /// </summary>
        private void ViewDescAddButton_Click(object sender, EventArgs e)
        {
            ShowAddBlogDialog();
        }

        private void ViewDescAddButton2_Click(object sender, EventArgs e)
        {
            ShowAddWebSiteDialog();
        }

        private void ViewDescAddButton3_Click(object sender, EventArgs e)
        {
            ShowAddRssDialog();
        }

        private void ViewDescAddButton4_Click(object sender, EventArgs e)
        {
            ShowAddNewsgroupDialog();
        }

        #region Navigation
        /// <summary>
        /// Follows a path of menu texts starting at MainMenu, with each name looked up among the
        /// children of the previous match. An empty path returns null.
        /// </summary>
        private MenuCommand MenuCmdByName(params string[] NameTree)
        {
            MenuCommand _CurrentCommand = null;
            // A null match at any level makes the next lookup search the top-level menu again.
            for (int i = 0; i < NameTree.Length; i++) _CurrentCommand = MenuCmdByName(_CurrentCommand, (string)NameTree.GetValue(i));
            return _CurrentCommand;
        }

        /// <summary>
        /// Searches one menu level in three passes of increasing looseness, and the first match in
        /// collection order wins in each pass.
        /// </summary>
        private MenuCommand MenuCmdByName(MenuCommand ParentCommand, string name)
        {
            MenuCommandCollection _col = null;
            if (ParentCommand == null) _col = MainMenu.MenuCommands;
            else _col = ParentCommand.MenuCommands;
            MenuCommand _result = null;
            for (int i = 0; i < _col.Count; i++) if (_col[i].Text == name) { _result = _col[i]; break; }

            if (_result == null)
            {
                // Ignores single accelerator ampersands but keeps "&&" as a literal "&" by
                // swapping it to "*_" and back, for example "Save && &Close" becomes "Save &
                // Close".
                for (int i = 0; i < _col.Count; i++) if (_col[i].Text.Replace("&&", "*_").Replace("&", "").Replace("*_", "&") == name.Replace("&&", "*_").Replace("&", "").Replace("*_", "&")) { _result = _col[i]; break; }
            }

            if (_result == null)
            {
                // Drops every ampersand and replaces each double space with a single space, for
                // example "&Show  Log" matches "Show Log".
                for (int i = 0; i < _col.Count; i++) if (_col[i].Text.Replace("&", "").Replace("  ", " ") == name.Replace("&", "").Replace("  ", " ")) { _result = _col[i]; break; }
            }

            return _result;
        }
        #endregion

    }//class

}
