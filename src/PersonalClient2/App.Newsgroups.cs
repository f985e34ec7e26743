using System;
using Galvirel.Applications.PowerBlog.BlogObjects.Nntp;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	public static partial class App
	{
		/// <summary>
		/// Opens a newsgroup (news://host[:port]/group) as a subscription in the main window.
		/// When its server can't be reached the error shows and nothing is added.
		/// </summary>
		public static void OpenNewsgroup(string url)
		{
			try
			{
				using (NntpClient client = new NntpClient(url, null))
					client.SelectGroup();
				fMainForm.OpenNntpBlog(url, false, true);
			}
			catch (Exception e)
			{
				ShowErrorMessage(e);
			}
		}
	}
}
