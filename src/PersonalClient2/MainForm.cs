/*
 * Holds the state of the main application window: lazily created blog and web-site collections,
 * the selected document tab and focused control, a log level kept in step with the View menu,
 * status counters, publish-queue tracking tables and the controls declared for the designer. The
 * constructor opens a log file when the saved settings ask for one, subscribes to the shared
 * publish queue's exit, start and stop events, builds the controls and then selects the blog tree.
 * Changing the selected control resets the status text and refreshes the view. Disposing clears
 * the loaded blog and RSS collections before releasing the component container.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Drawing.Imaging;
using Microsoft.VisualBasic;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Crownwood.Magic.Collections;
using Crownwood.Magic.Controls;
using Crownwood.Magic.Menus;
using Microsoft.Win32;
using StatusUpdateEventArgs = Galvirel.Applications.PowerBlog.BlogObjects.Publishing.StatusUpdateEventArgs;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		public const int ICON_BLOG_CLOSED = 61;
		public const int ICON_BLOG_OPEN = 62;
		private const int IMG_BLOG = 45;
		private const int IMG_WEB = 37;

		#region --- Queue Items ---
		/// <summary>
		/// Non-generic tables, so every value read back is an object that callers must cast to its
		/// real type.
		/// </summary>
		private Hashtable QueueItems = new Hashtable();
		private Hashtable QueueEventHandlers = new Hashtable();
		#endregion

		private BlogCollection clnLoadedBlogs = null;
		/// <summary>
		/// The first read caches BlogTree.LoadedBlogs, and later reads return that cached reference
		/// without asking BlogTree again.
		/// </summary>
		public BlogCollection LoadedBlogs {get {
												if(clnLoadedBlogs==null)
													clnLoadedBlogs = BlogTree.LoadedBlogs;
												return clnLoadedBlogs;}}
		

		private NameValueCollection clnWebSites = null;
		/// <summary>
		/// Created empty on first access, so callers never see null and can add entries straight
		/// away.
		/// </summary>
		public NameValueCollection WebSites {get {
												  if(clnWebSites==null)
													  clnWebSites = new NameValueCollection();
												  return clnWebSites;}}
		#region --- Control Statuses ---

		Control ctrlSelectedControl = null;
		public Control SelectedTabControl
		{
			// Any exception is swallowed, so this returns null when no tab is selected as well as
			// when DocList cannot be read.
			get { try { return DocList.SelectedTab.Control; }	catch { return null;}}
			set
			{
				// Scans the tab pages in order and selects the first one whose hosted control is
				// the given one; a control not hosted in any tab throws, so callers may only pass
				// controls already shown in DocList.
				for(int i=0; i< DocList.TabPages.Count; i++)
					if(DocList.TabPages[i].Control == value)
					{
						DocList.SelectedIndex = i;
						return;
					}
				
				throw new Exception("Specified control not found.");
			}
		}
		public Control SelectedControl
		{
			get
			{
				// Falls back to BlogTree whenever nothing has been set, including after null is
				// assigned.
				return ctrlSelectedControl != null ? ctrlSelectedControl : BlogTree;
			}
			set
			{
				// The field is stored before ResetStatusText and UpdateView run, so both of them
				// see the new selection.
				ctrlSelectedControl = value;
				ResetStatusText();
				UpdateView();
			}
		}
		#endregion

		//Separate Trees
		public BlogCollection RssBlogs = new BlogCollection();
		public BlogCollection NntpBlogs = new BlogCollection();

		#region Log Properties & Methods

		/// <summary>
		/// Read from the saved user settings when the form is constructed, before the constructor
		/// body runs.
		/// </summary>
		LogLevel llLogLevel = App.UserViewSettings.LogLevel; 
		public LogLevel LogLevel
		{
			get { return llLogLevel; }
			set
			{
				llLogLevel = value;
				// Writing through to App.UserViewSettings makes the new level the stored setting
				// as well as the form's own.
				App.UserViewSettings.LogLevel = value;

				// Each of the four items is checked only when its level matches, so setting any
				// one of these four levels leaves exactly one item checked. The lookups go by menu
				// caption, ampersands included, so the strings must match the captions exactly.
				// The DE&BUG item corresponds to LogLevel.VERBOSE.
				MainMenu.MenuCommands["&View"].MenuCommands["Log"].MenuCommands["Log &Level"].MenuCommands["&NONE"].Checked = value == LogLevel.NONE;
				MainMenu.MenuCommands["&View"].MenuCommands["Log"].MenuCommands["Log &Level"].MenuCommands["&BASIC"].Checked = value == LogLevel.BASIC;
				MainMenu.MenuCommands["&View"].MenuCommands["Log"].MenuCommands["Log &Level"].MenuCommands["DE&TAILED"].Checked = value == LogLevel.DETAILED;
				MainMenu.MenuCommands["&View"].MenuCommands["Log"].MenuCommands["Log &Level"].MenuCommands["DE&BUG"].Checked = value == LogLevel.VERBOSE;
			}
		}
		#endregion

		#region Status Properties & Methods
		private string RealStatusText = "";

		/// <summary>
		/// Five separate status slots, all starting as Idle.
		/// </summary>
		private StatusType stPreviousStatus0 = StatusType.Idle;
		private StatusType stPreviousStatus1 = StatusType.Idle;
		private StatusType stPreviousStatus2 = StatusType.Idle;
		private StatusType stPreviousStatus3 = StatusType.Idle;
		private StatusType stPreviousStatus4 = StatusType.Idle;

		/// <summary>
		/// Plain int fields rather than booleans, and internal, so other classes in the same
		/// assembly can read and change them directly.
		/// </summary>
		internal int bStatus_OpeningBlog = 0;
		internal int bStatus_OpeningPost = 0;
		internal int bStatus_OpeningDrop = 0;
		internal int bStatus_SavingBlog = 0;
		internal int bStatus_EditingPost = 0;
		internal int bStatus_EditingDrop = 0;
		internal int bStatus_PublishingBlog = 0;
		internal int bStatus_PublishingPost = 0;
		internal int bStatus_Finding = 0;
		internal int bStatus_FindingReplacing = 0;
		private int iStatusIconToggle = 0;

		#endregion


		public bool Initialized = false;
		
		
		private FileStream LogFile = null;
		private System.IO.StreamWriter LogFileWriter = null;


		public MainForm()
		{
			// FileMode.Create truncates or creates PowerBlog.log in the application folder on
			// every start, so each run begins with an empty log. The writer field is not created
			// here.
			if(App.UserViewSettings.LogToFile) LogFile = File.Open(App.AppDir + @"\PowerBlog.log", FileMode.Create, FileAccess.Write);

			// Subscribing before the controls exist means a queue event raised during
			// InitializeComponent would reach handlers that may touch controls not yet built.
			App.PublishQueue.RequestExit+=new System.EventHandler(PublishQueue_RequestExit);
			App.PublishQueue.StartingQueueItem+=new Galvirel.Applications.PowerBlog.BlogObjects.Publishing.PublishQueue.QueueEventHandler(PublishQueue_StartingQueueItem);
			App.PublishQueue.StoppedQueueItem+=new Galvirel.Applications.PowerBlog.BlogObjects.Publishing.PublishQueue.QueueEventHandler(PublishQueue_StoppedQueueItem);
			
			InitializeComponent();
			
			// Must come after InitializeComponent, because the SelectedControl setter calls
			// ResetStatusText and UpdateView, which run against the form's controls.
			SelectedControl = BlogTree;
		}
		private LoadStatusUpdateEventHandler loadStatusUpdateHandler;
		public event LoadStatusUpdateEventHandler LoadStatusUpdate
		{
			// Synchronized accessors take a lock on this form while adding or removing handlers;
			// raising the event reads the field without that lock.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { loadStatusUpdateHandler+=value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { loadStatusUpdateHandler-=value; }
		}

		/// <summary>
		/// Does nothing when there are no subscribers; Progress1to100 is passed on unchanged, so
		/// the range is not checked here.
		/// </summary>
		private void RaiseLoadStatusUpdate(string Status, short Progress1to100)
		{
			if(loadStatusUpdateHandler!=null) loadStatusUpdateHandler(this, new StatusUpdateEventArgs(Status, Progress1to100));
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The collections are cleared only on an explicit Dispose, not when a finalizer passes
			// false, because other managed objects may already be gone by then.
			if( disposing )
			{
				BlogTree.LoadedBlogs.Clear();
				RssBlogs.Clear();
				// components is null when the designer added no container-owned components, hence
				// the check.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Tree Content Methods

		private int iBlogEnumerator = 0;
		
		#endregion


		#region Progress Bar

		
		short progress = 0;
		Pen ProgressPen =  new Pen(SystemColors.ControlDark);

		#endregion

		/// <summary>
		/// Public non-generic tables that other classes can read and change; values come back as
		/// object and need casting.
		/// </summary>
		public Hashtable OpenedTemplateEditors = new Hashtable();
		public Hashtable OpenedScriptEditors = new Hashtable();
		private Hashtable EditorWindowEventHandlers = new Hashtable();
        
		
		#region Designer

		private AxSHDocVw.AxWebBrowser IETool;
		private System.Windows.Forms.ContextMenu BlogContextMenu;
		private System.Windows.Forms.MenuItem mnuRemoveBlog;
		private System.Windows.Forms.Label lblWebsListTopPanel;
		private System.Windows.Forms.Label lblRssListTopPanel;
		private System.Windows.Forms.Label lblNgListTopPanel;
		private System.Windows.Forms.ContextMenu DropContextMenu;
		private System.Windows.Forms.ContextMenu TemplateContextMenu;
		private System.Windows.Forms.ContextMenu ScriptContextMenu;
		private System.Windows.Forms.StatusBarPanel StatusProgressBar;
		private System.Windows.Forms.Timer StatusProgressBarTest;
		private System.Windows.Forms.ContextMenu WebsContextMenu;
		private System.Windows.Forms.ContextMenu RssContextMenu;
		private System.Windows.Forms.ContextMenu NewsgroupContextMenu;
		private System.Windows.Forms.MenuItem WebsContextMenu_Remove;
		private System.Windows.Forms.MenuItem RssContextMenu_Remove;
		private System.Windows.Forms.MenuItem NewsgroupContextMenu_Remove;
		private System.Windows.Forms.TreeView RssTree;
		private System.Windows.Forms.TreeView NntpTree;
		private System.Windows.Forms.MenuItem WebsContextMenu_View;
		private System.Windows.Forms.MenuItem RssContextMenu_View;
		private System.Windows.Forms.MenuItem NewsgroupContextMenu_View;
		private System.Windows.Forms.ToolBarButton tbuttonSep5;
		private System.Windows.Forms.ToolBarButton tbuttonBrowse;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem LogMenuClear;
		private System.Windows.Forms.Timer RssSyncTimer;
		private System.Windows.Forms.ToolBarButton tbuttonSep6;
		private System.Windows.Forms.ToolBarButton tbuttonSync;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem RssContextMenu_Sync;
		private System.Windows.Forms.MenuItem NewsgroupContextMenu_Sync;
		private System.Windows.Forms.MenuItem menuItem4;
		private Crownwood.Magic.Controls.TabPage RssListTab;
		private System.Windows.Forms.ToolBarButton tbuttonRefresh;
		private System.Windows.Forms.ToolBarButton tbuttonStop;
		private System.Windows.Forms.Timer StatusBarTickerTrigger;
		public System.Windows.Forms.RichTextBox txtLog;
		private System.Windows.Forms.StatusBar sbStatusBar;
		private System.Windows.Forms.StatusBarPanel MainStatusPanel;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusBarPanel DateTimePanel;
		private System.Windows.Forms.StatusBarPanel StatusImagePanel;
		private System.Windows.Forms.ImageList Images16;
		private System.Windows.Forms.StatusBarPanel OperationStatus;
		private System.Windows.Forms.Timer StatusbarTicker;
		private System.Windows.Forms.ImageList Images32;
		private Crownwood.Magic.Controls.TabControl OutputTabs;
		private Crownwood.Magic.Controls.TabPage LogTab;
		private Crownwood.Magic.Controls.TabControl ViewTabs;
		private System.Windows.Forms.PictureBox BlogTitlePic;
		private System.Windows.Forms.Label BlogTitle;
		private System.Windows.Forms.ToolBar MainToolbar;
		private System.Windows.Forms.Panel BlogTitleArea;
		private System.Windows.Forms.Panel MainArea;
		private System.Windows.Forms.ToolBarButton tbuttonNewArticle;
		private System.Windows.Forms.ToolBarButton tbuttonSep1;
		private System.Windows.Forms.ToolBarButton tbuttonAddBlog;
		private System.Windows.Forms.ToolBarButton tbuttonOpenBlog;
		private System.Windows.Forms.ToolBarButton tbuttonSaveBlog;
		private System.Windows.Forms.ToolBarButton tbuttonSep2;
		private System.Windows.Forms.ToolBarButton tbuttonAddDrop;
		private System.Windows.Forms.ToolBarButton tbuttonPublish;
		private System.Windows.Forms.ToolBarButton tbuttonSep3;
		private System.Windows.Forms.ToolBarButton tbuttonUp;
		private System.Windows.Forms.ToolBarButton tbuttonDown;
		private System.Windows.Forms.ToolBarButton tbuttonSep4;
		private System.Windows.Forms.ToolBarButton tbuttonDelete;
		private System.Windows.Forms.Splitter LogSplitter;
		private System.Windows.Forms.Panel ToolbarPanel;
		private System.Windows.Forms.PictureBox ToolbarHandle;
		private System.Windows.Forms.Panel ToolbarHandlePanel;
		private Crownwood.Magic.Controls.TabPage WebTreeTab;
		private Crownwood.Magic.Controls.TabPage BlogTreeTab;
		private Crownwood.Magic.Controls.TabPage NewsgroupsTab;
		private BlogTreeView BlogTree;
		private System.Windows.Forms.Label lblBlogListTopPanel;
		private System.Windows.Forms.TreeView WebTree;
		private System.Windows.Forms.Button cmdHideViewDesc;
		private System.Windows.Forms.Button cmdHideViewDesc2;
		private System.Windows.Forms.Button cmdHideViewDesc3;
		private System.Windows.Forms.Button cmdHideViewDesc4;
		private System.Windows.Forms.Panel ViewDescPanel;
		private System.Windows.Forms.Button ViewDescAddButton;
		private System.Windows.Forms.Panel ViewDescPanel2;
		private System.Windows.Forms.Panel ViewDescPanel3;
		private System.Windows.Forms.Panel ViewDescPanel4;
		private System.Windows.Forms.Button ViewDescAddButton2;
		private System.Windows.Forms.Button ViewDescAddButton3;
		private System.Windows.Forms.Button ViewDescAddButton4;
		private System.Windows.Forms.Label lblViewDesc;
		private System.Windows.Forms.Label lblViewDesc2;
		private System.Windows.Forms.Label lblViewDesc3;
		private System.Windows.Forms.Label lblViewDesc4;
		internal Crownwood.Magic.Controls.TabControl DocList;
		private System.Windows.Forms.Splitter ViewSplitter;
		private Crownwood.Magic.Menus.MenuControl MainMenu;
		private System.Windows.Forms.ContextMenu LogContextMenu;
		private System.Windows.Forms.MenuItem LogMenuCopy;
		private System.Windows.Forms.MenuItem LogMenuCopyAll;
		private System.Windows.Forms.Panel DocListContainer;
		private System.Windows.Forms.OpenFileDialog OpenDialog;
		private System.Windows.Forms.SaveFileDialog SaveDialog;
		private System.Windows.Forms.Splitter BlogsArticlesSplitter;
       
		/// <summary>
		/// Returns the shared App.UserViewSettings object itself, so changes made through this
		/// property go straight to the stored settings.
		/// </summary>
		public ViewConfig ViewSettings
		{
			get { return  App.UserViewSettings; }
		}

		bool bMenuToggle = false;

		private bool bLogFontResetting = false;
		private bool TreeContextMenu = false;

		#endregion
	}
}
