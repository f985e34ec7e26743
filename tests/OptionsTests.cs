/*
 * Drives the options dialog, the about box, the bug report and the start-up update check through a
 * running main window, and checks both what appears on screen and what ends up in the saved user
 * configuration. A static constructor puts a shell script named xdg-open at the front of PATH, so
 * every address handed to the system browser is appended to a file that the tests read. The update
 * tests launch a Python version service and rewrite the process-wide appSettings entry so the
 * program's version proxy calls that service. Dispose kills the service, turns the tested settings
 * back off, saves them and deletes the address file, so each test starts from the same saved
 * state.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Options, about box, bug report and the update check at start, with the stand-in version
	/// service and an xdg-open that writes down the addresses the external browser is given.
	/// </summary>
	[Collection("GUI")]
	public class OptionsTests : IDisposable
	{
		/// <summary>
		/// One directory per process, under the temp folder and named with a fresh GUID, so files
		/// from other runs cannot be picked up.
		/// </summary>
		private static readonly string Dir = Path.Combine(Path.GetTempPath(), "pc2options-" + Guid.NewGuid().ToString("N"));
		private static readonly string Opened = Path.Combine(Dir, "opened.txt");
		/// <summary>
		/// Read from the program assembly's file version info; the about test expects it in the box
		/// text, and SameVersionStartsWithoutAsking has the service report it back unchanged.
		/// </summary>
		private static readonly string Version = FileVersionInfo.GetVersionInfo(typeof(App).Assembly.Location).ProductVersion;
		/// <summary>
		/// Set only by StartService and null in tests that never call it, which is why Dispose
		/// checks for null.
		/// </summary>
		private Process service;

		static OptionsTests()
		{
			Directory.CreateDirectory(Dir);
			// The >> redirection appends, so each call adds one line and several opens build up in
			// the file.
			File.WriteAllText(Path.Combine(Dir, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + Opened + "\n");
			// File.WriteAllText sets no execute bit, so without chmod the shell could not run the
			// script; WaitForExit makes sure the bit is set before any test runs.
			Process.Start("chmod", "+x " + Path.Combine(Dir, "xdg-open")).WaitForExit();
			// Prepending makes this script win over any other xdg-open on PATH; the change is
			// process-wide, so it also covers later test classes in the same process.
			Environment.SetEnvironmentVariable("PATH", Dir + ":" + Environment.GetEnvironmentVariable("PATH"));
		}

		public void Dispose()
		{
			// ServiceDownStartsAsUsual has already killed the service, and Kill on a process that
			// has exited throws, hence the HasExited check.
			if (service != null && !service.HasExited)
				service.Kill();
			// Puts back the values that other tests assume at start, such as AutoUpdate off and
			// StartupUrl about:blank, which CancelledOptionsChangeNothing asserts.
			UserConfig.AutoUpdate = UserConfig.AutoInstallDropUpdates = UserConfig.AutoSaveBlogs = false;
			UserConfig.StartupUrl = "about:blank";
			// Saving writes the restored values to disk, so the next Gui.Start reads them and not
			// whatever the previous test saved.
			Gui.Run(delegate { UserConfig.Save(); });
			// Tests detect a browser open by File.Exists(Opened), so a leftover file would make
			// the next such check pass at once; File.Delete does nothing when the file is absent.
			File.Delete(Opened);
		}

		private static T Find<T>(Form f, string name) where T : Control
		{
			// Searches nested controls as well; indexing [0] throws when no control has that name,
			// so a renamed control fails the test at the lookup.
			return (T)f.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Starts the stand-in version service on a free port with that version and points the
		/// program's setting at it.
		/// </summary>
		private void StartService(string version)
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			// Climbs from the test binaries' folder until a parent holds stubs; at the file-system
			// root GetDirectoryName returns null and Path.Combine throws, so the loop cannot run
			// forever.
			while (!Directory.Exists(Path.Combine(root, "stubs")))
				root = Path.GetDirectoryName(root);
			string data = Path.Combine(Dir, "version.json");
			// The url value is exactly what NewerVersionYesOpensTheDownloadAndCloses expects the
			// browser script to receive.
			File.WriteAllText(data, "{\"version\": \"" + version + "\", \"url\": \"http://127.0.0.1:9/setup.exe\"}");
			ProcessStartInfo info = new ProcessStartInfo("python3", Path.Combine(root, "stubs/version_service.py") + " " + data + " 0");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			service = Process.Start(info);
			// Blocks until the service prints its first line and takes the second space-separated
			// word as the port; for example, a line like "word 40123" gives 40123.
			string port = service.StandardOutput.ReadLine().Split(' ')[1];
			// Under Mono the web services' configuration, which the first proxy brings in, keeps one
			// appSettings collection for the process: that one is pointed at the service.
			try { Activator.CreateInstance(typeof(App).Assembly.GetType("Galvirel.Applications.PowerBlog.PersonalClient2.net.powerblog.services.version.VersionSvc")); }
			catch (TargetInvocationException) { }
			// ConfigurationSettings.AppSettings is read-only, so clearing the non-public
			// IsReadOnly flag of NameObjectCollectionBase is what lets the next line add the key.
			NameValueCollection settings = System.Configuration.ConfigurationSettings.AppSettings;
			typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(settings, false, null);
			settings["VersionSvc.Url"] = "http://127.0.0.1:" + port + "/VersionSvc.asmx";
		}

		/// <summary>
		/// Starts the program with the update check on; answer is given the update question.
		/// </summary>
		private static MainForm StartChecking(Func<Form, bool> answer)
		{
			UserConfig.AutoUpdate = true;
			// Saved before the start, so the new program reads AutoUpdate from disk and runs the
			// check.
			Gui.Run(delegate { UserConfig.Save(); });
			// Registered before Gui.Start because the update question is asked while the program
			// is starting up.
			Gui.Answer(answer);
			return Gui.Start();
		}

		/// <summary>
		/// Whether the pending answer was used; if not, a dialog takes it.
		/// </summary>
		private static bool Answered()
		{
			if (Gui.AllAnswered)
				return true;
			Gui.Run(delegate { new Form().ShowDialog(); });
			return false;
		}

		[Fact]
		public void OptionsAreUsedAtOnceAndKeptAcrossRestart()
		{
			// Only the URL string is compared with the one the new browser tab reports, so the
			// file does not need to exist.
			string url = new Uri(Path.Combine(Dir, "start.html")).AbsoluteUri;
			MainForm form = Gui.Start();
			Gui.Answer(delegate (Form f)
			{
				Find<CheckBox>(f, "chkAutoSaveBlogs").Checked = true;
				Find<CheckBox>(f, "chkAutoInstallDropUpdates").Checked = true;
				Find<TextBox>(f, "txtStartupUrl").Text = url;
				Find<Button>(f, "btnOK").PerformClick();
				return true;
			});
			Gui.Run(delegate { form.MainMenuToolsOptions_Click(null, null); });
			// Opening a browser tab right after OK shows that the startup URL takes effect without
			// a restart.
			Gui.Run(delegate { form.MainMenuViewNew_Web_Browser_Click(null, null); });
			// DocList is a private field, so it is read by reflection; its selected tab is the
			// browser that was just opened.
			Crownwood.Magic.Controls.TabControl docs = (Crownwood.Magic.Controls.TabControl)typeof(MainForm).GetField("DocList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
			Assert.Equal(url, Gui.Run(delegate { return ((Galvirel.Applications.PowerBlog.Controls.WebBrowser)docs.SelectedTab.Control).CurrentUrl; }));
			Gui.Close(form);

			// Resetting the in-memory values before restarting means the asserts below pass only
			// if the values were read back from the saved file.
			UserConfig.AutoSaveBlogs = UserConfig.AutoInstallDropUpdates = false;
			UserConfig.StartupUrl = "about:blank";
			form = Gui.Start();
			Gui.Close(form);
			Assert.True(UserConfig.AutoSaveBlogs && UserConfig.AutoInstallDropUpdates && !UserConfig.AutoUpdate);
			Assert.Equal(url, UserConfig.StartupUrl);
		}

		[Fact]
		public void CancelledOptionsChangeNothing()
		{
			MainForm form = Gui.Start();
			// Snapshot of the saved file, taken before the dialog and compared as text at the end.
			string saved = File.ReadAllText(Path.Combine(App.UserDir, "UserConfig.xml"));
			Gui.Answer(delegate (Form f)
			{
				Find<CheckBox>(f, "chkAutoUpdate").Checked = true;
				Find<TextBox>(f, "txtStartupUrl").Text = "http://127.0.0.1:9/";
				f.CancelButton.PerformClick();
				return true;
			});
			Assert.False(Gui.Run(delegate { return form.ShowOptionsDialog(); }));
			Gui.Close(form);
			Assert.False(UserConfig.AutoUpdate);
			Assert.Equal("about:blank", UserConfig.StartupUrl);
			Assert.Equal(saved, File.ReadAllText(Path.Combine(App.UserDir, "UserConfig.xml")));
		}

		[Fact]
		public void AboutShowsTheVersionAndClosesOnClick()
		{
			MainForm form = Gui.Start();
			try
			{
				SplashScreen about = Gui.Run(delegate
				{
					form.MainMenuHelpAbout_Click(null, null);
					// The about box is taken as the last entry in Application.OpenForms, the form
					// the click just opened.
					return (SplashScreen)Application.OpenForms[Application.OpenForms.Count - 1];
				});
				Assert.True(about.ShowingAbout);
				Assert.Contains("Version " + Version, Gui.Run(delegate { return Gui.TextOf(about); }));
				// Control.OnClick is protected, so it is invoked by reflection to raise a click on
				// the box itself.
				Gui.Run(delegate { typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(about, new object[] { EventArgs.Empty }); });
				Assert.True(about.IsDisposed);
			}
			finally
			{
				Gui.Close(form);
			}
		}

		[Fact]
		public void ReportABugMailsTheReport()
		{
			MainForm form = Gui.Start();
			try
			{
				Gui.Answer(delegate (Form f)
				{
					Find<TextBox>(f, "txtDescription").Text = "The log stays empty";
					Find<TextBox>(f, "txtSteps").Text = "Open a blog";
					Find<Button>(f, "btnSend").PerformClick();
					return true;
				});
				Assert.True(Gui.Run(delegate { return form.ShowBugReport(); }));
				// The mailto address reaches the file through the separate script process, so the
				// test polls for the file.
				Gui.WaitFor(delegate { return File.Exists(Opened); });
				string mail = File.ReadAllText(Opened);
				Assert.StartsWith("mailto:" + BugReport.ReportAddress + "?", mail);
				// Spaces are percent-encoded as %20 in the mailto query.
				Assert.Contains("The%20log%20stays%20empty", mail);
				Assert.Contains("Open%20a%20blog", mail);
			}
			finally
			{
				Gui.Close(form);
			}
		}

		[Fact]
		public void NewerVersionYesOpensTheDownloadAndCloses()
		{
			StartService("9.0.0");
			UserConfig.AutoUpdate = true;
			Gui.Run(delegate { UserConfig.Save(); });
			Gui.Answer(Gui.Press(DialogResult.Yes));
			// Created through App.StartMainForm instead of Gui.Start, because after Yes the window
			// disposes itself and the test waits for that instead of closing it.
			MainForm form = Gui.Run(delegate { MainForm f = App.StartMainForm(); f.Show(); return f; });
			Gui.WaitFor(delegate { return form.IsDisposed; });
			Assert.Contains("CURRENT VERSION: 9.0.0", Gui.Seen);
			Gui.WaitFor(delegate { return File.Exists(Opened); });
			Assert.Equal("http://127.0.0.1:9/setup.exe", File.ReadAllText(Opened).Trim());
		}

		[Fact]
		public void NewerVersionNoStartsAsUsual()
		{
			StartService("9.0.0");
			MainForm form = StartChecking(Gui.Press(DialogResult.No));
			Gui.Close(form);
			Assert.Contains("CURRENT VERSION: 9.0.0", Gui.Seen);
			// After No, the download address must never reach the browser script.
			Assert.False(File.Exists(Opened));
		}

		[Fact]
		public void SameVersionStartsWithoutAsking()
		{
			StartService(Version);
			MainForm form = StartChecking(Gui.Press(DialogResult.No));
			Gui.Close(form);
			// With an equal version no question is asked, so the answer queued by StartChecking is
			// still pending.
			Assert.False(Answered());
		}

		[Fact]
		public void ServiceDownStartsAsUsual()
		{
			StartService("9.0.0");
			// Killing the service before the start leaves the configured URL with nothing
			// listening; the start must neither fail nor ask.
			service.Kill();
			service.WaitForExit();
			MainForm form = StartChecking(Gui.Press(DialogResult.No));
			Gui.Close(form);
			Assert.False(Answered());
		}

		[Fact]
		public void InstallDropUpdatesSetsTheRemoteDropTypesFlag()
		{
			UserConfig.AutoInstallDropUpdates = true;
			Gui.Run(delegate { UserConfig.Save(); });
			// Cleared first, so the assert shows that the start itself set the flag from the saved
			// option.
			Globals.AutoLoadRemoteDropTypes = false;
			Gui.Close(Gui.Start());
			Assert.True(Globals.AutoLoadRemoteDropTypes);
		}

		[Fact]
		public void WithoutDropTypesInstallDropUpdatesShowsTheMessage()
		{
			// dropTypes is a private static field of Globals; setting it to an empty array makes
			// the start find no drop types.
			FieldInfo types = typeof(Globals).GetField("dropTypes", BindingFlags.Static | BindingFlags.NonPublic);
			UserConfig.AutoInstallDropUpdates = true;
			Gui.Run(delegate { UserConfig.Save(); });
			Globals.AutoLoadRemoteDropTypes = false;
			types.SetValue(null, new Type[0]);
			try
			{
				Gui.Answer(Gui.Press(DialogResult.OK));
				Gui.Close(Gui.Start());
				Assert.Contains("Drop types not loaded. Please reinstall PowerBlog.", Gui.Seen);
				Assert.False(Globals.AutoLoadRemoteDropTypes);
			}
			finally
			{
				// Runs in finally, so the empty array is removed even when an assert fails.
				types.SetValue(null, null);
			}
		}
	}
}
