using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// A small window saying the program is closing: it shows as it is made, while the main
	/// window's closing work runs, and its timer closes it once that work is done.
	/// </summary>
	public class TimerWindow : Form
	{
		private Timer timer = new Timer();

		public TimerWindow()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(200, 40);
			Label lblClosing = new Label();
			lblClosing.Text = "Closing " + Application.ProductName + "...";
			lblClosing.TextAlign = ContentAlignment.MiddleCenter;
			lblClosing.Dock = DockStyle.Fill;
			Controls.Add(lblClosing);
			// The timer ticks only when the closing work has given the message loop back.
			timer.Interval = 100;
			timer.Tick += delegate { timer.Stop(); Close(); };
			timer.Start();
			Show();
			Refresh();
		}
	}
}
