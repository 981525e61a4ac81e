/*
 * Shows one parameter attribute in a text box and writes edits back to it, switching between a
 * display text that includes the unit and a bare edit text. InitializeFromParameter binds the
 * value attribute and the unit attribute found on the value's parent, and refreshes the box
 * whenever either one changes. A click puts the box into edit mode, and Enter or leaving the box
 * writes the text through the parameter utilities. Escape, or a write that fails, restores the
 * display text. The fields previousValue and unitDisplayed carry the mode and the last shown text
 * between these handlers, and Destroy undoes the subscriptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Base;

namespace Servo4GraphicControls.Edit
{
    public class SimpleEditControl : BaseControl, IControlProperties, ISendToDrive
    {
        #region Fields
        /// <summary>
        /// Unit attribute taken from the value attribute's parent parameter; it stays null when
        /// that parent has no attribute with the id in unitAttributeId.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IExtendedAttribute unitLabelAttribute;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox baseEdit1;
        /// <summary>
        /// Text last placed in the box by ChangeTextBoxValue; the write handlers compare the typed
        /// text against it to decide whether to raise OnValueChanged.
        /// </summary>
        private string previousValue = string.Empty;
        /// <summary>
        /// Id of the unit attribute looked up on the parent parameter; it can be changed through
        /// UnitAttributeId before InitializeFromParameter runs.
        /// </summary>
        private string unitAttributeId = "UnitLabel";
        #endregion Fields

        #region Constructor

        public SimpleEditControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties
        /// <summary>
        /// When this stays empty, InitializeFromParameter binds nothing and the box keeps its
        /// current text.
        /// </summary>
        private string attributeId = string.Empty;

        [Category("Servo4 Property"), Browsable(true), Description("Servo4 Parameter AttributeId")]
        public string AttributeId
        {
            get { return attributeId; }
            set { attributeId = value; }
        }

        /// <summary>
        /// Forwards to the inner TextBox, so the host's own BackColor is left alone.
        /// </summary>
        [Browsable(true), RefreshProperties(RefreshProperties.Repaint)]
        public Color EditBackColor
        {
            get { return baseEdit1.BackColor; }
            set { baseEdit1.BackColor = value; }
        }

        private string parameterFullPath = string.Empty;

        [Category("Servo4 Property"), Browsable(true), Description("Servo4 Parameter ParameterFullPath")]
        public string ParameterFullPath
        {
            get { return parameterFullPath; }
            set { parameterFullPath = value; }
        }

        [Browsable(true)]
        public bool ReadOnly
        {
            get { return baseEdit1.ReadOnly; }
            set { baseEdit1.ReadOnly = value; }
        }

        [Category("Servo4 Property"), Browsable(true), Description("if set to true, the control ValueChanged event must be handled in order to send the value to the drive.")]
        public bool SendValueToDevice { get; set; }

        /// <summary>
        /// Overridden to read and write the inner TextBox, so Text returns whatever mode text is
        /// currently shown.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get { return baseEdit1.Text; }
            set { baseEdit1.Text = value; }
        }

        [Browsable(true), Category("Servo4 Property")]
        public string UnitAttributeId
        {
            get { return unitAttributeId; }
            set { unitAttributeId = value; }
        }
        /// <summary>
        /// True while the box shows display text with the unit; false after a click has put it into
        /// edit mode, and only then do Enter and Leave write anything.
        /// </summary>
        private bool unitDisplayed = false;

        [Browsable(true), Category("Servo4 Property")]
        public bool UnitDisplayed
        {
            get { return unitDisplayed; }
            set { unitDisplayed = value; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Subscriptions are removed only when a value attribute was bound; removing with a new
        /// delegate works because delegates compare equal by target and method.
        /// </summary>
        public override void Destroy()
        {
            if (valueAttribute != null)
            {
                valueAttribute.ValueChanged -= new IAttributeValueChangedHandler(valueAttribute_ValueChanged);
                if (unitLabelAttribute != null)
                {
                    unitLabelAttribute.ValueChanged -= new IAttributeValueChangedHandler(unitLabelAttribute_ValueChanged);
                }
                valueAttribute = null;
                unitLabelAttribute = null;
            }
            base.Destroy();
        }

        /// <summary>
        /// Resetting previousValue first keeps a comparison from a previously bound parameter from
        /// leaking into this one.
        /// </summary>
        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            base.InitializeFromParameter(parameterToDisplay);
            previousValue = string.Empty;
            if (AttributeId != string.Empty)
            {
                valueAttribute = parameterToDisplay.GetAttribute(AttributeId);
                if (valueAttribute != null)
                {
                    // The unit is looked up on the value attribute's parent rather than on
                    // parameterToDisplay; if the parent is not an IParameter, no unit lookup
                    // happens.
                    IParameter parent = valueAttribute.Parent as IParameter;
                    if (parent != null)
                    {
                        unitLabelAttribute = parent.GetAttribute(unitAttributeId);
                    }
                    if (unitLabelAttribute != null)
                    {
                        unitLabelAttribute.ValueChanged += new IAttributeValueChangedHandler(unitLabelAttribute_ValueChanged);
                    }
                    // The display text is set before the value subscription is added, so the first
                    // text comes from this call and not from an event.
                    UpdateTextBoxDisplayValue();
                    valueAttribute.ValueChanged += new IAttributeValueChangedHandler(valueAttribute_ValueChanged);
                }
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one sets the text of the whole control through
        /// ChangeText rather than the inner box.
        /// </summary>
        protected void textToDisplayAttributeValue_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            ChangeText(this, attribute.AsDisplayedValue());
        }

        /// <summary>
        /// This is the single place that keeps previousValue, unitDisplayed and the box text in
        /// step.
        /// </summary>
        private void ChangeTextBoxValue(string newValue, bool withUnit)
        {
            previousValue = newValue;
            unitDisplayed = withUnit;
            ChangeText(baseEdit1, newValue);
        }

        private void UpdateTextBoxDisplayValue()
        {
            // Invariant culture is used both here and for edit-mode text, so decimal separators
            // match when the edited text is parsed back.
            string displayedValue = Servo4utils.ParametersUtils.GetDisplayModeValue(valueAttribute, unitLabelAttribute, System.Globalization.CultureInfo.InvariantCulture);
            ChangeTextBoxValue(displayedValue, true);
        }

        private void unitLabelAttribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            UpdateTextBoxDisplayValue();
        }

        private void valueAttribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            UpdateTextBoxDisplayValue();
        }

        /// <summary>
        /// For example, a click that gets "1.5" as the edit value stores "1.5" in previousValue and
        /// clears unitDisplayed, so a later Enter with "2" counts as a change.
        /// </summary>
        private void valueTextBox_Click(object sender, EventArgs e)
        {
            string editedValue = Servo4utils.ParametersUtils.GetEditModeValue(valueAttribute, unitLabelAttribute, System.Globalization.CultureInfo.InvariantCulture, Servo4utils.ParametersUtils.FormatType.DEFAULT);
            ChangeTextBoxValue(editedValue, false);
        }
        private void valueTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled drops the typed character, so a read-only box accepts no keys.
            if (ReadOnly)
            {
                e.Handled = true;
                return;
            }
            if (e.KeyChar == (char)13) // RETURN
            {
                // In display mode the text contains the unit, so Enter writes nothing until a
                // click has switched to edit mode.
                if (!unitDisplayed)
                {
                    string parsedValue = baseEdit1.Text;
                    bool hasValueChanged = previousValue != parsedValue;
                    // Handled becomes the write result: a successful write swallows the Enter key,
                    // and a rejected text leaves the key unhandled and the text unchanged.
                    e.Handled = Servo4utils.ParametersUtils.WriteEditModeValue(this, valueAttribute, unitLabelAttribute, parsedValue, System.Globalization.CultureInfo.InvariantCulture, Servo4utils.ParametersUtils.FormatType.DEFAULT);
                    // OnValueChanged fires only when the write succeeded and the text differs from
                    // the edit value shown at click time.
                    if (e.Handled && hasValueChanged)
                    {
                        OnValueChanged(this, true);
                    }
                }
            }
            else if (e.KeyChar == (char)27) // ECHAP
            {
                // Escape throws the typed text away and goes back to display mode with the unit.
                UpdateTextBoxDisplayValue();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unlike Enter, leaving always ends with display text unless a changed value was written
        /// successfully.
        /// </summary>
        private void valueTextBox_Leave(object sender, EventArgs e)
        {
            if (ReadOnly)
            {
                return;
            }
            if (!unitDisplayed)
            {
                string parsedValue = baseEdit1.Text;
                bool hasValueChanged = previousValue != parsedValue;
                bool validFormat = Servo4utils.ParametersUtils.WriteEditModeValue(this, valueAttribute, unitLabelAttribute, parsedValue, System.Globalization.CultureInfo.InvariantCulture, Servo4utils.ParametersUtils.FormatType.DEFAULT);
                if (validFormat && hasValueChanged)
                {
                    OnValueChanged(this, true);
                }
                else
                {
                    // A failed parse, or an unchanged value, restores the display text from the
                    // attribute.
                    UpdateTextBoxDisplayValue();
                }
            }
            else
            {
                UpdateTextBoxDisplayValue();
            }
        }

        #endregion Methods

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created and disposing is true.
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
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.baseEdit1 = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.baseEdit1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(110, 30);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // baseEdit1
            // 
            this.baseEdit1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.baseEdit1.Location = new System.Drawing.Point(5, 5);
            this.baseEdit1.Name = "baseEdit1";
            this.baseEdit1.Size = new System.Drawing.Size(100, 20);
            this.baseEdit1.TabIndex = 0;
            this.baseEdit1.Click += new System.EventHandler(this.valueTextBox_Click);
            this.baseEdit1.Leave += new System.EventHandler(this.valueTextBox_Leave);
            this.baseEdit1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.valueTextBox_KeyPress);
            // 
            // SimpleEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "Servo4SimpleEditControl";
            this.Size = new System.Drawing.Size(110, 30);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
