/*
 * Keeps the status bar, main toolbar and main menu of the main window in step with user settings
 * and with the current activity. Mouse movement over the form and its main controls restores any
 * permanent status text that a temporary message, such as a highlighted menu description, has
 * covered. The status value is kept with a five-deep history, so a finished activity can revert to
 * the previous one. A tick handler redraws the date, the spaced-out status name and a status icon
 * that alternates for publishing and saving. The menu is built from an embedded XML resource and
 * each view option is synced by calling its own click handler when the check mark and the setting
 * differ.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Web.Services.Protocols;
using System.Web.Services.Description ;


// namespaces for demo and personal client

using Galvirel.Applications.PowerBlog.PersonalClient2;

// namespaces for demo and personal client
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.Controls;

using mshtml;
using Crownwood.Magic.Menus;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// The main application window.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region expose mouse events to mainform
		/// <summary>
		/// Routes the same handler to the form and to each main child control, so moving the
		/// pointer anywhere over them restores the permanent status text. Each call adds another
		/// subscription, so calling this twice makes every move run ResetStatusText twice.
		/// </summary>
		private void AddMouseMoveEventHandlers()
		{
			this.MouseMove +=new MouseEventHandler(MainForm_MouseMove);
			this.BlogTitle.MouseMove +=new MouseEventHandler(MainFormControls_MouseMove);
			this.BlogTitleArea.MouseMove +=new MouseEventHandler(MainFormControls_MouseMove);
			this.MainToolbar.MouseMove +=new MouseEventHandler(MainFormControls_MouseMove);
			this.BlogTree.MouseMove +=new MouseEventHandler(MainFormControls_MouseMove);
			this.ViewTabs.MouseMove +=new MouseEventHandler(MainFormControls_MouseMove);
			this.txtLog.MouseMove +=new MouseEventHandler(MainFormControls_MouseMove);
			this.sbStatusBar.MouseMove +=new MouseEventHandler(MainFormControls_MouseMove);
		}

		/// <summary>
		/// Both event overloads funnel here, and the coordinates are ignored; only the status text
		/// reset matters.
		/// </summary>
		public void MainFormControls_MouseMove(object sender, int x, int y)
		{
			ResetStatusText();
		}

		// handles mouse move events for various mainforms controls
		public void MainFormControls_MouseMove(object sender, MouseEventArgs e)
		{
			MainFormControls_MouseMove(sender, e.X, e.Y);
		}

		/// <summary>
		/// The form's own handler has the same effect as the one for child controls and is kept as
		/// a separate method only as a distinct subscription target.
		/// </summary>
		public void MainForm_MouseMove(object sender, MouseEventArgs e)
		{
			MainFormControls_MouseMove(sender, e.X, e.Y);
		}

		#endregion

		#region toolbar configuration
		/// <summary>
		/// Configures the main toolbar
		/// </summary>
		private void ConfigToolbar()
		{
			// Captions come from each button's tooltip when they are shown. Sizing must follow this
			// because it checks whether any button has text.
			MainToolbar.ImageList = Images16;
			// A hidden caption is set to the empty string, not null, because SizeMainToolbar
			// treats a button as captioned only when its Text differs from "".
			for(int i=0; i < MainToolbar.Buttons.Count; i++)
				MainToolbar.Buttons[i].Text = App.UserViewSettings.DisplayMainToolbarCaptions ? MainToolbar.Buttons[i].ToolTipText : "";
			SizeMainToolbar();
		}

		/// <summary>
		/// Sizes the main toolbar
		/// </summary>
		private void SizeMainToolbar()
		{
			// A hidden toolbar collapses both itself and its hosting panel to zero height, so the
			// layout gives the space to the other controls.
			if(!MainToolbar.Visible) 
			{
				MainToolbar.Height = 0;
				ToolbarPanel.Height = 0;
			}
			else
			{
				// With 16-pixel images and captions shown, 6+16=22 plus 16 gives 38 for the
				// buttons; a divider then adds 2 and a Fixed3D border adds 4, so the toolbar and
				// panel become 44 pixels high.
				int iButtonHeight = 6 + MainToolbar.ImageSize.Height;
				bool bIconsHaveText = false;
				for(int i=0;i<MainToolbar.Buttons.Count; i++)
					if(MainToolbar.Buttons[i].Text != "") 
					{
						bIconsHaveText = true;
						break;
					}
				if(bIconsHaveText) iButtonHeight += 16;

				// ButtonSize takes the height before the divider and border allowances, while the
				// control height includes them. Only the width is kept from the previous size.
				MainToolbar.ButtonSize = new System.Drawing.Size(MainToolbar.ButtonSize.Width, iButtonHeight);
				if(MainToolbar.Divider) iButtonHeight += 2;
				if(MainToolbar.BorderStyle == BorderStyle.FixedSingle) iButtonHeight += 2;
				if(MainToolbar.BorderStyle == BorderStyle.Fixed3D) iButtonHeight += 4;
				MainToolbar.Height = iButtonHeight;

				ToolbarPanel.Height = MainToolbar.Height;
			}
		}

		public void MainToolbar_Resize(object sender, System.EventArgs e)
		{
			if(MainToolbar.Buttons.Count > 1)
			{
				if(MainToolbar.ImageSize.Height == 16 && MainToolbar.Buttons[1].Text == "")
					return;
			}
		}
		#endregion

		#region status bar control and configuration
		/// <summary>
		/// Newest of six status slots. stPreviousStatus0 through stPreviousStatus4 hold the older
		/// values, most recent first, and the oldest is dropped when a seventh value is pushed.
		/// </summary>
		private MainForm.StatusType stCurrentStatus		= 0;
		/// <summary>
		/// Pops the history only if the status is still the one the caller set, so ending one
		/// activity does not undo a status another activity has set since. Either way it returns
		/// the status that is current afterwards.
		/// </summary>
		public MainForm.StatusType RevertStatus(MainForm.StatusType fromStatusType)
		{
			return (CurrentStatus == fromStatusType) ?  RevertStatus() : CurrentStatus;
		}

		/// <summary>
		/// Shifts every slot up by one and fills the oldest with Idle. For example, Saving over
		/// Publishing over Idle becomes Publishing over Idle, and the status bar progress is reset
		/// to zero.
		/// </summary>
		public MainForm.StatusType RevertStatus()
		{
			stCurrentStatus = stPreviousStatus0;
			stPreviousStatus0 = stPreviousStatus1;
			stPreviousStatus1 = stPreviousStatus2;
			stPreviousStatus2 = stPreviousStatus3;
			stPreviousStatus3 = stPreviousStatus4;
			stPreviousStatus4 = StatusType.Idle;
			// The field already holds this value, so the setter sees no change and returns without
			// pushing history or enabling the ticker.
			CurrentStatus = stCurrentStatus;
			Progress = 0;
			return stCurrentStatus;
		}

		public MainForm.StatusType CurrentStatus
		{
			get{ return stCurrentStatus; }
			// Setting an equal value is ignored, so repeated sets do not fill the history with
			// duplicates. A new value pushes the old one into stPreviousStatus0 and enables
			// StatusBarTickerTrigger.
			set
			{
				if(stCurrentStatus == value)
					return;

				stPreviousStatus4 = stPreviousStatus3;
				stPreviousStatus3 = stPreviousStatus2;
				stPreviousStatus2 = stPreviousStatus1;
				stPreviousStatus1 = stPreviousStatus0;
				stPreviousStatus0 = stCurrentStatus;
				stCurrentStatus = value;
				StatusBarTickerTrigger.Enabled = true;
			}
		}

		/// <summary>
		/// Unlike CurrentStatus, this setter also runs the tick handler at once, so the status bar
		/// reflects the change immediately. The handler ignores its null sender and event
		/// arguments.
		/// </summary>
		public MainForm.StatusType Status
		{
			get{ return CurrentStatus; }
			set
			{
				CurrentStatus = value;
				StatusbarTicker_Tick(null, null);
			}
		}

		// used as a context/icon jump for certain activities
		private int StatusIconToggle
		{
			// Every read flips the value between 0 and 1 and returns the new one. The tick handler
			// therefore gets an alternating offset on each call, and any extra read, including
			// from a watch window, shifts the phase.
			get
			{
				if(iStatusIconToggle==0)iStatusIconToggle=1;else iStatusIconToggle=0;
				return iStatusIconToggle;
			}
		}

		// Each status image is made into an icon once and kept: the handle GetHicon makes is
		// never released by its Icon, so a new icon on every tick would use up the handles.
		private System.Collections.Hashtable StatusIcons = new System.Collections.Hashtable();
		private System.Drawing.Icon StatusIcon(int index)
		{
			// The first request for an index copies that image into a Bitmap, converts it and
			// stores the result. The Bitmap copy is disposed right after conversion, and later
			// requests return the stored icon.
			if(!StatusIcons.Contains(index))
				using(Bitmap b = new Bitmap(Images16.Images[index])) StatusIcons[index] = ImageToIcon(b);
			return (System.Drawing.Icon)StatusIcons[index];
		}

		/// <summary>
		/// Clearing RealStatusText makes this the permanent text: nothing saved remains for
		/// ResetStatusText to restore.
		/// </summary>
		public void SetStatusText(string t)
		{
			RealStatusText = "";
			MainStatusPanel.Text = t;
		}
		public string StatusText
		{
			// While a temporary message is showing, this returns the saved permanent text rather
			// than what the panel displays.
			get
			{
				if(RealStatusText == "")
					return MainStatusPanel.Text;
				else
					return RealStatusText;
			}
			set
			{
				// Invoke runs SetStatusText on the thread that owns the form, so the setter can be
				// used from worker threads. The delegate is bound by method name at run time, so
				// renaming SetStatusText or changing its signature away from
				// __SetStatusText_Delegate fails only when this runs.
				Invoke(Delegate.CreateDelegate(typeof(__SetStatusText_Delegate), this, "SetStatusText"), new object[]{value});
			}
		}
		private Delegate SetTempStatusText_Delegate
		{
			get 
			{ 
				// A new delegate is bound by name on every access. Renaming SetTempStatusText
				// breaks this only at run time.
				return Delegate.CreateDelegate(typeof(__SetTempStatusText_Delegate), this, "SetTempStatusText");
			}
		}
		/// <summary>
		/// The visible text is saved only when nothing is saved yet, so a chain of temporary
		/// messages keeps the original. For example, with "Ready" showing, then "Open" and "Save",
		/// RealStatusText stays "Ready". If the panel is empty when the first temporary message
		/// arrives, nothing is recorded and ResetStatusText will not restore anything. The text is
		/// also copied to App.PublishQueue.ActivityText.
		/// </summary>
		public void SetTempStatusText(string text)
		{
			if(RealStatusText == "")
				RealStatusText = MainStatusPanel.Text;
			MainStatusPanel.Text = text;
			App.PublishQueue.ActivityText = text;
		}
		public string TempStatusText
		{
			get{ return MainStatusPanel.Text; }
			// Unlike StatusText, this setter calls straight through without Invoke, so it must be
			// used from the form's thread.
			set			
			{
				SetTempStatusText(value);
			}
		}
		/// <summary>
		/// Restores through the StatusText setter, which marshals to the UI thread and clears
		/// RealStatusText. When nothing is saved, the current text stays.
		/// </summary>
		public void ResetStatusText()
		{
			if(RealStatusText != "")
				this.StatusText = RealStatusText;
		}
		/// <summary>
		/// handles the statusbar iconbar updating for applicable publishings
		/// </summary>
		private void StatusbarTicker_Tick(object sender, System.EventArgs e)
		{
			try
			{
				// show the datetime
				string stDateTime = DateTime.Now.ToShortDateString()+" "+DateTime.Now.ToShortTimeString();
				// The date panel is written only when the minute-level text changes, which avoids
				// repainting it on every tick.
				if(stDateTime != DateTimePanel.Text) 
					DateTimePanel.Text = stDateTime;
				
				string stStatus = CurrentStatus.ToString();
				// Inserts a space before every character that ToUpper leaves unchanged, turning
				// "PublishingBlog" into "Publishing Blog". Digits also get a space before them.
				// The extra i++ skips the letter just shifted right by the insertion; without it
				// that letter would be found again and a space inserted forever.
				for(int i=1; i < stStatus.Length; i++)
				{
					if(stStatus.Substring(i, 1).ToUpper() == stStatus.Substring(i, 1))
					{
						stStatus = stStatus.Substring(0, i) + " " + stStatus.Substring(i);
						i++;
					}
				}
				// The enum's numeric value is used directly as an index into Images16, so the
				// image list order must follow the StatusType order.
				switch(CurrentStatus)
				{
					// While publishing, the icon alternates each tick between the image at the
					// status index and the one 24 places further on.
					case 		
						(StatusType.PublishingBlog):
						StatusImagePanel.Icon = 
							StatusIcon((int)CurrentStatus+24*StatusIconToggle);
						break;
					// While saving, the icon alternates each tick between the image at the status
					// index and the next one.
					case StatusType.SavingBlog:
						StatusImagePanel.Icon = 
							StatusIcon((int)CurrentStatus+StatusIconToggle);
						break;
					default :
						// For other states the icon is only set when the status text changes. This
						// compares against the text from before the update that follows the switch.
						if(OperationStatus.Text != stStatus) 
							StatusImagePanel.Icon = 
								StatusIcon((int)CurrentStatus);
						break;
				}
				// The label is updated only after the switch, so the default branch's comparison
				// still sees the previous label text.
				if(OperationStatus.Text != stStatus) OperationStatus.Text = stStatus;
			}
			catch(Exception xx){try{Log(xx.Message, LogLevel.Basic, LogEventSeverity.Error);}catch{}}
		}
		#endregion

		#region menu configuration and handlers
		/// <summary>
		/// The menu must be loaded before any MenuCmdByName lookup. Each option is then synced by
		/// calling its own click handler when the check mark and the stored setting differ, so the
		/// handler performs both the toggle and its side effects. A path missing from the XML gives
		/// null and a NullReferenceException on Checked.
		/// </summary>
		private void ConfigMenu() 
		{
			XmlDocument xmlMenuDef = (XmlDocument) App.GetEmbeddedResource("Resources/MainMenu.xml");
			MagicMenuLoader.LoadMenu(this, Images16, MainMenu.MenuCommands, xmlMenuDef.SelectSingleNode("/menu"));
			MainMenu.Selected += new CommandHandler(MainMenu_Selected);

			MenuCommand cmdMenu;

			// AutoPreview Option
			cmdMenu = MenuCmdByName(new string[]{"View", "AutoPreview"});
			// AutoPreview is synced by setting only the check mark; ToggleAutoPreview is not
			// called here.
			cmdMenu.Checked = App.UserViewSettings.AutoPreview;

			// Log Configuration
			cmdMenu = MenuCmdByName(new string[]{"View", "Log", "Show Log"});
			if(cmdMenu.Checked != App.UserViewSettings.DisplayLog) MainMenuViewLogShow_Log_Click(cmdMenu, new EventArgs());

			cmdMenu = MenuCmdByName(new string[]{"View", "Log", "Log To File"});
			// The Log To File handler flips the check mark and writes it back to the setting, so
			// afterwards the two match.
			if(cmdMenu.Checked != App.UserViewSettings.LogToFile) MainMenuViewLogLog_To_File_Click(cmdMenu, new EventArgs());

			// Toolbar Configuration
			cmdMenu = MenuCmdByName(new string[]{"View", "Toolbar", "Show Toolbar"});
			if(cmdMenu.Checked != App.UserViewSettings.DisplayMainToolbar) MainMenuViewToolbarShow_Toolbar_Click(cmdMenu, new EventArgs());

			cmdMenu = MenuCmdByName(new string[]{"View", "Toolbar", "Show Captions"});
			if(cmdMenu.Checked != App.UserViewSettings.DisplayMainToolbarCaptions) MainMenuViewToolbarShow_Captions_Click(cmdMenu, new EventArgs());

			// Preview pane configuration
			cmdMenu = MenuCmdByName(new string[]{"View", "Preview Pane"});
			if(cmdMenu.Checked != App.UserViewSettings.DisplayPreviewPane)
				MainMenuViewPreview_Pane_Click(cmdMenu, new EventArgs());

			// Statusbar Configuration
			cmdMenu = MenuCmdByName(new string[]{"View", "Status Bar"});
			if(cmdMenu.Checked != App.UserViewSettings.DisplayStatusBar) MainMenuViewStatus_Bar_Click(cmdMenu, new EventArgs());

			// Title Panel Configuration
			cmdMenu = MenuCmdByName(new string[]{"View", "Title Panel"});
			if(cmdMenu.Checked != App.UserViewSettings.DisplayTitlePanel) MainMenuViewTitle_Panel_Click(cmdMenu, new EventArgs());

			cmdMenu = MenuCmdByName(new string[]{"View", "Log", "Focus On Log Window"});
			if(cmdMenu.Checked != App.UserViewSettings.FocusLogWindow) MainMenuViewLogFocus_On_Log_Window_Click(cmdMenu, new EventArgs());

			MenuCommand registerMenu = MenuCmdByName(new string[]{"Tools", "Register PowerBlog Personal Client"});
			// This lookup alone is null-checked, and the item is hidden only for registered
			// installs.
			if(registerMenu != null && Registration.IsRegistered)
				registerMenu.Visible = false;
			// The level handlers ignore their sender, so passing the Focus On Log Window command
			// does not matter. A level outside these four cases leaves the log level unchanged.
			switch(App.UserViewSettings.LogLevel)
			{
				case LogLevel.None : 
					MainMenuViewLogLog_LevelNONE_Click(cmdMenu, new EventArgs());
					break;
				case LogLevel.Basic : 
					MainMenuViewLogLog_LevelBASIC_Click(cmdMenu, new EventArgs());
					break;
				case LogLevel.Detailed : 
					MainMenuViewLogLog_LevelDETAILED_Click(cmdMenu, new EventArgs());
					break;
				case LogLevel.Debug : 
					MainMenuViewLogLog_LevelDEBUG_Click(cmdMenu, new EventArgs());
					break;
			}
			// toolbar icon size
			cmdMenu = MenuCmdByName(new string[]{"View", "Toolbar", "Icon Size", "Small"});
			// At most one size handler runs, and none runs when the item matching the setting is
			// already checked. If the setting is Small and Small is checked, the else branch finds
			// the setting is not Large and does nothing.
			if(App.UserViewSettings.MainToolbarIconSize == IconSize.Small && !cmdMenu.Checked)
				MainMenuViewToolbarIcon_SizeSmall_Click(cmdMenu, new EventArgs());
			else
			{
				cmdMenu = MenuCmdByName(new string[]{"View", "Toolbar", "Icon Size", "Large"});
				if(App.UserViewSettings.MainToolbarIconSize == IconSize.Large && !cmdMenu.Checked)
					MainMenuViewToolbarIcon_SizeLarge_Click(cmdMenu, new EventArgs());
			}

		}

		public void MainMenuFileExit_Click(object sender, System.EventArgs e) 
		{
			this.Close();
		}

		/// <summary>
		/// Highlighting a menu item shows its description as temporary text, and the next mouse
		/// move over the form or its controls restores the permanent text.
		/// </summary>
		private void MainMenu_Selected(MenuCommand menuCommand) 
		{
			TempStatusText = menuCommand.Description;
		}

		public void MainMenuFileNew_Blog_Click(object sender, System.EventArgs e)
		{
			StartNewBlog();
		}

		public void MainMenuFileNew_Blog_Article_Click(object sender, System.EventArgs e)
		{
			StartNewArticle();
		}

		public void MainMenuFileOpen_Blog_Click(object sender, System.EventArgs e)
		{
			ShowOpenBlogDialog();
		}

		public void MainMenuFileAdd_New_Blog_Click(object sender, System.EventArgs e)
		{
			ShowNewBlogDialog();
		}

		public void MainMenuFileAdd_Blog_Click(object sender, System.EventArgs e)
		{
			ShowOpenBlogDialog();
		}

		public void MainMenuFileImportBlog_Articles_Click(object sender, System.EventArgs e)
		{
			ShowImportBlogArticlesDialog();
		}

		public void MainMenuFileImportDrop_Click(object sender, System.EventArgs e)
		{
			ShowImportDropDialog();
		}

		public void MainMenuFileExportRSS_20_Document_Click(object sender, System.EventArgs e)
		{
			ShowExportRSSDialog();
		}

		public void MainMenuFileExportSelected_Drop_Click(object sender, System.EventArgs e)
		{
			ExportSelectedDrop();
		}

		public void MainMenuFileExportAll_Drops_Click(object sender, System.EventArgs e)
		{
			ExportSelectedBlogDrops();
		}
		
		public void MainMenuFileClose_Click(object sender, System.EventArgs e)
		{
			if(DocList.SelectedTab != null)
				CloseDocListPage(DocList.SelectedTab);
		}

		public void MainMenuFileClose_All_Click(object sender, System.EventArgs e)
		{
			// Pages are visited from last to first so that closing one does not shift the indices
			// still to visit. Each page is selected first because the close handler is given no
			// page of its own.
			for(int i = DocList.TabPages.Count-1; i >= 0; i--)
			{
				DocList.SelectedTab = DocList.TabPages[i];
				DocList_ClosePressed(DocList, new EventArgs());
			}
		}

		public void MainMenuFileSave_Blog_Click(object sender, System.EventArgs e)
		{
			SaveBlog();
		}

		public void MainMenuFileSave_Blog_As_Click(object sender, System.EventArgs e)
		{
			SaveBlogAs();
		}

		/// <summary>
		/// FilterIndex is 1-based: 1 writes the article XML (.ba) and 2 writes generated HTML. The
		/// file extension does not pick the format.
		/// </summary>
		public void MainMenuFileSave_Article_copy_As__Click(object sender, System.EventArgs e)
		{
			// save a copy of the selected article as a file (various filter options available)
			Article article = SelectedArticle;
			if(article != null)
			{
				SaveFileDialog dlgSaveFile = new SaveFileDialog();
				dlgSaveFile.Title = "Save article copy";
				dlgSaveFile.FileName = article.Title+".ba";
				dlgSaveFile.Filter = "Article files (*.ba)|*.ba|HTML files (*.htm,*.html)|*.htm;*.html";
				if(dlgSaveFile.ShowDialog() != DialogResult.Cancel) 
				{
					try
					{
						switch(dlgSaveFile.FilterIndex)
						{
							case 1:
								XmlDocument newArticleDoc = new XmlDocument();
								// The node's XML is loaded into a fresh document so that the saved
								// file has the article element as its root.
								newArticleDoc.LoadXml(article.ArticleNode.OuterXml);
								newArticleDoc.Save(dlgSaveFile.FileName);
								break;
							case 2:
								string html = Galvirel.Applications.PowerBlog.BlogObjects.Util.GenerateArticleHtml(article);
								// Write the string to the file
								StreamWriter outputWriter = File.CreateText(dlgSaveFile.FileName);
								outputWriter.Write(html);
								outputWriter.Close();
								break;
						}
					}
					catch(Exception xx)
					{
						// Failures in either format are reported in a message box and not
						// rethrown.
						MessageBox.Show(this, xx.Message, "Error while saving file", 
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		public void MainMenuFileSave_All_Click(object sender, System.EventArgs e)
		{
			// Blogs are saved in list order; an exception from one Save propagates and leaves the
			// later blogs unsaved.
			for(int i = 0; i < LoadedBlogs.Count; i++)
				LoadedBlogs[i].Save();
		}

		public void MainMenuEditFind_Click(object sender, System.EventArgs e)
		{
			if(SelectedBlogBrowser != null)
			{
				SelectedBlogBrowser.ShowFind();
			}
		}

		public void MainMenuEditReplace_Click(object sender, System.EventArgs e)
		{
			// Each click opens a new modeless dialog, so several can be open at once. MainForm is
			// assigned before Show.
			ReplaceDialog dialog = new ReplaceDialog();
			dialog.MainForm = this;
			dialog.Show();
		}

		public void MainMenuViewToolbarShow_Toolbar_Click(object sender, System.EventArgs e)
		{
			ToggleShowToolbar();
		}

		public void MainMenuViewToolbarShow_Captions_Click(object sender, System.EventArgs e)
		{
			ToggleToolbarCaptions();
		}

		public void MainMenuViewToolbarIcon_SizeSmall_Click(object sender, System.EventArgs e)
		{
			SetMainToolbarIconSize(false);
		}

		public void MainMenuViewToolbarIcon_SizeLarge_Click(object sender, System.EventArgs e)
		{
			SetMainToolbarIconSize(true);
		}

		public void MainMenuViewStatus_Bar_Click(object sender, System.EventArgs e)
		{
			ToggleStatusBarVisibility();
		}

		public void MainMenuViewRefresh_Lists_Click(object sender, System.EventArgs e)
		{
			foreach(Crownwood.Magic.Controls.TabPage page in DocList.TabPages)
			{
				Control ctrl = page.Control;
				// The exact type comparison skips any subclass of BlogBrowser.
				if(ctrl.GetType() == typeof(BlogBrowser))
					((BlogBrowser)ctrl).ResetArticleList();
			}
		}

		public void MainMenuViewRefresh_Current_Browser_Click(object sender, System.EventArgs e)
		{
			// A selected web browser takes priority over a blog browser. Refresh2 takes its level
			// by reference, and null is passed.
			object noRefresh = null;
			if(this.SelectedWebBrowser != null)
				this.SelectedWebBrowser.Browser.Refresh2(ref noRefresh);
			else if(this.SelectedBlogBrowser != null)
				this.SelectedBlogBrowser.ResetArticleList();
		}

		public void MainMenuViewNew_Web_Browser_Click(object sender, System.EventArgs e)
		{
			OpenBrowser();
		}

		public void MainMenuViewNew_External_Web_Browser_Click(object sender, System.EventArgs e)
		{
			App.OpenExternalBrowser(UserConfig.StartupUrl);
		}

		public void MainMenuViewTitle_Panel_Click(object sender, System.EventArgs e)
		{
			ToggleTitlePanelVisibility();
		}

		public void MainMenuViewAutoPreview_Click(object sender, System.EventArgs e)
		{
			ToggleAutoPreview();
		}

		public void MainMenuViewPreview_Pane_Click(object sender, System.EventArgs e)
		{
			TogglePreviewPane();
		}

		public void MainMenuViewHighlight_Hover_Click(object sender, System.EventArgs e)
		{
			ToggleHoverRows();
		}

		public void MainMenuViewLogShow_Log_Click(object sender, System.EventArgs e)
		{
			// The log view is toggled only while bMenuToggle is false.
			if(!bMenuToggle)
				ToggleLogView();
		}

		public void MainMenuViewLogLog_To_File_Click(object sender, System.EventArgs e)
		{
			// Each of these handlers looks up its own command by path instead of using the sender,
			// which is why ConfigMenu can pass any command as the sender.
			MenuCommand cmdMenu = MenuCmdByName(new string[]{"View", "Log", "Log To File"});
			cmdMenu.Checked = !cmdMenu.Checked;
			App.UserViewSettings.LogToFile = cmdMenu.Checked;
		}

		public void MainMenuViewLogFocus_On_Log_Window_Click(object sender, System.EventArgs e)
		{
			MenuCommand cmdMenu = MenuCmdByName(new string[]{"View", "Log", "Focus On Log Window"});
			cmdMenu.Checked = !cmdMenu.Checked;
			App.UserViewSettings.FocusLogWindow = cmdMenu.Checked;
		}

		public void MainMenuViewLogLog_LevelNONE_Click(object sender, System.EventArgs e)
		{
			LogLevel = LogLevel.None;
		}

		public void MainMenuViewLogLog_LevelBASIC_Click(object sender, System.EventArgs e)
		{
			LogLevel = LogLevel.Basic;
		}

		public void MainMenuViewLogLog_LevelDETAILED_Click(object sender, System.EventArgs e)
		{
			LogLevel = LogLevel.Detailed;
		}

		public void MainMenuViewLogLog_LevelDEBUG_Click(object sender, System.EventArgs e)
		{
			LogLevel = LogLevel.Debug;
		}

		public void MainMenuBlogNew_Blog_Click(object sender, System.EventArgs e)
		{
			ShowNewBlogDialog();
		}

		public void MainMenuBlogNew_Blog_Article_Click(object sender, System.EventArgs e)
		{
			StartNewArticle();
		}

		/// <summary>
		/// The default entry uses the same NewAndUpdated mode as the explicit new-and-updated
		/// entry.
		/// </summary>
		public void MainMenuBlogPublish_New__Updated_default_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null) 
				PublishBlog(blog, Drop.PublishMode.NewAndUpdated);
		}

		public void MainMenuBlogPublishAll_articles_update_all_posts_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null) 
				PublishBlog(blog, Drop.PublishMode.All);
		}

		public void MainMenuBlogPublishNew_and_updated_articles_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null) 
				PublishBlog(blog, Drop.PublishMode.NewAndUpdated);
		}

		public void MainMenuBlogPublishNew_articles_only_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null) 
				PublishBlog(blog, Drop.PublishMode.New);
		}
		
		public void MainMenuBlogPublishRemotely_no_article_updates_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null) 
				PublishBlog(blog, Drop.PublishMode.Remote);
		}

		public void MainMenuBlogNew_Drop_Publishing_Mechanism_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null)
				ShowNewDropDialog(blog);
		}

		public void MainMenuBlogImport_Recent_Articles_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null && blog.DefaultDrop!=null)
				ImportRecentArticles(blog.DefaultDrop);
		}

		public void MainMenuBlogImport_All_Articles_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null && blog.DefaultDrop!=null)
				blog.DefaultDrop.ImportAllPosts();
		}

		public void MainMenuBlogImport_Templates_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null && blog.DefaultDrop != null)
			{
				ImportRemoteTemplates(blog.DefaultDrop);
			}
		}

		/// <summary>
		/// The three handlers are attached only around the ImportRemoteTemplates call, so they
		/// receive only events raised before it returns. Detaching afterwards stops repeated calls
		/// from stacking duplicate subscriptions on the same drop.
		/// </summary>
		public void ImportRemoteTemplates(Drop drop)
		{
			DescribedEventHandler ImportStarted = new DescribedEventHandler(Drop_ImportStarted);
			drop.ImportStarted += ImportStarted;
			StatusUpdateEventHandler ImportProgress = new StatusUpdateEventHandler(Drop_ImportProgress);
			drop.ImportProgress += ImportProgress;
			DescribedEventHandler ImportStopped = new DescribedEventHandler(Drop_ImportStopped);
			drop.ImportStopped += ImportStopped;
			drop.ImportRemoteTemplates();
			drop.ImportStarted -= ImportStarted;
			drop.ImportProgress -= ImportProgress;
			drop.ImportStopped -= ImportStopped;
		}

		/// <summary>
		/// The check mark is set from the blog's flag after flipping it, so menu and blog stay in
		/// step even if they differed before.
		/// </summary>
		public void MainMenuBlogEnabled_Click(object sender, System.EventArgs e)
		{
			if(SelectedBlog != null)
			{
				MenuCommand cmdMenu = MenuCmdByName(new string[]{"Blog", "Enabled"});
				Blog selectedBlog = SelectedBlog;
				if(selectedBlog != null) 
				{
					selectedBlog.PublishEnabled = !selectedBlog.PublishEnabled;
					cmdMenu.Checked = selectedBlog.PublishEnabled;
				}
			}
		}

		public void MainMenuBlogPrimary_Click(object sender, System.EventArgs e)
		{
			if(SelectedBlog != null)
				BlogTree.PrimaryBlog = SelectedBlog;
		}

		public void MainMenuBlogDescription_Click(object sender, System.EventArgs e)
		{
			if(SelectedBlog != null)
				ShowBlogDescriptionDialog(SelectedBlog);
		}
		
		public void MainMenuBlogConfiguration_Click(object sender, System.EventArgs e)
		{
			if(SelectedBlog != null)
				ShowBlogConfigurationDialog(SelectedBlog);
		}

		public void MainMenuBlogClose_Open_Articles_Click(object sender, System.EventArgs e)
		{
			Blog blog = SelectedBlog;
			if(blog != null)
			{
				// Indices run from last to first, so if Close removes a window from
				// App.EditorWindows, the lower indices still point at windows not yet visited.
				// Windows with no article are skipped.
				for(int i=App.EditorWindows.Count-1; i >= 0; i--)
					if(App.EditorWindows[i].Article != null && App.EditorWindows[i].Article.OwnerBlog == blog)
						App.EditorWindows[i].Close();
			}
		}

		public void MainMenuBlogRemove_Click(object sender, System.EventArgs e)
		{
			if(SelectedBlog != null)
				QueryRemoveBlog(SelectedBlog);
		}

		public void MainMenuBlogView_In_Browser_Click(object sender, System.EventArgs e)
		{
			// The URL is chosen in order: the blog's own non-empty Url, then the default drop's
			// Url, then a browser opened with no URL.
			if(SelectedBlog != null)
			{
				if(SelectedBlog.Url != "")
					OpenBrowser(SelectedBlog.Url);
				else
					if(SelectedBlog.DefaultDrop != null)
					OpenBrowser(SelectedBlog.DefaultDrop.Url);
				else
					OpenBrowser();
			}
		}

		public void MainMenuBlogView_In_External_Browser_Click(object sender, System.EventArgs e)
		{
			// Uses the same URL fallback order as the internal browser entry, but opens the
			// external browser.
			if(SelectedBlog != null)
			{
				if(SelectedBlog.Url != "")
					App.OpenExternalBrowser(SelectedBlog.Url);
				else
					if(SelectedBlog.DefaultDrop != null)
					App.OpenExternalBrowser(SelectedBlog.DefaultDrop.Url);
				else
					App.OpenExternalBrowser();
			}
		}

		public void MainMenuBlogReload_Click(object sender, System.EventArgs e)
		{
			if(this.SelectedBlogBrowser != null)
				this.SelectedBlogBrowser.ResetArticleList();
		}

		public void MainMenuDropNew_Drop_Click(object sender, System.EventArgs e)
		{
			ShowNewDropDialog(SelectedBlog);
		}

		public void MainMenuDropPublish_New__Updated_default_Click(object sender, System.EventArgs e)
		{
			// The default publish entry runs the new-and-updated handler directly.
			MainMenuDropPublishNew_and_updated_articles_Click(sender, e);
		}

		public void MainMenuDropPublishNew_and_updated_articles_Click(object sender, System.EventArgs e)
		{
			Drop drop = SelectedDrop;
			if(drop != null)
				PublishBlog(drop, Drop.PublishMode.NewAndUpdated);
		}

		public void MainMenuDropPublishAll_articles_update_all_Click(object sender, System.EventArgs e)
		{
			Drop drop = SelectedDrop;
			if(drop != null)
				PublishBlog(drop, Drop.PublishMode.All);
		}

		public void MainMenuDropPublishNew_articles_only_Click(object sender, System.EventArgs e)
		{
			Drop drop = SelectedDrop;
			if(drop != null)
				PublishBlog(drop, Drop.PublishMode.New);
		}

		public void MainMenuDropPublishRemotely_no_article_updates_Click(object sender, System.EventArgs e)
		{
			Drop drop = SelectedDrop;
			if(drop != null)
				PublishBlog(drop, Drop.PublishMode.Remote);
		}
		
		public void MainMenuDropPrimary_Click(object sender, System.EventArgs e)
		{
			Drop drop = SelectedDrop;
			// Makes the selected drop the default of the blog that owns it. UpdateView runs even
			// when no drop is selected.
			if(drop != null)
				drop.OwnerBlog.DefaultDrop = drop;
			UpdateView();
		}

		/// <summary>
		/// Returns without importing when the drop is null or its SupportList does not report
		/// ImportRecentPosts. Otherwise it passes the drop's own MaxRecentPosts, with the import
		/// handlers attached only for the duration of the call.
		/// </summary>
		public void ImportRecentArticles(Drop drop)
		{
			if(drop == null)
				return;

			if(drop.SupportList["ImportRecentPosts"])
			{
				DescribedEventHandler ImportStarted = new DescribedEventHandler(Drop_ImportStarted);
				drop.ImportStarted += ImportStarted;
				StatusUpdateEventHandler ImportProgress = new StatusUpdateEventHandler(Drop_ImportProgress);
				drop.ImportProgress += ImportProgress;
				DescribedEventHandler ImportStopped = new DescribedEventHandler(Drop_ImportStopped);
				drop.ImportStopped += ImportStopped;
				drop.ImportRecentPosts(drop.MaxRecentPosts);
				drop.ImportStarted -= ImportStarted;
				drop.ImportProgress -= ImportProgress;
				drop.ImportStopped -= ImportStopped;
			}
		}
		#endregion
	}
}
