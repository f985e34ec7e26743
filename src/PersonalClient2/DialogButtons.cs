using System;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// The OK and Cancel buttons of the drop dialogs.
	/// </summary>
	internal static class DialogButtons
	{
		/// <summary>
		/// Puts OK and Cancel side by side at x, y as the form's accept and cancel buttons;
		/// answers the OK button.
		/// </summary>
		public static Button Add(Form form, int x, int y)
		{
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(x, y, 75, 24);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(x + 81, y, 75, 24);
			form.Controls.AddRange(new Control[] { ok, cancel });
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			form.FormBorderStyle = FormBorderStyle.FixedDialog;
			form.MaximizeBox = false;
			form.MinimizeBox = false;
			form.ShowInTaskbar = false;
			form.StartPosition = FormStartPosition.CenterParent;
			return ok;
		}
	}
}
