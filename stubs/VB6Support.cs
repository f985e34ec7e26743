// Stands in for the Visual Basic 6 compatibility library's Support class
// (Microsoft.VisualBasic.Compatibility.VB6): only the twips-per-pixel conversions.
using System;
using System.Drawing;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
	public static class Support
	{
		/// <summary>Twips per pixel across: 1440 divided by the screen's horizontal dpi.</summary>
		public static float TwipsPerPixelX()
		{
			using (Graphics _g = Graphics.FromHwnd(IntPtr.Zero))
				return 1440f / _g.DpiX;
		}

		/// <summary>Twips per pixel down: 1440 divided by the screen's vertical dpi.</summary>
		public static float TwipsPerPixelY()
		{
			using (Graphics _g = Graphics.FromHwnd(IntPtr.Zero))
				return 1440f / _g.DpiY;
		}
	}
}
