using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Lists unsaved items, all checked; the ones left checked are to be saved.
	/// </summary>
	public class SaveItemsDialog : Form
	{
		private CheckedListBox lstItems = new CheckedListBox();

		public SaveItemsDialog()
		{
			int y = 12;
			DialogLayout.Begin(this);
			Text = "Save Changes";
			DialogLayout.AddLabel(this, "Save changes to the following items?", ref y);
			lstItems.CheckOnClick = true;
			lstItems.Height = 120;
			DialogLayout.Add(this, lstItems, ref y);
			DialogLayout.End(this, y, "&Save");
		}

		public bool Cancel { get { return DialogResult == DialogResult.Cancel; } }

		public string[] Value
		{
			set
			{
				lstItems.Items.Clear();
				foreach (string item in value)
					lstItems.Items.Add(item, true);
			}
		}

		/// <summary>
		/// The positions in Value of the items checked.
		/// </summary>
		public CheckedListBox.CheckedIndexCollection SelectedIndices { get { return lstItems.CheckedIndices; } }
	}
}
