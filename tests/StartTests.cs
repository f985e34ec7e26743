/*
 * Checks the main window right after start, and that the view settings survive a restart. Field
 * reads private instance fields by reflection. The restart test changes the status bar, the log
 * level and the bounds, closes, starts again and compares. It then toggles the status bar back so
 * the stored setting returns to its first value.
 */
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace Tests
{
	[Collection("GUI")]
	public class StartTests
	{
		private static object Field(MainForm form, string name)
		{
			// Only non-public fields are found; any other name gives a null FieldInfo, and the
			// call then throws.
			return typeof(MainForm).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
		}

		[Fact]
		public void StartShowsMenusAndBanner()
		{
			MainForm form = Gui.Start();
			try
			{
				Crownwood.Magic.Menus.MenuControl menu = (Crownwood.Magic.Menus.MenuControl)Field(form, "MainMenu");
				string[] captions = Gui.Run(delegate
				{
					string[] texts = new string[menu.MenuCommands.Count];
					for (int i = 0; i < texts.Length; i++)
						texts[i] = menu.MenuCommands[i].Text;
					return texts;
				});
				// Top-level captions in order; '&' marks the access key.
				Assert.Equal(new string[] { "&File", "&Edit", "&View", "&Blog", "&Drop", "&Article", "&Tools", "&Help" }, captions);
				Assert.Contains("The Essential Weblog Publishing Client", Gui.Run(delegate { return form.txtLog.Text; }));
				Assert.Equal(FormWindowState.Normal, Gui.Run(delegate { return form.WindowState; }));
			}
			finally
			{
				Gui.Close(form);
			}
		}

		[Fact]
		public void ViewSettingsAreKeptAcrossRestart()
		{
			MainForm form = Gui.Start();
			// Recorded because the test flips this value instead of setting it.
			bool statusBar = Gui.Run(delegate { return App.UserViewSettings.DisplayStatusBar; });
			System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(40, 30, 900, 650);
			Gui.Run(delegate
			{
				form.MainMenuViewStatus_Bar_Click(null, null);
				form.MainMenuViewLogLog_LevelDEBUG_Click(null, null);
				form.Bounds = bounds;
			});
			Gui.Close(form);

			form = Gui.Start();
			try
			{
				Assert.Equal(!statusBar, Gui.Run(delegate { return App.UserViewSettings.DisplayStatusBar; }));
				Assert.Equal(!statusBar, Gui.Run(delegate { return ((Control)Field(form, "sbStatusBar")).Visible; }));
				Assert.Equal(Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel.Debug, Gui.Run(delegate { return form.LogLevel; }));
				Assert.Equal(bounds, Gui.Run(delegate { return form.Bounds; }));
			}
			finally
			{
				// A second toggle restores the value recorded at the start.
				Gui.Run(delegate { form.MainMenuViewStatus_Bar_Click(null, null); });
				Gui.Close(form);
			}
		}
	}
}
