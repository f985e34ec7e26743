using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// Helpers shared by the object model and the client, and the log enumerations.
	/// </summary>
	public static class Util
	{
		/// <summary>
		/// How much detail a log line carries. A line is shown when its level is at most the
		/// chosen one. The upper-case names are the menu's spellings of the same values.
		/// </summary>
		public enum LogLevel
		{
			None = 0,
			Minimal = 1,
			Basic = 1,
			Normal = 2,
			Info = 2,
			Detailed = 2,
			Verbose = 3,
			Debug = 3,
			NONE = None,
			BASIC = Basic,
			DETAILED = Detailed,
			VERBOSE = Debug
		}

		/// <summary>
		/// How serious a logged event is; Major and above take the user's attention.
		/// </summary>
		public enum LogEventSeverity
		{
			None = 0,
			Normal = 0,
			Information = 0,
			Warning = 1,
			Minor = 2,
			Error = 2,
			Exception = 2,
			Major = 3,
			Critical = 4
		}

		private static Random random = new Random();
		private static mshtml.HTMLDocument sharedHtmlDocument = null;

		/// <summary>
		/// The document of the client's hidden browser, which scripts read.
		/// </summary>
		public static mshtml.HTMLDocument SharedHtmlDocument
		{
			get { return sharedHtmlDocument; }
			set { sharedHtmlDocument = value; }
		}

		/// <summary>
		/// Gives scripts a fresh, empty shared document.
		/// </summary>
		public static void ResetScriptControl()
		{
			SharedHtmlDocument = new mshtml.HTMLDocument();
		}

		/// <summary>
		/// A new id: the prefix followed by random letters and digits, length characters in all.
		/// </summary>
		public static string CreateId(string prefix, int length)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			StringBuilder id = new StringBuilder(prefix);
			lock (random)
				while (id.Length < length)
					id.Append(chars[random.Next(chars.Length)]);
			return id.ToString();
		}

		public static string UrlEncode(string text)
		{
			return HttpUtility.UrlEncode(text);
		}

		/// <summary>
		/// The text at a web address, a file: URL or a local path.
		/// </summary>
		public static string StringFromURL(string url)
		{
			if (url.StartsWith("http:") || url.StartsWith("https:"))
			{
				using (WebClient client = new WebClient())
				{
					client.Encoding = Encoding.UTF8;
					return client.DownloadString(url);
				}
			}
			if (url.StartsWith("file:"))
				url = new Uri(url).LocalPath;
			return File.ReadAllText(url, Encoding.UTF8);
		}

		/// <summary>
		/// A stand-alone HTML page of the article: its title, date and body.
		/// </summary>
		public static string GenerateArticleHtml(Article article)
		{
			string title = HttpUtility.HtmlEncode(article.Title);
			return "<html>\r\n<head><title>" + title + "</title></head>\r\n<body>\r\n<h1>" + title + "</h1>\r\n<p>"
				+ HttpUtility.HtmlEncode(article.CreateDateString) + "</p>\r\n" + article.Body + "\r\n</body>\r\n</html>\r\n";
		}
	}
}
