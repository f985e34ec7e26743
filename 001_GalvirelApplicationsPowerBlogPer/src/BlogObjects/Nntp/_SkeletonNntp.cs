// TEMPORARY skeleton so the program compiles; replaced by the real classes.
using System;
using System.Collections;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	public class NntpSubscription : Drop { public NntpSubscription(Blog b, System.Xml.XmlElement n) : base(b, n) { } }
}
namespace Galvirel.Applications.PowerBlog.BlogObjects.Nntp
{
	internal class NntpPlaceholder { }
}
namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public static partial class App
	{
		public static void OpenNewsgroup(string url) { }
	}
}
namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms
{
	public class Login : Form { public string Message { set { } } public string Password { get; set; } public bool Save { get { return false; } } public string Username { get; set; } }
}
