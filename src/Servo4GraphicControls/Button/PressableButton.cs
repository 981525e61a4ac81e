/*
 * A standard Windows Forms button that raises Pressed and Released around a hold, from either the
 * mouse or the Space key. Mouse-down raises Pressed, and mouse-up or mouse-leave raises Released
 * once per press. While the button is enabled and focused, Space raises Pressed on the first
 * key-down and Released on key-up, and losing focus with Space still held also raises Released.
 * The key handlers are attached in InitializeComponent and log each outcome through DebugOutput.
 */
using System;
using System.Windows.Forms;
using Servo4Debug;


namespace Servo4GraphicControls.Button {

    public class PressableButton : System.Windows.Forms.Button {
        #region private members
        private bool gotMouseDown = false;
        /// <summary>
        /// Keeps a held Space key, whose key-down repeats, from raising Pressed more than once;
        /// cleared on key-up or on focus loss.
        /// </summary>
        private bool gotKeyDown = false;
        private System.ComponentModel.IContainer components;
        #endregion

        public PressableButton() {
            InitializeComponent();
        }

        public PressableButton(System.ComponentModel.IContainer container) {
            container.Add(this);

            InitializeComponent();
        }

        #region public events
        public delegate void ButtonEvent();
        public event ButtonEvent Pressed;
        public event ButtonEvent Released;
        #endregion

        #region override methods
        protected override void OnMouseDown(MouseEventArgs mevent) {
            base.OnMouseDown(mevent);
            gotMouseDown = true;
            OnPressed();
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            if (gotMouseDown) {
                OnReleased();
                gotMouseDown = false;
            }
        }

        protected override void OnMouseUp(MouseEventArgs mevent) {
            base.OnMouseUp(mevent);
            if (gotMouseDown) {
                OnReleased();
                gotMouseDown = false;
            }
        }
        #endregion

        #region private members
        private void OnPressed() {
            // check is some events exist
            if (Pressed != null) {
                Pressed();
            }
        }

        private void OnReleased() {
            // check is some events exist
            if (Released != null) {
                Released();
            }
        }
        #endregion

        private void PressableButton_KeyDown(object sender, KeyEventArgs e) {
            if (!gotKeyDown && e.KeyCode == Keys.Space && this.Enabled && this.Focused) {
                OnPressed();
                gotKeyDown = true;
                DebugOutput.WriteInfo("PressableButton_KeyDown OK : " + this.Text);
            }
        }


        private void PressableButton_KeyUp(object sender, KeyEventArgs e) {
            // Not gated on gotKeyDown, so releasing Space while enabled and focused raises
            // Released even if the matching key-down was ignored.
            if (e.KeyCode == Keys.Space && this.Enabled && this.Focused) {
                OnReleased();
                gotKeyDown = false;
                DebugOutput.WriteInfo("PressableButton_KeyUp OK : " + this.Text);
            }
        }

        /// <summary>
        /// Covers focus moving away while Space is still down, after which KeyUp would no longer
        /// pass its Focused check, so listeners still get their Released.
        /// </summary>
        private void PressableButton_Leave(object sender, EventArgs e) {
            if (gotKeyDown) {
                OnReleased();
                gotKeyDown = false;
                DebugOutput.WriteInfo("PressableButton_Leave OK : " + this.Text);
            }
            else {
                DebugOutput.WriteInfo("PressableButton_Leave NO EFFECT : " + this.Text);            
            }
        }

        // dispose component if necessary
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            
            this.Leave += new System.EventHandler(this.PressableButton_Leave);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PressableButton_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PressableButton_KeyDown);

            this.ResumeLayout(false);
        }
    }
}
