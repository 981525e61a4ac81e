/*
 * Extends the Syncfusion ButtonAdv with Pressed and Released events, so callers can act for as
 * long as the mouse holds the button down and not only on a completed click. A mouse-down raises
 * Pressed and sets a flag. The first mouse-up or mouse-leave after that raises Released and clears
 * the flag, so each press gets at most one Released.
 */
using System;
using System.Windows.Forms;

namespace Servo4GraphicControls.Button
{
    public class AdvButton : Syncfusion.Windows.Forms.ButtonAdv
    {
        #region private member
        /// <summary>
        /// Set by OnMouseDown and cleared by whichever of OnMouseUp or OnMouseLeave comes first, so
        /// the later of the two does not raise Released a second time.
        /// </summary>
        private bool gotMouseDown = false;
        private System.ComponentModel.IContainer components;
        #endregion

        #region constructors
        public AdvButton()
        {
            InitializeComponent();
        }

        public AdvButton(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }
        #endregion

        #region delegates, events
        public delegate void ButtonEvent();
        public event ButtonEvent Pressed;
        public event ButtonEvent Released;
        #endregion

        #region override methods
        /// <summary>
        /// Raises Pressed for any mouse button, after the base handling, and on every mouse-down,
        /// even if no release came in between.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            gotMouseDown = true;
            OnPressed();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (gotMouseDown) {
                OnReleased(); 
                gotMouseDown = false;
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            if (gotMouseDown) {
                OnReleased();
                gotMouseDown = false;
            }
        }
        #endregion

        #region private member
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        private void OnPressed()
        {
            // check is some events exist
            if (Pressed != null)
            {
                Pressed();
            }
        }

        private void OnReleased()
        {
            // check is some events exist
            if (Released != null)
            {
                Released();
            }
        }

        // dispose component if necessary
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
