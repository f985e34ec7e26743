using System;
using System.Collections;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// One article of a blog, kept as an &lt;article&gt; element of the blog's document.
	/// </summary>
	public class Article
	{
		#region Event types
		public class ArticleEventArgs : EventArgs
		{
			private Article article;
			private bool handled = false;

			public ArticleEventArgs(Article article)
			{
				this.article = article;
			}

			public Article Article { get { return article; } }

			/// <summary>
			/// Set by the first listener that acts on the event, so later ones leave it alone.
			/// </summary>
			public bool Handled
			{
				get { return handled; }
				set { handled = value; }
			}
		}

		public delegate void ArticleEventHandler(object sender, ArticleEventArgs e);
		#endregion

		private Blog ownerBlog;
		private XmlElement node;
		private SettingCollection settings;
		private DropReferenceList dropReferences;

		public event EventHandler PublishStarted;
		public event StatusUpdateEventHandler PublishProgress;
		public event Drop.PublishResultsEventHandler PublishStopped;
		public event EventHandler PublishedStateChanged;
		public event Drop.PublishEventHandler DropPublishStarted;
		public event StatusUpdateEventHandler DropPublishProgress;
		public event Drop.DropLogEventHandler DropLogEvent;
		public event Drop.PublishResultsEventHandler DropPublishStopped;
		public event CredentialsRequestedEventHandler DropCredentialsRequested;

		internal Article(Blog ownerBlog, XmlElement node)
		{
			this.ownerBlog = ownerBlog;
			this.node = node;
			settings = new SettingCollection(node, new EventHandler(Changed));
			dropReferences = new DropReferenceList(XmlData.Child(node, "dropReferences"), new EventHandler(Changed));
		}

		private void Changed(object sender, EventArgs e)
		{
			ownerBlog.Dirty = true;
		}

		private void SetText(string name, string value)
		{
			if (XmlData.SetText(node, name, value))
			{
				node.SetAttribute("modified", DateTime.UtcNow.ToString("o"));
				ownerBlog.Dirty = true;
			}
		}

		public XmlNode ArticleNode { get { return node; } }
		public Blog OwnerBlog { get { return ownerBlog; } }
		public string Id { get { return node.GetAttribute("id"); } }

		internal void SetId(string id)
		{
			node.SetAttribute("id", id);
		}

		public string Title
		{
			get { return XmlData.Text(node, "title"); }
			set { SetText("title", value); }
		}

		public string Body
		{
			get { return XmlData.Text(node, "body"); }
			set { SetText("body", value); }
		}

		/// <summary>
		/// The article's own web address, e.g. a feed item's link.
		/// </summary>
		public string Url
		{
			get { return XmlData.Text(node, "url"); }
			set { SetText("url", value); }
		}

		public string CreateDateString
		{
			get { return XmlData.Text(node, "createDate"); }
			set { SetText("createDate", value); }
		}

		/// <summary>
		/// When the title, body, url or date last changed.
		/// </summary>
		public DateTime Modified
		{
			get
			{
				string modified = node.GetAttribute("modified");
				return modified == "" ? DateTime.MinValue : DateTime.Parse(modified, null, System.Globalization.DateTimeStyles.RoundtripKind);
			}
		}

		/// <summary>
		/// Whether the article was edited after the post the drop reference records; false when
		/// the reference holds no post.
		/// </summary>
		public bool ChangedSincePost(DropReference reference)
		{
			string published = reference.Settings["publishDate"];
			return published != "" && Modified > DateTime.Parse(published, null, System.Globalization.DateTimeStyles.RoundtripKind);
		}

		/// <summary>
		/// A deleted article stays in the blog, listed under Deleted Articles, until it is removed.
		/// </summary>
		public bool Deleted
		{
			get { return XmlData.Flag(node, "deleted", false); }
			set
			{
				if (Deleted == value)
					return;
				node.SetAttribute("deleted", value.ToString().ToLower());
				ownerBlog.Dirty = true;
			}
		}

		public SettingCollection Settings { get { return settings; } }
		public DropReferenceList DropReferences { get { return dropReferences; } }

		#region Posting
		/// <summary>
		/// Posts the article through each of its blog's enabled drops. With publish false the
		/// posts are made but the publish doesn't count as complete.
		/// </summary>
		public void Post(bool publish)
		{
			if (PublishStarted != null)
				PublishStarted(this, EventArgs.Empty);
			ArrayList drops = new ArrayList();
			for (int i = 0; i < ownerBlog.Drops.Count; i++)
				if (ownerBlog.Drops[i].PublishEnabled)
					drops.Add(ownerBlog.Drops[i]);
			bool allPosted = drops.Count > 0;
			string details = "";
			for (int i = 0; i < drops.Count; i++)
			{
				Drop drop = (Drop)drops[i];
				if (PublishProgress != null)
					PublishProgress(this, new StatusUpdateEventArgs("Posting to drop \"" + drop.Name + "\"", (short)(i * 100 / drops.Count), new object[] { this, drop }));
				if (DropPublishStarted != null)
					DropPublishStarted(this, new Drop.PublishEventArgs(drop));
				StatusUpdateEventHandler progress = new StatusUpdateEventHandler(Drop_PublishBlogProgress);
				Drop.DropLogEventHandler log = new Drop.DropLogEventHandler(Drop_LogEvent);
				CredentialsRequestedEventHandler credentials = new CredentialsRequestedEventHandler(Drop_CredentialsRequested);
				drop.PublishBlogProgress += progress;
				drop.LogEvent += log;
				drop.CredentialsRequested += credentials;
				PublishResult result = drop.Publish(new Article[] { this });
				drop.PublishBlogProgress -= progress;
				drop.LogEvent -= log;
				drop.CredentialsRequested -= credentials;
				allPosted &= result.PublishSuccess;
				details += result.Details;
				if (DropPublishStopped != null)
					DropPublishStopped(this, new Drop.PublishResultsEventArgs(drop, result));
			}
			if (PublishStopped != null)
				PublishStopped(this, new Drop.PublishResultsEventArgs(null, new PublishResult(publish && allPosted, allPosted, details)));
		}

		private void Drop_PublishBlogProgress(object sender, StatusUpdateEventArgs e)
		{
			if (DropPublishProgress != null)
				DropPublishProgress(this, e);
		}

		private void Drop_LogEvent(object sender, Drop.DropLogEventArgs e)
		{
			if (DropLogEvent != null)
				DropLogEvent(this, e);
		}

		private void Drop_CredentialsRequested(object sender, CredentialsRequestedEventArgs e)
		{
			if (DropCredentialsRequested != null)
				DropCredentialsRequested(this, e);
		}

		internal void OnPublishedStateChanged()
		{
			if (PublishedStateChanged != null)
				PublishedStateChanged(this, EventArgs.Empty);
			ownerBlog.OnDropArticlePublishedStateChanged(this);
		}
		#endregion
	}

	/// <summary>
	/// What an article keeps about its post in one drop: settings such as "postId" and "publishDate".
	/// </summary>
	public class DropReference
	{
		private XmlElement node;
		private SettingCollection settings;

		internal DropReference(XmlElement node, EventHandler changed)
		{
			this.node = node;
			settings = new SettingCollection(node, changed);
		}

		public string DropId { get { return node.GetAttribute("drop"); } }
		public SettingCollection Settings { get { return settings; } }
	}

	public class DropReferenceList : CollectionBase
	{
		private XmlElement element;
		private EventHandler changed;

		internal DropReferenceList(XmlElement element, EventHandler changed)
		{
			this.element = element;
			this.changed = changed;
			foreach (XmlElement r in element.SelectNodes("dropReference"))
				List.Add(new DropReference(r, changed));
		}

		public DropReference this[int index] { get { return (DropReference)List[index]; } }

		/// <summary>
		/// The reference for a drop, made on first use.
		/// </summary>
		public DropReference this[Drop drop]
		{
			get
			{
				foreach (DropReference r in List)
					if (r.DropId == drop.Id)
						return r;
				XmlElement node = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement("dropReference"));
				node.SetAttribute("drop", drop.Id);
				DropReference reference = new DropReference(node, changed);
				List.Add(reference);
				return reference;
			}
		}

		internal void RemoveAll()
		{
			element.RemoveAll();
			InnerList.Clear();
		}
	}
}
