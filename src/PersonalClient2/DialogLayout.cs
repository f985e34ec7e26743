using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Lays out the plain dialogs: their controls one under another, then OK and Cancel.
	/// </summary>
	internal static class DialogLayout
	{
		private const int Width = 360;

		public static void Begin(Form form)
		{
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Places the control across the dialog at y and moves y below it.
		/// </summary>
		public static void Add(Form form, Control control, ref int y)
		{
			control.SetBounds(12, y, Width - 24, control.Height);
			form.Controls.Add(control);
			y += control.Height + 4;
		}

		public static Label AddLabel(Form form, string text, ref int y)
		{
			Label label = new Label();
			label.Text = text;
			label.Height = 16;
			Add(form, label, ref y);
			return label;
		}

		/// <summary>
		/// A labelled text box of that many lines.
		/// </summary>
		public static TextBox AddField(Form form, string label, ref int y, int lines)
		{
			AddLabel(form, label, ref y);
			TextBox box = new TextBox();
			if (lines > 1)
			{
				box.Multiline = true;
				box.AcceptsReturn = true;
				box.ScrollBars = ScrollBars.Vertical;
				box.Height = lines * 16 + 6;
			}
			Add(form, box, ref y);
			y += 4;
			return box;
		}

		/// <summary>
		/// Adds OK (with that text) and Cancel under y and sizes the dialog to fit.
		/// </summary>
		public static void End(Form form, int y, string okText)
		{
			Button ok = new Button();
			ok.Text = okText;
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(Width - 174, y + 8, 75, 23);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(Width - 87, y + 8, 75, 23);
			form.Controls.AddRange(new Control[] { ok, cancel });
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			form.ClientSize = new Size(Width, y + 43);
		}
	}
}
