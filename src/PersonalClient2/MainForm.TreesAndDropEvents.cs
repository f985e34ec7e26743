/*
 * Keeps the web-site tree and the blog tree in step with their data, sends double-clicks and
 * selections on the blog tree to blog browsers and drop, template and script editors, and turns
 * drop and blog events into log lines, status text, progress and sounds. Web-site nodes and
 * folders are told apart by image index and by a tag suffix, and the image swaps on expand and
 * collapse rely on the same indexes. The import, export, remove and asset-change handlers share
 * CurrentStatus: the Started handler sets it, and the other handlers check it first, except
 * ImportStopped, which always reverts. Many handlers run their delegates through this.Invoke,
 * which runs them on the form's UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Web;
using mshtml;


using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.Controls;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region public methods
		/// <summary>
		/// Reads _WebSites collection and synchronized
		/// it with WebTree component
		/// </summary>
		public void UpdateWebSiteTree()
		{
			// Nodes are only appended for indexes past the current node count; existing nodes are
			// never renamed or removed. For example, with 3 sites and 2 nodes only site index 2
			// gets a node, so this assumes WebSites only grows at its end.
			for (int i=0; i<WebSites.Count; i++)
			{
				if (WebTree.Nodes.Count<=i)
				{
					// The collection value becomes the node's tag (the URL) and its key becomes
					// the node text.
					TreeNode newNode = CreateWebSiteNode(WebSites[i], WebSites.GetKey(i));
					WebTree.Nodes.Add(newNode);
				}
			}
		}
		
		public TreeNode CreateWebSiteNode(string url, string name)
		{
			// The URL goes in Tag, and the IMG_WEB image is what IsWebSiteNode later checks.
			TreeNode ret = new TreeNode(name, IMG_WEB, IMG_WEB);
			ret.Tag = url;
			return ret;
		}

		public TreeNode CreateWebSiteFolder(string name)
		{
			// Image 64 is the closed-folder image that WebTree_AfterExpand swaps to 65. The
			// "_FOLDER" suffix is what IsWebSiteFolder tests; a folder named "News" gets the tag
			// "News_FOLDER".
			TreeNode ret = new TreeNode(name, 64, 64);
			ret.Tag = name+"_FOLDER";
			return ret;
		}

		public void UpdateBlogTree()
		{
			BlogTree.UpdateTree();
		}

		public void ShowDropConfigUI(Drop drop)
		{
			// The editor-request handlers are attached only while the configuration window is up,
			// so the drop's requests to open a script or template editor reach this form during
			// that call.
			drop.ShowScriptEditor += new DescribedEventHandler(Drop_ShowScriptEditor);
			drop.ShowTemplateEditor += new DescribedEventHandler(Drop_ShowTemplateEditor);
			try
			{
				drop.ShowConfigUI(true,this);
			}
			catch (Exception e)
			{
				// An exception whose message starts with "Specified method" and contains "not
				// supported" counts as the drop having no configuration window; any other
				// exception is shown as an error.
				if (e.Message.IndexOf("Specified method")==0 && e.Message.IndexOf("not supported")>-1)
					MessageBox.Show(this,"This drop type ("+drop.GetType().Name+") doesn't have a configuration window.","Cannot configure",MessageBoxButtons.OK,MessageBoxIcon.Information);
				else
					MessageBox.Show(this,e.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			// The handlers are detached after the try/catch, so this runs whether or not
			// ShowConfigUI threw. Removing a new delegate instance works because delegates compare
			// equal by target and method.
			drop.ShowTemplateEditor -= new DescribedEventHandler(Drop_ShowTemplateEditor);
			drop.ShowScriptEditor -= new DescribedEventHandler(Drop_ShowScriptEditor);
		}
		#endregion

		#region private methods
		//template stuff
		private void Drop_ShowScriptEditor(object sender, DescribedEventArgs e)
		{
			// Opens the editor for the drop that raised the event. If a script name was given it
			// is selected; a failed lookup is swallowed and the editor stays open without that
			// selection.
			Drop currentDrop = (Drop)sender;

			ScriptEditor scriptEditor = ShowScriptEditor(currentDrop);
			if (e.Description!="")
			{
				try
				{
					scriptEditor.CurrentScript = currentDrop.Scripts[e.Description];
				}
				catch
				{}
			}
		}

		private void Drop_ShowTemplateEditor(object sender, DescribedEventArgs e)
		{
			// Same flow as Drop_ShowScriptEditor, but for templates: a failed lookup by name
			// leaves the editor open without that template selected.
			Drop currentDrop = (Drop)sender;

			TemplateEditor templateEditor = ShowTemplateEditor(currentDrop);
			if (e.Description!="")
			{
				try
				{
					templateEditor.CurrentTemplate = currentDrop.Templates[e.Description];
				}
				catch
				{}
			}
		}
		#endregion

		#region event handlers
		private void BlogTree_DoubleClick(object sender, System.EventArgs e)
		{
			// Each check below is independent, so a node that matches more than one kind triggers
			// each matching action.
			TreeNode node = BlogTree.SelectedNode;
			
			if (BlogTree.IsBlogNode(node))
					OpenBlog(BlogTree.BlogFromNode(BlogTree.SelectedNode));

			if (BlogTree.IsDropNode(node))
			{
				// A drop node opens its configuration window only if it was collapsed at the
				// moment of the double-click; it is expanded first.
				if (!node.IsExpanded)
				{
					node.Expand();
					Drop drop = BlogTree.DropFromNode(node);
					ShowDropConfigUI(drop);
				}
			}

			if (BlogTree.IsDropTemplatesNode(node))
			{
				if (!node.IsExpanded) 
				{
					node.Expand();
					ShowTemplateEditor(node);
				}
			}

			if (BlogTree.IsTemplateNode(node))
				ShowTemplateEditor(node);

			if (BlogTree.IsScriptsNode(node))
			{
				// Unlike the drop and templates nodes, a scripts node is expanded and its editor
				// opened whether or not it was already expanded.
				node.Expand();
				ShowScriptEditor(node);
			}

			if (BlogTree.IsDropScriptNode(node))
				ShowScriptEditor(node);
		}

		private void mnuRemoveBlog_Click(object sender, System.EventArgs e)
		{
			try
			{
				string blogId = BlogTree.SelectedNode.Tag.ToString();
				// Blog node tags carry a six-character suffix after the blog id, so the last six
				// characters are cut off to get the id. A tag shorter than six characters throws, and
				// so does a blog missing from the loaded list; the error is shown to the user.
				blogId = blogId.Substring(0,blogId.Length-6);
				Blog blog = LoadedBlogs[blogId];
				QueryRemoveBlog(blog);
			}
			catch (Exception exc) { App.ShowErrorMessage(exc); }
		}

		public void QueryRemoveBlog(Blog blog)
		{
			DialogResult ask = MessageBox.Show(this,"Remove this blog from your list?","Remove blog?",MessageBoxButtons.OKCancel,MessageBoxIcon.Warning);
			// Any answer other than Cancel, here OK, goes ahead with the removal.
			if (ask!=DialogResult.Cancel)
			{
				// A dirty blog is saved silently when auto-save is on; otherwise the user is
				// asked. Cancel aborts the whole removal, and No removes the blog without saving.
				if (blog.Dirty)
				{
					if (UserConfig.AutoSaveBlogs)
						blog.Save();
					else
					{
						DialogResult hold = MessageBox.Show(this,"Save blog before removing it?","Save blog?",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
						if (hold == DialogResult.Cancel)
							return;
						if (hold == DialogResult.Yes)
							blog.Save();
					}
				}

				// let's close any of this blog's opened BlogBrowsers
				for (int t=0;t<DocList.TabPages.Count;t++)
				{
					// The exact type is compared, so a control of a type derived from BlogBrowser
					// is not matched.
					if (DocList.TabPages[t].Control.GetType() == typeof(BlogBrowser))
					{
						if (((BlogBrowser)DocList.TabPages[t].Control).Blog == blog)
						{
							CloseDocListPage(t);
							// Closing a page shifts the later pages down by one, so the index is
							// stepped back to look at the same slot again. With this blog's
							// browsers at pages 1 and 2, closing 1 moves the other to 1, and t--
							// followed by t++ revisits 1.
							t--;
						}
					}
				}

				// The blog leaves the loaded list only after its browsers are closed, and the tree
				// is then rebuilt from that list.
				LoadedBlogs.Remove(blog);
				BlogTree.UpdateTree();
			}
		}

		private void BlogTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{}

		private void BlogTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				bool newFilter = false;
				TreeNode node = BlogTree.SelectedNode;
				// Selecting a blog's articles node opens the blog. If the selected browser shows
				// that same blog, its filter is replaced unless its Description already reads "all
				// non-deleted", and the browser switches to the article view. Filters are matched
				// by their Description text alone.
				if (BlogTree.IsArticlesNode(node))
				{
					OpenBlog(BlogTree.BlogFromNode(node));
					if (this.SelectedBlogBrowser!=null)
					{
						if (this.SelectedBlogBrowser.Blog==BlogTree.BlogFromNode(node))
						{
							ArticleFilter filter = this.SelectedBlogBrowser.Filter;
							if (filter.Description!="all non-deleted")
							{
								filter = new ArticleFilter();
								filter.ShowDeleted=false;
								filter.ShowUndeleted=true;
								filter.Description="all non-deleted";
								this.SelectedBlogBrowser.Filter = filter;
							}

							this.SelectedBlogBrowser.CurrentView = BlogBrowser.BlogBrowserView.Article;
						}
						else
							newFilter=true;
					}
					else
						newFilter=true;
				}
				else if (BlogTree.IsDeletedArticlesNode(node))
				{
					OpenBlog(BlogTree.BlogFromNode(node));
					if (this.SelectedBlogBrowser!=null)
					{
						if (this.SelectedBlogBrowser.Blog==BlogTree.BlogFromNode(node))
						{
							ArticleFilter filter = this.SelectedBlogBrowser.Filter;
							if (filter.Description!="all deleted")
							{
								filter = new ArticleFilter();
								filter.ShowDeleted=true;
								filter.ShowUndeleted=false;
								filter.Description="all deleted";
								this.SelectedBlogBrowser.Filter = filter;
							}

							this.SelectedBlogBrowser.CurrentView = BlogBrowser.BlogBrowserView.Article;
						}
						else
							newFilter=true;
					}

					if (newFilter)
						MessageBox.Show(this,"Error: Couldn't match up selected blog with visible blog. BlogTree_AfterSelect","Error! Report me!");
				}

				UpdateView();
			}
			catch (Exception exc) { Log(exc.Message, LogLevel.Minimal, LogEventSeverity.Critical); }
		
		}

		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			RevertStatus(StatusType.EditingArticle);
		}


		private void BlogTree_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Blog nodes show an open or closed icon that follows their expanded state; other
			// nodes keep their image.
			if (BlogTree.IsBlogNode(e.Node))
				e.Node.ImageIndex = ICON_BLOG_OPEN;
		}

		private void BlogTree_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (BlogTree.IsBlogNode(e.Node))
				e.Node.ImageIndex = ICON_BLOG_CLOSED;
		}

		private void TemplateEditor_Closed(object sender, System.EventArgs e)
		{
			try
			{
				// The open-editor list is keyed by the owner drop's Id. A failed removal is logged
				// only at debug level.
				OpenedTemplateEditors.Remove(((TemplateEditor)sender).OwnerDrop.Id);
			}
			catch (Exception ex)
			{
				Log(ex.Message+"\r\n"+ex.StackTrace, LogLevel.Debug);
			}
		}

		private void ScriptEditor_Closed(object sender, System.EventArgs e)
		{
			try
			{
				OpenedScriptEditors.Remove(((ScriptEditor)sender).OwnerDrop.Id);
			}
			catch (Exception ex)
			{
				Log(ex.Message+"\r\n"+ex.StackTrace, LogLevel.Debug);
			}
		}

		private void TemplateEditor_Saved(object sender, System.EventArgs e)
		{
			// Saving a template or a script rebuilds the blog tree so the saved item shows up
			// there.
			UpdateBlogTree();
		}

		private void ScriptEditor_Saved(object sender, System.EventArgs e)
		{
			UpdateBlogTree();
		}

		private void BlogTree_Enter(object sender, System.EventArgs e)
		{
			SelectedControl = BlogTree;
		}

		private bool IsWebSiteNode(TreeNode node)
		{
			if (node==null)
				return false;
			// Folders are ruled out before the image test.
			if (IsWebSiteFolder(node) == true)
				return false;
			// Site nodes are recognised by image index IMG_WEB alone. Folders are ruled out first by
			// their tag suffix, whatever their image.
			if (node.ImageIndex==IMG_WEB)
				return true;
			return false;
		}

		private bool IsWebSiteFolder(TreeNode node)
		{
			if (node==null)
				return false;
			if (node.Tag==null)
				return false;
			else if (node.Tag.ToString().Length>7 && 
					node.Tag.ToString().Substring(node.Tag.ToString().Length-7)=="_FOLDER")
				return true;
			else 
				return false;
		}

		private void WebTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			SelectedControl = WebTree;
		}

		public string WebTreeUrl(TreeNode node)
		{
			// A node with no tag gives its text. A site node gives its tag. Otherwise the tag of
			// the first direct child that is a site node is returned, so a folder whose second
			// child is a site gives that child's URL. Deeper descendants are not searched, and ""
			// comes back when nothing matches. A null node throws here.
			if (node.Tag==null)
				return node.Text;
			if (IsWebSiteNode(node))
				return node.Tag.ToString();
			for (int i=0; i<node.Nodes.Count; i++)
				if (IsWebSiteNode(node.Nodes[i]))
					return node.Nodes[i].Tag.ToString();
			return "";
		}

		private void WebTree_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Only nodes with the closed-folder image 64 change, to 65, so site nodes keep their
			// image.
			if (e.Node.ImageIndex==64)
				e.Node.ImageIndex=65;
		}

		private void WebTree_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (e.Node.ImageIndex==65)
				e.Node.ImageIndex=64;
		}
		#endregion

		#region other fancy property methods
		public BlogCollection OpenBlogs
		{
			get 
			{ 
				// A new collection is built on every get from the tabs that currently hold a
				// BlogBrowser.
				BlogCollection blogs = new BlogCollection();
				for (int t=0; t< this.DocList.TabPages.Count; t++)
				{
					if (this.DocList.TabPages[t].Control.GetType()==typeof(BlogBrowser))
						blogs.Add(((BlogBrowser)DocList.TabPages[t].Control).Blog);
				}

				return blogs;
			}
		}
		#endregion
		#region blog events

		private void Rss_SynchronizeStarted(object sender, Drop.DropEventArgs e)
		{
			// The message is logged directly, and the status text is set through Invoke.
			string msg = "Synchronizing " + e.Drop.OwnerBlog.Name;
			Log(msg);
			this.Invoke(SetTempStatusText_Delegate, msg);
		}

		private void Rss_SynchronizeProgress(object sender, StatusUpdateEventArgs e)
		{
		}
		
		private void Rss_SynchronizeStopped(object sender, Drop.DropEventArgs e)
		{
			string msg = "Synchronization ended for " + e.Drop.OwnerBlog.Name;
			Log(msg);
			this.Invoke(SetTempStatusText_Delegate, msg);
		}


		private void Drop_PublishBlogStarted(object sender, Drop.PublishEventArgs e)
		{
			// The drop-level publish events are forwarded to the Blog_ handlers with the drop's
			// owner blog in place of the drop as sender.
			Blog_DropPublishStarted(((Drop)sender).OwnerBlog, e);
		}

		private void Drop_LogEvent(object sender, Drop.DropLogEventArgs e)
		{
			Blog_DropLogEvent(sender, e);
		}

		private void Drop_PublishBlogProgress(object sender, StatusUpdateEventArgs e)
		{
			Blog_DropPublishBlogProgress(((Drop)sender).OwnerBlog, e);
		}

		private void Drop_CredentialsRequested(object sender, CredentialsRequestedEventArgs e)
		{
			ShowCredentialsDialog(e);
		}

		private void Drop_PublishBlogStopped(object sender, Drop.PublishResultsEventArgs e)
		{
			Blog_DropPublishStopped(((Drop)sender).OwnerBlog, e);
		}

		private void Drop_RemovePostStarted(object sender, EventArgs e)
		{
			// The progress starts at 20. The progress and completion handlers act only while
			// CurrentStatus is still RemovingArticle, so their updates are ignored once another
			// operation has replaced the status.
			this.CurrentStatus = StatusType.RemovingArticle;
			this.StatusText = "Removing article";
			this.Invoke(SetProgress_Delegate, (short)20);
		}

		private void Drop_RemovePostProgress(object sender, StatusUpdateEventArgs e)
		{
			if (this.CurrentStatus == StatusType.RemovingArticle)
			{
				this.Invoke(SetProgress_Delegate, e.Progress);
				this.StatusText = e.Status;
			}
		}

		private void Drop_RemovePostComplete(object sender, EventArgs e)
		{
			if (this.CurrentStatus == StatusType.RemovingArticle)
			{
				this.Invoke(SetProgress_Delegate, (short)0);
				RevertStatus();
				this.StatusText = "Remove post completed";
			}
		}
 
		private void Drop_ImportStarted(object sender, DescribedEventArgs e)
		{
			Drop drop = (Drop)sender;
			this.CurrentStatus = StatusType.DropImporting;
			this.StatusText = "Importing from drop " + drop.Name;
			// The log line joins the drop name, its Id and the event's description.
			this.Invoke(Log_Delegate, "Drop \""+drop.Name+"\" ("+drop.Id+"): "+e.Description, LogLevel.Normal, LogEventSeverity.Information);
		}
		private void Drop_ImportProgress(object sender, StatusUpdateEventArgs e)
		{
			if (this.CurrentStatus == StatusType.DropImporting)
			{
				this.Invoke(SetProgress_Delegate, e.Progress);
				this.StatusText = e.Status;
			}
		}
		private void Drop_ImportStopped(object sender, DescribedEventArgs e)
		{
			Drop drop = (Drop)sender;
			// Unlike the export, remove and asset handlers, this reverts the importing status
			// without checking CurrentStatus first, and it always resets progress and plays the
			// import-complete sound.
			RevertStatus(StatusType.DropImporting);
			this.Invoke(SetProgress_Delegate, (short)0);
			this.Invoke(Log_Delegate, "Import completed for drop \""+drop.Name+"\" ("+drop.Id+"). "+e.Description, LogLevel.Normal, LogEventSeverity.Information);
			this.StatusText = "Import complete.";
			App.PlayEventSound(App.SoundEvent.ImportComplete);
		}
		private void Drop_ExportStarted(object sender, EventArgs e)
		{
			Drop drop = (Drop)sender;
			// Same pattern as removal: the export progress and completion handlers act only while
			// CurrentStatus is still DropExporting.
			this.CurrentStatus = StatusType.DropExporting;
			this.StatusText = "Exporting using drop " + drop.Name;
		}
		private void Drop_ExportProgress(object sender, StatusUpdateEventArgs e)
		{
			if (this.CurrentStatus == StatusType.DropExporting)
			{
				this.Invoke(SetProgress_Delegate, e.Progress);
				this.StatusText = e.Status;
			}
		}
		private void Drop_ExportComplete(object sender, EventArgs e)
		{
			if (this.CurrentStatus == StatusType.DropExporting)
			{
				this.Invoke(SetProgress_Delegate, (short)0);
				RevertStatus();
				this.StatusText = "Export completed";
			}
		}
		private void Drop_ModifyAssetStarted(object sender, EventArgs e)
		{
			Drop drop = (Drop) sender;
			// The asset progress and stop handlers likewise act only while CurrentStatus is still
			// ModifyingDropAsset.
			this.CurrentStatus = StatusType.ModifyingDropAsset;
			this.StatusText = "Modifying asset for " + drop.Name;
		}
		private void Drop_ModifyAssetProgress(object sender, StatusUpdateEventArgs e)
		{
			if (this.CurrentStatus == StatusType.ModifyingDropAsset)
			{
				this.Invoke(SetProgress_Delegate, e.Progress);
				this.StatusText = e.Status;
			}
		}
		private void Drop_ModifyAssetStopped(object sender, EventArgs e)
		{
			if (this.CurrentStatus == StatusType.ModifyingDropAsset)
			{
				this.Invoke(SetProgress_Delegate, (short)0);
				RevertStatus();
				this.StatusText = "Completed";
			}
		}

		private void sbStatusBar_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs sbdevent)
		{
			// Only the progress panel is owner-drawn here; other panels are left alone.
			if (sbdevent.Panel == StatusProgressBar)
				PaintStatusProgressBar(sbdevent);
		}

		private void Blog_DropSynchronizeStarted(object sender, Drop.DropEventArgs e)
		{
			this.Invoke(Log_Delegate, "Synchronizing blog \"" +((Blog)sender).Name+"\" with drop \""+e.Drop.Name+"\"",LogLevel.Normal,LogEventSeverity.Information);
		}

		private void Blog_DropSynchronizeProgress(object sender, StatusUpdateEventArgs e)
		{
			Drop drop = null;
			// ContextObjects is cast to an object array and scanned. When several drops are
			// present, the last one wins.
			for (int i=0;i<((object[])e.ContextObjects).Length; i++)
				if (((object[])e.ContextObjects)[i] is Drop)
					drop = (Drop)((object[])e.ContextObjects).GetValue(i);

			// The percentage is written only when progress is above zero; otherwise only the
			// status text is logged.
			if (e.Progress>0)
			{
				if (drop != null)
					Log("Blog "+((Blog)sender).Name+" synchronization with drop "+drop.Name+" progress ("+e.Progress+"%): "+e.Status);
				else
					Log("Blog "+((Blog)sender).Name+" synchronization with a drop progress ("+e.Progress+"%): "+e.Status);
			}
			else
			{
				if (drop != null)
					Log("Blog "+((Blog)sender).Name+" synchronization with drop "+drop.Name+" progress: "+e.Status);
				else
					Log("Blog "+((Blog)sender).Name+" synchronization with a drop progress: "+e.Status);
			}
		}

		private void Blog_DropSynchronizeStopped(object sender, Drop.DropEventArgs e)
		{
			this.Invoke(Log_Delegate, "Blog \""+((Blog)sender).Name+"\" synchronization with drop \""+e.Drop.Name+"\" ended.",LogLevel.Verbose,LogEventSeverity.Information);
		}

		private void Blog_OtherLogEvent(object sender, LogEventArgs e)
		{
			string text = e.Message;
			// A non-empty Function is appended in parentheses, so "Saved" with Function "Save"
			// becomes "Saved: (Save) ".
			if (e.Function != "")
				text += ": ("+e.Function+") ";

			this.Invoke(Log_Delegate, text,e.LogLevel,e.LogEventSeverity);
		}

		private void Blog_PublishStarted(object sender, EventArgs e)
		{
			this.CurrentStatus = StatusType.PublishingBlog;
			this.Invoke(Log_Delegate, "Publishing blog \""+((Blog)sender).Name+"\" ("+((Blog)sender).Id+") ...",LogLevel.Normal,LogEventSeverity.Information);
		}

		private void Blog_DropArticlePublishedStateChanged(object sender, Article.ArticleEventArgs e)
		{
			UpdateArticle(e.Article);
		}

		private void Blog_PublishProgress(object sender, StatusUpdateEventArgs e)
		{
		}

		private void Blog_ArticlePublishProgress(object sender, StatusUpdateEventArgs e)
		{
			// Each progress event sets CurrentStatus to PublishingBlog again, so
			// Blog_PublishStopped can still revert it.
			this.CurrentStatus = StatusType.PublishingBlog;
			this.Invoke(SetProgress_Delegate, e.Progress);
			this.Invoke(SetTempStatusText_Delegate, e.Status);
			this.Invoke(Log_Delegate, "Blog \"" + ((Blog)sender).Name + "\" ("+((Blog)sender).Id+") publish progress: " + e.Progress + "% - " + e.Status,LogLevel.Verbose,LogEventSeverity.Information);
		}

		private void Blog_PublishStopped(object sender, Drop.PublishResultsEventArgs e)
		{	
			// The status is reverted only if no other operation has replaced it.
			if (this.CurrentStatus == StatusType.PublishingBlog)
				RevertStatus();

			bool publishSuccess = e.Result.PublishSuccess;
			bool postSuccess = e.Result.PostSuccess;
			// There are three outcomes: full publish success, success of the post only, or
			// failure. On failure the details are logged once inside the summary line and again on
			// their own at Error severity when they are non-empty.
			if (publishSuccess)
			{
				this.Invoke(Log_Delegate, "Blog \"" + ((Blog)sender).Name +  "\" ("+((Blog)sender).Id+") publish completed successfully.",LogLevel.Normal,LogEventSeverity.Information);
				App.PlayEventSound(App.SoundEvent.BlogPublishSuccess);
			}
			else if (postSuccess)
			{
				this.Invoke(Log_Delegate, "Blog \"" + ((Blog)sender).Name + "\" ("+((Blog)sender).Id+") publish completed or was stopped.",LogLevel.Normal,LogEventSeverity.Information);
				App.PlayEventSound(App.SoundEvent.BlogPublishSemiSuccess);
			}
			else
			{
				string details = e.Result.Details;
				this.Invoke(Log_Delegate, "Blog \"" + ((Blog)sender).Name + "\" ("+((Blog)sender).Id+") publish completed or was stopped. "+details,LogLevel.Normal,LogEventSeverity.Information);
				if (e.Result.Details != "" && e.Result.Details != null)
					this.Invoke(Log_Delegate, e.Result.Details,LogLevel.Normal, LogEventSeverity.Error);
				App.PlayEventSound(App.SoundEvent.BlogPublishFail);
			}
			// The temporary status text is set on every outcome.
			this.Invoke(SetTempStatusText_Delegate, "Blog publish ended.");
		}
		#endregion
	}
}
