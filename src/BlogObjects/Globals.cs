/*
 * Holds static state shared by the object model: the concrete Drop subclasses, found once by
 * reflection over the assembly that declares Drop and then cached, a settable flag, and a thread
 * field that is read-only from outside.
 */
using System;
using System.Collections;
using System.Threading;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;

namespace Galvirel.Applications.PowerBlog.BlogObjects
{
	/// <summary>
	/// Program-wide state of the object model.
	/// </summary>
	public static class Globals
	{
		private static Type[] dropTypes = null;
		private static bool autoLoadRemoteDropTypes = false;
		private static Thread bgThread = null;

		/// <summary>
		/// The built-in drop types: the concrete subclasses of Drop.
		/// </summary>
		public static Type[] DropTypes
		{
			get
			{
				// The scan runs only while the cache is null. An empty result is still a non-null
				// array, so it is cached as well and the scan never runs again.
				if (dropTypes == null)
				{
					ArrayList types = new ArrayList();
					foreach (Type type in typeof(Drop).Assembly.GetTypes())
						if (type.IsSubclassOf(typeof(Drop)) && !type.IsAbstract)
							types.Add(type);
					dropTypes = (Type[])types.ToArray(typeof(Type));
				}
				return dropTypes;
			}
		}

		/// <summary>
		/// Reading this runs the scan if it has not run yet. It is true when at least one concrete
		/// Drop subclass exists.
		/// </summary>
		public static bool DropTypesLoaded { get { return DropTypes.Length > 0; } }

		public static bool AutoLoadRemoteDropTypes
		{
			get { return autoLoadRemoteDropTypes; }
			set { autoLoadRemoteDropTypes = value; }
		}

		public static Thread BgThread { get { return bgThread; } }
	}
}
