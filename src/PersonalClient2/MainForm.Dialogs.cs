using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Menus;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.Controls;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Misc
		public void ToggleToolbarCaptions()
		{
			MenuCommand mc = MainMenu.MenuCommands["&View"].MenuCommands["T&oolbar"].MenuCommands["Show &Captions"];
			mc.Checked = !mc.Checked;
			for (int x=0;x<MainToolbar.Buttons.Count;x++)
				if (mc.Checked)
					MainToolbar.Buttons[x].Text = MainToolbar.Buttons[x].ToolTipText;
				else
					MainToolbar.Buttons[x].Text = "";
			SizeMainToolbar();
			App.UserViewSettings.DisplayMainToolbarCaptions = mc.Checked;
		}
		public void ToggleShowToolbar()
		{
			MainToolbar.Visible = !MainToolbar.Visible;
			MenuCommand mc = MainMenu.MenuCommands["&View"].MenuCommands["T&oolbar"].MenuCommands["Show &Toolbar"];
			mc.Checked = MainToolbar.Visible;
			SizeMainToolbar();
			App.UserViewSettings.DisplayMainToolbar = mc.Checked;
		}
		public Blog ShowSelectLoadedBlogs()
		{
			if (SelectedBlog != null && SelectedBlogBrowser == null)
				return OpenBlog(SelectedBlog);
			else
				return null;
		}
		public void NavDown()
		{
			if (SelectedBlogBrowser != null)
			{
				SelectedBlogBrowser.SelectNextArticle();
			}
		}
		public void NavUp()
		{
			if (SelectedBlogBrowser != null)
			{
				SelectedBlogBrowser.SelectPreviousArticle();
			}
		}
		public bool SaveBlog(Blog blog)
		{
			return blog.Save();
		}
		public bool SaveBlog()
		{
			if (SelectedBlogBrowser != null)
				return SaveBlog(SelectedBlogBrowser.Blog);
			else
			{
				Blog _b = ShowSelectLoadedBlogs();
				if (_b != null)
					return SaveBlog(_b);
				else
					return false;
			}
		}
		public bool SaveBlogAs(Blog blog, string filepath)
		{
			return blog.SaveAs(filepath);
		}
		public bool SaveBlogAs(Blog blog)
		{
			string oldpath = blog.SourceFile;
			blog.SourceFile = "";
			bool success = blog.Save();
			if (!success)
				blog.SourceFile = oldpath;
			return success;
		}
		public bool SaveBlogAs(string filepath)
		{
			if (SelectedBlogBrowser != null)
				return SaveBlogAs(SelectedBlogBrowser.Blog, filepath);
			else
			{
				Blog _b = ShowSelectLoadedBlogs();
				if (_b != null)
					return SaveBlogAs(_b, filepath);
				else
					return false;
			}
		}
		public bool SaveBlogAs()
		{
			if (SelectedBlogBrowser != null)
				return SaveBlogAs(SelectedBlogBrowser.Blog);
			else
			{
				Blog _b = ShowSelectLoadedBlogs();
				if (_b != null)
					return SaveBlogAs(_b);
				else
					return false;
			}
		}
		public bool StartNewArticle()
		{
			try {
				Article article;
				if (SelectedBlogBrowser != null)
					article = SelectedBlogBrowser.CreateArticle();
				else
					article = SelectedBlog.CreateArticle();
				article.Settings["new"] = true.ToString();
				OpenArticle(article);
				return true;
			} catch (Exception e) {
#if DEBUG
				Log(e);
#endif	
				MessageBox.Show(this, e.Message, "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		public bool QueryClearBlogs()
		{
			if (UserConfig.AutoSaveBlogs)
			{
				for (int i=0;i<LoadedBlogs.Count;i++)
					if (LoadedBlogs[i].Dirty)
					LoadedBlogs[i].Save();
			}
			else
			{
				ArrayList blogs = new ArrayList();
				ArrayList strs = new ArrayList();
				for (int i=0;i<LoadedBlogs.Count;i++)
					if (LoadedBlogs[i].Dirty)
						{
							blogs.Add(LoadedBlogs[i]);
							strs.Add("Blog: \"" + LoadedBlogs[i].Name + "\"");
						}

				if (blogs.Count > 0)
				{
					SaveItemsDialog d = new SaveItemsDialog();
					d.Value = (string[])strs.ToArray(typeof(string));
					if (d.ShowDialog()==System.Windows.Forms.DialogResult.Cancel || d.Cancel)
						return false;
					for (int i = 0; i < d.SelectedIndices.Count; i++)
						((Blog)blogs[d.SelectedIndices[i]]).Save();
				}
			}
			
			for (int i=0;i<DocList.TabPages.Count;i++)
				if (DocList.TabPages[i].Control.GetType()==typeof(Controls.BlogBrowser))
				{
					Controls.BlogBrowser cbb = (Controls.BlogBrowser)DocList.TabPages[i].Control;
					for (int x=0;x<LoadedBlogs.Count;x++)
						if (cbb.Blog == LoadedBlogs[x])
						{
							CloseDocListPage(i);
							i--; // the next page has moved into slot i
							break; // exit FOR
						}
				}
			LoadedBlogs.Clear();
			return true;
		}
		public void StartNewBlog()
		{
			if (!QueryClearBlogs()) return;
			ShowNewBlogDialog();
		}
		public bool ShowAddWebSiteDialog()
		{
			UrlDialog uDialog = new UrlDialog();
			uDialog.Text = "Enter the URL of the web site to add.";
			if (uDialog.ShowDialog(this) == DialogResult.Cancel)
				return false;
			if (uDialog.Url.Trim() == "http://" ||
				uDialog.Url.Trim() == "")
				return false;
			return AddWebSite(uDialog.Url);
		}
		public bool ShowAddRssDialog()
		{
			UrlDialog uDialog = new UrlDialog();
			uDialog.Text = "Enter the URL of the RSS feed to add.";
			if (uDialog.ShowDialog(this) == DialogResult.Cancel)
				return false;
			if (uDialog.Url.Trim() == "http://" ||
				uDialog.Url.Trim() == "")
				return false;
			string url = uDialog.Url;
			Blog _b = null;
			try
			{
				_b = OpenRssBlog(url, true, true);
			}
			catch (Exception _e)
			{
				#if DEBUG
				Log(_e);
				#endif
				Log(_e.Message, LogLevel.Basic, LogEventSeverity.Warning);
				MessageBox.Show(this,_e.Message,"Error",
					MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}
			if (_b!=null)
				return true;
			else
				return false;
		}
		public bool ShowAddNewsgroupDialog()
		{
			UrlDialog uDialog = new UrlDialog();
			uDialog.Url = "news://";
			uDialog.Text = "Enter the URL of the newsgroup to add.";
			if (uDialog.ShowDialog(this) == DialogResult.Cancel) return false;
			if (uDialog.Url.Trim() == "news://" ||
				uDialog.Url.Trim() == "")
				return false;
			string url = uDialog.Url;
			Uri _tempUri = new Uri("news://news.example/blog.discussion");
			try
			{
				_tempUri = new Uri(url.Replace("news:", "nntp:"));
				string _tempHost = _tempUri.Host;
				int _tempPort = _tempUri.Port;
				string _tempPath = _tempUri.AbsolutePath.Replace("/","");
				if (_tempHost != "" && _tempPort > 0 && _tempPath != "")
				{
					OpenNntpBlog(url, true, true);
					return true;
				}
				else
				{
					MessageBox.Show(this, 
						"An NNTP URL should look like this:\r\nnews://news.host.com/news.group",
						"Invalid URL",
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning); 
					return false;
				}
			}
			catch (Exception e)
			{
				#if DEBUG
				Log(e);
				#endif
				MessageBox.Show(this, e.Message, "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		public bool ShowAddBlogDialog()
		{
			try
			{
			NewOrOpenBlogDialog nod = new NewOrOpenBlogDialog();
			if (nod.ShowDialog(this) == DialogResult.Cancel || nod.Cancel)
				return false;
			if (nod.Value == 0) return ShowNewBlogDialog();
			else return ShowOpenBlogDialog();
			}
			catch (Exception e)
			{
				#if DEBUG
				Log(e);
				#endif
				MessageBox.Show(this,e.Message);
				return false;
			}
		}
		public bool ShowImportBlogArticlesDialog()
		{
			if (SelectedBlog == null) return false;
			if (MessageBox.Show(this,"Import articles into selected blog (\""
				+SelectedBlog.Name+"\" ["+SelectedBlog.Id+"])?","Import articles to blog?",
				MessageBoxButtons.OKCancel,MessageBoxIcon.Question)==DialogResult.Cancel)
				return false;
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter ="Blog archives (*.blog)|*.blog|Article files (*.ba)|*.ba|HTML files (*.htm, *.html)|*.htm;*.html"; 
			ofd.Multiselect = true;
			if (ofd.ShowDialog(this)==DialogResult.Cancel) return false;
			try
			{
				foreach (string _s in ofd.FileNames)
					switch(ofd.FilterIndex - 1)
					{
						case 0: //Blog archive
							Blog _srcBlog = new Blog(_s);
							SelectedBlog.ImportArticles(true,Blog.ImportDuplicateIdOption.RenameExisting,_srcBlog);
							break;
						case 1: //BA article
							System.Xml.XmlDocument _doc = new System.Xml.XmlDocument();
							_doc.Load(_s);
							System.Xml.XmlNode _srcArticleNode = _doc.SelectSingleNode("/article");
							SelectedBlog.ImportArticles(true,Blog.ImportDuplicateIdOption.RenameExisting,_srcArticleNode);
							break;
						case 2: //HTML
							System.IO.FileInfo _fi = new System.IO.FileInfo(_s);
							Article article = SelectedBlog.CreateArticle();
							article.CreateDateString = MiscUtil.DateToRFC822String(_fi.CreationTime,true);
							Controls.WebBrowser wb = new Galvirel.Applications.PowerBlog.Controls.WebBrowser();
							wb.Navigate(_s, true);
							article.Title = wb.Title;
							article.Body = ((mshtml.DispHTMLDocument)wb.Document).body.innerHTML;
							break;
						default:
							//Unknown file type, do nothing
							break;
					}
			}
			catch (Exception _e)
			{
				#if DEBUG
				Log(_e);
				#endif
				MessageBox.Show(this,_e.Message,"Error during import",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
			MessageBox.Show(this,"Import complete.", "Import complete",MessageBoxButtons.OK,MessageBoxIcon.Information);
			if (App.AutoSaveBlogs) SelectedBlog.Save();
			return true;
		}
		public bool ShowImportDropDialog()
		{
			return ShowImportDropDialog("");
		}
		public bool ShowImportDropDialog(string dropFile)
		{
			bool noFileGiven = dropFile=="";
			if (dropFile == "" || !System.IO.File.Exists(dropFile))
			{
				OpenFileDialog ofd = new OpenFileDialog();
				ofd.Filter = "Drop files (*.drop)|*.drop;*.plop"; 
				if (ofd.ShowDialog(this)==DialogResult.Cancel) return false;
				dropFile = ofd.FileName;
			}
			if (System.IO.File.Exists(dropFile))
			{
				if (MiscUtil.GetFileExtension(dropFile,false).ToLower() == ".plop")
				{
					System.Diagnostics.Process _p = System.Diagnostics.Process.Start(App.AppDir+"\\Plop2Drop.exe","-v \""+dropFile+"\"");
					_p.WaitForExit();
					dropFile = dropFile.Substring(0,dropFile.Length-MiscUtil.GetFileExtension(dropFile,false).Length)+".drop";
				}
				DropImportMethodDialog iDialog = new DropImportMethodDialog();
				iDialog.Blogs = LoadedBlogs;
				if (noFileGiven) iDialog.SelectedDropMethod = DropImportMethodDialog.ImportDropMethod.ToBlog;
				else iDialog.SelectedDropMethod = DropImportMethodDialog.ImportDropMethod.ToPB;
				if (iDialog.ShowDialog(this)==DialogResult.Cancel) return false;
				switch (iDialog.SelectedDropMethod)
				{
					case DropImportMethodDialog.ImportDropMethod.ToBlog:
						Blog _blog = iDialog.SelectedBlog;
						XmlDocument _doc = new XmlDocument();
						_doc.Load(dropFile);
						_blog.ImportDrop(_doc.SelectSingleNode("/drop"));
						BlogTree.UpdateTree();
						return true;
					case DropImportMethodDialog.ImportDropMethod.ToPB:
						string _destPath = App.AppDir+"\\Scripted Drops";
						string _destPath2 = _destPath+"\\"+MiscUtil.GetFileName(dropFile);
						MiscUtil.CreatePath(_destPath);
						if (System.IO.File.Exists(_destPath2) &&
							MessageBox.Show(this,"A drop file with that name has already been imported. Do you wish to overwrite?",
							"Overwrite?",MessageBoxButtons.OKCancel,MessageBoxIcon.Warning)==DialogResult.Cancel) return false;
						System.IO.File.Copy(dropFile,_destPath2,true);
						MessageBox.Show(this,"Drop imported.","Import Successful",MessageBoxButtons.OK,MessageBoxIcon.Information);
						return true;
				}
			}
			else
			{
				return false;
			}
			return false;
		}
		public bool ShowExportRSSDialog()
		{
			if (SelectedBlog == null) return false;
			TempStatusText = "Generating RSS...";
			BlogObjects.Rss.RssDocument _doc = SelectedBlog.ToRss();
			TempStatusText = "RSS generated";
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.Filter = "RSS files (*.rss)|*.rss|XML files (*.xml)|*.xml|All files (*.*)|*.*";
			sfd.OverwritePrompt = true;
			if (sfd.ShowDialog(this)==DialogResult.Cancel) return false;
			_doc.XmlDocument.Save(sfd.FileName);

			MessageBox.Show(this, "Blog export to RSS 2.0 document successful.",
				"Export Complete",
				MessageBoxButtons.OK, MessageBoxIcon.Information);
			return true;
		}
		public bool ShowOptionsDialog()
		{
			OptionsDialog od = new OptionsDialog();
			if (od.ShowDialog()==DialogResult.Cancel) return false;
			return true;
		}
		public bool ShowCredentialsDialog(CredentialsRequestedEventArgs e)
		{
			if (e.Cancel)
				return true;
			Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms.Login login = 
				new Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms.Login();
			login.Username = e.LoginId;
			login.Password = e.Password;
			if (e.Message.Trim()!="") login.Message = e.Message;
			if (login.ShowDialog(this) == DialogResult.Cancel)
				e.Cancel = true;
			else if (login.Save)
			{
				e.Drop.LoginId = login.Username;
				e.Drop.Password.DecodedValue = login.Password;
			}
			e.LoginId = login.Username;
			e.Password = login.Password;
			return e.Cancel;
		}
		#endregion
		#region Blog
		public bool ShowNewBlogDialog()
		{
			try {
				if (CurrentStatus != StatusType.OpeningBlog)
					CurrentStatus = StatusType.OpeningBlog;
			Blog blog = new Blog();
			bool isUnique=false;
			while (!isUnique)
			{
				bool _foundDupe = false;

				blog.Name = "Untitled Blog " + (iBlogEnumerator = iBlogEnumerator + 1);
				for (int i=0;i<LoadedBlogs.Count;i++)
					if (LoadedBlogs[i].Name == blog.Name)
					{
						_foundDupe = true;
						break;
					}
				if (!_foundDupe)
					isUnique = true;
			}
			if (!ShowBlogDescriptionDialog(blog))
			{
				RevertStatus(StatusType.OpeningBlog);
				return false;
			}
			blog = LoadBlog(blog, false);
			if (UserConfig.AutoSaveBlogs) blog.Save();
			ShowNewDropDialog(blog);
			OpenBlog(blog);
			RevertStatus(StatusType.OpeningBlog);
			return true;
			} catch (Exception e) {
#if DEBUG
				Log(e);
#endif
				MessageBox.Show(this,e.Message);
				RevertStatus(StatusType.OpeningBlog);
				return false;
			}	
		}
		public void StartOpenBlog()
		{
			if (!QueryClearBlogs()) return;
			ShowOpenBlogDialog();
		}
		public bool ShowOpenBlogDialog()
		{
			if (CurrentStatus != StatusType.OpeningBlog)
				CurrentStatus = StatusType.OpeningBlog;
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Blog Archives (*.blog)|*.blog";
			string ext;
			if (ofd.ShowDialog() == DialogResult.Cancel)
			{
				RevertStatus(StatusType.OpeningBlog);
				return false;
			}
			if (!System.IO.File.Exists(ofd.FileName))
			{
				MessageBox.Show(this, "File " + ofd.FileName + " doesn't exist!", "File not found",
				MessageBoxButtons.OK, MessageBoxIcon.Error);
				RevertStatus(StatusType.OpeningBlog);
				return false;
			}
			ext = ofd.FileName.Substring(ofd.FileName.LastIndexOf("."));
			switch (string.IsInterned(ext))
			{
				case ".blog":
					try
					{
						OpenBlog(ofd.FileName);
					RevertStatus(StatusType.OpeningBlog);
					return true;
					}
					catch (Exception e)
					{
						#if DEBUG
						Log(e);
						#endif
						string _message = e.Message;
						_message += "\r\n"+e.StackTrace;
						MessageBox.Show(this,_message+"\r\n\r\n"+ofd.FileName,"Error while opening file",
							MessageBoxButtons.OK,MessageBoxIcon.Error);
					RevertStatus(StatusType.OpeningBlog);
					return false;
					}
				default:
					MessageBox.Show(this, "File type not recognized: " + ofd.FileName, "Not supported",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
					RevertStatus(StatusType.OpeningBlog);
					return false;
			}
		}
		#endregion
		#region Drops
		public bool ShowNewDropDialog(Blog blog)
		{
			if (blog == null) return false;
			if (CurrentStatus != StatusType.EditingDrop)
				CurrentStatus = StatusType.EditingDrop;
			AddDropDialog adialog = new AddDropDialog();
			if (adialog.ShowDialog(this) != DialogResult.Cancel)
			{
				//Get the drop to instantiate
				foreach (Galvirel.Applications.PowerBlog.BlogObjects.Publishing.DropTypeDescriptor _dtd in adialog.Values)
				{
					bool _import = false;
					if (_dtd.UsageName.Length > 19 &&
						_dtd.UsageName.Substring(0,19) == "CustomScriptedDrop:")
						_import = true;
					if (!_import)
					{
						Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Drop _drop 
							= blog.CreateDrop(_dtd.Type.Name);
						ShowDropDescriptionDialog(_drop);
						UpdateBlogTree();

							if (_drop.UsesConfigUI)
							{
								//if the drop is a scripted drop, it will have script 
								//editor-opening events fired.
								try
								{
									DescribedEventHandler _scriptShower = new DescribedEventHandler(Drop_ShowScriptEditor);
									_drop.ShowScriptEditor += _scriptShower;
									DescribedEventHandler _tempShower = new DescribedEventHandler(Drop_ShowTemplateEditor);
									_drop.ShowTemplateEditor += _tempShower;

									//ranConfig should be set to true any time the config is 
									//NOT okayed by the user - because this is a new drop,
									//if the user cancels the config, we have to take that new
									//drop and remove it.
									bool _ranConfig = false;
									if (_drop.ShowConfigUI(true, this) == DialogResult.Cancel)
										_ranConfig = true;

									_drop.ShowScriptEditor -= _scriptShower;
									_drop.ShowTemplateEditor -= _tempShower;

									if (_ranConfig)
										blog.RemoveDrop(_drop);

									UpdateBlogTree();
								}
								catch (Exception e)
								{
									#if DEBUG
									Log(e);
									#endif
									MessageBox.Show(this, e.Message, "Error", 
										MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
							}
					}
					else
					{
						string _destDrop = _dtd.UsageName.Substring(19);
						System.Xml.XmlDocument _doc = new System.Xml.XmlDocument();
						_doc.Load(_destDrop);
						XmlNode _dNode = _doc.SelectSingleNode("drop");
						blog.ImportDrop(_dNode);
					}
				}
			}
			RevertStatus(StatusType.EditingDrop);
			return false;
		}
		#endregion
		#region Editors
		public TemplateEditor ShowTemplateEditor(Drop drop)
		{
			if (OpenedTemplateEditors[drop.Id] != null)
			{
				TemplateEditor _te = (TemplateEditor)OpenedTemplateEditors[drop.Id];
				//return the old if it exists as a memberlocal variable
				_te.Show();
				_te.Activate();
				return _te;
			}
			TemplateEditor te = new TemplateEditor(); //create a new if not
			te.Closed+=new EventHandler(TemplateEditor_Closed);
			te.Saved +=new EventHandler(TemplateEditor_Saved);
			te.OwnerDrop = drop;
			OpenedTemplateEditors.Add(drop.Id,te);
			te.Show();
			te.Activate();
			return te;
		}
		public TemplateEditor ShowTemplateEditor(TreeNode node)
		{
			if (BlogTree.IsTemplateNode(node) && BlogTree.IsTemplatesNode(node.Parent) && BlogTree.IsDropNode(node.Parent.Parent))
			{
				Drop _drop = BlogTree.DropFromNode(node);
				if (_drop != null)
				{
					TemplateEditor _te = ShowTemplateEditor(_drop);
					if (_te != null) _te.CurrentTemplate = BlogTree.TemplateFromNode(node);
					return _te;
				}
			}
			else if (BlogTree.IsTemplatesNode(node) && BlogTree.IsDropNode(node.Parent))
			{
				Drop _drop = BlogTree.DropFromNode(node);
				if (_drop != null)
				{
					TemplateEditor _te = ShowTemplateEditor(_drop);
					return _te;
				}
			}
			else if (BlogTree.IsDropNode(node))
			{
				Drop _drop = BlogTree.DropFromNode(node);
				if (_drop != null)
				{
					TemplateEditor _te = ShowTemplateEditor(_drop);
					return _te;
				}
			}
			else if (BlogTree.IsBlogNode(node))
			{
				Drop _drop = BlogTree.BlogFromNode(node).DefaultDrop;
				if (_drop != null)
				{
					TemplateEditor _te = ShowTemplateEditor(_drop);
					return _te;
				}

			}
			return null;
		}
		public ScriptEditor ShowScriptEditor(Drop drop)
		{
			if (OpenedScriptEditors[drop.Id] != null)
			{
				ScriptEditor _se = (ScriptEditor)OpenedScriptEditors[drop.Id];
				//return the old if it exists as a memberlocal variable
				_se.Show();
				_se.Activate();
				return _se;
			}
			ScriptEditor se = new ScriptEditor(); //create a new if not
			se.Closed+=new EventHandler(ScriptEditor_Closed);
			se.Saved +=new EventHandler(ScriptEditor_Saved);
			se.OwnerDrop = drop;
			OpenedScriptEditors.Add(drop.Id,se);
			se.Show();
			se.Activate();
			return se;
		}
		public ScriptEditor ShowScriptEditor(TreeNode node)
		{
			if (BlogTree.IsScriptNode(node) && BlogTree.IsScriptsNode(node.Parent) && BlogTree.IsDropNode(node.Parent.Parent))
			{
				Drop _drop = BlogTree.DropFromNode(node);
				if (_drop != null)
				{
					ScriptEditor _se = ShowScriptEditor(_drop);
					if (_se != null) _se.CurrentScript = BlogTree.ScriptFromNode(node);
					return _se;
				}
			}
			else if (BlogTree.IsScriptsNode(node) && BlogTree.IsDropNode(node.Parent))
			{
				Drop _drop = BlogTree.DropFromNode(node);
				if (_drop != null)
				{
					ScriptEditor _se = ShowScriptEditor(_drop);
					return _se;
				}
			}
			else if (BlogTree.IsDropNode(node))
			{
				Drop _drop = BlogTree.DropFromNode(node);
				if (_drop != null)
				{
					ScriptEditor _se = ShowScriptEditor(_drop);
					return _se;
				}
			}
			else if (BlogTree.IsBlogNode(node))
			{
				Drop _drop = BlogTree.BlogFromNode(node).DefaultDrop;
				if (_drop != null)
				{
					ScriptEditor _se = ShowScriptEditor(_drop);
					return _se;
				}

			}
			return null;
		}
		#endregion

		private void BlogBrowser_SelectedArticleChanged(object sender, Controls.BlogBrowser.BlogBrowserArticleChangedEventArgs e)
		{
			CurrentStatus = StatusType.BrowsingArticles;
			TempStatusText = e.SelectedArticle.OwnerBlog.Name + ": " + e.SelectedArticle.Title;
			UpdateView();
		}

	}
}
