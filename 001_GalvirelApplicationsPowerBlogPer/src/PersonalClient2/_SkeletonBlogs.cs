// TEMPORARY skeleton so the program compiles; replaced by the real classes.
using System;
using System.Collections;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public class InputBox : Form { public string Caption { set { } } public string Message { set { } } public string Value { get; set; } }
	public class SaveItemsDialog : Form { public bool Cancel { get { return false; } } public System.Collections.Generic.List<int> SelectedIndices { get { return new System.Collections.Generic.List<int>(); } } public string[] Value { set { } } }
	public class UrlDialog : Form { public string Url { get; set; } = ""; }
	public class NewOrOpenBlogDialog : Form { public bool Cancel { get { return false; } } public object Value { get { return 0; } } }
	public class BlogConfig : Form { public Blog Blog { set { } } }
	public class DescriptionDialog : Form
	{
		public string Author { get; set; } public string AuthorEmail { get; set; } public string AuthorNickname { get; set; } public string AuthorUrl { get; set; }
		public string BrowseUrl { get; set; } public bool Cancel { get { return false; } } public string Value_Description { get; set; } public string Value_Name { get; set; }
	}
}
