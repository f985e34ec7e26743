namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	/// <summary>
	/// The client's registration. No registration key is issued for this build, so the client is
	/// never registered and the publish commands stop at their "expired" message.
	/// </summary>
	public static class Registration
	{
		public static bool IsRegistered { get { return CheckRegistration(false); } }

		/// <summary>
		/// Answers whether a valid registration key is installed; with showRegistration, an
		/// unregistered client opens the registration page.
		/// </summary>
		public static bool CheckRegistration(bool showRegistration)
		{
			if (showRegistration)
				GoUrl();
			return false;
		}

		public static void GoUrl()
		{
			App.OpenExternalBrowser("http://www.blogclient.example/App/PersonalClient/v2/Register/");
		}
	}
}
