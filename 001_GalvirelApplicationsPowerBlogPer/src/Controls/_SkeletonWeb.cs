// TEMPORARY skeleton so the program compiles; replaced by the real classes.
using System;
using System.Collections;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.Controls
{
	public class WebBrowser : UserControl
	{
		public event AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete;
		public event StringModifiedEventHandler TitleChanged;
		public event DescribedEventHandler StatusTextChanged;
		private AxSHDocVw.AxWebBrowser browser = new AxSHDocVw.AxWebBrowser();
		public AxSHDocVw.AxWebBrowser Browser { get { return browser; } }
		public new object Container { get; set; }
		public string CurrentUrl { get { return ""; } }
		public object Document { get { return browser.Document; } }
		public void Navigate(string url) { }
		public void Navigate(string url, bool wait) { }
		public string Title { get { return ""; } }
		public void Unload() { }
		public string WindowId { get; set; }
	}
}
namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public class HelpInfo { public string ContentsUrl { get { return ""; } } public string SearchUrl { get { return ""; } } }
	public static partial class App
	{
		public static HelpInfo Help { get { return new HelpInfo(); } }
		public static void OpenExternalBrowser() { }
		public static void OpenExternalBrowser(string url) { }
	}
}
