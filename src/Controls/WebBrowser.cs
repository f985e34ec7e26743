using System;
using System.Threading;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;

namespace Galvirel.Applications.PowerBlog.Controls
{
	/// <summary>
	/// A web page in a document tab: the browser control, filling the tab, and its events as the
	/// main window takes them.
	/// </summary>
	public class WebBrowser : UserControl
	{
		private AxSHDocVw.AxWebBrowser browser = new AxSHDocVw.AxWebBrowser();
		private string pendingUrl = null;
		private string title = "";

		public event AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete;
		public event StringModifiedEventHandler TitleChanged;
		public event DescribedEventHandler StatusTextChanged;

		public WebBrowser()
		{
			browser.Dock = DockStyle.Fill;
			browser.NavigateComplete2 += new AxSHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(Browser_NavigateComplete2);
			browser.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(Browser_TitleChange);
			browser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(Browser_StatusTextChange);
			Controls.Add(browser);
		}

		#region Properties
		public AxSHDocVw.AxWebBrowser Browser { get { return browser; } }

		/// <summary>
		/// The tab page that shows this browser.
		/// </summary>
		public new object Container { get; set; }

		/// <summary>
		/// The address a tab is found by when the same address is asked for again.
		/// </summary>
		public string WindowId { get; set; }

		/// <summary>
		/// The address being loaded, else the one shown.
		/// </summary>
		public string CurrentUrl { get { return pendingUrl != null ? pendingUrl : browser.LocationURL; } }

		/// <summary>
		/// The page's title, or its address when it has none.
		/// </summary>
		public string Title { get { return browser.LocationName; } }

		/// <summary>
		/// The page: an mshtml.HTMLDocument.
		/// </summary>
		public object Document { get { return browser.Document; } }
		#endregion

		#region Methods
		public void Navigate(string url) { Navigate(url, false); }

		/// <summary>
		/// Loads the page. With wait it is loaded before this returns; else, as the browser
		/// control does, once the messages already queued on the window's thread have run.
		/// </summary>
		public void Navigate(string url, bool wait)
		{
			SynchronizationContext _context = SynchronizationContext.Current;
			if (wait || _context == null)
			{
				pendingUrl = null;
				browser.Navigate(url);
				return;
			}
			pendingUrl = url;
			_context.Post(delegate
			{
				// A later navigation or an unload replaces or cancels this one.
				if (pendingUrl != url) return;
				pendingUrl = null;
				browser.Navigate(url);
			}, null);
		}

		/// <summary>
		/// Cancels a pending load and releases the browser, before the tab goes.
		/// </summary>
		public void Unload()
		{
			pendingUrl = null;
			browser.Stop();
			Dispose();
		}
		#endregion

		#region Events
		private void Browser_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			if (NavigateComplete != null) NavigateComplete(this, e);
		}

		private void Browser_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
		{
			string _old = title;
			title = e.text;
			if (TitleChanged != null) TitleChanged(this, new StringModifiedEventArgs("Title", _old, title));
		}

		private void Browser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			if (StatusTextChanged != null) StatusTextChanged(this, new DescribedEventArgs(e.text));
		}
		#endregion
	}
}
