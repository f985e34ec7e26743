using System;
using System.Diagnostics;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public static partial class App
	{
		/// <summary>
		/// The addresses of the help pages.
		/// </summary>
		public static class Help
		{
			public const string ContentsUrl = "http://www.blogclient.example/App/PersonalClient/v2/Help/";
			public const string SearchUrl = "http://www.blogclient.example/App/PersonalClient/v2/Help/Search/";
		}

		/// <summary>
		/// Opens the start page in the system's browser.
		/// </summary>
		public static void OpenExternalBrowser()
		{
			OpenExternalBrowser(UserConfig.StartupUrl);
		}

		/// <summary>
		/// Opens the address in the system's browser through the shell; on Unix that is the
		/// desktop's opener, xdg-open, which Mono's shell execute does not reach by itself.
		/// </summary>
		public static void OpenExternalBrowser(string url)
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix) Process.Start("xdg-open", "\"" + url + "\"");
			else Process.Start(url);
		}
	}
}
