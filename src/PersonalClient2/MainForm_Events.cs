/*
 * Attaches form handlers to the object a publish queue item targets when the item starts and
 * detaches them when it stops; also provides the registration-checked entry points that publish a
 * drop or a blog or queue an article post. Each delegate is stored in QueueEventHandlers under a
 * key of the item id, an underscore and the event name, so the stop path can find the exact
 * instances attached at start. Starting must therefore come before stopping for the same item. The
 * rest holds description, configuration and bug report dialogs and View-menu toggles.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Menus;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.Controls;


namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public partial class MainForm
	{
		#region PublishQueue Methods

		/// <summary>
		/// Chooses the wiring routine from the item's class and action: Drop with Publish, Blog
		/// with Publish, and Article with either Post or Update. Any other combination falls
		/// through both switches and attaches nothing.
		/// </summary>
		private void PublishQueue_StartingQueueItem(object sender, PublishQueue.QueueEventArgs e)
		{
			// Setup the event handlers
			PublishQueueItem item = e.Item;
			// This switch must stay in step with the one in PublishQueue_StoppedQueueItem, because
			// the unwire routines read the keys that the matching wire routine added.
			switch (item.Class)
			{
				case QueueItemClass.Drop:
					switch (item.Action)
					{
						case QueueItemAction.Publish:
							WireDropPublishBlog(item);
							break;
					}
					break;
				case QueueItemClass.Blog:
					switch (item.Action)
					{
						case QueueItemAction.Publish:
							WireBlogPublishBlog(item);
							break;
					}
					break;
				case QueueItemClass.Article:
					switch (item.Action)
					{
						case QueueItemAction.Post:
						case QueueItemAction.Update:
							WireArticlePostArticle(item);
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Mirrors the start dispatch so that each item wired at start is unwired at stop. Handlers
		/// do not build up on long-lived blog, drop or article objects that are published again
		/// later.
		/// </summary>
		private void PublishQueue_StoppedQueueItem(object sender, PublishQueue.QueueEventArgs e)
		{
			// Unwire the event handlers
			PublishQueueItem item = e.Item;
			switch (item.Class)
			{
				case QueueItemClass.Drop:
					switch (item.Action)
					{
						case QueueItemAction.Publish:
							UnwireDropPublishBlog(item);
							break;
					}
					break;
				case QueueItemClass.Blog:
					switch (item.Action)
					{
						case QueueItemAction.Publish:
							UnwireBlogPublishBlog(item);
							break;
					}
					break;
				case QueueItemClass.Article:
					switch (item.Action)
					{
						case QueueItemAction.Post:
						case QueueItemAction.Update:
							UnwireArticlePostArticle(item);
							break;
					}
					break;
			}
		}

		#endregion

		#region Drop Publishing

		/// <summary>
		/// Subscribes six handlers for a drop publish: five on the drop itself and one on the blog
		/// that owns it. Each delegate is recorded so UnwireDropPublishBlog can remove exactly the
		/// same instances.
		/// </summary>
		private void WireDropPublishBlog(PublishQueueItem qitem)
		{
			// The item id prefixes every key. For an item whose Id is X, the first handler is
			// stored as "X_PublishBlogStarted", so handlers of different queue items sharing the
			// collection keep separate keys.
			string id = qitem.Id.ToString();
			Drop drop = (Drop)qitem.Target;

			// Add event handlers
			Drop.PublishEventHandler handler1 = new Drop.PublishEventHandler(Drop_PublishBlogStarted);
			drop.PublishBlogStarted += handler1;
			QueueEventHandlers.Add(id + "_PublishBlogStarted", handler1);

			CredentialsRequestedEventHandler handler2 = new CredentialsRequestedEventHandler(Drop_CredentialsRequested);
			drop.CredentialsRequested += handler2;
			QueueEventHandlers.Add(id + "_CredentialsRequested", handler2);

			StatusUpdateEventHandler handler3 = new StatusUpdateEventHandler(Drop_PublishBlogProgress);
			drop.PublishBlogProgress += handler3;
			QueueEventHandlers.Add(id + "_PublishBlogProgress", handler3);

			Drop.DropLogEventHandler handler4 = new Drop.DropLogEventHandler(Drop_LogEvent);
			drop.LogEvent += handler4;
			QueueEventHandlers.Add(id + "_LogEvent", handler4);

			Drop.PublishResultsEventHandler handler5 = new Drop.PublishResultsEventHandler(Drop_PublishBlogStopped);
			drop.PublishBlogStopped += handler5;
			QueueEventHandlers.Add(id + "_PublishBlogStopped", handler5);

			// This handler goes on the owning blog rather than the drop. The unwire step reads
			// drop.OwnerBlog again, so it detaches from the right blog only if OwnerBlog still
			// refers to the same object when the item stops.
			Article.ArticleEventHandler handler6 = new Article.ArticleEventHandler(Blog_DropArticlePublishedStateChanged);
			drop.OwnerBlog.DropArticlePublishedStateChanged += handler6;
			QueueEventHandlers.Add(id + "_DropArticlePublishedStateChanged", handler6);

		}

		/// <summary>
		/// Detaches the six handlers by looking up each stored delegate by key and subtracting it,
		/// then removing the key. The removal order does not have to match the order used when
		/// wiring.
		/// </summary>
		private void UnwireDropPublishBlog(PublishQueueItem qitem)
		{
			string id = qitem.Id.ToString();
			Drop drop = (Drop)qitem.Target;

			// Remove event handlers
			drop.PublishBlogStarted -= (Drop.PublishEventHandler)QueueEventHandlers[id + "_PublishBlogStarted"];
			QueueEventHandlers.Remove(id + "_PublishBlogStarted");

			drop.PublishBlogProgress -= (StatusUpdateEventHandler)QueueEventHandlers[id + "_PublishBlogProgress"];
			QueueEventHandlers.Remove(id + "_PublishBlogProgress");

			drop.LogEvent -= (Drop.DropLogEventHandler)QueueEventHandlers[id + "_LogEvent"];
			QueueEventHandlers.Remove(id + "_LogEvent");

			drop.PublishBlogStopped -= (Drop.PublishResultsEventHandler)QueueEventHandlers[id + "_PublishBlogStopped"];
			QueueEventHandlers.Remove(id + "_PublishBlogStopped");

			drop.CredentialsRequested -= (CredentialsRequestedEventHandler)QueueEventHandlers[id + "_CredentialsRequested"];
			QueueEventHandlers.Remove(id + "_CredentialsRequested");

			// Uses the same OwnerBlog path as the wiring step, so the removal reaches the blog
			// that received the subscription.
			drop.OwnerBlog.DropArticlePublishedStateChanged -= (Article.ArticleEventHandler)QueueEventHandlers[id + "_DropArticlePublishedStateChanged"];
			QueueEventHandlers.Remove(id + "_DropArticlePublishedStateChanged");

		}

		/// <summary>
		/// Executes a drop publish on the blog in a non-blocking manner.
		/// Do not call this method, to execute the publish the drop must be 
		/// put on the queue processor (aas PublishQueueItem).
		/// </summary>
		public void PublishBlog(Drop drop, Drop.PublishMode publishMode)
		{
			// Check if user is registered
			if (!Registration.CheckRegistration(false))
			{
				// When the registration check fails, the user is asked to register. OK opens the
				// upgrade page in a browser and Cancel does nothing more, but in both cases the
				// method returns without publishing.
				if (MessageBox.Show(this,
					"PowerBlog Personal Client has expired. Please register.",
					"Expired",
					MessageBoxButtons.OKCancel,
					MessageBoxIcon.Stop
					) == DialogResult.OK)
					OpenBrowser("http://www.blogclient.example/App/PersonalClient/v2/UpgradeFree/");

				return;
			}

			// Copies the user's auto-save preference onto the owning blog before publishing, so
			// the blog's AutoSave matches the client setting for this run.
			drop.OwnerBlog.AutoSave = PersonalClient2.UserConfig.AutoSaveBlogs;

			// The previous cursor is saved and the wait cursor is shown only while
			// drop.PublishBlog runs. The saved cursor is put back as soon as that call returns.
			System.Windows.Forms.Cursor oldCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			drop.PublishBlog(publishMode);

			this.Cursor = oldCursor;
		}

		#endregion

		#region Blog Publish

		/// <summary>
		/// Subscribes ten handlers for a whole-blog publish. Three follow the blog's own publish
		/// (started, progress, stopped), and the rest relay events from the drops the blog
		/// publishes, including their credential requests and article published-state changes.
		/// </summary>
		public void WireBlogPublishBlog(PublishQueueItem qitem)
		{
			string id = qitem.Id.ToString();
			// The cast assumes the target of a Blog-class item is a Blog, and the start dispatch
			// only sends such items here.
			Blog blog = (Blog)qitem.Target;

			// Wire the events
			EventHandler handler1 = new EventHandler(Blog_PublishStarted);
			blog.PublishStarted += handler1;
			QueueEventHandlers.Add(id + "_PublishStarted", handler1);

			Article.ArticleEventHandler handler2 = new Article.ArticleEventHandler(Blog_DropArticlePublishedStateChanged);
			blog.DropArticlePublishedStateChanged += handler2;
			QueueEventHandlers.Add(id + "_DropArticlePublishedStateChanged", handler2);

			StatusUpdateEventHandler handler3 = new StatusUpdateEventHandler(Blog_PublishProgress);
			blog.PublishProgress += handler3;
			QueueEventHandlers.Add(id + "_PublishProgress", handler3);

			Drop.PublishResultsEventHandler handler4 = new Drop.PublishResultsEventHandler(Blog_PublishStopped);
			blog.PublishStopped += handler4;
			QueueEventHandlers.Add(id + "_PublishStopped", handler4);

			Drop.PublishEventHandler handler5 = new Drop.PublishEventHandler(Blog_DropPublishStarted);
			blog.DropPublishStarted += handler5;
			QueueEventHandlers.Add(id + "_DropPublishStarted", handler5);

			StatusUpdateEventHandler handler6 = new StatusUpdateEventHandler(Blog_DropPublishBlogProgress);
			blog.DropPublishBlogProgress += handler6;
			QueueEventHandlers.Add(id + "_DropPublishBlogProgress", handler6);

			StatusUpdateEventHandler handler7 = new StatusUpdateEventHandler(Blog_DropPublishArticleProgress);
			blog.DropPublishArticleProgress += handler7;
			QueueEventHandlers.Add(id + "_DropPublishArticleProgress", handler7);

			Drop.DropLogEventHandler handler8 = new Drop.DropLogEventHandler(Blog_DropLogEvent);
			blog.DropLogEvent += handler8;
			QueueEventHandlers.Add(id + "_DropLogEvent", handler8);

			Drop.PublishResultsEventHandler handler9 = new Drop.PublishResultsEventHandler(Blog_DropPublishStopped);
			blog.DropPublishStopped += handler9;
			QueueEventHandlers.Add(id + "_DropPublishStopped", handler9);

			CredentialsRequestedEventHandler handler10 = new CredentialsRequestedEventHandler(Blog_DropCredentialsRequested);
			blog.DropCredentialsRequested += handler10;
			QueueEventHandlers.Add(id + "_DropCredentialsRequested", handler10);

		}

		/// <summary>
		/// Removes the ten blog handlers by their stored keys. Each key must have been added by
		/// WireBlogPublishBlog for this item id.
		/// </summary>
		public void UnwireBlogPublishBlog(PublishQueueItem qitem)
		{
			string id = qitem.Id.ToString();
			Blog blog = (Blog)qitem.Target;

			// Remove the events
			blog.PublishStarted -= (EventHandler)QueueEventHandlers[id + "_PublishStarted"];
			QueueEventHandlers.Remove(id + "_PublishStarted");

			blog.PublishProgress -= (StatusUpdateEventHandler)QueueEventHandlers[id + "_PublishProgress"];
			QueueEventHandlers.Remove(id + "_PublishProgress");

			blog.PublishStopped -= (Drop.PublishResultsEventHandler)QueueEventHandlers[id + "_PublishStopped"];
			QueueEventHandlers.Remove(id + "_PublishStopped");

			blog.DropPublishStarted -= (Drop.PublishEventHandler)QueueEventHandlers[id + "_DropPublishStarted"];
			QueueEventHandlers.Remove(id + "_DropPublishStarted");

			blog.DropArticlePublishedStateChanged -= (Article.ArticleEventHandler)QueueEventHandlers[id + "_DropArticlePublishedStateChanged"];
			QueueEventHandlers.Remove(id + "_DropArticlePublishedStateChanged");

			blog.DropPublishBlogProgress -= (StatusUpdateEventHandler)QueueEventHandlers[id + "_DropPublishBlogProgress"];
			QueueEventHandlers.Remove(id + "_DropPublishBlogProgress");

			blog.DropPublishArticleProgress -= (StatusUpdateEventHandler)QueueEventHandlers[id + "_DropPublishArticleProgress"];
			QueueEventHandlers.Remove(id + "_DropPublishArticleProgress");

			blog.DropLogEvent -= (Drop.DropLogEventHandler)QueueEventHandlers[id + "_DropLogEvent"];
			QueueEventHandlers.Remove(id + "_DropLogEvent");

			blog.DropPublishStopped -= (Drop.PublishResultsEventHandler)QueueEventHandlers[id + "_DropPublishStopped"];
			QueueEventHandlers.Remove(id + "_DropPublishStopped");

			blog.DropCredentialsRequested -= (CredentialsRequestedEventHandler)QueueEventHandlers[id + "_DropCredentialsRequested"];
			QueueEventHandlers.Remove(id + "_DropCredentialsRequested");

		}

		/// <summary>
		/// Executes a blog publish in a non-blocking manner.
		/// This does NOT run the blog.Publish(mode) method. It provides a wrapper
		/// for safety and ensures the autosave state of the blog is matched with
		/// the personal client app.
		/// Do not call this method, to execute the publish the blog must be 
		/// put on the queue processor (aas PublishQueueItem).
		/// </summary>
		public void PublishBlog(Blog blog, Drop.PublishMode mode)
		{
			// Check if user is registered
			if (!Registration.CheckRegistration(false))
			{
				if (MessageBox.Show(this,
					"PowerBlog Personal Client has expired. Please register.",
					"Expired",
					MessageBoxButtons.OKCancel,
					MessageBoxIcon.Stop
					) == DialogResult.OK)
					OpenBrowser("http://www.blogclient.example/App/PersonalClient/v2/UpgradeFree/");

				return;
			}

			// Same guard and AutoSave sync as the drop overload, but here the setting goes
			// straight onto the blog being published before blog.Publish(mode) runs.
			blog.AutoSave = PersonalClient2.UserConfig.AutoSaveBlogs;

			System.Windows.Forms.Cursor oldCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			blog.Publish(mode);

			this.Cursor = oldCursor;
		}

		#endregion

		#region Article Post Article

		/// <summary>
		/// Subscribes nine handlers for an article post or update. Four cover the article's own
		/// publish and published-state change, and five relay events from drops published as part
		/// of the post, including credential requests.
		/// </summary>
		private void WireArticlePostArticle(PublishQueueItem qitem)
		{
			string id = qitem.Id.ToString();
			Article article = (Article)qitem.Target;

			//Wire new events
			EventHandler startedHandler = new EventHandler(Article_PublishStarted);
			article.PublishStarted += startedHandler;
			QueueEventHandlers.Add(id + "_PublishStarted", startedHandler);

			StatusUpdateEventHandler handler1 = new StatusUpdateEventHandler(Article_PublishProgress);
			article.PublishProgress += handler1;
			QueueEventHandlers.Add(id + "_PublishProgress", handler1);

			Drop.PublishResultsEventHandler handler2 = new Drop.PublishResultsEventHandler(Article_PublishStopped);
			article.PublishStopped += handler2;
			QueueEventHandlers.Add(id + "_PublishStopped", handler2);

			Drop.PublishEventHandler handler3 = new Drop.PublishEventHandler(Article_DropPublishStarted);
			article.DropPublishStarted += handler3;
			QueueEventHandlers.Add(id + "_DropPublishStarted", handler3);

			StatusUpdateEventHandler handler4 = new StatusUpdateEventHandler(Article_DropPublishProgress);
			article.DropPublishProgress += handler4;
			QueueEventHandlers.Add(id + "_DropPublishProgress", handler4);

			Drop.DropLogEventHandler handler5 = new Drop.DropLogEventHandler(Article_DropLogEvent);
			article.DropLogEvent += handler5;
			QueueEventHandlers.Add(id + "_DropLogEvent", handler5);

			Drop.PublishResultsEventHandler handler6 = new Drop.PublishResultsEventHandler(Article_DropPublishStopped);
			article.DropPublishStopped += handler6;
			QueueEventHandlers.Add(id + "_DropPublishStopped", handler6);

			CredentialsRequestedEventHandler handler7 = new CredentialsRequestedEventHandler(Article_DropCredentialsRequested);
			article.DropCredentialsRequested += handler7;
			QueueEventHandlers.Add(id + "_DropCredentialsRequested", handler7);

			// The published-state handler is wired last and unwired last. Its key
			// "<id>_PublishedStateChanged" is used only on article items.
			EventHandler handler8 = new EventHandler(Article_PublishedStateChanged);
			article.PublishedStateChanged += handler8;
			QueueEventHandlers.Add(id + "_PublishedStateChanged", handler8);
		}

		/// <summary>
		/// Removes the nine article handlers by key. It is reached for both Post and Update items,
		/// just as the wire step is.
		/// </summary>
		private void UnwireArticlePostArticle(PublishQueueItem qitem)
		{
			string id = qitem.Id.ToString();
			Article article = (Article)qitem.Target;

			//Remove new events
			article.PublishStarted -= (EventHandler)QueueEventHandlers[id + "_PublishStarted"];
			QueueEventHandlers.Remove(id + "_PublishStarted");

			article.PublishProgress -= (StatusUpdateEventHandler)QueueEventHandlers[id + "_PublishProgress"];
			QueueEventHandlers.Remove(id + "_PublishProgress");

			article.PublishStopped -= (Drop.PublishResultsEventHandler)QueueEventHandlers[id + "_PublishStopped"];
			QueueEventHandlers.Remove(id + "_PublishStopped");

			article.DropPublishStarted -= (Drop.PublishEventHandler)QueueEventHandlers[id + "_DropPublishStarted"];
			QueueEventHandlers.Remove(id + "_DropPublishStarted");

			article.DropPublishProgress -= (StatusUpdateEventHandler)QueueEventHandlers[id + "_DropPublishProgress"];
			QueueEventHandlers.Remove(id + "_DropPublishProgress");

			article.DropLogEvent -= (Drop.DropLogEventHandler)QueueEventHandlers[id + "_DropLogEvent"];
			QueueEventHandlers.Remove(id + "_DropLogEvent");

			article.DropPublishStopped -= (Drop.PublishResultsEventHandler)QueueEventHandlers[id + "_DropPublishStopped"];
			QueueEventHandlers.Remove(id + "_DropPublishStopped");

			article.DropCredentialsRequested -= (CredentialsRequestedEventHandler)QueueEventHandlers[id + "_DropCredentialsRequested"];
			QueueEventHandlers.Remove(id + "_DropCredentialsRequested");

			article.PublishedStateChanged -= (EventHandler)QueueEventHandlers[id + "_PublishedStateChanged"];
			QueueEventHandlers.Remove(id + "_PublishedStateChanged");

		}

		/// <summary>
		/// Executes a post/update article publish for the article in a non-blocking manner.
		/// </summary>
		public void PostArticle(Article article, bool publish)
		{
			// Check if user is registered
			if (!Registration.CheckRegistration(false))
			{
				if (MessageBox.Show(this,
					"PowerBlog Personal Client has expired. Please register.",
					"Expired",
					MessageBoxButtons.OKCancel,
					MessageBoxIcon.Stop
					) == DialogResult.OK)
					OpenBrowser("http://www.blogclient.example/App/PersonalClient/v2/UpgradeFree/");

				return;
			}

			// Syncs AutoSave and clears CancelPublish on the owning blog before queuing, so an
			// earlier cancel request on that blog does not affect this post.
			article.OwnerBlog.AutoSave = PersonalClient2.UserConfig.AutoSaveBlogs;
			article.OwnerBlog.CancelPublish = false;

			// A fresh id names the queue item, and it becomes the prefix of every
			// QueueEventHandlers key used when the item is wired and unwired.
			string itemId = Util.CreateId("QUEUEITEM", 25);
			// The queue item carries the Article.Post(bool) method, found by reflection with that
			// exact signature, plus the article as target and the publish flag as the call's
			// argument. It is classed as Article/Post so the start dispatch wires the article
			// handlers.
			PublishQueueItem qitem = new PublishQueueItem(
															typeof(Article).GetMethod("Post", new Type[] { typeof(bool) }),
															true,
															article,
															QueueItemClass.Article,
															QueueItemAction.Post,
															itemId,
															publish
													);
			// The display text combines title and id. An article titled "Hello" with id 7 shows as
			// "Publish Article: Hello [7]".
			qitem.Text = "Publish Article: " + article.Title + " [" + article.Id + "]";

			// add the queue list
			QueueItems.Add(itemId, qitem);

			// queue the item
			App.PublishQueue.AddQueueItem(qitem);

		}

		/// <summary>
		/// Pushes the editor's content into the article before the editor closes and the post is
		/// queued. With auto-save on, the editor saves; otherwise it only updates the in-memory
		/// article. If registration fails, the editor stays open and nothing is posted. PostArticle
		/// repeats the registration check.
		/// </summary>
		public void PostAndCloseEditor(ArticleEditor editor, Article article, bool publish)
		{
			// Check if user is registered
			if (!Registration.CheckRegistration(false))
			{
				if (MessageBox.Show(this,
					"PowerBlog Personal Client has expired. Please register.",
					"Expired",
					MessageBoxButtons.OKCancel,
					MessageBoxIcon.Stop
					) == DialogResult.OK)
					OpenBrowser("http://www.blogclient.example/App/PersonalClient/v2/UpgradeFree/");

				return;
			}

			// Save an update article drop
			if (PersonalClient2.UserConfig.AutoSaveBlogs)
				editor.Save();
			else
				editor.UpdateToArticle();

			// Close the editor
			this.CloseArticleEditor(editor);

			// Post the new/updated article
			PostArticle(article, publish);
		}

		#endregion

		#region Config Dialogs

		/// <summary>
		/// Displays and manages the blog configuration dialog
		/// </summary>
		public bool ShowBlogConfigurationDialog(Blog blog)
		{
			// Reports false only when the dialog result is Cancel. Any other result, including
			// closing by other means, counts as accepted.
			BlogConfig cDialog = new BlogConfig();
			cDialog.Blog = blog;

			DialogResult result = cDialog.ShowDialog(this);
			if (result == DialogResult.Cancel)
				return false;

			return true;
		}

		/// <summary>
		/// Displays and manages the blog description dialog
		/// </summary>
		public bool ShowBlogDescriptionDialog(Blog blog)
		{
			// Loads the blog's name, description, URL and author fields into a shared description
			// dialog. They are written back only when the user confirms.
			DescriptionDialog dlg = new DescriptionDialog();
			dlg.Text = "Blog Description";

			dlg.Value_Name = blog.Name;
			dlg.Value_Description = blog.Description;
			dlg.BrowseUrl = blog.Url;
			dlg.Author = blog.Author;
			dlg.AuthorEmail = blog.AuthorEmail;
			dlg.AuthorNickname = blog.AuthorNickname;
			dlg.AuthorUrl = blog.AuthorUrl;

			DialogResult result = dlg.ShowDialog(this);

			// A cancel is detected either by the dialog result or by the dialog's own Cancel flag.
			// Either one leaves the blog untouched and returns false.
			if (result == DialogResult.Cancel || dlg.Cancel)
				return false;

			// Each field is assigned only when its value differs, so unchanged fields never have
			// their setters called.
			if (blog.Url != dlg.BrowseUrl)
				blog.Url = dlg.BrowseUrl;

			if (blog.Name != dlg.Value_Name)
				blog.Name = dlg.Value_Name;

			if (blog.Description != dlg.Value_Description)
				blog.Description = dlg.Value_Description;

			if (blog.Author != dlg.Author)
				blog.Author = dlg.Author;

			if (blog.AuthorEmail != dlg.AuthorEmail)
				blog.AuthorEmail = dlg.AuthorEmail;

			if (blog.AuthorNickname != dlg.AuthorNickname)
				blog.AuthorNickname = dlg.AuthorNickname;

			if (blog.AuthorUrl != dlg.AuthorUrl)
				blog.AuthorUrl = dlg.AuthorUrl;

			return true;
		}

		/// <summary>
		/// Displays and manages the drop description dialog
		/// </summary>
		public bool ShowDropDescriptionDialog(Drop drop)
		{
			// Same flow as the blog description dialog, applied to a drop, with its own window
			// title.
			DescriptionDialog dlg = new DescriptionDialog();
			dlg.Text = "Drop Description";

			dlg.Value_Name = drop.Name;
			dlg.Value_Description = drop.Description;
			dlg.BrowseUrl = drop.Url;
			dlg.Author = drop.Author;
			dlg.AuthorEmail = drop.AuthorEmail;
			dlg.AuthorNickname = drop.AuthorNickname;
			dlg.AuthorUrl = drop.AuthorUrl;

			DialogResult result = dlg.ShowDialog(this);

			// Cancel by either route returns false before any drop field is changed.
			if (result == DialogResult.Cancel || dlg.Cancel)
				return false;

			if (drop.Name != dlg.Value_Name)
				drop.Name = dlg.Value_Name;

			if (drop.Description != dlg.Value_Description)
				drop.Description = dlg.Value_Description;

			if (drop.Url != dlg.BrowseUrl)
				drop.Url = dlg.BrowseUrl;

			if (drop.Author != dlg.Author)
				drop.Author = dlg.Author;

			if (drop.AuthorEmail != dlg.AuthorEmail)
				drop.AuthorEmail = dlg.AuthorEmail;

			if (drop.AuthorNickname != dlg.AuthorNickname)
				drop.AuthorNickname = dlg.AuthorNickname;

			if (drop.AuthorUrl != dlg.AuthorUrl)
				drop.AuthorUrl = dlg.AuthorUrl;

			return true;
		}

		/// <summary>
		/// Displays the bug report form
		/// </summary>
		public bool ShowBugReport()
		{
			// Any exception while creating or showing the bug report form is swallowed and
			// reported as false, the same as the user not pressing OK.
			try
			{
				BugReport cDialog = new BugReport();
				return (cDialog.ShowDialog(this) == DialogResult.OK);
			}
			catch
			{
				return false;
			}
		}

		#endregion

		#region ToggleView's

		/// <summary>
		/// Flips the Show Log menu check, stores it in the view settings, then adds the log tab or
		/// closes it to match.
		/// </summary>
		public void ToggleLogView()
		{
			// bMenuToggle is raised for the duration of the toggle and cleared at the end.
			bMenuToggle = true;
			MenuCommand viewLogCmd = MenuCmdByName("View", "Log", "Show Log");
			viewLogCmd.Checked = !viewLogCmd.Checked;
			App.UserViewSettings.DisplayLog = viewLogCmd.Checked;
			// When the log is shown, its tab is added first and then the output tab visibility is
			// rechecked.
			if (viewLogCmd.Checked)
			{
				// show log
				OutputTabs.TabPages.Add(LogTab);
				CheckOutputTabsVisibility();
			}
			else
				CloseOutputTab(LogTab);
			bMenuToggle = false;
		}

		/// <summary>
		/// Flips the hover-highlight menu check, stores it, and applies it to every open article
		/// browser tab.
		/// </summary>
		public void ToggleHoverRows()
		{
			MenuCommand viewHoverRows = MainMenu.MenuCommands["&View"].MenuCommands["&Highlight Hover"];
			viewHoverRows.Checked = !viewHoverRows.Checked;
			App.UserViewSettings.ArticleListHoverRows = viewHoverRows.Checked;

			for (int i = 0; i < DocList.TabPages.Count; i++)
			{
				// The check is an exact type match, so only controls whose runtime type is exactly
				// BlogBrowser are updated, not subclasses.
				if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
				{
					((BlogBrowser)DocList.TabPages[i].Control).HoverRows = viewHoverRows.Checked;
				}
			}
		}

		/// <summary>
		/// Same pattern as hover rows, applied to each browser's preview pane visibility.
		/// </summary>
		public void TogglePreviewPane()
		{
			MenuCommand viewPreviewPane = MainMenu.MenuCommands["&View"].MenuCommands["&Preview Pane"];
			viewPreviewPane.Checked = !viewPreviewPane.Checked;
			App.UserViewSettings.DisplayPreviewPane = viewPreviewPane.Checked;

			for (int i = 0; i < DocList.TabPages.Count; i++)
			{
				if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
				{
					((BlogBrowser)DocList.TabPages[i].Control).ShowPreviewPane = viewPreviewPane.Checked;
				}
			}
		}

		/// <summary>
		/// Stores the flipped AutoPreview setting before each open browser rebuilds its article
		/// list. No value is passed to the browsers; they are only told to reset.
		/// </summary>
		public void ToggleAutoPreview()
		{
			MenuCommand viewAutoPreview = MainMenu.MenuCommands["&View"].MenuCommands["&AutoPreview"];
			viewAutoPreview.Checked = !viewAutoPreview.Checked;
			App.UserViewSettings.AutoPreview = viewAutoPreview.Checked;

			for (int i = 0; i < DocList.TabPages.Count; i++)
			{
				if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
				{
					((BlogBrowser)DocList.TabPages[i].Control).ResetArticleList();
				}
			}
		}

		/// <summary>
		/// The new state comes from the panel's current visibility, not the menu check, and the
		/// menu check is then set to match the panel.
		/// </summary>
		public void ToggleTitlePanelVisibility()
		{
			bool visible = !BlogTitleArea.Visible;
			BlogTitleArea.Visible = visible;
			MenuCommand viewTitlePanel = MainMenu.MenuCommands["&View"].MenuCommands["&Title Panel"];
			viewTitlePanel.Checked = visible;
			App.UserViewSettings.DisplayTitlePanel = viewTitlePanel.Checked;
		}

		/// <summary>
		/// Selects the large or small toolbar icons. Both menu items are set, one checked and one
		/// unchecked, so only one appears selected.
		/// </summary>
		public void SetMainToolbarIconSize(bool large)
		{
			MenuCommand viewSizeSmall = MainMenu.MenuCommands["&View"].MenuCommands["T&oolbar"].MenuCommands["Icon &Size"].MenuCommands["Small"];
			MenuCommand viewSizeLarge = MainMenu.MenuCommands["&View"].MenuCommands["T&oolbar"].MenuCommands["Icon &Size"].MenuCommands["Large"];

			viewSizeLarge.Checked = large;
			viewSizeSmall.Checked = !large;

			if (large)
			{
				MainToolbar.ImageList = Images32;
				App.UserViewSettings.MainToolbarIconSize = IconSize.Large;
			}
			else
			{
				MainToolbar.ImageList = Images16;
				App.UserViewSettings.MainToolbarIconSize = IconSize.Small;
			}
			// The toolbar is resized after its image list changes, so the layout matches the new
			// icon size.
			SizeMainToolbar();
		}

		public void ToggleStatusBarVisibility()
		{
			// Show/Hide status bar
			this.sbStatusBar.Visible = !this.sbStatusBar.Visible;
			// Send to back if being shown only so it stays at bottom
			if (this.sbStatusBar.Visible)
				this.sbStatusBar.SendToBack();
			// Remember view setting
			MenuCommand viewStatusBar = MainMenu.MenuCommands["&View"].MenuCommands["&Status Bar"];
			// The menu check and the stored setting follow the status bar's actual visibility
			// after the flip.
			viewStatusBar.Checked = this.sbStatusBar.Visible;
			App.UserViewSettings.DisplayStatusBar = viewStatusBar.Checked;
		}


		#endregion
	}
}
