namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// Which articles a blog browser lists: the deleted ones, the others, or both.
	/// </summary>
	public class ArticleFilter
	{
		private string description = "";
		private bool showDeleted = false;
		private bool showUndeleted = true;

		public string Description { get { return description; } set { description = value; } }
		public bool ShowDeleted { get { return showDeleted; } set { showDeleted = value; } }
		public bool ShowUndeleted { get { return showUndeleted; } set { showUndeleted = value; } }

		public bool Matches(Article article)
		{
			return article.Deleted ? showDeleted : showUndeleted;
		}
	}
}
