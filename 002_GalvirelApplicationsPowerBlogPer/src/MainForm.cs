using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using System.Web;

using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Data;
using Galvirel.Applications.PowerBlog.BlogObjects.Util;

using Galvirel.Applications.PowerBlog.Controls;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Docking;

using Microsoft.Win32;

using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public partial class MainForm : System.Windows.Forms.Form
	{

		private void BlogTree_DoubleClick(object sender, System.EventArgs e)
		{
			TreeNode node = BlogTree.SelectedNode;
			if(BlogTree.IsBlogNode(node))
				OpenBlog(BlogTree.BlogFromNode(BlogTree.SelectedNode));
			// Expand-only nodes open their editor only when they were collapsed, so
			// double-clicking an expanded node does not open it again.
			if(BlogTree.IsPlopNode(node) && !(node.IsExpanded))
			{
				node.Expand();
				Plop plop = BlogTree.PlopFromNode(node);
				ShowPlopConfigUI(plop);
			}
			if(BlogTree.IsPlopTemplatesNode(node) && !(node.IsExpanded))
			{
				node.Expand();
				ShowTemplateEditor(node);
			}
			if(BlogTree.IsTemplateNode(node))
				ShowTemplateEditor(node);

			// Unlike the plop and templates nodes, the scripts node opens its editor on every
			// double-click, expanded or not.
			if(BlogTree.IsScriptsNode(node))
			{
				node.Expand();
				ShowScriptEditor(node);
			}
			if(BlogTree.IsPlopScriptNode(node))
				ShowScriptEditor(node);
		}

		private void mnuRemoveBlog_Click(object sender, System.EventArgs e) 
		{
			Blog blog;
			string id;
			try
			{
				id = BlogTree.SelectedNode.Tag.ToString();
				// Drops the last 6 characters of the node tag to get the blog id; a tag shorter
				// than 6 characters throws, and the empty catch below swallows that along with a
				// missing selection or an id not in LoadedBlogs.
				id = id.Substring(0, id.Length - 6);
				blog = (Blog)this.LoadedBlogs[id];
				this.QueryRemoveBlog(blog);
			}
			catch{}
		}

		public void QueryRemoveBlog(Blog blog)
		{
			DialogResult result = MessageBox.Show(this, "Remove this blog from your list?", "Remove blog?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
			// Any result other than Cancel proceeds; with OKCancel buttons that means only OK.
			if(result != DialogResult.Cancel)
			{
				if(blog.Dirty)
				{
					if(UserConfig.AutoSaveBlogs == true)
						blog.Save();
					else
					{
						// Cancel here aborts the whole removal even though the user already
						// confirmed it; No removes the blog without saving.
						DialogResult querySaveResult = MessageBox.Show(this, "Save blog before removing it?", "Save blog?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
						if(querySaveResult == DialogResult.Cancel)
							return;
						if(querySaveResult == DialogResult.Yes)
							blog.Save();
					}
				} 

				// check if blog is in blogbrowser, remove it if it is
				for(int i=0;i < DocList.TabPages.Count; i++)
				{
					// Closing a page shifts later pages down one index, so i is stepped back after
					// each close to avoid skipping the page that moves into slot i.
					if(DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser) && ((BlogBrowser)DocList.TabPages[i].Control).Blog == blog)
					{
						CloseDocListPage(i);
						i--;
					}
				}
				
				// The blog leaves LoadedBlogs only after its tabs are closed, and the tree is
				// rebuilt last so it no longer shows the removed blog.
				this.LoadedBlogs.Remove(blog);
				BlogTree.UpdateTree();
			}
		}
		
		private void BlogTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void BlogTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				bool showError = false;
				TreeNode node = BlogTree.SelectedNode;

				if(BlogTree.IsArticlesNode(node))
				{
					this.OpenBlog(BlogTree.BlogFromNode(node));
					// OpenBlog is expected to leave the blog's browser selected; if the selected
					// browser is missing or shows another blog, showError is set.
					if(this.SelectedBlogBrowser != null)
						if(this.SelectedBlogBrowser.Blog == BlogTree.BlogFromNode(node))
						{
							ArticleFilter f = this.SelectedBlogBrowser.Filter;
							// The filter is compared by its description, so an existing "all
							// non-deleted" filter is kept and the browser is not refiltered.
							if(f.Description != "all non-deleted")
							{
								f = new ArticleFilter();
								f.ShowDeleted = false;
								f.ShowUndeleted = true;
								f.Description = "all non-deleted";
								this.SelectedBlogBrowser.Filter = f;
							}
							this.SelectedBlogBrowser.CurrentView = BlogBrowser.BlogBrowserView.Article;
						}
						else
							showError = true;
					else
						showError = true;
				}
				else if(BlogTree.IsDeletedArticlesNode(node))
				{
					this.OpenBlog(BlogTree.BlogFromNode(node));
					if(this.SelectedBlogBrowser != null)
						if(this.SelectedBlogBrowser.Blog == BlogTree.BlogFromNode(node))
						{
							ArticleFilter f = this.SelectedBlogBrowser.Filter;
							if(f.Description != "all deleted")
							{
								// This filter gets no Description, so the check against "all
								// deleted" above never matches it and the filter is rebuilt on
								// every selection.
								f = new ArticleFilter();
								f.ShowDeleted = true;
								f.ShowUndeleted = false;
								this.SelectedBlogBrowser.Filter = f;
							}
							this.SelectedBlogBrowser.CurrentView = BlogBrowser.BlogBrowserView.Article;
						}
						else
							showError = true;
					
					// Only checked in the deleted-articles branch; the flag set in the articles
					// branch is never shown.
					if(showError == true)
						MessageBox.Show(this, "Error: Couldn't match up selected blog with visible blog. BlogTree_DoubleClick", "Error! Report me!");
				}
				UpdateView();
			}
			catch{}
		}


		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			this.RevertStatus(StatusType.EditingArticle);
		}

		private void BlogTree_AfterExpand(object sender, TreeViewEventArgs e)
		{
			if(BlogTree.IsBlogNode(e.Node))
				e.Node.ImageIndex = MainForm.ICON_BLOG_OPEN;
		}

		private void BlogTree_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			if(BlogTree.IsBlogNode(e.Node))
				e.Node.ImageIndex = MainForm.ICON_BLOG_CLOSED;
		}


		private void TemplateEditor(object sender, EventArgs e) 
		{
			try
			{
				// Editors are keyed by their owner plop's id, so only one template editor per plop
				// is tracked; a failed removal is logged as a warning, not thrown.
				OpenedTemplateEditors.Remove(((TemplateEditor)sender).OwnerPlop.Id);
			}
			catch(Exception ex) 
			{
				Log(ex.Message + "\r\n" + ex.StackTrace, LogLevel.Warning);
			}
		}

		private void ScriptEditor_Closed(object sender, EventArgs e) 
		{
			try
			{
				OpenedScriptEditors.Remove(((ScriptEditor)sender).OwnerPlop.Id);
			}
			catch(Exception ex) 
			{
				Log(ex.Message + "\r\n" + ex.StackTrace, LogLevel.Warning);
			}
		}

		private void TemplateEditor_Saved(object sender, EventArgs e) 
		{
			UpdateBlogTree();
		}

		private void ScriptEditor_Saved(object sender, EventArgs e) 
		{
			UpdateBlogTree();
		}

		private void BlogTree_Enter(object sender, System.EventArgs e)
		{
			SelectedControl = BlogTree;
		}
		private bool IsWebSiteNode(TreeNode node) 
		{
			if(node == null)
				return false;
			
			// A website node carries the web image but is not a folder, so a folder sharing the
			// same image is excluded.
			if(!IsWebSiteFolder(node) && node.ImageIndex == MainForm.IMG_WEB)
				return true;

			return false;
		}	

		private bool IsWebSiteFolder(TreeNode node) 
		{
			if(node == null)
				return false;
			if(node.Tag == null)
				return false;
			string id = node.Tag.ToString();
			// Requires the tag to be longer than the suffix, so a tag of exactly "_FOLDER" is not
			// a folder; e.g. "site1_FOLDER" (12 chars) matches on its last 7 characters.
			if(id.Length > 7 && id.Substring(id.Length-7) == "_FOLDER")
				return true;
			else
				return false;
		}

		private void WebTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{

		}


		/// <summary>
		/// Returns the node's own tag for a website node, otherwise the tag of its first website
		/// child; a node with no tag falls back to its text, and "" means no URL was found. Throws
		/// if node is null.
		/// </summary>
		public string WebTreeUrl(TreeNode node) 
		{
			if(node.Tag == null)
				return node.Text;
			if(IsWebSiteNode(node))
				return node.Tag.ToString();

			// Only direct children are searched, not deeper descendants.
			for(int i=0;i < node.Nodes.Count;i++)
				if(IsWebSiteNode(node.Nodes[i]))
					return node.Nodes[i].Tag.ToString();
			return "";
		}

		private void WebTree_AfterExpand(object sender, TreeViewEventArgs e)
		{
			// Swaps the closed/open folder icons on expand and collapse; only nodes showing that
			// exact icon are touched.
			if(e.Node.ImageIndex == 64)
				e.Node.ImageIndex = 65;
		}

		private void WebTree_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			if(e.Node.ImageIndex == 65)
				e.Node.ImageIndex = 64;
		}
		/// <summary>
		/// Built fresh on each read from the tabs that hold a BlogBrowser, so a blog open in
		/// several tabs appears once per tab.
		/// </summary>
		public BlogCollection OpenBlogs
		{
			get
			{
				BlogCollection bc = new BlogCollection();
				for(int i=0;i < this.DocList.TabPages.Count; i++)
				
					if(this.DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
						bc.Add(((BlogBrowser)this.DocList.TabPages[i].Control).Blog);
					
				return bc;
			}
		}



		private void Rss_SynchronizeStarted(object sender, Plop.PlopEventArgs e)
		{
			string str = "Synchronizing " + e.Plop.OwnerBlog.Name;
			// Invoke marshals to the UI thread because these events are raised by the sync worker;
			// a call made before the form handle exists throws.
			Invoke(this.Log_Delegate, new object[]{str});
			Invoke(this.SetTempStatusText_Delegate, new object[]{str});
		}

		private void Rss_SynchronizeProgress(object sender, StatusUpdateEventArgs e)
		{}

		private void Rss_SynchronizeStopped(object sender, Plop.PlopEventArgs e)
		{
			string str = "Synchronization ended for " + e.Plop.OwnerBlog.Name;
			Invoke(this.Log_Delegate, new object[]{str});
			Invoke(this.SetTempStatusText_Delegate, new object[]{str});
		}



		private void Plop_PublishBlogStarted(object sender, Plop.PublishEventArgs e)
		{
			Blog_PlopPublishStarted(((Plop)sender).OwnerBlog, e);
		}

		private void Plop_LogEvent(object sender, Plop.PlopLogEventArgs e) 
		{
			Blog_PlopLogEvent(sender, e);
		}

		private void Plop_PublishBlogProgress(object sender, StatusUpdateEventArgs e) 
		{
			Blog_PlopPublishBlogProgress(((Plop)sender).OwnerBlog, e);
		}

		private void Plop_CredentialsRequested(object sender, CredentialsRequestedEventArgs e) 
		{
			ShowCredentialsDialog(e);
		}

		private void Plop_PublishBlogStopped(object sender, Plop.PublishResultsEventArgs e) 
		{
			Blog_PlopPublishStopped(((Plop)sender).OwnerBlog, e);
		}

		private void Plop_RemovePostStarted(object sender, EventArgs e)
		{			
			// CurrentStatus and StatusText are set directly here, while progress goes through
			// Invoke; this handler therefore assumes it runs on the UI thread.
			CurrentStatus = StatusType.RemovingArticle;
			StatusText = "Removing article";
			Invoke(SetProgress_Delegate, new object[]{20});
		}

		private void Plop_RemovePostProgress(object sender, StatusUpdateEventArgs e)
		{
			// Progress and completion are ignored unless the status is still the one this
			// operation set, so a later operation that took over the status bar is not
			// overwritten.
			if(CurrentStatus == StatusType.RemovingArticle)
			{
				Invoke(SetProgress_Delegate, new object[]{e.Progress});
				StatusText = e.Status;
			}
		}

		private void Plop_RemovePostComplete(object sender, EventArgs e)
		{			
			if(CurrentStatus == StatusType.RemovingArticle)
			{
				Invoke(SetProgress_Delegate, new object[]{0});
				RevertStatus();
				StatusText = "Remove post completed";
			}
		}

		private void Plop_ImportStarted(object sender, DescribedEventArgs e)
		{
			Plop plop = (Plop)sender;
			CurrentStatus = StatusType.PlopImporting;
			StatusText = "Importing from plop " + plop.Name;
			Invoke(this.Log_Delegate, new object[]{"Plop \"" + plop.Name + "\" (" + plop.Id + "): " + e.Description, LogLevel.Normal, LogEventSeverity.Normal});
		}

		private void Plop_ImportProgress(object sender, StatusUpdateEventArgs e)
		{
			if(CurrentStatus == StatusType.PlopImporting)
			{
				Invoke(SetProgress_Delegate, new object[]{e.Progress});
				StatusText = e.Status;
			}
		}
		private void Plop_ImportStopped(object sender, DescribedEventArgs e)
		{
			Plop plop = (Plop)sender;
			// Reverts only if the status is still PlopImporting; the progress reset, log entry and
			// sound happen either way.
			this.RevertStatus(StatusType.PlopImporting);
			Invoke(SetProgress_Delegate, new object[]{0});
			Invoke(this.Log_Delegate, new object[]{"Import completed for plop \"" + plop.Name + "\" (" + plop.Id + "). " + e.Description, LogLevel.Normal, LogEventSeverity.Normal});
			StatusText = "Import complete.";
			App.PlayEventSound(App.SoundEvent.ImportComplete);
		}

		private void Plop_ExportStarted(object sender, EventArgs e)
		{
			Plop plop = (Plop)sender;
			CurrentStatus = StatusType.PlopExporting;
			StatusText = "Exporting using plop " + plop.Name;
		}

		private void Plop_ExportProgress(object sender, StatusUpdateEventArgs e)
		{
			if(CurrentStatus == StatusType.PlopExporting)
			{
				Invoke(SetProgress_Delegate, new object[]{e.Progress});
				StatusText = e.Status;
			}
		}

		private void Plop_ExportComplete(object sender, EventArgs e)
		{			
			if(CurrentStatus == StatusType.PlopExporting)
			{
				Invoke(SetProgress_Delegate, new object[]{0});
				RevertStatus();
				StatusText = "Export completed";
			}
		}

		private void Plop_ModifyAssetStarted(object sender, EventArgs e)
		{
			Plop plop = (Plop)sender;
			CurrentStatus = StatusType.ModifyingPlopAsset;
			StatusText = "Modifying asset for " + plop.Name;
		}

		private void Plop_ModifyAssetProgress(object sender, StatusUpdateEventArgs e)
		{
			if(CurrentStatus == StatusType.ModifyingPlopAsset)
			{
				Invoke(SetProgress_Delegate, new object[]{e.Progress});
				StatusText = e.Status;
			}
		}

		private void Plop_ModifyAssetStopped(object sender, EventArgs e)
		{			
			if(CurrentStatus == StatusType.ModifyingPlopAsset)
			{
				Invoke(SetProgress_Delegate, new object[]{0});
				RevertStatus();
				StatusText = "Completed";
			}
		}

		private void sbStatusBar_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
		{
			if(sbdevent.Panel == StatusProgressBar)
				PaintStatusProgressBar(sbdevent);
		}



		#region Synchronize Events

		private void Blog_PlopSynchronizeStarted(object sender, Plop.PlopEventArgs e)
		{
			Invoke(this.Log_Delegate, new object[]{"Synchronizing blog \"" + ((Blog)sender).Name + "\" with plop \"" + e.Plop.Name + "\""});
		}

		private void Blog_PlopSynchronizeProgress(object sender, StatusUpdateEventArgs e)
		{
			Plop plop = null;
			// ContextObjects must be an object[]; the last element of exact type Plop wins,
			// subclasses are not matched, and a null element throws.
			for(int i=0;i < ((object[])e.ContextObjects).Length;i++)
				if(((object[])e.ContextObjects)[i].GetType() == typeof(Plop))
					plop = (Plop)((object[])e.ContextObjects).GetValue(i);
			// A progress of 0 or less means no percentage is known, so only the status text is
			// logged.
			if(e.Progress > 0) // just show status if we don't have a % progress
				if(plop != null)
					Invoke(this.Log_Delegate, new object[]{"Blog " + ((Blog)sender).Name + " synchronization with plop " + plop.Name + " progress (" + e.Progress + "%): " + e.Status});
				else
					Invoke(this.Log_Delegate, new object[]{"Blog " + ((Blog)sender).Name + " synchronization with a plop progress (" + e.Progress + "%): " + e.Status});
			else
				if(plop != null)
					Invoke(this.Log_Delegate, new object[]{"Blog " + ((Blog)sender).Name + " synchronization with plop " + plop.Name + " progress: " + e.Status});
				else
					Invoke(this.Log_Delegate, new object[]{"Blog " + ((Blog)sender).Name + " synchronization with a plop progress: " + e.Status});	
		}

		private void Blog_PlopSynchronizeStopped(object sender, Plop.PlopEventArgs e)
		{
			Invoke(this.Log_Delegate, new object[]{"Blog \"" + ((Blog)sender).Name + "\" synchronization with plop \"" + e.Plop.Name + "\" ended.", LogLevel.Verbose, LogEventSeverity.Normal});		
		}
		#endregion

		#region Blog events
		private void Blog_OtherLogEvent(object sender, Galvirel.Applications.PowerBlog.BlogObjects.LogEventArgs e)
		{
			string message = e.Message;
			// A null Function differs from "" and still gets appended.
			if(e.Function != "")
				message += ": (" + e.Function + ") ";
			Invoke(this.Log_Delegate, new object[]{message, e.LogLevel, e.LogEventSeverity});
			
		}
		private void Blog_PublishStarted(object sender, EventArgs e)
		{
			CurrentStatus = StatusType.PublishingBlog;
			Invoke(this.Log_Delegate, new object[]{"Publishing blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") ...", LogLevel.Normal, LogEventSeverity.Normal});
		}

		private void Blog_PlopArticlePublishedStateChanged(object sender, Article.ArticleEventArgs e) 
		{
			UpdateArticle(e.Article);
		}
		

		private void Blog_PublishProgress(object sender, StatusUpdateEventArgs e)
		{
			// unused
		}

		private void Blog_ArticlePublishProgress(object sender, StatusUpdateEventArgs e)
		{
			// Sets the publishing status on each progress event, so Blog_PublishStopped can revert
			// it even if a different status took over in between.
			CurrentStatus = StatusType.PublishingBlog;
			Invoke(SetProgress_Delegate, new object[]{e.Progress});
			Invoke(SetTempStatusText_Delegate, new object[]{e.Status});
			Invoke(this.Log_Delegate, new object[]{"Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish progress: " + e.Progress + "% - " + e.Status, LogLevel.Verbose, LogEventSeverity.Normal});
		}
		
		private void Blog_PublishStopped(object sender, Plop.PublishResultsEventArgs e)
		{			
			if(CurrentStatus == StatusType.PublishingBlog)
				RevertStatus();
			// PublishSuccess is checked first; PostSuccess alone counts as partial success, and
			// neither means failure with the details logged.
			bool success = e.Result.PublishSuccess;
			bool sync = e.Result.PostSuccess;
			if(success == true)
			{
				Invoke(this.Log_Delegate, new object[]{"Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish completed successfully.", LogLevel.Normal, LogEventSeverity.Normal});
				App.PlayEventSound(App.SoundEvent.BlogPublishSuccess);
			}
			else if(sync == true)
			{
				Invoke(this.Log_Delegate, new object[]{"Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish completed or was stopped.", LogLevel.Normal, LogEventSeverity.Normal});
				App.PlayEventSound(App.SoundEvent.BlogPublishSemiSuccess);
			}
			else
			{
				string s = e.Result.Details;
				Invoke(this.Log_Delegate, new object[]{"Blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") publish completed or was stopped. " + s, LogLevel.Normal, LogEventSeverity.Normal});
				// Details are logged twice on failure: inline above, then again as a warning when
				// not empty.
				if(e.Result.Details != "" && e.Result.Details != null)
					Invoke(this.Log_Delegate, new object[]{e.Result.Details, LogLevel.Normal, LogEventSeverity.Warning});
				App.PlayEventSound(App.SoundEvent.BlogPublishFail);
			}
			Invoke(this.SetTempStatusText_Delegate, new object[]{"Blog publish ended."});
		}

		#endregion
		#region Article (Remove) Events

		private void Blog_PlopPublishStarted(object sender, Plop.PublishEventArgs e)
		{
			Invoke(this.Log_Delegate, new object[]{"Starting publish of blog \"" + ((Blog)sender).Name + "\" (" + ((Blog)sender).Id + ") to plop \"" + e.Plop.Name + "\" (" + e.Plop.Id + ").", LogLevel.Normal, LogEventSeverity.Normal});
		}
		#endregion
	}

}
