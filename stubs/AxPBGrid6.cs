// Stands in for the ActiveX article grid's interop (AxPBGrid6): only its mouse-up event, whose
// position is in twips.
namespace AxPBGrid6
{
	public class __PBGrid_MouseUpEvent
	{
		public short button;
		public short shift;
		public float x;
		public float y;

		public __PBGrid_MouseUpEvent(short button, short shift, float x, float y)
		{
			this.button = button;
			this.shift = shift;
			this.x = x;
			this.y = y;
		}
	}

	public delegate void __PBGrid_MouseUpEventHandler(object sender, __PBGrid_MouseUpEvent e);
}
