// Stands in for the Internet Explorer ActiveX control interop (AxSHDocVw): a read-only text box
// that loads a page's text synchronously, shows it as text (nothing is rendered), fills an
// mshtml.HTMLDocument and raises the browser events in the order the control raises them.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class DWebBrowserEvents2_ProgressChangeEvent
	{
		public int progress;
		public int progressMax;

		public DWebBrowserEvents2_ProgressChangeEvent(int progress, int progressMax)
		{
			this.progress = progress;
			this.progressMax = progressMax;
		}
	}

	public class DWebBrowserEvents2_NavigateComplete2Event
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_NavigateComplete2Event(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class DWebBrowserEvents2_DocumentCompleteEvent
	{
		public object pDisp;
		public object uRL;

		public DWebBrowserEvents2_DocumentCompleteEvent(object pDisp, object uRL)
		{
			this.pDisp = pDisp;
			this.uRL = uRL;
		}
	}

	public class DWebBrowserEvents2_TitleChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_TitleChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public class DWebBrowserEvents2_StatusTextChangeEvent
	{
		public string text;

		public DWebBrowserEvents2_StatusTextChangeEvent(string text)
		{
			this.text = text;
		}
	}

	public delegate void DWebBrowserEvents2_ProgressChangeEventHandler(object sender, DWebBrowserEvents2_ProgressChangeEvent e);
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
	public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);
	public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
	public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);

	public class AxWebBrowser : TextBox, System.ComponentModel.ISupportInitialize
	{
		private mshtml.HTMLDocument document = new mshtml.HTMLDocument();
		private string locationUrl = "";
		private bool busy;

		public event DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;
		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
		public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
		public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
		public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

		public AxWebBrowser()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Both;
			WordWrap = false;
			MaxLength = int.MaxValue;
		}

		/// <summary>The form that holds the control (kept only).</summary>
		public Control ContainingControl { get; set; }

		/// <summary>The control's saved state from the form's resources (kept only).</summary>
		public AxHost.State OcxState { get; set; }

		/// <summary>The current page: an mshtml.HTMLDocument.</summary>
		public object Document
		{
			get { return document; }
		}

		/// <summary>True while a page loads.</summary>
		public bool Busy
		{
			get { return busy; }
		}

		public string LocationURL
		{
			get { return locationUrl; }
		}

		/// <summary>The page's title, or its address when it has none.</summary>
		public string LocationName
		{
			get { return document.title.Length > 0 ? document.title : locationUrl; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// This stub ignores flags, targetFrameName, postData and headers; the Internet Explorer
		/// control uses them, for example posting postData and sending the extra headers.
		/// </summary>
		public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			Navigate(url);
		}

		/// <summary>
		/// Loads the page synchronously. A page that cannot be loaded shows the error text instead;
		/// the navigation completes either way.
		/// </summary>
		public void Navigate(string url)
		{
			if (url == null) url = "";
			busy = true;
			OnProgressChange(0);
			string _text;
			try
			{
				_text = Load(url);
			}
			catch (Exception _e)
			{
				_text = "<html><head><title>Cannot display the page</title></head><body>" +
					WebUtility.HtmlEncode(url + ": " + _e.Message) + "</body></html>";
			}
			locationUrl = url;
			document = Parse(_text);
			Text = Regex.Replace(_text, "\r?\n", "\r\n");
			busy = false;
			OnProgressChange(100);
			// Here these events fire before Navigate returns, while the Internet Explorer control
			// returns at once and raises them later as the page loads.
			if (NavigateComplete2 != null) NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event(this, url));
			if (TitleChange != null) TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(LocationName));
			if (StatusTextChange != null) StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent("Done"));
			if (DocumentComplete != null) DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, url));
		}

		/// <summary>Loads the current page again.</summary>
		public void Refresh2(ref object level)
		{
			// The level is ignored here; the Internet Explorer control uses it to choose how fully
			// to reload, for example whether to bypass the cache.
			Navigate(locationUrl);
		}

		/// <summary>Loading is synchronous, so there is nothing left to stop.</summary>
		public void Stop()
		{
			busy = false;
		}

		private void OnProgressChange(int progress)
		{
			if (ProgressChange != null) ProgressChange(this, new DWebBrowserEvents2_ProgressChangeEvent(progress, 100));
		}

		private static string Load(string url)
		{
			if (url.Length == 0 || url.Equals("about:blank", StringComparison.OrdinalIgnoreCase)) return "";
			if (File.Exists(url)) return File.ReadAllText(url);
			Uri _uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out _uri)) _uri = new Uri("http://" + url);
			if (_uri.IsFile) return File.ReadAllText(_uri.LocalPath);
			return Download(_uri);
		}

		private static string Download(Uri uri)
		{
			WebRequest _request = WebRequest.Create(uri);
			_request.Timeout = 30000;
			using (WebResponse _response = _request.GetResponse())
			using (Stream _stream = _response.GetResponseStream())
			{
				Encoding _encoding = Encoding.UTF8;
				Match _charset = Regex.Match(_response.ContentType ?? "", "charset=\"?([^;\" ]+)", RegexOptions.IgnoreCase);
				if (_charset.Success)
				{
					try
					{
						_encoding = Encoding.GetEncoding(_charset.Groups[1].Value);
					}
					catch (ArgumentException)
					{
					}
				}
				using (StreamReader _reader = new StreamReader(_stream, _encoding))
					return _reader.ReadToEnd();
			}
		}

		private static mshtml.HTMLDocument Parse(string text)
		{
			mshtml.HTMLDocument _doc = new mshtml.HTMLDocument();
			Match _title = Regex.Match(text, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (_title.Success) _doc.title = WebUtility.HtmlDecode(_title.Groups[1].Value).Trim();
			Match _body = Regex.Match(text, "<body[^>]*>(.*?)(</body>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			_doc.body.innerHTML = _body.Success ? _body.Groups[1].Value : text;
			return _doc;
		}
	}
}
