using System;
using System.Drawing;
using System.Windows.Forms;

namespace Servo4.Messages
{
	// The View layer.
	public partial class LogBox : UserControl
	{
		public LogBox()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// OnResize
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			textBox.Width = this.Width;
		}

		/// <summary>
		/// LastErrorToolStripEx_SizeChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lastErrorToolStripEx_SizeChanged(object sender, EventArgs e)
		{
			// The field takes the strip's client width left of the label, less one pixel. For
			// example, a 300-pixel strip with an 80-pixel label gives a 219-pixel field.
			Size lastErrorFieldSize = new Size(lastErrorToolStripEx.ClientSize.Width - lastErrorLabel.Size.Width - 1, lastErrorToolStripEx.ClientSize.Height);
			lastErrorField.Size = lastErrorFieldSize;
		}

		/// <summary>
		/// LogBox_KeyPress ne fait rien
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void logBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Marking every key press handled drops typed characters, so the user cannot type into
			// the log.
			e.Handled = true;
		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
