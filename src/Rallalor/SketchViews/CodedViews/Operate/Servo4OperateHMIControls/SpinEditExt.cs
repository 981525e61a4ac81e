using System.ComponentModel;
using System;
using Servo4CommonUtils.Operate;

namespace Rallalor.SketchViews.CodedViews.Operate.Servo4OperateHMIControls {
    /// <summary>
    /// Spin box whose buttons only report clicks. Its own numeric value is never stepped.
    /// </summary>
    public class SpinEditExt : System.Windows.Forms.NumericUpDown {
		private IContainer components = null;

        /// <summary>
        /// Occurs when the user clicks the Up button of the spin box.
        /// </summary>
        /// <remarks>Customised to move away from 'spin the value' operation because it is too slow, it should count up by one even though the button is held down instead.</remarks>
        public override void UpButton() {
            // The base UpButton is not called, so each call raises Incremented once with null args
            // and leaves Value unchanged.
            if (Incremented != null) {
                Incremented(this, null);
            }
        }

        /// <summary>
        /// Occurs when the user clicks the Down button of the spin box
        /// </summary>
        /// <remarks>Customised to move away from 'spin the value' operation because it is too slow, it should count down by one even though the button is held down instead.</remarks>
        public override void DownButton() {
            // Like UpButton, this raises Decremented with null args and leaves Value unchanged.
            if (Decremented != null) {
                Decremented(this, null);
            }
        }

        /// <summary>
        /// These are delegate properties, not events. Assigning replaces any handler, and +=
        /// combines through get and set.
        /// </summary>
        public EventHandler<EventArgs<string>> Incremented { get; set; }

        public EventHandler<EventArgs<string>> Decremented { get; set; }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
