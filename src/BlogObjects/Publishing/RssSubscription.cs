using System;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Rss;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// A read-only drop that keeps its blog in step with the RSS 2.0 feed at its Url: each item
	/// is an article, found again by the item's guid (else its link). Its "syncInterval" setting
	/// is the minutes between synchronizations.
	/// </summary>
	public class RssSubscription : Drop
	{
		public RssSubscription(Blog ownerBlog, XmlElement node) : base(ownerBlog, node)
		{
			SupportList["Synchronize"] = true;
			if (Settings["syncInterval"] == "")
				Settings["syncInterval"] = "60";
		}

		protected override int ReadPosts(int max)
		{
			OnProgress("Reading " + Url, 0);
			return ReadChannel(new RssDocument(Util.StringFromURL(Url)).Channel, max);
		}

		/// <summary>
		/// Adds an article for each new item of the first max items (all when max is 0) and
		/// updates the articles of changed ones; answers how many were new or changed.
		/// </summary>
		internal int ReadChannel(RssChannel channel, int max)
		{
			int count = 0;
			int n = max > 0 && max < channel.Items.Length ? max : channel.Items.Length;
			for (int i = 0; i < n; i++)
			{
				RssItem item = channel.Items[i];
				OnProgress("Reading \"" + item.Title + "\"", (short)((i + 1) * 100 / n));
				Article article = ArticleForPost(item.Key);
				if (article.Title == item.Title && article.Body == item.Description && article.Url == item.Link
					&& (item.PubDate == "" || article.CreateDateString == item.PubDate))
					continue;
				article.Title = item.Title;
				article.Body = item.Description;
				article.Url = item.Link;
				if (item.PubDate != "")
					article.CreateDateString = item.PubDate;
				count++;
			}
			return count;
		}
	}
}
