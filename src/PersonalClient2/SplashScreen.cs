using System;
using System.Drawing;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// The window shown while the program starts, with the current load step; as the about box
	/// it shows the version and closes on a click.
	/// </summary>
	public class SplashScreen : Form
	{
		private Label lblTitle = new Label();
		private Label lblStatus = new Label();
		private ProgressBar pbLoad = new ProgressBar();
		private bool showingAbout = false;

		public SplashScreen()
		{
			FormBorderStyle = FormBorderStyle.FixedSingle;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 140);
			Text = Application.ProductName;
			lblTitle.Font = new Font("Tahoma", 14F, FontStyle.Bold);
			lblTitle.Text = Application.ProductName + "\r\nVersion " + Application.ProductVersion;
			lblTitle.SetBounds(12, 12, 336, 60);
			lblStatus.SetBounds(12, 80, 336, 20);
			pbLoad.SetBounds(12, 106, 336, 18);
			Controls.AddRange(new Control[] { lblTitle, lblStatus, pbLoad });
			lblTitle.Click += new EventHandler(About_Click);
			Click += new EventHandler(About_Click);
		}

		/// <summary>
		/// Shows the window as the about box: no progress, closed by a click.
		/// </summary>
		public bool ShowingAbout
		{
			get { return showingAbout; }
			set
			{
				showingAbout = value;
				pbLoad.Visible = !value;
				lblStatus.Text = value ? "Click to close." : "";
			}
		}

		public void ShowStatus(object sender, StatusUpdateEventArgs e)
		{
			lblStatus.Text = e.Status + "...";
			pbLoad.Value = Math.Max(0, Math.Min(100, (int)e.Progress));
			Refresh();
		}

		private void About_Click(object sender, EventArgs e)
		{
			if (showingAbout)
				Close();
		}
	}
}
