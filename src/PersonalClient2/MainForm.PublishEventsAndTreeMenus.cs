/*
 * Turns publish events from blogs, articles and their drops into log lines, status-bar text,
 * progress updates and sounds, and builds the right-click menus for the toolbar and blog tree.
 * Each UI update goes through Invoke with a delegate, so it runs on the thread that owns the
 * form's handle whichever thread raised the event. Article publishing sets CurrentStatus when it
 * starts and reverts it when it stops. The tree handler raises a TreeContextMenu flag while it
 * runs. UpdateArticle refreshes the article's row in every open BlogBrowser showing that article's
 * blog.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.Controls;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using Crownwood.Magic.Menus;
	public partial class MainForm : Form
	{
		#region Event Handlers

		#region Blog Event Handlers
		private void Blog_DropPublishStarted(object sender, Drop.PublishEventArgs e)
		{
            // The sender is cast to Blog, so only Blog instances may raise this event to this
            // handler.
            this.Invoke(Log_Delegate, new object[] { "Starting publish of blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") to drop \"" + e.Drop.Name + "\" (" + e.Drop.Id + ").", LogLevel.Info, LogEventSeverity.Normal });
		}
		private void Blog_DropPublishBlogProgress(object sender, StatusUpdateEventArgs e)
		{
			//look for a drop object
			Drop drop = null;
			// ContextObjects is scanned as an object array for the first element whose runtime
			// type derives from Drop; IsSubclassOf is false for Drop itself, so only subclasses
			// match.
			for (int i = 0; i < ((object[])e.ContextObjects).Length; ++i)
				if (((object[])e.ContextObjects).GetValue(i).GetType().IsSubclassOf(typeof(Drop)))
				{
					drop = (Drop)((object[])e.ContextObjects).GetValue(i);
					break;
				}

			//Output Log Message
			if (e.Status != "" && e.Status != "Publishing blog")
			{
				// Empty statuses and the plain "Publishing blog" status are neither logged nor
				// shown, but the progress bar below still moves when Progress is above zero.
				if (drop != null)
					this.Invoke(Log_Delegate, new object[] { "Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish progress in drop \"" + drop.Name + "\" (" + drop.Id + ") [" + e.Progress + "%]: " + e.Status, LogLevel.Debug, LogEventSeverity.Normal });
				else
					this.Invoke(Log_Delegate, new object[] { "Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish progress in current drop (" + e.Progress + "%): " + e.Status, LogLevel.Debug, LogEventSeverity.Normal });
				
				// The status text is only set for statuses that passed the filter above.
				this.Invoke(SetTempStatusText_Delegate, new object[] { e.Status });
			}

			//Update progress indicator
			if (e.Progress > 0)
				this.Invoke(SetProgress_Delegate, new object[] { e.Progress });
		}
		private void Blog_DropPublishArticleProgress(object sender, StatusUpdateEventArgs e)
		{
			//look for an article object
			Article art = null;
			// Unlike the drop search, this is an exact type match, so subclasses of Article are
			// not found.
			for (int i = 0; i < ((object[])e.ContextObjects).Length; ++i)
				if (((object[])e.ContextObjects).GetValue(i).GetType() == typeof(Article))
				{
					art = (Article)((object[])e.ContextObjects).GetValue(i);
					break;
				}

			//Output Log Message
			if (art != null)
			{
				this.Invoke(Log_Delegate, new object[] { "Article \"" + art.Title + "\" (" + art.Id + ") publish progress in current drop (" + e.Progress + "%): " + e.Status, LogLevel.Debug, LogEventSeverity.Normal });
				// Refreshes the article's row in each open browser of its blog, so the list shows
				// its new publish state.
				this.Invoke(UpdateArticle_Delegate, new object[] { art });
			}
			// The status text is shown whether or not an article was found in the context.
			this.Invoke(SetTempStatusText_Delegate, new object[] { e.Status });
		}
		private void Blog_DropLogEvent(object sender, Drop.DropLogEventArgs e)
		{
			// The message goes to the temporary status text first, then to the log with the drop's
			// own level and severity.
			this.Invoke(SetTempStatusText_Delegate, new object[] { e.Message });
			this.Invoke(Log_Delegate, new object[] { "Drop \"" + e.Drop.Name + "\" (" + e.Drop.Id + "): " + e.Message, e.LogLevel, e.LogEventSeverity });
		}
		private void Blog_DropPublishStopped(object sender, Drop.PublishResultsEventArgs e)
		{
            this.Invoke(Log_Delegate, new object[] { "Publishing ended for blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") on drop \"" + e.Drop.Name + "\" (" + e.Drop.Id + ").", LogLevel.Info, LogEventSeverity.Normal });
            // Details get a second log line at Exception severity only when they are neither null
            // nor empty.
            if (e.Result.Details != "" && e.Result.Details != null)
                this.Invoke(Log_Delegate, new object[] { "Drop \"" + e.Drop.Name + "\" (" + e.Drop.Id + "): " + e.Result.Details, LogLevel.Info, LogEventSeverity.Exception });
		}
		private void Blog_DropCredentialsRequested(object sender, CredentialsRequestedEventArgs e)
		{
            // Unlike the other handlers, this is not marshalled through Invoke; the dialog is
            // shown on whatever thread raised the event.
            ShowCredentialsDialog(e);
		}
		#endregion

		#region Article Event Handlers
		private void Article_PublishStarted(object sender, System.EventArgs e)
		{
			// Marks the form busy so Article_PublishStopped can tell whether it should revert the
			// status.
			CurrentStatus = StatusType.PublishingArticle;

			//Output Log Message
            this.Invoke(Log_Delegate, new object[] { "Publishing article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") ...", LogLevel.Info, LogEventSeverity.Normal });
		}
		private void Article_PublishProgress(object sender, StatusUpdateEventArgs e)
		{
			// Set again on every progress event, keeping the status at PublishingArticle if
			// something changed it mid-publish.
			CurrentStatus = StatusType.PublishingArticle;

			//Update progress indicator
            this.Invoke(SetProgress_Delegate, new object[] { e.Progress });

			//Output Status Message
			this.Invoke(SetTempStatusText_Delegate, new object[] { e.Status });

			//Output Log Message
            this.Invoke(Log_Delegate, new object[] { "Article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") publish progress: " + e.Progress + "% - " + e.Status, LogLevel.Debug, LogEventSeverity.Normal });
		}
		private void Article_PublishStopped(object sender, Drop.PublishResultsEventArgs e)
		{
			// The status is reverted only if it is still PublishingArticle, so a status set by
			// other work meanwhile is kept.
			if (CurrentStatus == StatusType.PublishingArticle)
				RevertStatus();

			// After logging and the sound, the owner blog is saved when the user config enables
			// auto-save.
			bool publishSuccess = e.Result.PublishSuccess;
			bool postSuccess = e.Result.PostSuccess;
			string result = e.Result.Details;

			//Output Log Message
			if (publishSuccess || postSuccess)
			{
                // PublishSuccess takes precedence. Publish false with post true logs "publish
                // completed or was stopped" and plays the semi-success sound. Both false falls to
                // the failure branch.
                if (publishSuccess)
                {
                    this.Invoke(Log_Delegate, new object[] { "Article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") post and publish completed successfully.", LogLevel.Info, LogEventSeverity.Normal });
                    App.PlayEventSound(App.SoundEvent.ArticlePublishSuccess);
                }
                else if (postSuccess)
                {
                    this.Invoke(Log_Delegate, new object[] { "Article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") publish completed or was stopped.", LogLevel.Info, LogEventSeverity.Normal });
                    App.PlayEventSound(App.SoundEvent.ArticlePublishSemiSuccess);
                }
			}
			else
			{
				// Only the failure branch appends the result details to the message.
				this.Invoke(Log_Delegate, new object[] { "Article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") publish completed or was stopped. " + result, LogLevel.Info, LogEventSeverity.Normal });
				App.PlayEventSound(App.SoundEvent.ArticlePublishFail);
			}

			//Output Status Message
			this.Invoke(SetTempStatusText_Delegate, new object[] { "Publish article ended." });

			// Save the blog if we need to
			if (UserConfig.AutoSaveBlogs)
				((Article)sender).OwnerBlog.Save();
		}

		private void Article_DropPublishStarted(object sender, Drop.PublishEventArgs e)
		{
            // The sender is cast to Article for its title and id.
            this.Invoke(Log_Delegate, new object[] { "Starting publish of article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") to drop \"" + e.Drop.Name + "\" (" + e.Drop.Id + ").", LogLevel.Info, LogEventSeverity.Normal });
		}
		private void Article_DropPublishProgress(object sender, StatusUpdateEventArgs e)
		{
			//Output Log Message
			if (e.Status != "" && e.Status != "Publishing blog")
			{
                // Same filter as the blog progress handler, but no drop is looked up, so the
                // message always says "current drop".
                this.Invoke(Log_Delegate, new object[] { "Article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") publish progress in current drop (" + e.Progress + "%): " + e.Status, LogLevel.Debug, LogEventSeverity.Normal });
				this.Invoke(SetTempStatusText_Delegate, new object[] { e.Status });
			}

			//Update progress indicator
			if (e.Progress > 0)
				this.Invoke(SetProgress_Delegate, new object[] { e.Progress });
		}
		private void Article_DropLogEvent(object sender, Drop.DropLogEventArgs e)
		{
			// Unlike the blog version, this logs only and leaves the status text unchanged.
			this.Invoke(Log_Delegate, new object[] { "Drop \"" + e.Drop.Name + "\" (" + e.Drop.Id + "): " + e.Message, e.LogLevel, e.LogEventSeverity });
		}
		private void Article_DropPublishStopped(object sender, Drop.PublishResultsEventArgs e)
		{
			string result = e.Result.Details;
            // Details are appended even when null or empty; string concatenation turns null into
            // an empty string.
            this.Invoke(Log_Delegate, new object[] { "Publishing ended for article \"" + ((Article)sender).Title + "\" (" + ((Article)sender).Id + ") on drop \"" + e.Drop.Name + "\" (" + e.Drop.Id + "). " + result, LogLevel.Info, LogEventSeverity.Normal });
		}
		private void Article_DropCredentialsRequested(object sender, CredentialsRequestedEventArgs e)
		{
			ShowCredentialsDialog(e);
		}
		#endregion

		#region Toolbar Event Handlers
		private void MainToolbar_MouseUp(object sender, MouseEventArgs e)
		{
			// Only the right button opens the menu, which copies the commands of the View >
			// Toolbar submenu.
			if (e.Button == MouseButtons.Right)
			{
				PopupMenu pm = new PopupMenu();
				MenuCommand mc = MenuCmdByName("View", "Toolbar");
				for (int i = 0; i < mc.MenuCommands.Count; i++)
					pm.MenuCommands.Add(mc.MenuCommands[i]);
				// The control's origin in screen coordinates plus the click offset gives the
				// screen point. A control at (100, 50) clicked at (10, 5) shows the menu at (110,
				// 55).
				Point p = ((Control)sender).PointToScreen(new Point(0, 0));
				pm.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
			}
		}
		#endregion

		#region Blog Tree Event Handlers
		private void BlogTree_TreeUpdated(object sender, System.EventArgs e)
		{
			UpdateView();
		}
		private void BlogTree_BlogNameChanged(object sender, BasicBlogEventArgs e)
		{
			if (SelectedBlogBrowser != null && SelectedBlogBrowser.Blog == e.Blog)
				BlogTitle.Text = (string)e.Value;
		}
		private void BlogTree_MouseUp(object sender, MouseEventArgs e)
		{
            try
            {
                // Raised for the whole handler and cleared at its end, after the catch, so it is
                // reset even when a step throws.
                TreeContextMenu = true;
                PopupMenu pm;
                MenuCommand mc;

                // GetNodeAt can return null for a click on empty space; the selection is set to
                // that result for any button.
                TreeNode clickedNode = BlogTree.GetNodeAt(e.X, e.Y);
                BlogTree.SelectedNode = clickedNode;

                // The node-kind checks below are separate ifs, not else-ifs, so each kind that
                // matches the node shows its own menu.
                if (e.Button == MouseButtons.Right)
                {
                    //blog
                    if (BlogTree.IsBlogNode(clickedNode))
                    {
                        if (clickedNode != null)
                            BlogTree.SelectedNode = clickedNode;

                        pm = new PopupMenu();
                        // The menu is rebuilt on each click from the top-level Blog menu's
                        // commands.
                        mc = MenuCmdByName("Blog");
                        for (int i = 0; i < mc.MenuCommands.Count; i++)
                            pm.MenuCommands.Add(mc.MenuCommands[i]);
                        Point p = ((Control)sender).PointToScreen(new Point(0, 0));
                        pm.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
                    }

                    //articles
                    if (BlogTree.IsArticlesNode(clickedNode) || BlogTree.IsDeletedArticlesNode(clickedNode))
                    {
                        pm = new PopupMenu();
                        mc = MenuCmdByName("Blog");
                        for (int i = 0; i < mc.MenuCommands.Count; i++)
                            pm.MenuCommands.Add(mc.MenuCommands[i]);
                        Point p = ((Control)sender).PointToScreen(new Point(0, 0));
                        pm.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
                    }

                    //drop
                    if (BlogTree.IsDropNode(clickedNode) || BlogTree.IsDropsNode(clickedNode))
                    {
                        if (clickedNode != null)
                            BlogTree.SelectedNode = clickedNode;

                        pm = new PopupMenu();
                        mc = MenuCmdByName("Drop");
                        for (int i = 0; i < mc.MenuCommands.Count; i++)
                            pm.MenuCommands.Add(mc.MenuCommands[i]);
                        Point p = ((Control)sender).PointToScreen(new Point(0, 0));
                        pm.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
                    }

                    //script
                    if (BlogTree.IsScriptNode(clickedNode) || BlogTree.IsScriptsNode(clickedNode))
                    {
                        if (clickedNode != null)
                            BlogTree.SelectedNode = clickedNode;

                        pm = new PopupMenu();
                        // Script nodes get the Scripts submenu nested under the Drop menu.
                        mc = MenuCmdByName("Drop", "Scripts");
                        for (int i = 0; i < mc.MenuCommands.Count; i++)
                            pm.MenuCommands.Add(mc.MenuCommands[i]);
                        Point p = ((Control)sender).PointToScreen(new Point(0, 0));
                        pm.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
                    }

                    //template
                    if (BlogTree.IsTemplateNode(clickedNode) || BlogTree.IsTemplatesNode(clickedNode))
                    {
                        if (clickedNode != null)
                            BlogTree.SelectedNode = clickedNode;

                        pm = new PopupMenu();
                        // Template nodes likewise get the Templates submenu under Drop.
                        mc = MenuCmdByName("Drop", "Templates");
                        for (int i = 0; i < mc.MenuCommands.Count; i++)
                            pm.MenuCommands.Add(mc.MenuCommands[i]);
                        Point p = ((Control)sender).PointToScreen(new Point(0, 0));
                        pm.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
                    }
                }
                else
                    if (e.Button == MouseButtons.Left)
                    {
                        // A left click selects the first BlogBrowser tab showing the clicked
                        // node's blog. For a drop node it also switches that browser to its drop
                        // view and selects the drop.
                        if (clickedNode != null)
                            for (int i = 0; i < DocList.TabPages.Count; i++)
                                if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
                                {
                                    BlogBrowser bb = (BlogBrowser)DocList.TabPages[i].Control;
                                    if (bb.Blog == BlogTree.BlogFromNode(clickedNode))
                                    {
                                        DocList.SelectedIndex = i;
                                        if (BlogTree.IsDropNode(clickedNode))
                                        {
                                            bb.CurrentView = BlogBrowser.BlogBrowserView.Drop;
                                            bb.SelectedDrop = BlogTree.DropFromNode(clickedNode);
                                        }
                                        break;
                                    }
                                }
                    }
            }
            catch { }
			// Reached after the try and catch, so the flag is always cleared before returning.
			TreeContextMenu = false;
		}
		#endregion

		#endregion

		#region Internal Methods
		/// <summary>
		/// Each access builds a new delegate bound by name to __UpdateArticle on App.fMainForm; the
		/// method's signature must match __UpdateArticle_Delegate.
		/// </summary>
		private Delegate UpdateArticle_Delegate { get { return Delegate.CreateDelegate(typeof(__UpdateArticle_Delegate), App.fMainForm, "__UpdateArticle"); } }
		/// <summary>
		/// Public entry point callable from any thread; the refresh itself runs through Invoke on
		/// the form's thread.
		/// </summary>
		public void UpdateArticle(Article art)
		{
            this.Invoke(UpdateArticle_Delegate, new object[] { art });
		}

		private delegate void __UpdateArticle_Delegate(Article art);
		private void __UpdateArticle(Article art)
		{
			// Every tab is checked, so all BlogBrowser tabs showing the owner blog are refreshed,
			// not just the first.
			for (int i = 0; i < DocList.TabPages.Count; i++)
				if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
				{
					BlogBrowser bb = (BlogBrowser)DocList.TabPages[i].Control;
					if (bb.Blog == art.OwnerBlog)
					{
						// An exception from one browser is swallowed so the remaining tabs are
						// still refreshed.
						try { bb.ResetArticleListRow(art); }
						catch { }
					}
				}
		}
		#endregion
	}
}
