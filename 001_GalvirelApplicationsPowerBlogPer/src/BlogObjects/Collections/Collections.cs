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

		public int Add(Blog blog)
		{
			return List.Add(blog);
		}

		public void Remove(Blog blog)
		{
			List.Remove(blog);
		}

		public Blog PrimaryBlog
		{
			get { return primaryBlog; }
			set
			{
				if (primaryBlog == value)
					return;
				primaryBlog = value;
				if (PrimaryBlogChanged != null)
					PrimaryBlogChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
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
	/// A drop's templates, kept as &lt;template id="…"&gt; children of its &lt;templates&gt; element.
	/// </summary>
	public class DropTemplateList : CollectionBase
	{
		private XmlElement element;
		private EventHandler changed;

		public DropTemplateList(XmlElement element, EventHandler changed)
		{
			this.element = element;
			this.changed = changed;
			foreach (XmlElement t in element.SelectNodes("template"))
				List.Add(new Template(t, changed));
		}

		public Template this[int index] { get { return (Template)List[index]; } }

		public Template this[string id]
		{
			get
			{
				foreach (Template t in List)
					if (t.Id == id)
						return t;
				return null;
			}
		}

		public Template Add(string id)
		{
			XmlElement t = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement("template"));
			t.SetAttribute("id", id);
			Template template = new Template(t, changed);
			List.Add(template);
			changed(this, EventArgs.Empty);
			return template;
		}

		public void Remove(Template template)
		{
			List.Remove(template);
			element.RemoveChild(template.Element);
			changed(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A drop's scripts, kept as &lt;script id="…"&gt; children of its &lt;scripts&gt; element.
	/// </summary>
	public class DropScriptList : CollectionBase
	{
		private XmlElement element;
		private EventHandler changed;

		public DropScriptList(XmlElement element, EventHandler changed)
		{
			this.element = element;
			this.changed = changed;
			foreach (XmlElement s in element.SelectNodes("script"))
				List.Add(new DropScript(s, changed));
		}

		public DropScript this[int index] { get { return (DropScript)List[index]; } }

		public DropScript this[string id]
		{
			get
			{
				foreach (DropScript s in List)
					if (s.Id == id)
						return s;
				return null;
			}
		}

		public DropScript Add(string id)
		{
			XmlElement s = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement("script"));
			s.SetAttribute("id", id);
			DropScript script = new DropScript(s, changed);
			List.Add(script);
			changed(this, EventArgs.Empty);
			return script;
		}

		public void Remove(Script script)
		{
			List.Remove(script);
			element.RemoveChild(script.Element);
			changed(this, EventArgs.Empty);
		}
	}
}
