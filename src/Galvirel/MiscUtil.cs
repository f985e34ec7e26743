using System;
using System.Globalization;
using System.IO;

namespace Galvirel
{
	/// <summary>
	/// Small conversions and file-name helpers. Paths may use \ or / as separator.
	/// </summary>
	public static class MiscUtil
	{
		/// <summary>
		/// A value as a flag: true, "true", "yes", "on" or a non-zero number.
		/// </summary>
		public static bool CBln(object expr)
		{
			if (expr == null)
				return false;
			if (expr is bool)
				return (bool)expr;
			string text = expr.ToString().Trim().ToLower();
			double number;
			if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number != 0;
			return text == "true" || text == "yes" || text == "on";
		}

		public static void CreatePath(string path)
		{
			Directory.CreateDirectory(path);
		}

		/// <summary>
		/// The date as RFC 822 text, in universal time ("GMT") or with the local offset.
		/// </summary>
		public static string DateToRFC822String(DateTime date, bool universal)
		{
			if (universal)
				return date.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture);
			return date.ToString("ddd, dd MMM yyyy HH:mm:ss ", CultureInfo.InvariantCulture) + date.ToString("zzz").Replace(":", "");
		}

		private static int LastSeparator(string path)
		{
			return path.LastIndexOfAny(new char[] { '\\', '/' });
		}

		public static string GetFileDir(string path)
		{
			int separator = LastSeparator(path);
			return separator < 0 ? "" : path.Substring(0, separator);
		}

		public static string GetFileName(string path)
		{
			return path.Substring(LastSeparator(path) + 1);
		}

		/// <summary>
		/// The file's extension with its dot, e.g. ".blog"; "" when it has none.
		/// </summary>
		public static string GetFileExtension(string path)
		{
			return GetFileExtension(path, false);
		}

		public static string GetFileExtension(string path, bool withoutDot)
		{
			string name = GetFileName(path);
			int dot = name.LastIndexOf('.');
			if (dot < 0)
				return "";
			return withoutDot ? name.Substring(dot + 1) : name.Substring(dot);
		}
	}
}
