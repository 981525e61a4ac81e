/*
 * Hosts an HMIActiveX control in a centered window. Other threads can ask the form to prepare for
 * release or to close, and those calls are marshalled through the SynchronizationContext captured
 * when the form was built.
 */
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TechnologicalKernel.Functions
{
    public class ApplicationForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        public string invokeId;
        HMIActiveX embeddedHMI;
        SynchronizationContext creationContext;
        bool prepareToReleaseResult;
        public bool closing;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "ApplicationForm";
        }

        #region Constructor - Initialization

        public ApplicationForm()
        {
            // The handle is created in the constructor, before InitializeComponent, so the window
            // already exists on the constructing thread.
            this.CreateHandle();
            InitializeComponent();
            this.BackColor = Color.Red;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.AutoSize = false;
            this.Size = new Size(500, 500);
            // CanClose and CloseApplicationForm call Send on this context, so the form must be
            // built on a thread that has one.
            creationContext = SynchronizationContext.Current;
            closing = false;
        }

        public void SetEmbeddedHMI(HMIActiveX hmi)
        {
            embeddedHMI = hmi;
            // An HMI with no child controls is stored but is neither added to the form nor used
            // for sizing.
            if (embeddedHMI != null && embeddedHMI.Controls.Count > 0)
            {
                this.Size = embeddedHMI.Size;
                this.Controls.Add(hmi);
            }
        }

        #endregion

        #region Events

        private void PrepareToRelease(object o)
        {
            prepareToReleaseResult = embeddedHMI.PrepareToRelease();
        }
        #endregion


        public bool CanClose()
        {
            // Send blocks until PrepareToRelease has run, so the field holds the result of this
            // call.
            creationContext.Send(new SendOrPostCallback(PrepareToRelease), null);
            return prepareToReleaseResult;
        }

        public void CloseApplicationForm()
        {
            // The closing flag makes repeated calls do nothing.
            if (!closing)
            {
                closing = true;
                creationContext.Send(new SendOrPostCallback(Close), null);
            }
        }

        private void Close(object obj)
        {
            base.Close();
        }

    }
}
