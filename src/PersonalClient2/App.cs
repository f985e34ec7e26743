using System;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;
using System.Xml;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public delegate void LoadStatusUpdateEventHandler(object sender, StatusUpdateEventArgs e);

	/// <summary>
	/// The program: its start, folders, settings and shared services.
	/// </summary>
	public static partial class App
	{
		public enum SoundEvent
		{
			ImportComplete,
			BlogPublishSuccess,
			BlogPublishSemiSuccess,
			BlogPublishFail,
			ArticlePublishSuccess,
			ArticlePublishSemiSuccess,
			ArticlePublishFail
		}

		private static string[] startupArgs = new string[0];
		private static MainForm mainForm = null;
		private static ViewConfig viewSettings = null;
		private static UserConfig userConfig = new UserConfig();
		private static FontFamily[] systemFonts = new FontFamily[0];

		[STAThread]
		public static void Main(string[] args)
		{
			startupArgs = args;
			Application.Run(StartMainForm());
		}

		/// <summary>
		/// Loads the settings and builds the main window behind the splash screen, which shows
		/// the window's load steps. The designer leaves the window minimized: it is put in its
		/// normal state before it loads, so the bounds (or Maximized) that its Load sets stand.
		/// </summary>
		public static MainForm StartMainForm()
		{
			UserConfig.Load();
			viewSettings = ViewConfig.Load();
			SplashScreen splash = new SplashScreen();
			splash.Show();
			Application.DoEvents();
			mainForm = new MainForm();
			mainForm.WindowState = FormWindowState.Normal;
			mainForm.LoadStatusUpdate += new LoadStatusUpdateEventHandler(splash.ShowStatus);
			mainForm.Load += delegate { splash.Close(); };
			mainForm.Closed += delegate { UserViewSettings.Save(); };
			return mainForm;
		}

		public static string[] StartupArgs { get { return startupArgs; } }
		public static MainForm fMainForm { get { return mainForm; } }

		/// <summary>
		/// The folder of the program's files (beside the program, also when a test host runs it).
		/// </summary>
		public static string AppDir { get { return Path.GetDirectoryName(new Uri(typeof(App).Assembly.CodeBase).LocalPath); } }

		/// <summary>
		/// The user's folder for settings and blogs, under the application-data folder.
		/// </summary>
		public static string UserDir
		{
			get
			{
				string dir = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Galvirel"), "PersonalClient2");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static ViewConfig UserViewSettings
		{
			get
			{
				if (viewSettings == null)
					viewSettings = ViewConfig.Load();
				return viewSettings;
			}
		}

		public static UserConfig UserConfig { get { return userConfig; } }
		public static bool AutoSaveBlogs { get { return UserConfig.AutoSaveBlogs; } }
		public static PublishQueue PublishQueue { get { return PublishQueue.Default; } }

		public static FontFamily[] SystemFonts
		{
			get { return systemFonts; }
			set { systemFonts = value; }
		}

		/// <summary>
		/// A resource built into the program; an XML one comes as its document.
		/// </summary>
		public static object GetEmbeddedResource(string name)
		{
			Stream stream = typeof(App).Assembly.GetManifestResourceStream(name);
			if (stream == null)
				throw new Exception("Resource not found: " + name);
			if (!name.EndsWith(".xml"))
				return stream;
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			stream.Close();
			return doc;
		}

		public static void ShowErrorMessage(Exception e)
		{
			MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// The local path of a file: URL.
		/// </summary>
		public static string FileUrlDecode(string url)
		{
			return new Uri(url).LocalPath;
		}

		public static bool CBln(object expr)
		{
			return Galvirel.MiscUtil.CBln(expr);
		}

		public static void Beep()
		{
			SystemSounds.Beep.Play();
		}

		/// <summary>
		/// Plays the system sound for the kind of outcome.
		/// </summary>
		public static void PlayEventSound(SoundEvent soundEvent)
		{
			switch (soundEvent)
			{
				case SoundEvent.BlogPublishFail:
				case SoundEvent.ArticlePublishFail:
					SystemSounds.Hand.Play();
					break;
				case SoundEvent.BlogPublishSemiSuccess:
				case SoundEvent.ArticlePublishSemiSuccess:
					SystemSounds.Exclamation.Play();
					break;
				default:
					SystemSounds.Asterisk.Play();
					break;
			}
		}
	}
}
