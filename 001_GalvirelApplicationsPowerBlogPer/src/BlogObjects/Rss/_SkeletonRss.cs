// TEMPORARY skeleton so the program compiles; replaced by the real classes.
using System;
using System.Collections;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	public class RssSubscription : Drop { public RssSubscription(Blog b, System.Xml.XmlElement n) : base(b, n) { } }
}
namespace Galvirel.Applications.PowerBlog.BlogObjects.Rss
{
	public class RssChannel { public string Source { get; set; } = ""; }
	public class RssDocument
	{
		public RssDocument(string xml) { }
		public RssDocument(Blog blog) { }
		public RssChannel Channel { get; } = new RssChannel();
		public Blog ToBlog() { return new Blog(); }
		public System.Xml.XmlDocument XmlDocument { get { return null; } }
	}
}
