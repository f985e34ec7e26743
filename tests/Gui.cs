using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.PersonalClient2;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Runs the program's windows on one UI thread, as the program does, with its settings (and
	/// the desktop folder the file dialogs start in) in a folder of its own, and answers the
	/// dialogs they open.
	/// </summary>
	public static class Gui
	{
		private static Form pump;
		private static List<Func<Form, bool>> answers = new List<Func<Form, bool>>();
		private static List<Form> answered = new List<Form>();
		private static List<string> seen = new List<string>();

		public static readonly string Home = Path.Combine(Path.GetTempPath(), "pc2tests-" + Guid.NewGuid().ToString("N"));

		private static void EnsureStarted()
		{
			if (pump != null)
				return;
			Directory.CreateDirectory(Path.Combine(Home, "Desktop"));
			File.WriteAllText(Path.Combine(Home, "user-dirs.dirs"), "XDG_DESKTOP_DIR=\"" + Path.Combine(Home, "Desktop") + "\"\n");
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
			ManualResetEvent ready = new ManualResetEvent(false);
			Thread thread = new Thread(delegate ()
			{
				pump = new Form();
				IntPtr handle = pump.Handle;
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 50;
				timer.Tick += new EventHandler(AnswerDialogs);
				timer.Start();
				ready.Set();
				Application.Run();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			ready.WaitOne();
		}

		public static T Run<T>(Func<T> f)
		{
			lock (answered)
				EnsureStarted();
			T result = default(T);
			Exception error = null;
			pump.Invoke((MethodInvoker)delegate
			{
				try { result = f(); }
				catch (Exception e) { error = e; }
			});
			if (error != null)
				throw new Exception("On the UI thread: " + error.Message, error);
			return result;
		}

		public static void Run(Action a)
		{
			Run<bool>(delegate { a(); return true; });
		}

		/// <summary>
		/// Starts the main window as the program does, as the only listener of the publish queue.
		/// </summary>
		public static MainForm Start()
		{
			foreach (string name in new string[] { "StartingQueueItem", "StoppedQueueItem", "RequestExit" })
				typeof(PublishQueue).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(PublishQueue.Default, null);
			MainForm form = Run(delegate { MainForm f = App.StartMainForm(); f.Show(); return f; });
			WaitFor(delegate { return form.Initialized; });
			return form;
		}

		/// <summary>
		/// Closes the main window as the user does and waits until it is gone.
		/// </summary>
		public static void Close(MainForm form)
		{
			Run(delegate { form.Close(); });
			WaitFor(delegate { return form.IsDisposed; });
		}

		public static void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!Run(condition))
			{
				Assert.True(DateTime.Now < end, "timed out");
				Thread.Sleep(50);
			}
		}

		/// <summary>
		/// The next dialogs the program opens are handed, in turn, to these answers; an answer
		/// that gives false leaves the dialog open.
		/// </summary>
		public static void Answer(params Func<Form, bool>[] next)
		{
			lock (answers)
			{
				seen.Clear();
				answers.AddRange(next);
			}
		}

		/// <summary>
		/// Closes the dialog with that result, as its button does.
		/// </summary>
		public static Func<Form, bool> Press(DialogResult result)
		{
			return delegate (Form f) { f.DialogResult = result; return true; };
		}

		/// <summary>
		/// The title and text of every dialog answered since the last Answer call.
		/// </summary>
		public static string Seen
		{
			get { lock (answers) return string.Join("\n", seen.ToArray()); }
		}

		public static bool AllAnswered
		{
			get { lock (answers) return answers.Count == 0; }
		}

		/// <summary>
		/// The text a dialog shows: its title, its controls' texts and a message box's message.
		/// </summary>
		public static string TextOf(Control c)
		{
			string text = c.Text;
			FieldInfo message = c.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			if (message != null)
				text += "\n" + message.GetValue(c);
			foreach (Control child in c.Controls)
				text += "\n" + TextOf(child);
			return text;
		}

		private static void AnswerDialogs(object sender, EventArgs e)
		{
			Form dialog = null;
			Func<Form, bool> answer;
			lock (answers)
			{
				if (answers.Count == 0)
					return;
				for (int i = Application.OpenForms.Count - 1; i >= 0 && dialog == null; i--)
				{
					Form f = Application.OpenForms[i];
					if (f.Modal && f.Visible && !answered.Contains(f))
						dialog = f;
				}
				if (dialog == null)
					return;
				answer = answers[0];
				answers.RemoveAt(0);
				answered.Add(dialog);
				seen.Add(TextOf(dialog));
			}
			if (!answer(dialog))
				lock (answers)
				{
					answers.Insert(0, answer);
					answered.Remove(dialog);
				}
		}
	}

	[CollectionDefinition("GUI", DisableParallelization = true)]
	public class GuiCollection
	{
	}
}
