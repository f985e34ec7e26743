/*
 * Typed CollectionBase wrappers for blogs, a blog's articles and drops, and a drop's templates and
 * scripts, with linear id lookups that return the first match or null. BlogCollection also tracks
 * a primary blog and forgets it when that blog leaves. Articles and drops can be added only from
 * this assembly, and those adds do not touch the XML, because Blog appends the nodes itself.
 * DropList.Remove and DropItemList.Add/Remove do change the document: the first calls back into
 * the owner blog, and the others create or delete the child elements.
 */
using System;
using System.Collections;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Collections
{
	/// <summary>
	/// The loaded blogs, found by position or by id, with the user's primary blog.
	/// </summary>
	public class BlogCollection : CollectionBase
	{
		/// <summary>
		/// The setter does not check that this blog is in the collection.
		/// </summary>
		private Blog primaryBlog = null;

		public event EventHandler CollectionChanged;
		public event EventHandler PrimaryBlogChanged;

		public Blog this[int index] { get { return (Blog)List[index]; } }

		public Blog this[string id]
		{
			get
			{
				foreach (Blog blog in List)
					if (blog.Id == id)
						return blog;
				return null;
			}
		}

		/// <summary>
		/// Duplicates are not rejected.
		/// </summary>
		public int Add(Blog blog)
		{
			return List.Add(blog);
		}

		public void Remove(Blog blog)
		{
			// CollectionBase throws ArgumentException when the blog is not in the list.
			List.Remove(blog);
		}

		public Blog PrimaryBlog
		{
			get { return primaryBlog; }
			set
			{
				// PrimaryBlogChanged is raised only when the value really changes.
				if (primaryBlog == value)
					return;
				primaryBlog = value;
				if (PrimaryBlogChanged != null)
					PrimaryBlogChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			// Clears the primary blog without raising PrimaryBlogChanged; listeners get only
			// CollectionChanged. The same is true of Clear below.
			if (value == primaryBlog)
				primaryBlog = null;
			OnChanged();
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnClearComplete()
		{
			primaryBlog = null;
			OnChanged();
		}

		private void OnChanged()
		{
			if (CollectionChanged != null)
				CollectionChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A blog's articles, by position or by id.
	/// </summary>
	public class ArticleList : CollectionBase
	{
		/// <summary>
		/// An article joined or left the list, raised on the thread that changed it.
		/// </summary>
		public event Article.ArticleEventHandler ArticleListChanged;

		public Article this[int index] { get { return (Article)List[index]; } }

		public Article this[string id]
		{
			get
			{
				foreach (Article article in List)
					if (article.Id == id)
						return article;
				return null;
			}
		}

		/// <summary>
		/// Only changes the list. The caller must put the article's node into the document.
		/// </summary>
		internal void Add(Article article)
		{
			List.Add(article);
		}

		internal void Remove(Article article)
		{
			List.Remove(article);
		}

		internal bool Contains(Article article)
		{
			return List.Contains(article);
		}

		/// <summary>
		/// Joining and leaving raise the same event, and its arguments do not say which one
		/// happened.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			OnChanged((Article)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnChanged((Article)value);
		}

		private void OnChanged(Article article)
		{
			if (ArticleListChanged != null)
				ArticleListChanged(this, new Article.ArticleEventArgs(article));
		}
	}

	/// <summary>
	/// A blog's drops, by position or by id. Removing a drop takes it out of the blog.
	/// </summary>
	public class DropList : CollectionBase
	{
		public event EventHandler DropListChanged;

		public Drop this[int index] { get { return (Drop)List[index]; } }

		public Drop this[string id]
		{
			get
			{
				foreach (Drop drop in List)
					if (drop.Id == id)
						return drop;
				return null;
			}
		}

		internal void Add(Drop drop)
		{
			List.Add(drop);
		}

		/// <summary>
		/// Returns false for a drop that is not in the list. DropListChanged is raised by
		/// List.Remove before the owner blog deletes the drop's node.
		/// </summary>
		public bool Remove(Drop drop)
		{
			if (!List.Contains(drop))
				return false;
			List.Remove(drop);
			drop.OwnerBlog.DropRemoved(drop);
			return true;
		}

		protected override void OnInsertComplete(int index, object value)
		{
			OnChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			OnChanged();
		}

		private void OnChanged()
		{
			if (DropListChanged != null)
				DropListChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A drop's named texts, kept as &lt;tag id="…"&gt; children of one element of its node.
	/// </summary>
	public abstract class DropItemList : CollectionBase
	{
		/// <summary>
		/// The parent element whose children with the given tag are the items.
		/// </summary>
		private XmlElement element;
		private string tag;
		private EventHandler changed;

		public event EventHandler ItemListChanged;

		protected DropItemList(XmlElement element, string tag, EventHandler changed)
		{
			this.element = element;
			this.tag = tag;
			this.changed = changed;
			// NewItem is called from this base constructor, before a subclass constructor body
			// runs, so an override must not rely on state set there.
			foreach (XmlElement node in element.SelectNodes(tag))
				List.Add(NewItem(node, changed));
		}

		protected abstract Template NewItem(XmlElement node, EventHandler changed);

		public Template this[int index] { get { return (Template)List[index]; } }

		public Template this[string id]
		{
			get
			{
				foreach (Template item in List)
					if (item.Id == id)
						return item;
				return null;
			}
		}

		/// <summary>
		/// Ids are not checked. A duplicate is still added, and this[string] keeps returning the
		/// first item with that id.
		/// </summary>
		public Template Add(string id)
		{
			XmlElement node = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement(tag));
			node.SetAttribute("id", id);
			Template item = NewItem(node, changed);
			List.Add(item);
			OnChanged();
			return item;
		}

		public void Remove(Template item)
		{
			// CollectionBase throws ArgumentException for an item that is not in the list, before
			// the element is touched.
			List.Remove(item);
			element.RemoveChild(item.Element);
			OnChanged();
		}

		private void OnChanged()
		{
			// The handler is called without a null check, so every list must be built with a
			// non-null one.
			changed(this, EventArgs.Empty);
			if (ItemListChanged != null)
				ItemListChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A drop's templates, kept as &lt;template id="…"&gt; children of its &lt;templates&gt; element.
	/// </summary>
	public class DropTemplateList : DropItemList
	{
		public DropTemplateList(XmlElement element, EventHandler changed) : base(element, "template", changed)
		{
		}

		protected override Template NewItem(XmlElement node, EventHandler changed)
		{
			return new Template(node, changed);
		}
	}

	/// <summary>
	/// A drop's scripts, kept as &lt;script id="…"&gt; children of its &lt;scripts&gt; element.
	/// </summary>
	public class DropScriptList : DropItemList
	{
		public DropScriptList(XmlElement element, EventHandler changed) : base(element, "script", changed)
		{
		}

		protected override Template NewItem(XmlElement node, EventHandler changed)
		{
			return new DropScript(node, changed);
		}

		/// <summary>
		/// These hide the base members to return DropScript. Through a DropItemList reference, the
		/// base members, which return Template, are used.
		/// </summary>
		public new DropScript this[int index] { get { return (DropScript)base[index]; } }
		public new DropScript this[string id] { get { return (DropScript)base[id]; } }
		public new DropScript Add(string id) { return (DropScript)base.Add(id); }
	}
}
