/*
 * Keeps one drop's state inside its drop element of the blog document: name and other texts,
 * flags, settings, templates, scripts and an encoded password. Every change marks the owning blog
 * dirty. Subtypes supply the network work by overriding PostArticle, RemovePost and ReadPosts,
 * each of which throws NotSupportedException here. Synchronize and the imports call ReadPosts
 * after pointing progressEvent at the matching progress event, and clear it afterwards. A publish
 * is queued by PublishBlog, runs as RunPublishBlog, picks articles through ArticlesToPublish and
 * posts them in Publish, which records each post's id and UTC time in the article's DropReference.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Threading;
using static Galvirel.Applications.PowerBlog.BlogObjects.Util;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// A publishing or subscription mechanism of a blog, kept as a &lt;drop&gt; element of the
	/// blog's document. Concrete drop types say what they support and do the network work.
	/// </summary>
	public abstract class Drop
	{
		#region Event types
		/// <summary>
		/// ArticlesToPublish reads these as follows: New sends undeleted articles with no
		/// publishDate; NewAndUpdated also sends those edited since their post; All sends every
		/// undeleted article; Remote sends none; CurrentOnly acts like NewAndUpdated, but only on
		/// the blog's DefaultDrop.
		/// </summary>
		public enum PublishMode
		{
			New,
			NewAndUpdated,
			All,
			Remote,
			CurrentOnly
		}

		public class DropEventArgs : EventArgs
		{
			private Drop drop;
			public DropEventArgs(Drop drop) { this.drop = drop; }
			public Drop Drop { get { return drop; } }
		}

		public delegate void DropEventHandler(object sender, DropEventArgs e);

		public class PublishEventArgs : DropEventArgs
		{
			public PublishEventArgs(Drop drop) : base(drop) { }
		}

		public delegate void PublishEventHandler(object sender, PublishEventArgs e);

		public class DropLogEventArgs : DropEventArgs
		{
			private string message;
			private LogLevel logLevel;
			private LogEventSeverity severity;

			public DropLogEventArgs(Drop drop, string message, LogLevel logLevel, LogEventSeverity severity) : base(drop)
			{
				this.message = message;
				this.logLevel = logLevel;
				this.severity = severity;
			}

			public string Message { get { return message; } }
			public LogLevel LogLevel { get { return logLevel; } }
			public LogEventSeverity LogEventSeverity { get { return severity; } }
		}

		public delegate void DropLogEventHandler(object sender, DropLogEventArgs e);

		public class PublishResultsEventArgs : DropEventArgs
		{
			private PublishResult result;
			public PublishResultsEventArgs(Drop drop, PublishResult result) : base(drop) { this.result = result; }
			public PublishResult Result { get { return result; } }
		}

		public delegate void PublishResultsEventHandler(object sender, PublishResultsEventArgs e);

		/// <summary>
		/// Which features a drop type offers, by name; an unknown feature is not supported.
		/// </summary>
		public class FeatureList
		{
			/// <summary>
			/// A feature that was never set has no key here, so the indexer reads null for it.
			/// </summary>
			private Hashtable features = new Hashtable();

			public bool this[string feature]
			{
				// The null test comes first because unboxing a null entry to bool would throw.
				get { return features[feature] != null && (bool)features[feature]; }
				set { features[feature] = value; }
			}
		}
		#endregion

		#region Events
		public event StringModifiedEventHandler SettingChanged;
		public event DropLogEventHandler LogEvent;
		public event CredentialsRequestedEventHandler CredentialsRequested;
		public event DescribedEventHandler ShowScriptEditor;
		public event DescribedEventHandler ShowTemplateEditor;
		public event DescribedEventHandler ImportStarted;
		public event StatusUpdateEventHandler ImportProgress;
		public event DescribedEventHandler ImportStopped;
		public event DropEventHandler SynchronizeStarted;
		public event StatusUpdateEventHandler SynchronizeProgress;
		public event DropEventHandler SynchronizeStopped;
		public event PublishEventHandler PublishBlogStarted;
		public event StatusUpdateEventHandler PublishBlogProgress;
		public event PublishResultsEventHandler PublishBlogStopped;
		#endregion

		/// <summary>
		/// Static and shared by every drop on every thread, keyed by the concrete drop type, so
		/// Icon16 locks it.
		/// </summary>
		private static Hashtable icons = new Hashtable();

		private Blog ownerBlog;
		private XmlElement node;
		private SettingCollection settings;
		private DropTemplateList templates;
		private DropScriptList scripts;
		private EncodedValue password;
		private FeatureList supportList = new FeatureList();
		/// <summary>
		/// Holds SynchronizeProgress or ImportProgress only while Synchronize or Import runs, and
		/// null at other times, so OnProgress reports to whichever run is active.
		/// </summary>
		private StatusUpdateEventHandler progressEvent = null;

		protected Drop(Blog ownerBlog, XmlElement node)
		{
			this.ownerBlog = ownerBlog;
			this.node = node;
			// The settings, templates, scripts and password all share this one handler, so a
			// change in any of them marks the blog dirty.
			EventHandler changed = new EventHandler(Changed);
			settings = new SettingCollection(node, changed);
			templates = new DropTemplateList(XmlData.Child(node, "templates"), changed);
			scripts = new DropScriptList(XmlData.Child(node, "scripts"), changed);
			password = new EncodedValue(XmlData.Child(node, "password"), changed);
			// Base defaults for every drop type; a subtype constructor runs after this one and can
			// override them.
			supportList["CustomTemplates"] = true;
			supportList["CustomScripts"] = true;
		}

		private void Changed(object sender, EventArgs e)
		{
			ownerBlog.Dirty = true;
		}

		private void SetText(string name, string value)
		{
			// Marks the blog dirty only when XmlData.SetText returns true; unlike Article.SetText,
			// no modified stamp is written.
			if (XmlData.SetText(node, name, value))
				ownerBlog.Dirty = true;
		}

		#region Properties
		public XmlNode DropNode { get { return node; } }
		public Blog OwnerBlog { get { return ownerBlog; } }
		public string Id { get { return node.GetAttribute("id"); } }
		public string Type { get { return GetType().Name; } }
		public SettingCollection Settings { get { return settings; } }
		public DropTemplateList Templates { get { return templates; } }
		public DropScriptList Scripts { get { return scripts; } }
		public EncodedValue Password { get { return password; } }
		public FeatureList SupportList { get { return supportList; } }

		public string Name
		{
			get { return XmlData.Text(node, "name"); }
			set
			{
				// The old name is read before the write so the event can carry both values; when
				// the name stays the same, no event is raised.
				string old = Name;
				SetText("name", value);
				if (old != value && SettingChanged != null)
					SettingChanged(this, new StringModifiedEventArgs("dropName", old, value));
			}
		}

		public string Description { get { return XmlData.Text(node, "description"); } set { SetText("description", value); } }
		public string Url { get { return XmlData.Text(node, "url"); } set { SetText("url", value); } }
		public string Author { get { return XmlData.Text(node, "author"); } set { SetText("author", value); } }
		public string AuthorEmail { get { return XmlData.Text(node, "authorEmail"); } set { SetText("authorEmail", value); } }
		public string AuthorNickname { get { return XmlData.Text(node, "authorNickname"); } set { SetText("authorNickname", value); } }
		public string AuthorUrl { get { return XmlData.Text(node, "authorUrl"); } set { SetText("authorUrl", value); } }
		public string LoginId { get { return XmlData.Text(node, "loginId"); } set { SetText("loginId", value); } }

		public bool PublishEnabled
		{
			// A drop with no publishEnabled attribute counts as enabled; Article.Post only posts
			// through drops where this is true.
			get { return XmlData.Flag(node, "publishEnabled", true); }
			// Marks the blog dirty even when the value is unchanged.
			set { node.SetAttribute("publishEnabled", value.ToString().ToLower()); ownerBlog.Dirty = true; }
		}

		public bool SynchronizeOnLoad
		{
			get { return XmlData.Flag(node, "synchronizeOnLoad", false); }
			set { node.SetAttribute("synchronizeOnLoad", value.ToString().ToLower()); ownerBlog.Dirty = true; }
		}

		public DateTime LastSynchronized
		{
			get
			{
				string last = node.GetAttribute("lastSynchronized");
				// RoundtripKind keeps the kind written by the setter's "o" format, so a local time
				// stored by Synchronize is read back as local.
				return last == "" ? DateTime.MinValue : DateTime.Parse(last, null, System.Globalization.DateTimeStyles.RoundtripKind);
			}
			set { node.SetAttribute("lastSynchronized", value.ToString("o")); ownerBlog.Dirty = true; }
		}

		/// <summary>
		/// How many posts Import Recent Articles reads.
		/// </summary>
		public int MaxRecentPosts
		{
			// An empty setting gives 10; text that is not a number makes int.Parse throw
			// FormatException.
			get { return Settings["maxRecentPosts"] == "" ? 10 : int.Parse(Settings["maxRecentPosts"]); }
		}

		/// <summary>
		/// The drop type's icon (a blank placeholder, one per type).
		/// </summary>
		public Icon Icon16
		{
			get
			{
				lock (icons)
				{
					// The first call for a drop type builds a 16×16 bitmap icon, and later calls
					// return the cached instance.
					if (icons[GetType()] == null)
						icons[GetType()] = Icon.FromHandle(new Bitmap(16, 16).GetHicon());
					return (Icon)icons[GetType()];
				}
			}
		}

		public virtual bool UsesConfigUI { get { return true; } }
		#endregion

		#region Configuration
		/// <summary>
		/// Shows the drop's configuration window; Cancel leaves the drop as it was.
		/// </summary>
		public DialogResult ShowConfigUI(bool modal, IWin32Window owner)
		{
			// The modeless path returns OK at once, whatever the user later does in the window.
			WinForms.DropConfigDialog dialog = new WinForms.DropConfigDialog(this);
			if (modal)
				return dialog.ShowDialog(owner);
			dialog.Show();
			return DialogResult.OK;
		}

		internal void OnShowTemplateEditor(string templateId)
		{
			if (ShowTemplateEditor != null)
				ShowTemplateEditor(this, new DescribedEventArgs(templateId));
		}

		internal void OnShowScriptEditor(string scriptId)
		{
			if (ShowScriptEditor != null)
				ShowScriptEditor(this, new DescribedEventArgs(scriptId));
		}
		#endregion

		#region Network work of the drop types
		/// <summary>
		/// Sends an article; postId is its earlier post in this drop, or "". Answers the new post's id.
		/// </summary>
		protected virtual string PostArticle(Article article, string postId)
		{
			// Publish catches this exception for each article and records it in the result's
			// details.
			throw new NotSupportedException("Specified method is not supported by " + Type + ".");
		}

		/// <summary>
		/// Takes a post off the web.
		/// </summary>
		protected virtual void RemovePost(string postId)
		{
			throw new NotSupportedException("Specified method is not supported by " + Type + ".");
		}

		/// <summary>
		/// Reads the newest max posts (all when max is 0) into the blog; answers how many were new or changed.
		/// </summary>
		protected virtual int ReadPosts(int max)
		{
			throw new NotSupportedException("Specified method is not supported by " + Type + ".");
		}
		#endregion

		#region Helpers for the drop types
		protected void Log(string message, LogLevel level, LogEventSeverity severity)
		{
			if (LogEvent != null)
				LogEvent(this, new DropLogEventArgs(this, message, level, severity));
		}

		/// <summary>
		/// Reports progress of the running import or synchronization.
		/// </summary>
		protected void OnProgress(string status, short progress)
		{
			// Copied into a local so the null test and the call see the same handler, even if the
			// run clears the field meanwhile.
			StatusUpdateEventHandler handler = progressEvent;
			if (handler != null)
				handler(this, new StatusUpdateEventArgs(status, progress, new object[] { this }));
		}

		/// <summary>
		/// Asks the listeners for a login, offering the one the drop keeps. Answers false when
		/// the user cancels, which also stops the running publish.
		/// </summary>
		protected bool RequestCredentials(string message, out string loginId, out string loginPassword)
		{
			// The args start out holding the drop's saved login and decoded password, and
			// listeners may replace them; with no listener, the caller gets those saved values
			// back.
			CredentialsRequestedEventArgs e = new CredentialsRequestedEventArgs(this, message, LoginId, Password.DecodedValue);
			if (CredentialsRequested != null)
				CredentialsRequested(this, e);
			if (e.Cancel)
				ownerBlog.CancelPublish = true;
			loginId = e.LoginId;
			loginPassword = e.Password;
			return !e.Cancel;
		}

		/// <summary>
		/// The blog's article that holds the post, made when there is none yet.
		/// </summary>
		protected Article ArticleForPost(string postId)
		{
			// Scans every article's references for one of this drop with a matching postId; the
			// cost grows with articles times references.
			for (int i = 0; i < ownerBlog.Articles.Count; i++)
				foreach (DropReference reference in ownerBlog.Articles[i].DropReferences)
					if (reference.DropId == Id && reference.Settings["postId"] == postId)
						return ownerBlog.Articles[i];
			Article article = ownerBlog.CreateArticle();
			// The indexer creates the dropReference element for this drop on the new article.
			article.DropReferences[this].Settings["postId"] = postId;
			return article;
		}

		/// <summary>
		/// Marks an article as in step with its post, so publishing doesn't send it again.
		/// </summary>
		protected void MarkPublished(Article article)
		{
			// A UTC "o" stamp; ChangedSincePost compares it with the article's modified stamp,
			// which is also UTC.
			article.DropReferences[this].Settings["publishDate"] = DateTime.UtcNow.ToString("o");
		}
		#endregion

		#region Synchronize and import
		public void Synchronize()
		{
			if (SynchronizeStarted != null)
				SynchronizeStarted(this, new DropEventArgs(this));
			// Must be set before ReadPosts so that the subtype's OnProgress calls reach
			// SynchronizeProgress listeners.
			progressEvent = SynchronizeProgress;
			try
			{
				int count = ReadPosts(0);
				// Only set when ReadPosts returns without throwing.
				LastSynchronized = DateTime.Now;
				Log(count + " new or changed articles read from " + Url + ".", LogLevel.Detailed, LogEventSeverity.Information);
			}
			catch (Exception e)
			{
				// Failures are not thrown: they go to the log and to progress as -1, and
				// SynchronizeStopped is still raised.
				Log("Synchronization failed: " + e.Message, LogLevel.Basic, LogEventSeverity.Error);
				OnProgress("Synchronization failed: " + e.Message, -1);
			}
			progressEvent = null;
			if (SynchronizeStopped != null)
				SynchronizeStopped(this, new DropEventArgs(this));
		}

		/// <summary>
		/// Synchronizes on a background thread.
		/// </summary>
		public AsyncCaller Async_Synchronize()
		{
			return new AsyncCaller(new ThreadStart(Synchronize));
		}

		public void ImportRecentPosts(int max)
		{
			Import("Importing the " + max + " most recent articles.", max);
		}

		public void ImportAllPosts()
		{
			// A max of 0 tells ReadPosts to read all posts.
			Import("Importing all articles.", 0);
		}

		private void Import(string description, int max)
		{
			if (ImportStarted != null)
				ImportStarted(this, new DescribedEventArgs(description));
			progressEvent = ImportProgress;
			string result;
			try
			{
				// The count comes from the subtype's ReadPosts, e.g. 4 gives "4 new or changed
				// articles imported.".
				result = ReadPosts(max) + " new or changed articles imported.";
			}
			catch (Exception e)
			{
				result = "Import failed: " + e.Message;
				Log(result, LogLevel.Basic, LogEventSeverity.Error);
			}
			progressEvent = null;
			if (ImportStopped != null)
				ImportStopped(this, new DescribedEventArgs(result));
		}

		/// <summary>
		/// Reads the templates the drop's server keeps; only drop types that support
		/// "ImportTemplates" have any.
		/// </summary>
		public void ImportRemoteTemplates()
		{
			if (ImportStarted != null)
				ImportStarted(this, new DescribedEventArgs("Importing templates."));
			// Started and stopped are raised back to back, with no network work between them.
			if (ImportStopped != null)
				ImportStopped(this, new DescribedEventArgs("This drop type (" + Type + ") has no remote templates."));
		}
		#endregion

		#region Publishing
		/// <summary>
		/// Queues a publish of the blog's articles through this drop.
		/// </summary>
		public void PublishBlog(PublishMode mode)
		{
			// RunPublishBlog is found by name through reflection, so renaming it makes GetMethod
			// return null; mode is passed as the call's argument.
			PublishQueue.Default.AddQueueItem(new PublishQueueItem(GetType().GetMethod("RunPublishBlog"), true, this,
				QueueItemClass.Drop, QueueItemAction.Publish, Util.CreateId("QUEUEITEM", 25), mode));
		}

		/// <summary>
		/// The queued run of PublishBlog.
		/// </summary>
		public PublishResult RunPublishBlog(PublishMode mode)
		{
			// Resets any earlier cancel so that it does not stop this run.
			ownerBlog.CancelPublish = false;
			if (PublishBlogStarted != null)
				PublishBlogStarted(this, new PublishEventArgs(this));
			PublishResult result = Publish(ArticlesToPublish(mode));
			if (PublishBlogStopped != null)
				PublishBlogStopped(this, new PublishResultsEventArgs(this, result));
			return result;
		}

		/// <summary>
		/// The blog's articles a publish in the given mode sends through this drop.
		/// </summary>
		public ArrayList ArticlesToPublish(PublishMode mode)
		{
			ArrayList articles = new ArrayList();
			// Here the result is empty, and Publish then reports success for zero articles.
			if (mode == PublishMode.Remote || (mode == PublishMode.CurrentOnly && ownerBlog.DefaultDrop != this))
				return articles;
			for (int i = 0; i < ownerBlog.Articles.Count; i++)
			{
				Article article = ownerBlog.Articles[i];
				if (article.Deleted)
					continue;
				// This indexer appends a dropReference element for articles never sent through
				// this drop, so even a read-only query can add to the document.
				DropReference reference = article.DropReferences[this];
				// E.g. an article posted before and edited since has a non-empty publishDate: New
				// skips it, NewAndUpdated and CurrentOnly add it through ChangedSincePost, and All
				// adds it anyway.
				if (mode == PublishMode.All || reference.Settings["publishDate"] == ""
					|| (mode != PublishMode.New && article.ChangedSincePost(reference)))
					articles.Add(article);
			}
			return articles;
		}

		/// <summary>
		/// Posts the articles one by one, recording each post in the article's drop reference.
		/// </summary>
		internal PublishResult Publish(IList articles)
		{
			int posted = 0;
			string details = "";
			// Cancel is checked before each article; an article already being posted still
			// finishes.
			for (int i = 0; i < articles.Count && !ownerBlog.CancelPublish; i++)
			{
				Article article = (Article)articles[i];
				if (PublishBlogProgress != null)
					PublishBlogProgress(this, new StatusUpdateEventArgs("Posting \"" + article.Title + "\"", (short)(i * 100 / articles.Count), new object[] { this, article }));
				try
				{
					DropReference reference = article.DropReferences[this];
					// An empty earlier postId means a first post; the returned id replaces the
					// stored one so later posts update it.
					reference.Settings["postId"] = PostArticle(article, reference.Settings["postId"]);
					MarkPublished(article);
					posted++;
					// Raises the article's PublishedStateChanged and then notifies the blog.
					article.OnPublishedStateChanged();
				}
				catch (Exception e)
				{
					// One failure does not stop the loop; each failed title adds one line to the
					// details.
					details += "\"" + article.Title + "\": " + e.Message + "\r\n";
					Log("Posting \"" + article.Title + "\" failed: " + e.Message, LogLevel.Basic, LogEventSeverity.Error);
				}
			}
			// E.g. 3 articles with 2 posted gives false then true; no articles gives true, true;
			// none of 3 posted gives false, false.
			return new PublishResult(posted == articles.Count, posted > 0 || articles.Count == 0, details.Trim());
		}

		/// <summary>
		/// Takes the article's post in this drop off the web and forgets it.
		/// </summary>
		internal void RemovePost(Article article)
		{
			DropReference reference = article.DropReferences[this];
			// An article never posted here has nothing to remove, so no event is raised.
			if (reference.Settings["postId"] == "")
				return;
			// If the subtype throws, including the base NotSupportedException, the reference is
			// left as it was.
			RemovePost(reference.Settings["postId"]);
			reference.Settings["postId"] = "";
			// With both cleared, a later ArticlesToPublish treats the article as new to this drop.
			reference.Settings["publishDate"] = "";
			Log("Post of \"" + article.Title + "\" removed.", LogLevel.Normal, LogEventSeverity.Information);
			article.OnPublishedStateChanged();
		}
		#endregion
	}
}
