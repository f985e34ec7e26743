// TEMPORARY skeleton so the program compiles; replaced by the real classes.
using System;
using System.Collections;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Collections;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public class TemplateEditor : Form
	{
		public event EventHandler Saved;
		public Template CurrentTemplate { set { } }
		public Drop OwnerDrop { get; set; }
		public void StartNewTemplate() { }
	}
	public class ScriptEditor : Form
	{
		public event EventHandler Saved;
		public Script CurrentScript { set { } }
		public Drop OwnerDrop { get; set; }
	}
	public class DropImportMethodDialog : Form
	{
		public enum ImportDropMethod { ToBlog, ToPB }
		public BlogCollection Blogs { set { } }
		public Blog SelectedBlog { get { return null; } }
		public ImportDropMethod SelectedDropMethod { get; set; }
	}
	public class AddDropDialog : Form { public ArrayList Values { get { return new ArrayList(); } } }
}
namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing.WinForms
{
	public class DropConfigDialog : Form { public DropConfigDialog(Drop drop) { } }
}
