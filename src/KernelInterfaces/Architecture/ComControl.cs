using System.Windows.Forms;

namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// Base control of the screens shown in the ActiveX control of the DTM.
	/// </summary>
	public class ComControl : Control
	{
		public ComControl()
		{
		}

		public ComControl(string text) : base(text)
		{
		}

		public ComControl(string text, int left, int top, int width, int height) : base(text, left, top, width, height)
		{
		}

		public ComControl(Control parent, string text) : base(parent, text)
		{
		}

		public ComControl(Control parent, string text, int left, int top, int width, int height) : base(parent, text, left, top, width, height)
		{
		}
	}
}
