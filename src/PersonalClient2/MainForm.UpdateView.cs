/*
 * Keeps the main window's menus and main toolbar in step with what the user has selected, and
 * handles the events that change that selection or act on it. UpdateView reads the current blog,
 * drop, article, template, script and active document control, then sets each command's Enabled,
 * Checked or Text from them; the browser progress and navigation handlers call it after they
 * change state. The web, RSS and newsgroup tree handlers find a blog by matching the node's Tag
 * against the Id of each entry in RssBlogs or NntpBlogs, then open it, synchronize it, or remove
 * it after confirmation. Right-click handlers select the node under the cursor first, because the
 * context menu commands act on SelectedNode.
 */
using Galvirel.Applications.PowerBlog.Controls;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Crownwood.Magic.Menus;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Implementation
		/// <summary>
		/// Each member has an explicit integer value rather than its position, so reordering the
		/// members does not change the number each one converts to.
		/// </summary>
		public enum StatusType : int
		{
			Idle = 36,
			OpeningBlog = 18,
			SavingBlog = 10,
			EditingArticle = 33,
			EditingDrop = 2,
			EditingTemplate = 13,
			EditingScript = 15,
			PublishingBlog = 14,
			PublishingArticle = 38,
			RemovingArticle = 6,
			DropImporting = 32,
			DropExporting = 54,
			Finding = 24,
			FindingReplacing = 25,
			BrowsingWeb = 37,
			BrowsingArticles = 47,
			ModifyingDropAsset = 3
		}

		/// <summary>
		/// Recomputes every command state from scratch on each call, so it is safe to call after
		/// any change; commands not reached in a pass keep the state they had before.
		/// </summary>
		public void UpdateView()
		{
            // Menus and toolbars are left untouched until Initialized is true.
            if(!this.Initialized) return;
			// Set a few shortcuts
			Galvirel.Applications.PowerBlog.BlogObjects.Blog currentBlog = this.SelectedBlog;
			// The selection properties are read once into locals so that every check in this pass
			// sees the same values.
			BlogBrowser selectedBlogBrowser = this.SelectedBlogBrowser;
			Galvirel.Applications.PowerBlog.Controls.WebBrowser selectedWebBrowser = this.SelectedWebBrowser;
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop selectedDrop = this.SelectedDrop;
			Galvirel.Applications.PowerBlog.BlogObjects.Article selectedArticle = this.SelectedArticle;
			Galvirel.Applications.PowerBlog.BlogObjects.Template selectedTemplate = this.SelectedTemplate;
			Galvirel.Applications.PowerBlog.BlogObjects.Script selectedScript = this.SelectedScript;
			// The control on the active document tab wins; SelectedControl is used only when no
			// tab control is selected.
			Control selectedControl = this.SelectedTabControl;
			if(selectedControl == null) selectedControl = this.SelectedControl;

			#region Main Menu
			// File
			Crownwood.Magic.Menus.MenuCommand mc = null;
			// Commands are found by their caption path, outer menu first; the blog-dependent file
			// commands only need some blog to be selected.
			mc = this.MenuCmdByName("File","New Blog Article");
			if(currentBlog != null) mc.Enabled = true;
			else mc.Enabled = false;
			mc = this.MenuCmdByName("File","Import","Blog Articles");
			mc.Enabled = (currentBlog != null);
			mc = this.MenuCmdByName("File","Export","RSS 2.0 Document");
			mc.Enabled = (currentBlog != null);
			mc = this.MenuCmdByName("File","Close");
			// Close and Close All depend on how many document tabs are open, not on the blog
			// selection.
			mc.Enabled = (DocList.TabPages.Count > 0);
			mc = this.MenuCmdByName("File","Close All");
			mc.Enabled = (DocList.TabPages.Count > 0);
			mc = this.MenuCmdByName("File","Save Blog");
			mc.Enabled = (currentBlog != null);
			mc = this.MenuCmdByName("File","Save Blog As...");
			mc.Enabled = (currentBlog != null);
			mc = this.MenuCmdByName("File","Save Article (copy) As...");
			mc.Enabled = (selectedArticle != null);
			mc = this.MenuCmdByName("File","Save All");
			// Save All looks at OpenBlogs, so it stays enabled even when the active tab is a web
			// page.
			mc.Enabled = (OpenBlogs.Count > 0);
			// Edit
			mc = this.MenuCmdByName("Edit","Find...");
			// Find needs either a blog browser or a web browser to search in.
			mc.Enabled = (selectedBlogBrowser != null || selectedWebBrowser != null);
			mc = this.MenuCmdByName("Edit","Replace...");
			// Replace is looked up with a null check, so the code copes with the command being
			// absent from the Edit menu.
			if (mc != null)
			    mc.Enabled = (currentBlog != null);

			// View
			Crownwood.Magic.Menus.MenuCommand showToolbar = this.MenuCmdByName("View","Toolbar","Show Toolbar");
			mc = this.MenuCmdByName("View","Toolbar","Show Captions");
			// Show Captions can only be changed while Show Toolbar is checked.
			mc.Enabled = (showToolbar.Checked);
			mc = this.MenuCmdByName("View","Refresh Lists");
			mc.Enabled = (selectedBlogBrowser != null);
			mc = this.MenuCmdByName("View","Refresh Current Browser");
			// GetType() is compared for exact equality here and below, so a control of a derived
			// type would not match.
			mc.Enabled = (selectedControl.GetType() == typeof(Galvirel.Applications.PowerBlog.Controls.WebBrowser));
			mc = this.MenuCmdByName("View","AutoPreview");
			// AutoPreview, Preview Pane and Highlight Hover share one rule: a blog must be
			// selected and the focused control must be exactly a BlogBrowser.
			mc.Enabled = (currentBlog != null && selectedControl.GetType() == typeof(Galvirel.Applications.PowerBlog.Controls.BlogBrowser));
			mc = this.MenuCmdByName("View","Preview Pane");
			mc.Enabled = (currentBlog != null && selectedControl.GetType() == typeof(Galvirel.Applications.PowerBlog.Controls.BlogBrowser));
			mc = this.MenuCmdByName("View","Highlight Hover");
			mc.Enabled = (currentBlog != null && selectedControl.GetType() == typeof(Galvirel.Applications.PowerBlog.Controls.BlogBrowser));

			// Blog
			mc = this.MenuCmdByName("Blog");
			// The whole Blog menu is disabled when no blog is selected, and its subcommands are
			// only updated when a blog exists.
			mc.Enabled = (currentBlog != null);
			if(currentBlog != null)
			{
				mc = this.MenuCmdByName("Blog","New Blog Article");
				mc.Enabled = true;
				mc = this.MenuCmdByName("Blog","Publish New && Updated (default)");
				// Both publish commands follow the blog's PublishEnabled flag.
				mc.Enabled = currentBlog.PublishEnabled;
				mc = this.MenuCmdByName("Blog","Publish");
				mc.Enabled = currentBlog.PublishEnabled;
				mc = this.MenuCmdByName("Blog","View In Browser");
				// canViewInBrowser ends up true only when the blog has a DefaultDrop whose Url is
				// not the empty string; with no DefaultDrop, or with an empty Url, both view
				// commands are disabled.
				bool canViewInBrowser = false;
				if(currentBlog.DefaultDrop != null)
				{
					canViewInBrowser = false;
					if(currentBlog.DefaultDrop.Url != "") canViewInBrowser = true;
				}
				mc.Enabled = canViewInBrowser;
				mc = this.MenuCmdByName("Blog","View In External Browser");
				mc.Enabled = canViewInBrowser;
				mc = this.MenuCmdByName("Blog","Enabled");
				// "Enabled" is shown as a checkmark that mirrors PublishEnabled; the command
				// itself stays clickable.
				mc.Checked = currentBlog.PublishEnabled;
				mc = this.MenuCmdByName("Blog","Primary");
				// Primary is checked when the selected blog is the same object as
				// BlogTree.PrimaryBlog.
				mc.Checked = (currentBlog == BlogTree.PrimaryBlog );
			}

			// Drop
			mc = this.MenuCmdByName("Drop");
			// The Drop menu and its subcommands are handled like the Blog menu, keyed on the
			// selected drop.
			mc.Enabled = (selectedDrop != null);
			if(selectedDrop != null)
			{
				mc = this.MenuCmdByName("Drop","Publish New && Updated (default)");
				mc.Enabled = selectedDrop.PublishEnabled;
				mc = this.MenuCmdByName("Drop","Publish");
				mc.Enabled = selectedDrop.PublishEnabled;
				mc = this.MenuCmdByName("Drop","Primary");
					// Each else binds to the nearest if: with no current blog, Primary is disabled
					// and its check mark is left alone; with a blog but no DefaultDrop it is
					// unchecked; otherwise it is checked when the two drops have the same Id.
					if(currentBlog != null)
                        if(currentBlog.DefaultDrop != null)
                            mc.Checked = (currentBlog.DefaultDrop.Id == selectedDrop.Id);
                        else
                            mc.Checked = false;
                    else
                            mc.Enabled = false;
				mc = this.MenuCmdByName("Drop","Import Recent Articles");
				// SupportList is indexed by a capability name and yields a bool, so each
				// drop-specific command is enabled only when the drop reports that capability.
				mc.Enabled = selectedDrop.SupportList["ImportRecentPosts"];
				mc = this.MenuCmdByName("Drop","Import All Articles");
				mc.Enabled = selectedDrop.SupportList["ImportAllPosts"];
				mc = this.MenuCmdByName("Drop","Import Template(s)");
				mc.Enabled = selectedDrop.SupportList["ImportTemplates"];
				mc = this.MenuCmdByName("Drop","Configuration...");
				mc.Enabled = selectedDrop.UsesConfigUI;
				// The toggle's caption is rewritten below, so it may currently read either
				// "Disable" or "Enable"; both captions are tried to find it.
				mc = this.MenuCmdByName("Drop","Disable");
				if(mc == null) mc = this.MenuCmdByName("Drop","Enable");
				// The caption names the opposite of the current state: a drop with PublishEnabled
				// set shows "Disable".
				if(mc != null)
                    if(selectedDrop.PublishEnabled)
                        mc.Text = "Disable";
                    else
                        mc.Text = "Enable";
				mc = this.MenuCmdByName("Drop","Templates","New Template...");
				mc.Enabled = selectedDrop.SupportList["CustomTemplates"];
				mc = this.MenuCmdByName("Drop","Templates","Edit Template...");
				mc.Enabled = (selectedTemplate != null);
				mc = this.MenuCmdByName("Drop","Templates","Delete Template...");
				// A locked template can still be edited, but Delete is enabled only for a selected
				// template that is not locked; scripts follow the same rule below.
				if(selectedTemplate != null)
					mc.Enabled = !selectedTemplate.Locked;
				else
					mc.Enabled = false;
				mc = this.MenuCmdByName("Drop","Scripts","New Script...");
				mc.Enabled = selectedDrop.SupportList["CustomScripts"];
				mc = this.MenuCmdByName("Drop","Scripts","Edit Script...");
				mc.Enabled = (selectedScript != null);
				mc = this.MenuCmdByName("Drop","Scripts","Delete Script...");
				if(selectedScript != null)
					mc.Enabled = !selectedScript.Locked;
				else
					mc.Enabled = false;
			}

			// Article
			mc = this.MenuCmdByName("Article");
			// The Article menu depends on an article being selected.
			mc.Enabled = (selectedArticle != null);
			if(selectedArticle != null)
			{
				mc = this.MenuCmdByName("Article","Publish Article");
				// Publishing is governed by the article's own OwnerBlog, not by the currently
				// selected blog.
				mc.Enabled = selectedArticle.OwnerBlog.PublishEnabled;

				Control selectedControl2 = null;
				// TabPages.Count is checked before SelectedTab is read; when the active tab is not
				// exactly a BlogBrowser, Previous and Next keep their earlier state.
				if(DocList.TabPages.Count > 0) selectedControl2 = DocList.SelectedTab.Control;
				if(selectedControl2 != null && selectedControl2.GetType() == typeof(BlogBrowser))
				{
					BlogBrowser selectedBlogBrowser2 = (BlogBrowser) selectedControl2;
					mc = this.MenuCmdByName("Article","Previous Article");
					mc.Enabled = (selectedBlogBrowser2.CanSelectPreviousArticle);
					mc = this.MenuCmdByName("Article","Next Article");
					mc.Enabled = (selectedBlogBrowser2.CanSelectNextArticle);
				}

				mc = this.MenuCmdByName("Article","View In Browser");
				// Both view commands need the article to have a non-empty Url.
				mc.Enabled = (selectedArticle.Url != "");
				mc = this.MenuCmdByName("Article","View In External Browser");
				mc.Enabled = (selectedArticle.Url != "");
			}
			#endregion

			#region Toolbars

			// Main Toolbar
			foreach(System.Windows.Forms.ToolBarButton tb in MainToolbar.Buttons)
			{
				// Buttons are identified by their Tag string; buttons with no Tag, or with a tag
				// not listed below, are left unchanged.
				if(tb.Tag != null)
				{
					string tag = tb.Tag.ToString();

					switch(tag)
					{
						case "NewArticle":
											// Unlike the New Blog Article menu command, which only
											// needs a blog, this button also requires the blog's
											// PublishEnabled flag.
											if(currentBlog != null)
												tb.Enabled = currentBlog.PublishEnabled;
											else
												tb.Enabled = false;
											break;
						case "SaveBlog":
											tb.Enabled = (currentBlog != null);
											break;
						case "AddDrop":
											tb.Enabled = (currentBlog != null);
											break;
						case "Publish":
											// When no blog is selected, the Publish button keeps
											// whatever state it already had.
											if(currentBlog != null)
												tb.Enabled = currentBlog.PublishEnabled;
											break;
						case "Up":
														// Up and Down mirror the Previous and Next Article
														// commands and are disabled when there are no tabs
														// or the active tab is not exactly a BlogBrowser.
														Control selectedControl2 = null;
														if(DocList.TabPages.Count > 0) selectedControl2 = DocList.SelectedTab.Control;
														if(selectedControl2 != null)
															if(selectedControl2.GetType() == typeof(BlogBrowser))
															{
																BlogBrowser selectedBlogBrowser2 = (BlogBrowser) selectedControl2;
																tb.Enabled = selectedBlogBrowser2.CanSelectPreviousArticle;
															}
															else
																tb.Enabled = false;
														else
															tb.Enabled = false;
											break;
						case "Down":
														Control selectedControl6 = null;
														if(DocList.TabPages.Count > 0) selectedControl6 = DocList.SelectedTab.Control;
														if(selectedControl6 != null)
															if(selectedControl6.GetType() == typeof(BlogBrowser))
															{
																BlogBrowser selectedBlogBrowser2 = (BlogBrowser) selectedControl6;
																tb.Enabled = selectedBlogBrowser2.CanSelectNextArticle;
															}
															else
																tb.Enabled = false;
														else
															tb.Enabled = false;
											break;
						case "Browse":
											// Browsing is possible when an article, drop or blog
											// is selected, when the focused web tree node is a web
											// site node, or when any RSS tree node is selected.
											bool canBrowse = false;
											if(this.SelectedArticle != null) canBrowse = true;
											if(this.SelectedDrop != null) canBrowse = true;
											if(this.SelectedBlog != null) canBrowse = true;
											if(this.SelectedControl == this.WebTree)
												if(this.WebTree.SelectedNode != null)
													if(IsWebSiteNode(this.WebTree.SelectedNode)) canBrowse = true;
											if(this.SelectedControl == this.RssTree)
												if(this.RssTree.SelectedNode != null) canBrowse = true;
											tb.Enabled = canBrowse;
											break;
						case "Synchronize":
											bool canSynchronize = false;
											// Enabled only when the active tab is a BlogBrowser
											// whose blog has at least one drop reporting the
											// "Synchronize" capability; for example, if the first
											// drop lacks it and the second has it, the loop sets
											// the flag at i7 = 1 and stops.
											if(DocList.SelectedTab != null)
											{
												Control selectedControl7 = DocList.SelectedTab.Control;
												if(selectedControl7 != null)
													if(selectedControl7.GetType() == typeof(Galvirel.Applications.PowerBlog.Controls.BlogBrowser))
													{
														Galvirel.Applications.PowerBlog.BlogObjects.Blog owner = ((Galvirel.Applications.PowerBlog.Controls.BlogBrowser)selectedControl7).Blog;
														for(int i7=0; i7<owner.Drops.Count;i7++)
															if(owner.Drops[i7].SupportList["Synchronize"])
															{
																canSynchronize = true;
																break;
															}
													}
											}
											else
												canSynchronize = false;
											tb.Enabled = canSynchronize;
											break;
						case "Refresh":
											// Refresh is enabled only for tabs holding exactly a
											// BlogBrowser or a WebBrowser.
											if(DocList.SelectedTab != null)
											{
												Control selectedControl8 = DocList.SelectedTab.Control;
												if(selectedControl8 != null)
													if(selectedControl8.GetType() == typeof(BlogBrowser) || selectedControl8.GetType() == typeof(Galvirel.Applications.PowerBlog.Controls.WebBrowser))
														tb.Enabled = true;
													else
														tb.Enabled = false;
												else
													tb.Enabled = false;
											}
											else
												tb.Enabled = false;
											break;
						case "Stop":
											// Stop follows the web browser's Busy state or the
											// blog browser's Loading state; for other control
											// types the button is left unchanged.
											if(DocList.SelectedTab != null)
											{
												Control selectedControl10 = DocList.SelectedTab.Control;
												Type selControlType = selectedControl10.GetType();
												if(selControlType == typeof(Galvirel.Applications.PowerBlog.Controls.WebBrowser))
													tb.Enabled = ((Galvirel.Applications.PowerBlog.Controls.WebBrowser)selectedControl10).Browser.Busy;
												else if(selControlType == typeof(Galvirel.Applications.PowerBlog.Controls.BlogBrowser))
													tb.Enabled = ((Galvirel.Applications.PowerBlog.Controls.BlogBrowser)selectedControl10).Loading;
											}
											else
												tb.Enabled = false;
											break;
						case "Delete":
											// Delete acts on the selected article, so it follows
											// that selection.
											tb.Enabled = (selectedArticle != null);
											break;
					}
				}
			}
			#endregion
		}

		#region Event Handlers
		/// <summary>
		/// Shows a popup built from the same MenuCommand objects as the Article menu, so its items
		/// share the states set by UpdateView.
		/// </summary>
		private void BlogBrowser_RequestArticleListContextMenu(object sender, AxPBGrid6.__PBGrid_MouseUpEvent e)
		{
			PopupMenu pm = new PopupMenu();
			Crownwood.Magic.Menus.MenuCommand mc = this.MenuCmdByName("Article");
			for(int i=0; i<mc.MenuCommands.Count; i++)
				pm.MenuCommands.Add(mc.MenuCommands[i]);
			// The event coordinates are treated as twips and divided by twips-per-pixel, then
			// offset by the grid's screen origin; for example, e.x = 1500 at 15 twips per pixel
			// places the menu 100 pixels to the right of that origin.
			float dupx = Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsPerPixelX();
			float dupy = Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsPerPixelY();
			Point di = ((Control)sender).PointToScreen(new Point(0,0));
			pm.TrackPopup(new Point(di.X + (int)(e.x/dupx),di.Y + (int)(e.y/dupy)));
		}

		private void BlogBrowser_BlogNameChanged(object sender, Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventArgs e)
		{
			// Retitles every BlogBrowser tab showing the renamed blog; e.Value is cast to string,
			// so it must hold a string or null.
			for(int i=0; i<DocList.TabPages.Count; i++)
				if(DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
					if(((BlogBrowser)DocList.TabPages[i].Control).Blog == e.Blog)
						DocList.TabPages[i].Title = (string) e.Value;
		}

		// Web Browsers
		private void Browser_ProgressChange(object sender, AxSHDocVw.DWebBrowserEvents2_ProgressChangeEvent e)
		{
			// Both operands are cast to double before dividing. With integers, 50 / 200 would give
			// 0; as doubles it gives 0.25, so Progress becomes 25. A maximum of 0 gives 0.
			this.Progress = (short) (e.progressMax > 0 ? ((double) e.progress/(double) e.progressMax) * 100 : 0);
			UpdateView();
		}
		private void Browser_NavigateComplete(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			// When the navigation finished in the browser on the active tab, the selection-changed
			// logic is rerun so that state depending on the page is refreshed.
			if(DocList.SelectedTab.Control == sender)
				DocList_SelectionChanged(DocList, new System.EventArgs());
			UpdateView();
		}

		// Web Tree
		private void WebsContextMenu_Remove_Click(object sender, System.EventArgs e)
		{
			// The entry is removed from WebSites by the node's Text before the node itself is
			// removed from the tree.
			WebSites.Remove(WebTree.SelectedNode.Text);
			WebTree.SelectedNode.Remove();
		}
		private void RssContextMenu_Remove_Click(object sender, System.EventArgs e)
		{
			if(RssTree.SelectedNode != null)
				if(RssTree.SelectedNode.Tag != null)
				{
					// Removes the first subscription whose Id matches the node's Tag; any answer
					// except Cancel removes it from both the list and the tree, and the loop stops
					// after that first match even if the user cancels.
					for(int i=0; i<this.RssBlogs.Count; i++)
						if(this.RssBlogs[i].Id == RssTree.SelectedNode.Tag.ToString())
						{
							if(System.Windows.Forms.MessageBox.Show(this, "Remove RSS subscription \"" + RssBlogs[i].Name + "\"?","Remove?",MessageBoxButtons.OKCancel,MessageBoxIcon.Question) != DialogResult.Cancel)
							{
								this.RssBlogs.RemoveAt(i);
								RssTree.SelectedNode.Remove();
							}
							break;
						}

				}
		}
		private void NewsgroupContextMenu_Remove_Click(object sender, System.EventArgs e)
		{
			if(this.NntpTree.SelectedNode != null)
				if(NntpTree.SelectedNode.Tag != null)
				{
					// Removes a newsgroup subscription the same way as an RSS one: first Id match
					// only, confirmed, and taken out of both the list and the tree.
					for(int i=0; i<this.NntpBlogs.Count; i++)
						if(this.NntpBlogs[i].Id == NntpTree.SelectedNode.Tag.ToString())
						{
							if(System.Windows.Forms.MessageBox.Show(this, "Remove newsgroup subscription \"" + NntpBlogs[i].Name + "\"?","Remove?",MessageBoxButtons.OKCancel,MessageBoxIcon.Question) != DialogResult.Cancel)
							{
								this.NntpBlogs.RemoveAt(i);
								NntpTree.SelectedNode.Remove();
							}
							break;
						}

				}
		}
		#endregion

		/// <summary>
		/// Intentionally does nothing; opening happens on double-click or on left mouse-up.
		/// </summary>
		private void RssTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{}
		private void RssTree_DoubleClick(object sender, System.EventArgs e)
		{
			// Also serves the View menu command and left mouse-up, so a single left click opens
			// the feed.
			System.Windows.Forms.TreeNode SelectedNode = RssTree.SelectedNode;
			if(SelectedNode == null) return;
			string id = SelectedNode.Tag.ToString();
			Galvirel.Applications.PowerBlog.BlogObjects.Blog blog = null;
			// There is no break, so if Ids repeat, the last match wins.
			for(int i=0; i<this.RssBlogs.Count; i++)
				if(RssBlogs[i].Id == id) blog = RssBlogs[i];
			// Check to see if this blog is already open
			for(int i=0; i<DocList.TabPages.Count; i++)
				if(DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
					if(((BlogBrowser)DocList.TabPages[i].Control).Blog == blog)
					{
						this.DocList.SelectedTab = DocList.TabPages[i];
						return;
					}
			if(blog != null)
				OpenBlog(blog,true,true);
		}
		/// <summary>
		/// Intentionally does nothing; double-click reuses the View command.
		/// </summary>
		private void WebTree_Click(object sender, System.EventArgs e)
		{}
		private void WebTree_DoubleClick(object sender, System.EventArgs e)
		{
			WebsContextMenu_View_Click(sender, e);
		}
		private void WebsContextMenu_View_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode SelectedNode = WebTree.SelectedNode;
			if(SelectedNode == null) return;
			// Only web site nodes open a browser, at the URL from WebTreeUrl; other nodes are
			// logged at Debug level.
			if(IsWebSiteNode(SelectedNode)) OpenBrowser(WebTreeUrl(SelectedNode));
			else Log(SelectedNode.Text + " is not a web site node.", Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.Debug);
		}
		private void RssContextMenu_View_Click(object sender, System.EventArgs e)
		{
			RssTree_DoubleClick(sender,e);
		}
		/// <summary>
		/// Resolves the RSS node's blog the same way as opening it, then synchronizes it instead.
		/// </summary>
		private void RssContextMenu_Sync_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode SelectedNode = RssTree.SelectedNode;
			if(SelectedNode == null) return;
			string id = SelectedNode.Tag.ToString();
			Galvirel.Applications.PowerBlog.BlogObjects.Blog blog = null;
			for(int i=0; i<this.RssBlogs.Count; i++)
			if(RssBlogs[i].Id == id) blog = RssBlogs[i];
			if(blog != null) this.SynchronizeBlog(blog);
		}
		/// <summary>
		/// Opens a newsgroup from its context menu with the same lookup and tab reuse as the RSS
		/// tree.
		/// </summary>
		private void NewsgroupContextMenu_View_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode SelectedNode = NntpTree.SelectedNode;
			if(SelectedNode == null) return;
			string id = SelectedNode.Tag.ToString();
			Galvirel.Applications.PowerBlog.BlogObjects.Blog blog = null;
			for(int i=0; i<this.NntpBlogs.Count; i++)
				if(NntpBlogs[i].Id == id) blog = NntpBlogs[i];
			// Check to see if this blog is already open
			for(int i=0; i<DocList.TabPages.Count; i++)
				if(DocList.TabPages[i].Control.GetType() == typeof(BlogBrowser))
					if(((BlogBrowser)DocList.TabPages[i].Control).Blog == blog)
					{
						this.DocList.SelectedTab = DocList.TabPages[i];
						return;
					}
			if(blog != null)
				OpenBlog(blog,true,true);
		}
		/// <summary>
		/// Synchronizes the newsgroup whose Id matches the selected node's Tag; nothing happens if
		/// none matches.
		/// </summary>
		private void NewsgroupContextMenu_Sync_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode SelectedNode = NntpTree.SelectedNode;
			if(SelectedNode == null) return;
			string id = SelectedNode.Tag.ToString();
			Galvirel.Applications.PowerBlog.BlogObjects.Blog blog = null;
			for(int i=0; i<this.NntpBlogs.Count; i++)
				if(NntpBlogs[i].Id == id) blog = NntpBlogs[i];
			if(blog != null) this.SynchronizeBlog(blog);
		}
		private void WebTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				// GetNodeAt returns null over empty space, and then no menu is shown.
				TreeNode selTreeNode = WebTree.GetNodeAt(e.X, e.Y);
				if(selTreeNode != null)
				{
					// The node under the cursor is selected, so the menu's commands act on it.
					WebTree.SelectedNode = selTreeNode;
					WebsContextMenu.Show((System.Windows.Forms.Control) sender, new Point(e.X,e.Y));
				}
			}
		}
		private void RssTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				TreeNode selTreeNode = RssTree.GetNodeAt(e.X, e.Y);
				if(selTreeNode != null)
				{
					RssTree.SelectedNode = selTreeNode;
					RssContextMenu.Show((System.Windows.Forms.Control) sender, new Point(e.X,e.Y));
				}
			}
			else if(e.Button == MouseButtons.Left)
			{
				// A left-button release reuses the double-click handler, so one click opens the
				// selected feed.
				RssTree_DoubleClick(sender, new EventArgs());
			}
		}
		/// <summary>
		/// Unlike the RSS handler, this one stops at the first matching Id and calls OpenBlog
		/// without first looking for an existing tab.
		/// </summary>
		private void NntpTree_DoubleClick(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TreeNode SelectedNode = NntpTree.SelectedNode;
			if(SelectedNode != null)
			{
				string id = SelectedNode.Tag.ToString();
				Galvirel.Applications.PowerBlog.BlogObjects.Blog blog = null;
				for(int i=0; i<this.NntpBlogs.Count; i++)
					if(NntpBlogs[i].Id == id)
					{
						blog = NntpBlogs[i];
						break;
					}
				OpenBlog(blog,true,true);
			}
		}
		private void NewsgroupsTree_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				TreeNode selTreeNode = NntpTree.GetNodeAt(e.X, e.Y);
				if(selTreeNode != null)
				{
					NntpTree.SelectedNode = selTreeNode;
					NewsgroupContextMenu.Show((System.Windows.Forms.Control) sender, new Point(e.X,e.Y));
				}
			}
			else if(e.Button == MouseButtons.Left)
			{
				NntpTree_DoubleClick(sender, new EventArgs());
			}
		}
		/// <summary>
		/// Empties the log text box.
		/// </summary>
		private void LogMenuClear_Click(object sender, System.EventArgs e)
		{
			this.txtLog.Text = "";
		}
		private void Article_PublishedStateChanged(object sender, System.EventArgs e)
		{
			// Passes the change on to the open BlogBrowser for the article's owner blog, wrapped
			// in ArticleEventArgs; if no browser for that blog is open, nothing happens.
			BlogBrowser bb = this.GetOpenBlogBrowser(((Article)sender).OwnerBlog);
			if(bb != null)
				bb.Article_PublishedStateChanged(this, new Galvirel.Applications.PowerBlog.BlogObjects.Article.ArticleEventArgs((Article) sender));
		}
		/// <summary>
		/// The publish queue's exit request closes the main form.
		/// </summary>
		private void PublishQueue_RequestExit(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void StatusBarTickerTrigger_Tick(object sender, System.EventArgs e)
		{
			// The trigger timer is disabled first, so it fires only once, and then runs the
			// ticker's handler directly.
			this.StatusBarTickerTrigger.Enabled = false;
			this.StatusbarTicker_Tick(this.StatusbarTicker, new EventArgs());
		}
		/// <summary>
		/// These delegate types match the parameter lists for logging with a level and severity,
		/// setting a short progress value, and setting status text.
		/// </summary>
		private delegate void __Log_Delegate(string Text, Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel Level, Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity Severity);
		private delegate void __SetProgress_Delegate(short p);
		private delegate void __SetStatusText_Delegate(string t);
		public delegate void __SetTempStatusText_Delegate(string text);
		#endregion
	}
}
