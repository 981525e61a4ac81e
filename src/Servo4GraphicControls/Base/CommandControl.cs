/*
 * Provides a base user control for command views that act on a parameter, with the same thread
 * helpers as the parameter views. ChangeText, EnableControl and SetVisibleControl check whether
 * the caller is on a thread other than this control's. If so, they post themselves to the UI
 * thread through BeginInvoke, using delegates built in the constructor. InitializeFromParameter
 * stores the parameter and Destroy clears it. ValueChanged carries no arguments, so handlers learn
 * only that something changed and must read any state themselves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace Servo4GraphicControls.Base {
    /// <summary>
    /// Base class for the parameters views.
    /// </summary>
    public class CommandControl : UserControl {
        #region FIELDS

        protected ChangeTextDelegate changeTextDelegate;
        protected EnableControlDelegate enableControlDelegate;
        protected SetVisibleControlDelegate setVisibleControlDelegate;
        protected IExtendedAttribute valueAttribute;
        private IParameter relatedParameter;
        private IContainer components;

        #endregion
        #region CLASS CONSTRUCTION

        public CommandControl() {
            
            InitializeComponent();

            changeTextDelegate = new ChangeTextDelegate(ChangeText);
            enableControlDelegate = new EnableControlDelegate(EnableControl);
            setVisibleControlDelegate = new SetVisibleControlDelegate(SetVisibleControl);
        }

        #endregion
        #region DELEGATE

        /// <summary>
        /// Takes no sender or status flag, so handlers cannot tell which control raised the event
        /// or whether the change succeeded.
        /// </summary>
        public delegate void ValueChangedHandler();
        protected delegate void SetVisibleControlDelegate(Control controlToChange, Boolean newVisible);
        protected delegate void EnableControlDelegate(Control controlToChange, Boolean newEnable);
        protected delegate void ChangeTextDelegate(Control controlToChange, String newText);

        #endregion
        #region EVENT

        public event ValueChangedHandler ValueChanged;

        #endregion
        #region PROPERTY

        /// <summary>
        /// It has no Browsable attribute, so unlike the parameter view base it shows up in the
        /// designer's property grid.
        /// </summary>
        public IParameter RelatedParameter {
            get {
                return relatedParameter;
            }
        }

        public IExtendedAttribute ValueAttribute {
            get {
                return valueAttribute;
            }
        }

        #endregion
        #region PUBLIC METHOD

        /// <summary>
        /// Metodo di Distruzione chiamato per annullare l'inizializzazione del controllo
        /// </summary>
        public virtual void Destroy() {
            relatedParameter = null;
        }

        public virtual void InitializeFromParameter(IParameter parameterToDisplay) {
            relatedParameter = parameterToDisplay;
        }
        
        #endregion
        #region PROTECTED METHOD

        protected void ChangeText(Control controlToChange, String newText) {
            if (InvokeRequired) {
                // The posted call checks InvokeRequired again when it arrives, finds it false on
                // the UI thread, and then sets Text directly.
                BeginInvoke(changeTextDelegate, new Object[] { controlToChange, newText });
                return;
            }
            controlToChange.Text = newText;
        }

        protected void EnableControl(Control controlToChange, Boolean newEnable) {
            if (InvokeRequired)
            {
                BeginInvoke(enableControlDelegate, new Object[] { controlToChange, newEnable});
                return;
            }
            controlToChange.Enabled = newEnable;
        }

        /// <summary>
        /// Virtual, so derived commands can add work around the event; an override that skips base
        /// stops ValueChanged from being raised.
        /// </summary>
        protected virtual void OnValueChanged() {
            if (ValueChanged != null) {
                ValueChanged();
            }
        }

        protected void SetVisibleControl(Control controlToChange, Boolean newVisible) {
            if (InvokeRequired) {
                BeginInvoke(setVisibleControlDelegate, new Object[] { controlToChange, newVisible });
                return;
            }
            controlToChange.Visible = newVisible;
        }

        #endregion
        #region PRIVATE AND INTERNAL METHODS

        protected override void Dispose(Boolean disposing) {
            // Managed components are released only when disposing is true, meaning an explicit
            // Dispose rather than finalization.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
    }
}
