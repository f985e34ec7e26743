using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Asks which kinds of drop to add to a blog: the built-in drop types and the scripted drop
	/// files imported into the program.
	/// </summary>
	public class AddDropDialog : Form
	{
		private ListBox lstTypes = new ListBox();

		public AddDropDialog()
		{
			Text = "Add Drop";
			ClientSize = new Size(300, 260);
			Label lbl = new Label();
			lbl.Text = "Choose the kind of drop to add:";
			lbl.SetBounds(12, 12, 276, 20);
			lstTypes.SetBounds(12, 34, 276, 180);
			lstTypes.SelectionMode = SelectionMode.MultiExtended;
			lstTypes.Items.AddRange(DropTypeList().ToArray());
			if (lstTypes.Items.Count > 0)
				lstTypes.SelectedIndex = 0;
			lstTypes.DoubleClick += new EventHandler(Types_DoubleClick);
			Controls.AddRange(new Control[] { lbl, lstTypes });
			DialogButtons.Add(this, 132, 224);
		}

		/// <summary>
		/// The chosen kinds of drop (DropTypeDescriptors).
		/// </summary>
		public ArrayList Values { get { return new ArrayList(lstTypes.SelectedItems); } }

		/// <summary>
		/// Every built-in drop type, then a "CustomScriptedDrop:" descriptor for each drop file in
		/// the program's Scripted Drops folder.
		/// </summary>
		public static ArrayList DropTypeList()
		{
			ArrayList list = new ArrayList();
			foreach (Type type in Globals.DropTypes)
				list.Add(new DropTypeDescriptor(type.Name, type));
			string dir = App.AppDir + "\\Scripted Drops";
			if (Directory.Exists(dir))
			{
				string[] files = Directory.GetFiles(dir, "*.drop");
				Array.Sort(files);
				foreach (string file in files)
					list.Add(new DropTypeDescriptor("CustomScriptedDrop:" + file, typeof(Drop)));
			}
			return list;
		}

		private void Types_DoubleClick(object sender, EventArgs e)
		{
			if (lstTypes.SelectedItems.Count > 0)
				DialogResult = DialogResult.OK;
		}
	}
}
