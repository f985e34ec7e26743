using System;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using System.Diagnostics;
using System.Resources;
using BlogExtension;
using mshtml;

using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Plops;
using Galvirel.Applications.PowerBlog.BlogObjects.Web;
using Galvirel.Applications.PowerBlog.BlogObjects.Util;

using Galvirel.Util;
using Galvirel.Util.UI;
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.Controls.Options;
using Galvirel.Applications.PowerBlog.Controls.MagicControls;

using Crownwood.Magic.Docking;
using Crownwood.Magic.Menus;
using Crownwood.Magic.Controls;

namespace Galvirel.Applications.PowerBlog.PersonalClient2 {
	public partial class MainForm : Form {
		#region delegates and event handlers

		private void Blog_PlopPublishBlogProgress (object sender, StatusUpdateEventArgs e) {
			Plop plop = null;
			// Takes the first context object whose type derives from Plop. IsSubclassOf is false
			// for Plop itself, so only subclasses match. ContextObjects must be an object array,
			// or the cast throws.
			for (int i = 0; i < ((object []) e.ContextObjects).Length; i++) 
				if (((object []) e.ContextObjects).GetValue(i).GetType().IsSubclassOf(typeof (Plop))) {
					plop = (Plop) ((object [])(e.ContextObjects)).GetValue(i);
					break;
				}

			// The generic "Publishing blog" status and empty statuses are neither logged nor
			// shown. The progress below is still forwarded.
			if (e.Status != "" && e.Status != "Publishing blog") {
				if (plop != null) {
					// Invoke blocks the publishing thread until the UI thread has written the log
					// line, so log entries keep the order of the events.
					Invoke(Log_Delegate, new object[] {"Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish progress in plop \"" + plop.Name + "\" (" + plop.Id + ") [" + e.Progress + "%]: " + e.Status,
														LogLevel.Debug, LogEventSeverity.Information});
				} else {
					Invoke(Log_Delegate, new object[] {"Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish progress in current plop (" + e.Progress + "%): " + e.Status,
														LogLevel.Debug, LogEventSeverity.Information});
				}
				Invoke(SetTempStatusText_Delegate, new object[] {e.Status});
			}
			// A zero progress leaves the bar where it was rather than resetting it.
			if (e.Progress > 0) Invoke(SetProgress_Delegate, new object[] {e.Progress});
		}

		private void Blog_PlopPublishArticleProgress (object sender, StatusUpdateEventArgs e) {
			Article article = null;
			for (int i = 0; i < ((object [])e.ContextObjects).Length; i++)
				if (((object [])e.ContextObjects).GetValue(i).GetType() == typeof (Article)) {
					article = (Article) ((object [])(e.ContextObjects)).GetValue(i);
					break;
				}
			// Without an article in the context, only the status text is updated.
			if (article != null) {
				Invoke(	Log_Delegate, 
						new object[] {	"Article \"" + article.Title + "\" (" + article.Id + ") publish progress in current plop (" + e.Progress + "%): " + e.Status,
										LogLevel.Debug,
										LogEventSeverity.Information
									} 
					);
				// Refreshes the article's row in every open view of its blog while the publish
				// runs.
				Invoke(	UpdateArticle_Delegate, 
						new object[] {	article
									} 
					);
			}
			// This runs even when no article was found, so the status bar always shows the latest
			// message.
			Invoke(	SetTempStatusText_Delegate, 
					new object[] {	e.Status
								}
				);
		}

		private void Blog_PlopLogEvent (object sender, Plop.PlopLogEventArgs e) {
			Invoke(	SetTempStatusText_Delegate, 
					new object[] { e.Message }
				);
			Invoke(	Log_Delegate, 
					new object[] {	"Plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + "): " + e.Message,
									e.LogLevel,
									e.LogEventSeverity
								} 
				);
		}
		private void Blog_PlopPublishStopped (object sender, Plop.PublishResultsEventArgs e) {
			Invoke(	Log_Delegate, 
					new object[] {	"Publishing ended for blog \"" + ((Blog) sender).Name + "\" (" + ((Blog) sender).Id + ") on plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + ").",
									LogLevel.Normal,
									LogEventSeverity.Information
								} 
				);
			// Null and empty details are both skipped. Any other text is logged as an error, even
			// if the plop succeeded.
			if (e.Result.Details != "" && e.Result.Details != null) {
				Invoke(	Log_Delegate, 
						new object[] {	"Plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + "): " + e.Result.Details,
										LogLevel.Normal,
										LogEventSeverity.Error
									} 
					);
			}
		}
		private void Blog_PlopCredentialsRequested (object sender, BlogObjects.Publishing.CredentialsRequestedEventArgs e) {
			ShowCredentialsDialog(e);
		}

		private void Article_PublishStarted (object sender, System.EventArgs e) {
			CurrentStatus = StatusType.PublishingArticle;
			Invoke(	Log_Delegate, 
					new object[] {	"Publishing article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id + ") ...",
									LogLevel.Normal,
									LogEventSeverity.Information
								} 
				);
		}
		private void Article_PublishProgress (object sender, StatusUpdateEventArgs e) {
			CurrentStatus = StatusType.PublishingArticle;
			Invoke(	SetProgress_Delegate, 
					new object[] { e.Progress }
				);
			Invoke(	SetTempStatusText_Delegate, 
					new object[] { e.Status }
				);
			Invoke(	Log_Delegate, 
					new object[] {	"Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id + ") publish progress: " + e.Progress + "% - " + e.Status,
									LogLevel.Debug,
									LogEventSeverity.Information
								} 
				);
		}
		private void Article_PublishStopped (object sender, Plop.PublishResultsEventArgs e) {
			// Only reverts if nothing else has changed the status since the article publish began.
			// This avoids overwriting a newer state.
			if (CurrentStatus == StatusType.PublishingArticle) {
				RevertStatus();
			}
			
			bool postSuccess = e.Result.PostSuccess;
			bool publishSuccess = e.Result.PublishSuccess;
			string publishDetails = e.Result.Details;

			// Publish success is checked first. Post success without publish success counts as a
			// partial result with its own sound. Failing both logs the details and plays the fail
			// sound.
			if (publishSuccess) {
				Invoke(	Log_Delegate, 
						new object[] {	"Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id + ") post and publish completed successfully.",
										LogLevel.Normal,
										LogEventSeverity.Information
									} 
					);
				App.PlayEventSound(App.SoundEvent.ArticlePublishSuccess);
			} else if (postSuccess) {
				Invoke(	Log_Delegate, 
						new object[] {	"Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id + ") publish completed or was stopped.",
										LogLevel.Normal,
										LogEventSeverity.Information
									} 
					);
				App.PlayEventSound(App.SoundEvent.ArticlePublishSemiSuccess);
			} else {
				Invoke(	Log_Delegate, 
						new object[] {	"Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id + ") publish completed or was stopped. " + publishDetails,
										LogLevel.Normal,
										LogEventSeverity.Information
									} 
					);
				App.PlayEventSound(App.SoundEvent.ArticlePublishFail);
			}
			Invoke(	SetTempStatusText_Delegate, 
					new object[] { "Publish article ended." }
				);
			// Saves after the log and sound, so a slow save does not delay the user's feedback.
			if (UserConfig.AutoSaveBlogs) ((Article) sender).OwnerBlog.Save();
		}
		private void Article_PlopPublishStarted (object sender, Plop.PublishEventArgs e) {
			Invoke(	Log_Delegate, 
					new object[] {	"Starting publish of article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id + ") to plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + ").",
									LogLevel.Normal,
									LogEventSeverity.Information
								} 
				);
		}
		private void Article_PlopPublishProgress (object sender, StatusUpdateEventArgs e) {
			// Same filtering as the blog handler: the generic "Publishing blog" status and empty
			// statuses are not logged.
			if (e.Status != "" && e.Status != "Publishing blog") {
				Invoke(	Log_Delegate, 
						new object[] {	"Article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id + ") publish progress in current plop (" + e.Progress + "%): " + e.Status,
										LogLevel.Debug,
										LogEventSeverity.Information
									} 
					);
				Invoke(	SetTempStatusText_Delegate, 
						new object[] {	e.Status
									}
					);
			}
			// Zero progress is skipped so the bar does not jump back between plop stages.
			if (e.Progress > 0) {
				Invoke(SetProgress_Delegate, 
					new object[] { e.Progress });
			}
		}
		private void Article_PlopLogEvent (object sender, Plop.PlopLogEventArgs e) {
			Invoke(	Log_Delegate, 
					new object[] {	"Plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + "): " + e.Message,
									e.LogLevel,
									e.LogEventSeverity
								} 
				);
		}
		private void Article_PlopPublishStopped (object sender, Plop.PublishResultsEventArgs e) {
			// Details may be null; concatenation then just leaves the message's tail empty.
			string details = e.Result.Details;
			Invoke(	Log_Delegate, 
					new object[] {	"Publishing ended for article \"" + ((Article) sender).Title + "\" (" + ((Article) sender).Id + ") on plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + "). " + details,
									LogLevel.Normal,
									LogEventSeverity.Information
								} 
				);
		}
		private void Article_PlopCredentialsRequested (object sender, CredentialsRequestedEventArgs e) {
			ShowCredentialsDialog(e);
		}
		#endregion

		#region event handlers

		private void MainToolbar_MouseUp(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				PopupMenu popup = new PopupMenu();
				// The popup reuses the existing View > Toolbar commands, so enabled and checked
				// states match the main menu.
				MenuCommand menu = MenuCmdByName(new string[2]{"View", "Toolbar"});
				for (int i = 0; i < menu.MenuCommands.Count;i++)
					popup.MenuCommands.Add(menu.MenuCommands[i]);
				Control c = (Control) sender;
				Point p = c.PointToScreen(new Point(0, 0));
				// Converts the client click point to screen coordinates. For example, a control at
				// screen (100,200) clicked at (5,7) opens the popup at (105,207).
				popup.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
			}
		}

		void BlogTree_TreeUpdated(object sender, EventArgs e) {
			UpdateView();
		}

		void BlogTree_BlogNameChanged(object sender, BasicBlogEventArgs e) {
			if (SelectedBlogBrowser != null && SelectedBlogBrowser.Blog == e.Blog) BlogTitle.Text = (string) e.Value;
		}

		void BlogTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			TreeNode tn = BlogTree.GetNodeAt(e.X, e.Y);
			// Every test below runs in turn, so a node matching more than one test opens more than
			// one popup.
			if (e.Button == MouseButtons.Right) switch (true) {
				case true:
					if (BlogTree.IsBlogNode(tn)) {
						// The node is selected first so the menu commands act on the clicked node.
						// GetNodeAt returns null when no node is under the cursor.
						if (tn != null) BlogTree.SelectedNode = tn;
						PopupMenu popup2 = new PopupMenu();
						MenuCommand menu = MenuCmdByName(new string[] {"Blog"});
						for (int i = 0; i < menu.MenuCommands.Count; i++)
							popup2.MenuCommands.Add(menu.MenuCommands[i]);
						Control c = (Control) sender;
						Point p = c.PointToScreen(new Point(0, 0));
						popup2.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
					}
					// For Articles and Deleted Articles nodes the selection is left unchanged
					// before the Blog menu is shown.
					if (BlogTree.IsArticlesNode(tn) || BlogTree.IsDeletedArticlesNode(tn)) {
						PopupMenu popup2 = new PopupMenu();
						MenuCommand menu = MenuCmdByName(new string[] {"Blog"});
						for (int i = 0; i < menu.MenuCommands.Count; i++)
							popup2.MenuCommands.Add(menu.MenuCommands[i]);
						Control c = (Control) sender;
						Point p = c.PointToScreen(new Point(0, 0));
						popup2.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
					}
					if (BlogTree.IsPlopNode(tn) || BlogTree.IsPlopsNode(tn)) {
						if (tn != null) BlogTree.SelectedNode = tn;
						PopupMenu popup2 = new PopupMenu();
						MenuCommand menu = MenuCmdByName(new string[] {"Plop"});
						for (int i = 0; i < menu.MenuCommands.Count; i++)
							popup2.MenuCommands.Add(menu.MenuCommands[i]);
						Control c = (Control) sender;
						Point p = c.PointToScreen(new Point(0, 0));
						popup2.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
					}
					if (BlogTree.IsScriptNode(tn) || BlogTree.IsScriptsNode(tn)) {
						if (tn != null) BlogTree.SelectedNode = tn;
						PopupMenu popup2 = new PopupMenu();
						MenuCommand menu = MenuCmdByName(new string[] {"Plop", "Scripts"});
						for (int i = 0; i < menu.MenuCommands.Count; i++)
							popup2.MenuCommands.Add(menu.MenuCommands[i]);
						Control c = (Control) sender;
						Point p = c.PointToScreen(new Point(0, 0));
						popup2.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
					}
					if (BlogTree.IsTemplateNode(tn) || BlogTree.IsTemplatesNode(tn)) {
						if (tn != null) BlogTree.SelectedNode = tn;
						PopupMenu popup2 = new PopupMenu();
						MenuCommand menu = MenuCmdByName(new string[] {"Plop", "Templates"});
						for (int i = 0; i < menu.MenuCommands.Count; i++)
							popup2.MenuCommands.Add(menu.MenuCommands[i]);
						Control c = (Control) sender;
						Point p = c.PointToScreen(new Point(0, 0));
						popup2.TrackPopup(new Point(p.X + e.X, p.Y + e.Y));
					}
					break;
			} else if (e.Button == MouseButtons.Left && tn != null) {
				if (BlogTree.IsPlopNode(tn)) {
					// Switches to the first tab showing the node's blog, then opens its plop view.
					// If no tab shows that blog, nothing changes.
					for (int i = 0; i < DocList.TabPages.Count; i++) {
						if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser)) {
							BlogBrowser browser = (BlogBrowser) DocList.TabPages[i].Control;
							if (browser.Blog == BlogTree.BlogFromNode(tn)) {
								DocList.SelectedIndex = i;
								browser.CurrentView = BlogBrowser.BlogBrowserView.Plop;
								browser.SelectedPlop = BlogTree.PlopFromNode(tn);
								break;
							}
						}
					}
				} else if (BlogTree.IsArticlesNode(tn) || BlogTree.IsDeletedArticlesNode(tn)) {
					// Raises the select logic by hand. Clicking a node that is already selected
					// raises no AfterSelect, so this makes a second click reopen the list.
					TreeViewEventArgs ee = new TreeViewEventArgs(tn, TreeViewAction.ByMouse);
					BlogTree_AfterSelect(sender, ee);
				}
			}
		}
		#endregion

		/// <summary>
		/// A new delegate is built on every read. It is bound to App.fMainForm, not to this
		/// instance, and looks up its target by the name "__UpdateArticle", so renaming that method
		/// fails only at run time.
		/// </summary>
		private Delegate UpdateArticle_Delegate {
			get { 
				return System.Delegate.CreateDelegate(
					typeof(__UpdateArticle_Delegate), 
					App.fMainForm, 
					"__UpdateArticle"
					);
			}
		}
		/// <summary>
		/// Marshals the update to the UI thread, so any thread may call this; the caller waits
		/// until it is done.
		/// </summary>
		public void UpdateArticle (Article art) {
			Invoke(UpdateArticle_Delegate,
				new object [] {
					art
				}
			);
		}
		/// <summary>
		/// Must run on the UI thread. It updates every open BlogBrowser tab that shows the
		/// article's blog.
		/// </summary>
		private void __UpdateArticle (Article art) {
			for (int i = 0; i < DocList.TabPages.Count; i++) {
				if (DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser)) {
					BlogBrowser browser = (BlogBrowser) DocList.TabPages[i].Control;
					if (browser.Blog == art.OwnerBlog) {
						try {
							// A failure in one view is ignored, so the remaining tabs are still
							// updated.
							browser.ResetArticleListRow(art);
						} catch {}
					}
				}
			}
		}
	}
}
