// TEMPORARY skeleton so the program compiles; replaced by the real classes.
using System;
using System.Collections;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public class OptionsDialog : Form { }
	public class BugReport : Form { }
	public class TimerWindow : Form { }
	public static partial class App
	{
		public static void CheckFileQueue() { }
	}
}
namespace Galvirel.Applications.PowerBlog.PersonalClient2.net.powerblog.services.version
{
	public class VersionSvc
	{
		public bool isCurrentVersion(string key, string product, string version) { return true; }
		public string getCurrentVersion(string key, string product) { return ""; }
		public string getCurrentDownloadURL(string key, string product) { return ""; }
	}
}
