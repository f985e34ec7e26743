using System;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// Asks for one line of text under a message.
	/// </summary>
	public class InputBox : Form
	{
		private Label lblMessage;
		private TextBox txtValue = new TextBox();

		public InputBox()
		{
			int y = 12;
			DialogLayout.Begin(this);
			lblMessage = DialogLayout.AddLabel(this, "", ref y);
			DialogLayout.Add(this, txtValue, ref y);
			DialogLayout.End(this, y, "OK");
		}

		public string Caption { get { return Text; } set { Text = value; } }
		public string Message { get { return lblMessage.Text; } set { lblMessage.Text = value; } }
		public string Value { get { return txtValue.Text; } set { txtValue.Text = value; } }
	}

	/// <summary>
	/// Asks for a web address; the window's text is the prompt, shown above the box too.
	/// </summary>
	public class UrlDialog : InputBox
	{
		public UrlDialog()
		{
			Url = "http://";
		}

		public string Url { get { return Value; } set { Value = value; } }

		protected override void OnTextChanged(EventArgs e)
		{
			Message = Text;
			base.OnTextChanged(e);
		}
	}
}
