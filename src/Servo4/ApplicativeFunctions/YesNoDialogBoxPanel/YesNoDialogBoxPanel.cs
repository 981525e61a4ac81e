/*
 * Yes/No dialog whose message and style are set through SetUserData: a string first item replaces
 * the label text, and a second item is cast to DialogBoxStyle. Layout and default texts come from
 * the form's resources, with YesNo as the default style.
 */
using System.ComponentModel;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace Servo4.ApplicativeFunctions.YesNoDialogBoxPanel
{
    public class YesNoDialogBoxPanel : PSDialogBoxStandard
    {
        #region Private Fields

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;

        #endregion Private Fields

        public YesNoDialogBoxPanel() :
            base()
        {
            InitializeComponent();
        }

        public override void SetUserData(params object[] userData)
        {
            // The base class receives the data before the label or style is changed.
            base.SetUserData(userData);
            if (userData != null && userData.Length >= 1)
            {
                // A non-string first item leaves the resource text unchanged.
                string string_userData = userData[0] as string;

                if (string_userData != null)
                {
                    this.ChangeControlText(label1, string_userData);
                }

                if (userData.Length >= 2)
                {
                    // A direct unboxing cast, so a second item that is not a DialogBoxStyle
                    // throws.
                    this.DialogBoxStyle = (DialogBoxStyle)userData[1];
                }
            }
        }

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Delegates

        private delegate void ChangeControlTextDelegate(Control control, string text);

        #endregion Private Delegates

        #region Private Methods

        private void ChangeControlText(Control control, string text)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the change and returns at once, so the text may be set after
                // SetUserData returns.
                this.BeginInvoke(new ChangeControlTextDelegate(this.ChangeControlText), control, text);
                return;
            }
            control.Text = text;
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(YesNoDialogBoxPanel));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.label1 = new Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Cursor = Cursors.Cross;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";

            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DialogBoxStyle = DialogBoxStyle.YesNo;
            this.Name = "YesNoDialogBoxPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.Controls.SetChildIndex(this.tableLayoutPanel1, 0);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Private Methods
    }
}
