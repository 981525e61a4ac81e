/*
 * Provides a base user control for elements placed in a functional panel. It keeps a settable
 * reference to the owning panel and offers an empty InitializeControl for derived classes to fill.
 * Its SetVisible helper moves the call onto the target control's thread before changing
 * visibility.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GUILibraryInterfaces.FunctionalPanel;

using ParametersManager.Valorizations.Attributes;

namespace Servo4GraphicControls.Base {
    /// <summary>
    /// Base class for the parameters views.
    /// </summary>
    public class GenericControl : UserControl, IControlElement {
        
        #region FIELDS

        /// <summary>
        /// Never set by this class; whoever places the control assigns it through ParentPanel.
        /// </summary>
        protected FunctionalPanel parentPanel;
        protected SetVisibleDelegate setVisibleDelegate;
        private IContainer components;

        #endregion
        #region CLASS CONSTRUCTION

        public GenericControl() {
            
            InitializeComponent();

            setVisibleDelegate = new SetVisibleDelegate(SetVisible);
        }

        #endregion
        #region DELEGATE

        protected delegate void SetVisibleDelegate(Control control, Boolean state);

        #endregion
        #region PROPERTY

        [Browsable(false)]
        public FunctionalPanel ParentPanel {
            get {
                return parentPanel;
            }
            set {
                parentPanel = value;
            }
        }

        #endregion
        #region PUBLIC METHOD

        /// <summary>
        /// Does nothing here; derived controls override it to set themselves up.
        /// </summary>
        public virtual void InitializeControl() {
        }

        #endregion
        #region PROTECTED METHOD.

        protected void SetVisible(Control control, Boolean state) {
            // Unlike the other bases, this checks the target control's thread and uses Invoke,
            // which blocks the caller until the UI thread has changed Visible.
            if (control.InvokeRequired) {
                control.Invoke(setVisibleDelegate, new Object[] { control, state });
                return;
            }
            control.Visible = state;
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
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "GenericControl";
            ResumeLayout(false);
        }

        #endregion
    }
}
