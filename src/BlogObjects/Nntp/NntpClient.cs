using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Nntp
{
	/// <summary>
	/// Asks for a login when the news server wants one; false when the user cancels.
	/// </summary>
	public delegate bool NntpLoginHandler(string message, out string loginId, out string password);

	/// <summary>
	/// An answer of the news server other than the one the command needs.
	/// </summary>
	public class NntpException : Exception
	{
		public NntpException(string reply) : base("The news server answered \"" + reply + "\".") { }
	}

	/// <summary>
	/// A connection to the news server of a news://host[:port]/group address (RFC 3977): reads
	/// the group's articles and posts to it.
	/// </summary>
	public class NntpClient : IDisposable
	{
		private string host;
		private string group;
		private TcpClient tcp;
		private StreamReader reader;
		private StreamWriter writer;
		private NntpLoginHandler login;

		/// <summary>
		/// Connects to the server of the address; login is asked when the server answers 480.
		/// </summary>
		public NntpClient(string url, NntpLoginHandler login)
		{
			Uri uri = new Uri(url.Replace("news:", "nntp:"));
			host = uri.Host;
			group = uri.AbsolutePath.Trim('/');
			if (group == "")
				throw new Exception("An NNTP URL should look like this: news://news.host.com/news.group");
			this.login = login;
			tcp = new TcpClient(host, uri.Port);
			tcp.ReceiveTimeout = tcp.SendTimeout = 30000;
			Encoding utf8 = new UTF8Encoding(false);
			reader = new StreamReader(tcp.GetStream(), utf8);
			writer = new StreamWriter(tcp.GetStream(), utf8);
			string greeting = reader.ReadLine();
			if (greeting == null || !greeting.StartsWith("20"))
			{
				tcp.Close();
				throw new NntpException(greeting);
			}
			Send("MODE READER");
		}

		public string Group { get { return group; } }

		/// <summary>
		/// A login sent before the handler is asked (the drop's saved one); none when empty.
		/// </summary>
		public string SavedLoginId { get; set; }
		public string SavedPassword { get; set; }

		#region Commands
		private string Send(string line)
		{
			writer.Write(line + "\r\n");
			writer.Flush();
			string reply = reader.ReadLine();
			if (reply == null)
				throw new NntpException("(connection closed)");
			return reply;
		}

		/// <summary>
		/// Sends a command and answers the reply, which must have the expected code. After a 480
		/// answer it logs in with AUTHINFO and tries once more.
		/// </summary>
		private string Command(string line, int expected)
		{
			string reply = Send(line);
			if (reply.StartsWith("480") && login != null)
			{
				Authenticate(reply);
				reply = Send(line);
			}
			if (!reply.StartsWith(expected.ToString()))
				throw new NntpException(reply);
			return reply;
		}

		/// <summary>
		/// Sends the saved login; the handler is asked only when there is none or the server
		/// refuses it.
		/// </summary>
		private void Authenticate(string reply)
		{
			if (!string.IsNullOrEmpty(SavedLoginId) && LogIn(SavedLoginId, SavedPassword, ref reply))
				return;
			string loginId, password;
			if (!login("The news server " + host + " asks for a login.", out loginId, out password))
				throw new NntpException(reply);
			if (!LogIn(loginId, password, ref reply))
				throw new NntpException(reply);
		}

		private bool LogIn(string loginId, string password, ref string reply)
		{
			reply = Send("AUTHINFO USER " + loginId);
			if (reply.StartsWith("381"))
				reply = Send("AUTHINFO PASS " + password);
			return reply.StartsWith("281");
		}

		/// <summary>
		/// The lines of a multi-line answer, dot-stuffing taken off.
		/// </summary>
		private ArrayList ReadLines()
		{
			ArrayList lines = new ArrayList();
			for (string line = reader.ReadLine(); line != "."; line = reader.ReadLine())
			{
				if (line == null)
					throw new NntpException("(connection closed)");
				lines.Add(line.StartsWith("..") ? line.Substring(1) : line);
			}
			return lines;
		}
		#endregion

		#region Reading
		/// <summary>
		/// Selects the group; answers the numbers of its first and last article.
		/// </summary>
		public int[] SelectGroup()
		{
			string[] reply = Command("GROUP " + group, 211).Split(' ');
			return new int[] { int.Parse(reply[2]), int.Parse(reply[3]) };
		}

		/// <summary>
		/// The overview lines of the articles first to last, each split into its fields (number,
		/// subject, from, date, message-id, ...).
		/// </summary>
		public ArrayList Overview(int first, int last)
		{
			Command("XOVER " + first + "-" + last, 224);
			ArrayList entries = ReadLines();
			for (int i = 0; i < entries.Count; i++)
				entries[i] = ((string)entries[i]).Split('\t');
			return entries;
		}

		/// <summary>
		/// Reads an article: fills headers (lower-case names) and answers its body.
		/// </summary>
		public string Article(string messageId, Hashtable headers)
		{
			Command("ARTICLE " + messageId, 220);
			ArrayList lines = ReadLines();
			int i = 0;
			string name = null;
			for (; i < lines.Count && (string)lines[i] != ""; i++)
			{
				string line = (string)lines[i];
				int colon = line.IndexOf(':');
				if ((line.StartsWith(" ") || line.StartsWith("\t")) && name != null)
					headers[name] += " " + line.Trim();
				else if (colon > 0)
					headers[name = line.Substring(0, colon).ToLower()] = line.Substring(colon + 1).Trim();
			}
			return i + 1 < lines.Count ? string.Join("\r\n", (string[])lines.GetRange(i + 1, lines.Count - i - 1).ToArray(typeof(string))) : "";
		}
		#endregion

		#region Posting
		/// <summary>
		/// Posts an article to the group, with an extra header line when one is given; answers
		/// its Message-ID. With no from address the user at the server's host is named.
		/// </summary>
		public string Post(string from, string subject, string extraHeader, string body)
		{
			string messageId = "<" + Guid.NewGuid().ToString("N") + "@" + host + ">";
			Command("POST", 340);
			StringBuilder text = new StringBuilder();
			text.Append("From: " + (from != "" ? from : Environment.UserName + "@" + host) + "\r\n");
			text.Append("Newsgroups: " + group + "\r\nSubject: " + subject + "\r\nMessage-ID: " + messageId + "\r\n");
			if (extraHeader != null)
				text.Append(extraHeader + "\r\n");
			text.Append("MIME-Version: 1.0\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n");
			foreach (string line in body.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
				text.Append((line.StartsWith(".") ? "." : "") + line + "\r\n");
			writer.Write(text.Append(".\r\n").ToString());
			writer.Flush();
			string reply = reader.ReadLine();
			if (reply == null || !reply.StartsWith("240"))
				throw new NntpException(reply);
			return messageId;
		}
		#endregion

		public void Dispose()
		{
			try
			{
				Send("QUIT");
			}
			catch (Exception)
			{
				// The server has gone already.
			}
			tcp.Close();
		}
	}
}
