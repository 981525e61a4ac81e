/*
 * Displays one attribute of a parameter in a WinForms label that sits centred in a single-cell
 * table filling this control. InitializeFromParameter looks up the attribute named by AttributeId,
 * subscribes to its ValueChanged event and shows its current displayed value; the handler then
 * rewrites the text on each change. Destroy undoes the subscription. AttributeId must therefore be
 * set before InitializeFromParameter runs, and changing it afterwards does not rebind the label.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Base;

namespace Servo4GraphicControls.Labels
{
    /// <summary>
    /// Label showing one attribute of a parameter, "area1Value" by default, and following its
    /// changes.
    /// </summary>
    public class LabelControl : Base.BaseControl, IControlProperties
    {
        #region Constants

        /// <summary>
        /// Initial value of AttributeId, used when the designer or caller leaves it unchanged.
        /// </summary>
        protected const string TEXT_TO_DISPLAY_ATTRIBUTE = "area1Value";

        #endregion Constants

        #region Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label servo4Label1;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// InitializeComponent creates servo4Label1, which Text, TextAlign and TextPosition
        /// dereference, so it has to run before any of them is used.
        /// </summary>
        public LabelControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        private IAttribute textToDisplayAttributeValue;
        /// <summary>
        /// An empty AttributeId makes InitializeFromParameter bind nothing, leaving Text as set in
        /// the designer.
        /// </summary>
        private string attributeToDisplay = TEXT_TO_DISPLAY_ATTRIBUTE;

        [Category("Servo4 Property"), Description("Servo4 Parameter AttributeId")]
        [Browsable(true)]
        public string AttributeId
        {
            get { return attributeToDisplay; }
            set { attributeToDisplay = value; }
        }

        private string parameterFullPath = string.Empty;

        [Category("Servo4 Property"), Browsable(true), Description("Servo4 Parameter ParameterFullPath")]
        public string ParameterFullPath
        {
            get { return parameterFullPath; }
            set { parameterFullPath = value; }
        }

        /// <summary>
        /// Text is forwarded to the inner label, so setting it on this control and on servo4Label1
        /// reaches the same label.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return servo4Label1.Text; }
            set { servo4Label1.Text = value; }
        }

        [Browsable(true)]
        public ContentAlignment TextAlign
        {
            get { return servo4Label1.TextAlign; }
            set { servo4Label1.TextAlign = value; }
        }

        /// <summary>
        /// Anchors the inner label within its single table cell; None centres it.
        /// </summary>
        [Browsable(true)]
        public AnchorStyles TextPosition
        {
            get { return servo4Label1.Anchor; }
            set { servo4Label1.Anchor = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The field is not cleared. A repeated Destroy only removes a handler that is already
        /// gone, which .NET events ignore.
        /// </summary>
        public override void Destroy()
        {
            if (textToDisplayAttributeValue != null)
            {
                // A new delegate over the same instance and method compares equal to the one added
                // in InitializeFromParameter, so this removes that subscription.
                textToDisplayAttributeValue.ValueChanged -= new IAttributeValueChangedHandler(textToDisplayAttributeValue_ValueChanged);
            }
            base.Destroy();
        }

        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            base.InitializeFromParameter(parameterToDisplay);
            // Only an exactly empty string skips binding; any other value, including an unknown
            // id, goes to GetAttribute.
            if (AttributeId != string.Empty)
            {
                // Each call overwrites this field, so Destroy detaches only from the attribute
                // stored by the most recent call.
                textToDisplayAttributeValue = parameterToDisplay.GetAttribute(AttributeId);
                if (textToDisplayAttributeValue != null)
                {
                    textToDisplayAttributeValue.ValueChanged += new IAttributeValueChangedHandler(textToDisplayAttributeValue_ValueChanged);
                    // Shows the value at once, since ValueChanged fires only on later changes.
                    ChangeText(servo4Label1, textToDisplayAttributeValue.AsDisplayedValue());
                }
            }
        }

        private void textToDisplayAttributeValue_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            // Reads the value from the attribute passed to the event rather than from the stored
            // field.
            ChangeText(this, attribute.AsDisplayedValue());
        }
        #endregion Methods

        #region Component Designer generated code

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.servo4Label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.servo4Label1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(150, 30);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // servo4Label1
            // 
            this.servo4Label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.servo4Label1.AutoSize = true;
            this.servo4Label1.Location = new System.Drawing.Point(39, 8);
            this.servo4Label1.Name = "servo4Label1";
            this.servo4Label1.Size = new System.Drawing.Size(71, 13);
            this.servo4Label1.TabIndex = 0;
            this.servo4Label1.Text = "servo4Label1";
            // 
            // LabelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "Servo4LabelControl";
            this.Size = new System.Drawing.Size(150, 30);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code
    }
}
