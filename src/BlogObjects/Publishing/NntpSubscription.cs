using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Nntp;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// A newsgroup as a drop; its Url is news://host[:port]/group. Reading brings the group's
	/// articles into the blog, one per Message-ID; publishing posts articles to the group.
	/// </summary>
	public class NntpSubscription : Drop
	{
		public NntpSubscription(Blog ownerBlog, XmlElement node) : base(ownerBlog, node)
		{
			SupportList["Synchronize"] = true;
			SupportList["ImportRecentPosts"] = true;
			SupportList["ImportAllPosts"] = true;
			SupportList["ImportTemplates"] = false;
		}

		private NntpClient Connect()
		{
			NntpClient client = new NntpClient(Url, new NntpLoginHandler(RequestCredentials));
			client.SavedLoginId = LoginId;
			client.SavedPassword = Password.DecodedValue;
			return client;
		}

		#region Network work
		protected override int ReadPosts(int max)
		{
			int count = 0;
			using (NntpClient client = Connect())
			{
				int[] range = client.SelectGroup();
				int first = max > 0 ? Math.Max(range[0], range[1] - max + 1) : range[0];
				ArrayList overview = first <= range[1] ? client.Overview(first, range[1]) : new ArrayList();
				for (int i = 0; i < overview.Count; i++)
				{
					string messageId = ((string[])overview[i])[4];
					OnProgress("Reading article " + (i + 1) + " of " + overview.Count + " from " + client.Group, (short)((i + 1) * 100 / overview.Count));
					Article article = ArticleForPost(messageId);
					// Articles read before, and the blog's own posts, are left as they are.
					if (article.DropReferences[this].Settings["publishDate"] != "")
						continue;
					Hashtable headers = new Hashtable();
					article.Body = client.Article(messageId, headers);
					article.Title = "" + headers["subject"];
					article.CreateDateString = BlogDate("" + headers["date"]);
					MarkPublished(article);
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Posts the article to the group; a new post of an article already posted supersedes
		/// the earlier one.
		/// </summary>
		protected override string PostArticle(Article article, string postId)
		{
			using (NntpClient client = Connect())
				return client.Post(From, article.Title, postId == "" ? null : "Supersedes: " + postId, article.Body);
		}

		/// <summary>
		/// Sends a cancel control message for the post.
		/// </summary>
		protected override void RemovePost(string postId)
		{
			using (NntpClient client = Connect())
				client.Post(From, "cmsg cancel " + postId, "Control: cancel " + postId, "Cancelled by its author.");
		}
		#endregion

		/// <summary>
		/// The poster: the drop's author fields, else the blog's; "" lets the client name one.
		/// </summary>
		private string From
		{
			get
			{
				string name = Author != "" ? Author : OwnerBlog.Author;
				string email = AuthorEmail != "" ? AuthorEmail : OwnerBlog.AuthorEmail;
				if (email == "" || name == "")
					return email;
				return "\"" + name.Replace("\"", "") + "\" <" + email + ">";
			}
		}

		/// <summary>
		/// A news Date header as the blog writes dates; kept as it is when it can't be read.
		/// </summary>
		private static string BlogDate(string date)
		{
			DateTime value;
			int comment = date.IndexOf('(');
			if (DateTime.TryParse(comment > 0 ? date.Substring(0, comment) : date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out value))
				return Galvirel.MiscUtil.DateToRFC822String(value, true);
			return date;
		}
	}
}
