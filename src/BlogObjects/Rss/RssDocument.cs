using System;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Rss
{
	/// <summary>
	/// An RSS 2.0 document: read from a feed's text, or made from a blog and its articles.
	/// </summary>
	public class RssDocument
	{
		private XmlDocument document = new XmlDocument();
		private RssChannel channel;

		public RssDocument(string xml)
		{
			document.XmlResolver = null;
			XmlElement node = null;
			try
			{
				document.LoadXml(xml.Trim().TrimStart('\uFEFF'));
				node = (XmlElement)document.SelectSingleNode("/rss/channel");
			}
			catch (XmlException) { }
			if (node == null)
				throw new Exception("The document is not an RSS 2.0 feed.");
			channel = new RssChannel(node);
		}

		/// <summary>
		/// The blog as a feed: the channel is the blog, each article not deleted an item.
		/// </summary>
		public RssDocument(Blog blog)
		{
			document.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel/></rss>");
			XmlElement node = (XmlElement)document.SelectSingleNode("/rss/channel");
			Add(node, "title", blog.Name);
			Add(node, "link", blog.Url);
			Add(node, "description", blog.Description);
			for (int i = 0; i < blog.Articles.Count; i++)
			{
				Article article = blog.Articles[i];
				if (article.Deleted)
					continue;
				XmlElement item = Add(node, "item", null);
				Add(item, "title", article.Title);
				if (article.Url != "")
					Add(item, "link", article.Url);
				Add(item, "description", article.Body);
				Add(item, "pubDate", article.CreateDateString);
				Add(item, "guid", article.Id).SetAttribute("isPermaLink", "false");
			}
			channel = new RssChannel(node);
		}

		private static XmlElement Add(XmlElement parent, string name, string text)
		{
			XmlElement child = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
			if (text != null)
				child.InnerText = text;
			return child;
		}

		public RssChannel Channel { get { return channel; } }
		public XmlDocument XmlDocument { get { return document; } }

		/// <summary>
		/// A blog named after the channel whose articles are the items, kept in step with the
		/// feed at Channel.Source by its one RssSubscription drop.
		/// </summary>
		public Blog ToBlog()
		{
			Blog blog = new Blog();
			blog.Name = channel.Title;
			blog.Description = channel.Description;
			blog.Url = channel.Link;
			RssSubscription drop = (RssSubscription)blog.CreateDrop("RssSubscription");
			drop.Name = channel.Title;
			drop.Url = channel.Source;
			drop.ReadChannel(channel, 0);
			drop.LastSynchronized = DateTime.Now;
			return blog;
		}
	}

	/// <summary>
	/// A feed's channel: its fields, the address it was read from, and its items.
	/// </summary>
	public class RssChannel
	{
		private string source = "";

		internal RssChannel(XmlElement node)
		{
			Title = XmlData.Text(node, "title");
			Link = XmlData.Text(node, "link");
			Description = XmlData.Text(node, "description");
			XmlNodeList items = node.SelectNodes("item");
			Items = new RssItem[items.Count];
			for (int i = 0; i < items.Count; i++)
				Items[i] = new RssItem((XmlElement)items[i]);
		}

		public string Title { get; private set; }
		public string Link { get; private set; }
		public string Description { get; private set; }
		public RssItem[] Items { get; private set; }

		/// <summary>
		/// The feed's address.
		/// </summary>
		public string Source
		{
			get { return source; }
			set { source = value == null ? "" : value; }
		}
	}

	/// <summary>
	/// One item of a channel.
	/// </summary>
	public class RssItem
	{
		internal RssItem(XmlElement node)
		{
			Title = XmlData.Text(node, "title");
			Link = XmlData.Text(node, "link");
			Description = XmlData.Text(node, "description");
			PubDate = XmlData.Text(node, "pubDate");
			Guid = XmlData.Text(node, "guid");
		}

		public string Title { get; private set; }
		public string Link { get; private set; }
		public string Description { get; private set; }
		public string PubDate { get; private set; }
		public string Guid { get; private set; }

		/// <summary>
		/// What the item is known by from one reading to the next: its guid, else its link.
		/// </summary>
		public string Key { get { return Guid != "" ? Guid : Link != "" ? Link : Title; } }
	}
}
