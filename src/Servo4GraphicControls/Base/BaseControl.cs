/*
 * Provides a base user control that holds the parameter a view displays and lets derived views
 * change child controls from any thread. The constructor builds three delegates that point back at
 * ChangeText, EnableControl and SetVisibleControl. When one of these runs off the UI thread, it
 * posts itself through BeginInvoke with its delegate and runs again on the control's own thread.
 * InitializeFromParameter stores the parameter, Destroy clears it, and derived views fill
 * valueAttribute and report edits through OnValueChanged.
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
    public class BaseControl : UserControl {
        #region FIELDS

        /// <summary>
        /// Built once in the constructor, so every call made off the UI thread reuses the same
        /// delegate instead of allocating a new one.
        /// </summary>
        protected ChangeTextDelegate changeTextDelegate;
        protected EnableControlDelegate enableControlDelegate;
        protected SetVisibleControlDelegate setVisibleControlDelegate;
        protected IExtendedAttribute valueAttribute;
        private IParameter relatedParameter;
        private IContainer components;

        #endregion
        #region CLASS CONSTRUCTION

        public BaseControl() {
            
            InitializeComponent();

            changeTextDelegate = new ChangeTextDelegate(ChangeText);
            enableControlDelegate = new EnableControlDelegate(EnableControl);
            setVisibleControlDelegate = new SetVisibleControlDelegate(SetVisibleControl);
        }

        #endregion
        #region DELEGATE

        public delegate void ValueChangedHandler(object sender, Boolean sendIsOk);
        protected delegate void SetVisibleControlDelegate(Control controlToChange, Boolean newVisible);
        protected delegate void EnableControlDelegate(Control controlToChange, Boolean newEnable);
        protected delegate void ChangeTextDelegate(Control controlToChange, String newText);

        #endregion
        #region EVENT

        public event ValueChangedHandler ValueChanged;

        #endregion
        #region PROPERTY

        /// <summary>
        /// Hidden from the designer's property grid; the value can only be set through
        /// InitializeFromParameter.
        /// </summary>
        [Browsable(false)]
        public IParameter RelatedParameter {
            get {
                return relatedParameter;
            }
        }

        [Browsable(false)]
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
            // InvokeRequired is tested on this view, not on controlToChange, so the child control
            // is expected to live on the same thread as the view.
            if (InvokeRequired) {
                // BeginInvoke returns at once, so Text changes later, when the UI thread runs the
                // posted call and InvokeRequired is then false.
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

        protected virtual void OnValueChanged(Object sender, Boolean changeIsOk) {
            // The event is raised only when at least one handler is attached; with none attached
            // the call does nothing.
            if (ValueChanged != null) {
                ValueChanged(sender, changeIsOk);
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
            // Components are disposed only on an explicit Dispose (disposing true), not when the
            // runtime finalizes the object.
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
