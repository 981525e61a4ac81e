/*
 * Turns a numeric up-down box into a source of button signals. UpButton and DownButton, which
 * NumericUpDown calls for arrow clicks and arrow keys, are overridden to raise UpButtonClicked or
 * DownButtonClicked.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Servo4GraphicControls.Base {
    /// <summary>
    /// Keeps the control out of the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class BaseUpDown : NumericUpDown {

        #region FIELDS

        private IContainer components;

        #endregion

        #region EVENT

        public event EventHandler DownButtonClicked;

        public event EventHandler UpButtonClicked;

        #endregion

        #region CLASS CONSTRUCTION
        public BaseUpDown() {
            InitializeComponent();
        }

        /// <summary>
        /// container must not be null; once the control is added, disposing the container also
        /// disposes this control.
        /// </summary>
        public BaseUpDown(IContainer container) {
            container.Add(this);
            InitializeComponent();
        }
        #endregion

        #region PROTECTED METHOD
        /// <summary>
        /// base.DownButton is never called, so Value does not change unless a DownButtonClicked
        /// handler changes it.
        /// </summary>
        public override void DownButton() {
            OnDownButtonClicked(new EventArgs());
        }

        public void OnDownButtonClicked(EventArgs e) {
            if (DownButtonClicked != null) {
                DownButtonClicked(this, e);
            }
        }

        public void OnUpButtonClicked(EventArgs e) {
            if (UpButtonClicked != null) {
                UpButtonClicked(this, e);
            }
        }

        public override void UpButton() {
            OnUpButtonClicked(new EventArgs());
        }
        #endregion
        #region PRIVATE AND INTERNAL METHODS

        protected override void Dispose(Boolean disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }

        #endregion
    }
}
