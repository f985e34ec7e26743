/*
 * Keeps a whole blog in one XmlDocument whose <blog> root carries the settings, an <articles>
 * element and a <drops> element. Init wraps those children as Article and Drop objects that edit
 * their own nodes, so every change goes straight into the DOM and sets the dirty flag until SaveAs
 * writes the document out. Drops are built by reflection from their "type" attribute, and
 * AttachDrop subscribes to each one so its events are raised again with the blog as sender.
 * Publishing takes two steps: Publish queues a reference to RunPublish, and the queue later calls
 * RunPublish, which publishes through each chosen drop and merges their results.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.BlogObjects.Rss;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// A blog: its settings, articles and drops, kept as one XML document with root &lt;blog&gt;,
	/// which is also its file (.blog).
	/// </summary>
	public class Blog
	{
		/// <summary>
		/// What an import does with an article whose id the blog already has: the imported article
		/// replaces it (UseTargetId), or the article already there gets a new id (RenameExisting).
		/// </summary>
		public enum ImportDuplicateIdOption
		{
			UseTargetId,
			RenameExisting
		}

		#region Events
		public event StringModifiedEventHandler SettingChanged;
		public event DescribedEventHandler Saved;
		public event LogEventHandler OtherLogEvent;
		public event EventHandler PublishStarted;
		public event StatusUpdateEventHandler PublishProgress;
		public event Drop.PublishResultsEventHandler PublishStopped;
		public event Article.ArticleEventHandler DropArticlePublishedStateChanged;
		public event Drop.PublishEventHandler DropPublishStarted;
		public event StatusUpdateEventHandler DropPublishBlogProgress;
		public event StatusUpdateEventHandler DropPublishArticleProgress;
		public event Drop.PublishResultsEventHandler DropPublishStopped;
		public event Drop.DropLogEventHandler DropLogEvent;
		public event CredentialsRequestedEventHandler DropCredentialsRequested;
		public event Drop.DropEventHandler DropSynchronizeStarted;
		public event StatusUpdateEventHandler DropSynchronizeProgress;
		public event Drop.DropEventHandler DropSynchronizeStopped;
		#endregion

		/// <summary>
		/// Every article and drop node lives in this document, so new nodes have to be made by its
		/// CreateElement or ImportNode; XmlNode.AppendChild throws for a node that belongs to a
		/// different document.
		/// </summary>
		private XmlDocument document;
		private XmlElement root;
		/// <summary>
		/// Mirrors the &lt;article&gt; elements. CreateArticle, RemoveArticle and ImportArticles
		/// keep the list and the DOM in step, and Init rebuilds it from scratch.
		/// </summary>
		private ArticleList articles = new ArticleList();
		private DropList drops = new DropList();
		/// <summary>
		/// An empty string means the blog has no file yet, which makes Save ask for one.
		/// </summary>
		private string sourceFile = "";
		private bool dirty = false;
		private bool autoSave = false;
		/// <summary>
		/// RunPublish checks this before each drop, so a drop that is already publishing finishes
		/// first.
		/// </summary>
		private bool cancelPublish = false;

		/// <summary>
		/// The new blog gets its id from Init and stays not dirty, even though that id is not saved
		/// anywhere yet.
		/// </summary>
		public Blog()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<blog/>");
			Init(doc);
		}

		/// <summary>
		/// Loads a blog file, or a blog document from a web address.
		/// </summary>
		public Blog(string path)
		{
			// Any path that is not an existing file is fetched as a web address.
			if (File.Exists(path))
				Load(path);
			else
			{
				string text = Util.StringFromURL(path);
				XmlDocument doc = new XmlDocument();
				// With no resolver, the parser fetches no external DTDs or entities.
				doc.XmlResolver = null;
				// Anything before the first "<blog", such as an XML declaration, is cut off. If
				// the text has no "<blog", IndexOf returns -1 and Substring throws
				// ArgumentOutOfRangeException.
				doc.LoadXml(text.Substring(text.IndexOf("<blog")));
				Init(doc);
				sourceFile = path;
			}
		}

		/// <summary>
		/// The caller's document is used as it is, not copied, so later edits to the blog show up
		/// in it.
		/// </summary>
		public Blog(XmlDocument document)
		{
			Init(document);
		}

		private void Init(XmlDocument doc)
		{
			// This check runs before any field is set, so loading a document that is not a blog
			// leaves the current contents alone.
			if (doc.DocumentElement == null || doc.DocumentElement.Name != "blog")
				throw new Exception("The document is not a blog.");
			document = doc;
			root = doc.DocumentElement;
			// A document without an id gets one here, before any wrapper reads it.
			if (root.GetAttribute("id") == "")
				root.SetAttribute("id", Util.CreateId("BLOG", 20));
			// Clearing both lists first lets Load reuse a Blog object for another file.
			articles.Clear();
			foreach (XmlElement node in XmlData.Child(root, "articles").SelectNodes("article"))
				articles.Add(new Article(this, node));
			drops.Clear();
			foreach (XmlElement node in XmlData.Child(root, "drops").SelectNodes("drop"))
				AttachDrop(NewDrop(node));
			dirty = false;
		}

		#region Properties
		public string Id { get { return root.GetAttribute("id"); } }
		public ArticleList Articles { get { return articles; } }
		public DropList Drops { get { return drops; } }

		public string SourceFile
		{
			get { return sourceFile; }
			// Null is stored as "", which is the value Save tests for.
			set { sourceFile = value == null ? "" : value; }
		}

		/// <summary>
		/// Set by any change, cleared by a save.
		/// </summary>
		public bool Dirty
		{
			get { return dirty; }
			// Only code in this assembly, such as Article, can mark the blog dirty. Only SaveAs
			// clears the flag.
			internal set { dirty = value; }
		}

		/// <summary>
		/// Whether the blog saves itself after a publish.
		/// </summary>
		public bool AutoSave
		{
			get { return autoSave; }
			set { autoSave = value; }
		}

		/// <summary>
		/// Stops a running publish before its next article; each publish run clears it first.
		/// </summary>
		public bool CancelPublish
		{
			get { return cancelPublish; }
			set { cancelPublish = value; }
		}

		private void SetText(string name, string value)
		{
			// The blog is marked dirty only when XmlData.SetText reports a change.
			if (XmlData.SetText(root, name, value))
				dirty = true;
		}

		public string Name
		{
			get { return XmlData.Text(root, "name"); }
			set
			{
				// The old value is read before the write so the event can carry both values. For
				// example, renaming "A" to "B" raises ("Name", "A", "B"), and setting "B" again
				// raises nothing. No other setter raises SettingChanged.
				string old = Name;
				SetText("name", value);
				if (old != value && SettingChanged != null)
					SettingChanged(this, new StringModifiedEventArgs("Name", old, value));
			}
		}

		public string Description { get { return XmlData.Text(root, "description"); } set { SetText("description", value); } }
		public string Url { get { return XmlData.Text(root, "url"); } set { SetText("url", value); } }
		public string Author { get { return XmlData.Text(root, "author"); } set { SetText("author", value); } }
		public string AuthorEmail { get { return XmlData.Text(root, "authorEmail"); } set { SetText("authorEmail", value); } }
		public string AuthorNickname { get { return XmlData.Text(root, "authorNickname"); } set { SetText("authorNickname", value); } }
		public string AuthorUrl { get { return XmlData.Text(root, "authorUrl"); } set { SetText("authorUrl", value); } }

		public bool PublishEnabled
		{
			// Defaults to true when the attribute is missing. The setter stores "true" or "false"
			// and marks the blog dirty even when the value has not changed.
			get { return XmlData.Flag(root, "publishEnabled", true); }
			set { root.SetAttribute("publishEnabled", value.ToString().ToLower()); dirty = true; }
		}

		/// <summary>
		/// The drop the blog-level commands use: the chosen one, else the first.
		/// </summary>
		public Drop DefaultDrop
		{
			get
			{
				// With no attribute, the lookup is drops[""]. That finds nothing unless some drop
				// has an empty id, so the first drop is used instead, or null when the blog has no
				// drops.
				Drop drop = drops[root.GetAttribute("defaultDrop")];
				if (drop == null && drops.Count > 0)
					drop = drops[0];
				return drop;
			}
			set
			{
				// Only the id is stored. DropRemoved clears it when that drop is removed.
				root.SetAttribute("defaultDrop", value == null ? "" : value.Id);
				dirty = true;
			}
		}
		#endregion

		#region Files
		public void Load(string path)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			// If reading fails, Load throws before Init runs, so the blog keeps its earlier
			// contents and source file.
			doc.Load(path);
			Init(doc);
			sourceFile = path;
			Log("Blog \"" + Name + "\" (" + Id + ") loaded from " + path, "Load", LogLevel.Detailed, LogEventSeverity.Information);
		}

		/// <summary>
		/// Saves to the source file, asking for one when the blog has none.
		/// </summary>
		public bool Save()
		{
			// Only Cancel is treated as giving up; any other dialog result goes on to save under
			// the chosen name.
			string path = sourceFile;
			if (path == "")
			{
				SaveFileDialog dialog = new SaveFileDialog();
				dialog.Title = "Save blog \"" + Name + "\"";
				dialog.Filter = "Blog Archives (*.blog)|*.blog";
				dialog.FileName = Name + ".blog";
				if (dialog.ShowDialog() == DialogResult.Cancel)
					return false;
				path = dialog.FileName;
			}
			return SaveAs(path);
		}

		public bool SaveAs(string path)
		{
			try
			{
				// When saving fails, the error is logged and false is returned, and both
				// sourceFile and dirty stay as they were.
				document.Save(path);
			}
			catch (Exception e)
			{
				Log("Blog \"" + Name + "\" could not be saved to " + path + ": " + e.Message, "SaveAs", LogLevel.Basic, LogEventSeverity.Error);
				return false;
			}
			// A successful save makes this path the blog's source file, so later Save calls write
			// here without asking.
			sourceFile = path;
			dirty = false;
			if (Saved != null)
				Saved(this, new DescribedEventArgs(path));
			return true;
		}

		private void Log(string message, string function, LogLevel level, LogEventSeverity severity)
		{
			// With no listener, the message is dropped.
			if (OtherLogEvent != null)
				OtherLogEvent(this, new LogEventArgs(message, function, level, severity));
		}
		#endregion

		#region Articles
		public Article CreateArticle()
		{
			// The wrapper is built only after the node is in the document, because
			// CreateDateString goes through Article.SetText. That call also stamps the article's
			// "modified" attribute.
			XmlElement node = document.CreateElement("article");
			node.SetAttribute("id", Util.CreateId("ARTICLE", 20));
			XmlData.Child(root, "articles").AppendChild(node);
			Article article = new Article(this, node);
			article.CreateDateString = Galvirel.MiscUtil.DateToRFC822String(DateTime.Now, true);
			articles.Add(article);
			dirty = true;
			return article;
		}

		public void RemoveArticle(Article article)
		{
			// Articles that are not in this blog are ignored. This removes the article for good,
			// unlike setting Article.Deleted.
			if (!articles.Contains(article))
				return;
			articles.Remove(article);
			// The node is detached after the list removal, which has already raised
			// ArticleListChanged.
			article.ArticleNode.ParentNode.RemoveChild(article.ArticleNode);
			dirty = true;
		}

		public void ImportArticles(bool clearDropReferences, ImportDuplicateIdOption duplicateOption, Blog source)
		{
			// ImportNode copies each node, so the source blog is left unchanged. Two source
			// articles with the same id meet the duplicate rule against each other.
			for (int i = 0; i < source.Articles.Count; i++)
				ImportArticles(clearDropReferences, duplicateOption, source.Articles[i].ArticleNode);
		}

		/// <summary>
		/// Copies an &lt;article&gt; element into the blog; clearDropReferences forgets its posts.
		/// </summary>
		public Article ImportArticles(bool clearDropReferences, ImportDuplicateIdOption duplicateOption, XmlNode articleNode)
		{
			XmlElement node = (XmlElement)document.ImportNode(articleNode, true);
			// The lookup happens before any id is assigned. When the id is empty, the first branch
			// runs and the result is not used.
			Article existing = articles[node.GetAttribute("id")];
			// For example, importing id X when the blog already has X gives the following.
			// UseTargetId removes the old X, so the copy takes its place. RenameExisting gives the
			// old article a fresh id, so both are kept. When there is no clash, the id stays as it
			// is.
			if (node.GetAttribute("id") == "")
				node.SetAttribute("id", Util.CreateId("ARTICLE", 20));
			else if (existing != null && duplicateOption == ImportDuplicateIdOption.UseTargetId)
				RemoveArticle(existing);
			else if (existing != null)
				existing.SetId(Util.CreateId("ARTICLE", 20));
			XmlData.Child(root, "articles").AppendChild(node);
			Article article = new Article(this, node);
			// Runs on the copy only. It strips every child and attribute of its <dropReferences>
			// element, so the article no longer records where it was posted.
			if (clearDropReferences)
				article.DropReferences.RemoveAll();
			articles.Add(article);
			dirty = true;
			return article;
		}

		public RssDocument ToRss()
		{
			return new RssDocument(this);
		}
		#endregion

		#region Drops
		/// <summary>
		/// The drop type of that name, a concrete subclass of Drop.
		/// </summary>
		public static Type DropType(string typeName)
		{
			// Matches on the short type name, and the first match wins. Unknown names throw, which
			// also makes Init fail when a saved drop has an unknown type.
			foreach (Type type in Globals.DropTypes)
				if (type.Name == typeName)
					return type;
			throw new Exception("Unknown drop type: " + typeName);
		}

		private Drop NewDrop(XmlElement node)
		{
			// NonPublic lets a drop type have a non-public constructor, but it must take (Blog,
			// XmlElement). Otherwise Activator throws MissingMethodException.
			return (Drop)Activator.CreateInstance(DropType(node.GetAttribute("type")), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new object[] { this, node }, null);
		}

		public Drop CreateDrop(string typeName)
		{
			XmlElement node = document.CreateElement("drop");
			node.SetAttribute("type", typeName);
			node.SetAttribute("id", Util.CreateId("DROP", 20));
			// The drop is built before its node is appended, so a constructor that throws leaves
			// the document unchanged.
			Drop drop = NewDrop(node);
			drop.Name = typeName;
			XmlData.Child(root, "drops").AppendChild(node);
			AttachDrop(drop);
			dirty = true;
			return drop;
		}

		/// <summary>
		/// Copies a &lt;drop&gt; element (a drop file's root) into the blog as a new drop, with an id of its own.
		/// </summary>
		public Drop ImportDrop(XmlNode dropNode)
		{
			XmlElement node = (XmlElement)document.ImportNode(dropNode, true);
			// The id is always replaced, so importing the same drop file twice gives two separate
			// drops.
			node.SetAttribute("id", Util.CreateId("DROP", 20));
			Drop drop = NewDrop(node);
			XmlData.Child(root, "drops").AppendChild(node);
			AttachDrop(drop);
			dirty = true;
			return drop;
		}

		public void RemoveDrop(Drop drop)
		{
			// DropList.Remove calls back into DropRemoved, which deletes the node. Drops that are
			// not in the list are ignored.
			drops.Remove(drop);
		}

		internal void DropRemoved(Drop drop)
		{
			drop.DropNode.ParentNode.RemoveChild(drop.DropNode);
			// Clearing a stale default makes DefaultDrop fall back to the first remaining drop.
			if (root.GetAttribute("defaultDrop") == drop.Id)
				root.SetAttribute("defaultDrop", "");
			dirty = true;
		}

		/// <summary>
		/// Adds the drop and passes its events on as the blog's.
		/// </summary>
		private void AttachDrop(Drop drop)
		{
			// The blog stays subscribed to the drop's events even after the drop is removed.
			drops.Add(drop);
			drop.LogEvent += new Drop.DropLogEventHandler(Drop_LogEvent);
			drop.CredentialsRequested += new CredentialsRequestedEventHandler(Drop_CredentialsRequested);
			drop.PublishBlogStarted += new Drop.PublishEventHandler(Drop_PublishBlogStarted);
			drop.PublishBlogProgress += new StatusUpdateEventHandler(Drop_PublishBlogProgress);
			drop.PublishBlogStopped += new Drop.PublishResultsEventHandler(Drop_PublishBlogStopped);
			drop.SynchronizeStarted += new Drop.DropEventHandler(Drop_SynchronizeStarted);
			drop.SynchronizeProgress += new StatusUpdateEventHandler(Drop_SynchronizeProgress);
			drop.SynchronizeStopped += new Drop.DropEventHandler(Drop_SynchronizeStopped);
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

		private void Drop_PublishBlogStarted(object sender, Drop.PublishEventArgs e)
		{
			if (DropPublishStarted != null)
				DropPublishStarted(this, e);
		}

		private void Drop_PublishBlogProgress(object sender, StatusUpdateEventArgs e)
		{
			// The same arguments go to both the blog-level and the article-level progress events.
			if (DropPublishBlogProgress != null)
				DropPublishBlogProgress(this, e);
			if (DropPublishArticleProgress != null)
				DropPublishArticleProgress(this, e);
		}

		private void Drop_PublishBlogStopped(object sender, Drop.PublishResultsEventArgs e)
		{
			if (DropPublishStopped != null)
				DropPublishStopped(this, e);
		}

		private void Drop_SynchronizeStarted(object sender, Drop.DropEventArgs e)
		{
			if (DropSynchronizeStarted != null)
				DropSynchronizeStarted(this, e);
		}

		private void Drop_SynchronizeProgress(object sender, StatusUpdateEventArgs e)
		{
			if (DropSynchronizeProgress != null)
				DropSynchronizeProgress(this, e);
		}

		private void Drop_SynchronizeStopped(object sender, Drop.DropEventArgs e)
		{
			if (DropSynchronizeStopped != null)
				DropSynchronizeStopped(this, e);
		}

		internal void OnDropArticlePublishedStateChanged(Article article)
		{
			// Article.OnPublishedStateChanged calls this after raising its own event, so blog
			// listeners hear about every article.
			if (DropArticlePublishedStateChanged != null)
				DropArticlePublishedStateChanged(this, new Article.ArticleEventArgs(article));
		}
		#endregion

		#region Publishing
		/// <summary>
		/// Queues a publish of the blog through its enabled drops.
		/// </summary>
		public void Publish(Drop.PublishMode mode)
		{
			// RunPublish is looked up by name, so renaming it or making it non-public makes
			// GetMethod return null. The mode is handed to the queue item, which supplies it when
			// it calls RunPublish.
			PublishQueue.Default.AddQueueItem(new PublishQueueItem(GetType().GetMethod("RunPublish"), true, this,
				QueueItemClass.Blog, QueueItemAction.Publish, Util.CreateId("QUEUEITEM", 25), mode));
		}

		/// <summary>
		/// The queued run of Publish: each enabled drop (the default one only for CurrentOnly)
		/// publishes in turn.
		/// </summary>
		public void RunPublish(Drop.PublishMode mode)
		{
			// Cleared here, so a cancel set before the run started has no effect.
			cancelPublish = false;
			if (PublishStarted != null)
				PublishStarted(this, EventArgs.Empty);
			ArrayList targets = new ArrayList();
			// With drops A and B both enabled and B as the default, CurrentOnly gives [B] and
			// every other mode gives [A, B]. A default drop that is disabled gives no targets.
			for (int i = 0; i < drops.Count; i++)
				if (drops[i].PublishEnabled && (mode != Drop.PublishMode.CurrentOnly || drops[i] == DefaultDrop))
					targets.Add(drops[i]);
			// Success starts true only when there is a drop to publish to, and it is ANDed across
			// drops. Posting is ORed. For example, if A succeeds and B fails, publishSuccess is
			// false and postSuccess is true.
			bool publishSuccess = targets.Count > 0, postSuccess = false;
			string details = targets.Count > 0 ? "" : "The blog has no enabled drop to publish to.";
			for (int i = 0; i < targets.Count && !cancelPublish; i++)
			{
				Drop drop = (Drop)targets[i];
				if (PublishProgress != null)
					PublishProgress(this, new StatusUpdateEventArgs("Publishing to drop \"" + drop.Name + "\"", (short)(i * 100 / targets.Count), new object[] { this, drop }));
				PublishResult result = drop.RunPublishBlog(mode);
				publishSuccess &= result.PublishSuccess;
				postSuccess |= result.PostSuccess;
				details += result.Details;
			}
			// A cancelled run counts as failed even when every drop it reached succeeded.
			if (cancelPublish)
				publishSuccess = false;
			if (PublishStopped != null)
				PublishStopped(this, new Drop.PublishResultsEventArgs(null, new PublishResult(publishSuccess, postSuccess, details)));
			// Autosave happens only when there is a file, so it never opens a dialog. A failed
			// save is logged but does not change the published result.
			if (autoSave && sourceFile != "")
				SaveAs(sourceFile);
		}

		/// <summary>
		/// Reads each drop that synchronizes into the blog.
		/// </summary>
		public void Synchronize()
		{
			for (int i = 0; i < drops.Count; i++)
				if (drops[i].SupportList["Synchronize"])
					drops[i].Synchronize();
		}

		/// <summary>
		/// Takes the article's posts off the web: in every drop, or only the default one.
		/// </summary>
		public void RemoveRemotePost(Article article, bool allDrops, bool removeArticle)
		{
			for (int i = 0; i < drops.Count; i++)
			{
				// When allDrops is false, only the current default drop is used.
				if (!allDrops && drops[i] != DefaultDrop)
					continue;
				// A failure in one drop is logged and the loop goes on to the others.
				try
				{
					drops[i].RemovePost(article);
				}
				catch (Exception e)
				{
					Log("The post of \"" + article.Title + "\" could not be removed from drop \"" + drops[i].Name + "\": " + e.Message,
						"RemoveRemotePost", LogLevel.Basic, LogEventSeverity.Error);
				}
			}
			// The local article is removed even when some remote removals failed.
			if (removeArticle)
				RemoveArticle(article);
		}
		#endregion
	}
}
