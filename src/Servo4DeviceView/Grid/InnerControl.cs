using System.ComponentModel;
using System.Windows.Forms;
using Servo4utils.Register;

namespace Servo4DeviceView.Grid
{
    /// <summary>
    /// Base class that all classes defining the contents of ComboControl derive from
    /// </summary>
    public class InnerControl:
        UserControl
    {

        /// <summary>
        /// Flag to handle input validation fail
        /// </summary>
        protected volatile bool validated = true;

        /// <summary>
        /// Contructor
        /// </summary>
        public InnerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the information required to write combo value to the device
        /// </summary>
        public InnerValue InnerValue { get; protected set; }
        /// <summary>
        /// Gets whether the value in the field is valid or not
        /// </summary>
        public bool IsValidated
        {
            // Starts true, so a control whose input never fails validation reports valid; volatile
            // makes a write from one thread visible to readers on another.
            get { return validated; }
        }

        /// <summary>
        /// Called when the user hits Enter when the focus is in the Control field
        /// </summary>
        public virtual void ProcessOnReturnKeyDown()
        { }
        #region Component Designer generated code

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
#pragma warning disable 612
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose; from a finalizer they may
            // already be collected, so they are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base cleanup runs last, after the owned components.
            base.Dispose(disposing);
        }
#pragma warning restore 612

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        /// <summary>
        /// Container for all the components of this class
        /// </summary>
        private IContainer components;
        #endregion
    }
}
