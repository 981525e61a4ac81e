/*
 * A comment editor for a trace works like this: the caller passes in an existing comment through
 * SetUserData, the user edits it in a rich text box, and the Apply or Cancel button on the command
 * bar writes the outcome into Result[0] and closes the box. Apply stores an array of "OK" and the
 * edited text, and Cancel stores an array holding only "Cancel". The button handler is subscribed
 * in the constructor and removed in Unload. ChangeUICulture reapplies localized resources to the
 * title, the child controls and the dialog itself.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Architecture;
using static GUILibraryInterfaces.Common.PropertyModel;
using System.Globalization;
namespace ScopePanel.CommonControls
{
    [ToolboxItem(false)]
    public class PSTraceComments : PSDialogBoxGeneric
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox txtComment;
        private CommandBar commandBar;

        #region " Constructor and Dispose"

        public PSTraceComments()
        {
            InitializeComponent();
            // Sets the dialog title from resources; ChangeUICulture calls this again so the title
            // follows a culture switch.
            SetLanguage();
            //Register Event
            commandBar.ButtonClickedEvent += new CommandBar.CommandBarActionHandler(OnButtonClicked);
        }

        void SetLanguage()
        {
            Title = ScopePanel.Properties.Resources.Title_Trace_Comment_Dialog;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public override void Unload()
        {
            //Unregister Event
            commandBar.ButtonClickedEvent -= new CommandBar.CommandBarActionHandler(OnButtonClicked);
            base.Unload();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method to set the user data
        /// </summary>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            // A null argument leaves the current text as it is; otherwise the first element is
            // read as the comment, and a non-string or empty value clears the box to an empty
            // string.
            if (userData == null)
                return;
            string comment = userData[0] as string;
            Comment = (!string.IsNullOrEmpty(comment)) ? comment : string.Empty;
        }

        #endregion " Constructor and Dispose"

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSTraceComments));
            this.txtComment = new System.Windows.Forms.RichTextBox();
            this.commandBar = new CommandBar();
            this.SuspendLayout();
            // 
            // txtComment
            // 
            resources.ApplyResources(this.txtComment, "txtComment");
            this.txtComment.Name = "txtComment";
            // 
            // commandBar
            // 
            this.commandBar.DialogBoxStyle = DialogBoxStyle.ApplyCancel;
            resources.ApplyResources(this.commandBar, "commandBar");
            this.commandBar.Name = "commandBar";
            // 
            // PSTraceComments
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.commandBar);
            this.Name = "PSTraceComments";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.ResumeLayout(false);
        }

        #endregion

        #region "Methods & Properties"

        /// <summary>
        /// Predefined Dialog Result
        /// </summary>
        [Description("Predefined DialogResult Box")]
        public DialogBoxStyle DialogBoxStyle
        {
            get { return commandBar.DialogBoxStyle; }
            set { commandBar.DialogBoxStyle = value; }
        }

        private void OnButtonClicked(object sender, int result)
        {
            // The raw button code is stored first. For 1 (Apply) and 0 (Cancel) it is replaced by
            // the result arrays below, while any other code stays in Result[0] as a plain integer
            // before the dialog closes.
            Result[0] = result;
            switch (result)
            {
                case 1: //Apply
                    ValidateDialog();
                    break;

                case 0: //Cancel
                    CancelDialog();
                    break;
            }
            CloseDialogBox();
        }


        /// <summary>
        /// Method to Validate the dialog and save result in parameters
        /// </summary>
        protected void ValidateDialog()
        {
            Result[0] = new object[] { "OK", Comment };
        }

        /// <summary>
        /// Method to Cancel the dialog and doesnt save changes in parameters
        /// </summary>
        protected void CancelDialog()
        {
            Result[0] = new object[] { "Cancel" };
        }

        private string Comment
        {
            get
            {
                return txtComment.Text;
            }
            set
            {
                txtComment.Text = value;
                // Placing the caret after the last character lets the user keep typing at the end
                // of a preloaded comment; a 12-character comment puts the caret at index 12.
                txtComment.SelectionStart = txtComment.Text.Length;
            }
        }
        #endregion "Methods & Properties"

        #region IUICulture Members

        public override void ChangeUICulture(CultureInfo newCulture)
        {
            SetLanguage();
            // Resources are looked up by the runtime type. Each top-level control is matched by
            // its Name, then its descendants through ChangeCulture, and finally the dialog itself
            // under the "$this" key.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(GetType());
            foreach (Control control1 in Controls)
            {
                resources.ApplyResources(control1, control1.Name, newCulture);
                if (control1 is IUICulture)
                {
                    ((IUICulture)control1).ChangeUICulture(newCulture);
                }              
                ChangeCulture(control1, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
        }

        private void ChangeCulture(Control control1, System.ComponentModel.ComponentResourceManager resources, CultureInfo newCulture)
        {
            // Walks the child tree depth-first, applying resources to each nested control by name;
            // unlike the top level, nested IUICulture controls are not asked to update themselves.
            foreach (Control c in control1.Controls)
            {
                resources.ApplyResources(c, c.Name, newCulture);
                ChangeCulture(c, resources, newCulture);
            }
        }

        public override void SuspendUI()
        {
            SuspendLayout();
        }

        public override void ResumeUI()
        {
            ResumeLayout();
        }

        #endregion IUICulture Members

    }
}
