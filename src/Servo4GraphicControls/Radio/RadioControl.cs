/*
 * Shows one attribute of a parameter as a single radio button. The button's text is the
 * attribute's displayed value, and its checked state is the attribute converted to bool. Each
 * click runs ApplyCheckedState, which reads the stored value and writes its opposite as 0 or 1. If
 * the write succeeds, it sets the button to match and reports the change through OnValueChanged.
 * Later attribute changes update only the text; the checked state is set at initialization and by
 * ApplyCheckedState.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Servo4Debug;
using ParametersManager.Valorizations.Attributes;
using Servo4GraphicControls.Base;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Descriptors.DataTypes;


namespace Servo4GraphicControls.Radio
{
    [ToolboxItem(true)]
    public partial class RadioControl : BaseControl, IControlProperties, ISendToDrive
    {
        public delegate void CheckedChangeDelegate(object sender, EventArgs e);
        protected delegate void ChangeCheckedStateDelegate(RadioButton radioControl, bool state);

        /// <summary>
        /// Created in the constructor and passed to Invoke when ChangeCheckedState is called off
        /// the UI thread.
        /// </summary>
        protected ChangeCheckedStateDelegate changeCheckedStateDelegate;

        /// <summary>
        /// The name of the attribute read for both the text and the checked state.
        /// </summary>
        public string attributeId ="Value";
        private IAttribute textToDisplayAttribute;

        private string parameterFullPath = string.Empty;

        public RadioControl()
        {
            InitializeComponent();
            // Must exist before any ChangeCheckedState call that arrives from another thread.
            changeCheckedStateDelegate = new ChangeCheckedStateDelegate(ChangeCheckedState);
        }


        [Browsable(true)]
        [Category("Servo4 Property")]
        public string AttributeId
        {
            get 
            {
                return attributeId;
            }
            set
            {
                attributeId = value;
            }
        }

        [Category("Servo4 Property")]
        [Browsable(true)]
        public bool Checked
        {
            get { return this.baseRadio1.Checked; }
            set { this.baseRadio1.Checked=value; }
        }

        [Browsable(true)]
        [Category("Servo4 Property")]
        public string ParameterFullPath
        {
            get
            {
                return parameterFullPath;
            }
            set
            {
                parameterFullPath = value;
            }
        }

        [Description("if set to true, the control ValueChanged event must be handled in order to send the value to the drive.")]
        [Browsable(true)]
        [Category("Servo4 Property")]
        public bool SendValueToDevice
        {
            get;
            set;
        }

        /// <summary>
        /// Forwards to the inner button, so text set on this control appears beside the radio.
        /// </summary>
        [Browsable(true)]
        [Description("The text around the radioButton")]
        public override string Text
        {
            get
            {
                return this.baseRadio1.Text;
            }
            set
            {
                this.baseRadio1.Text = value;
            }
        }

        /// <summary>
        /// Toggles the stored value. A value that converts to true, such as 1 or 5, is replaced by
        /// 0 and the button is unchecked; 0 or false is replaced by 1 and the button is checked. A
        /// failed write skips both the button update and the notification. A value
        /// Convert.ToBoolean cannot handle, such as a non-boolean string, is logged and nothing
        /// changes.
        /// </summary>
        public void ApplyCheckedState()
        {
            if (RelatedParameter != null)
            {   // selon le cas, on stocke 0 ou 1
                object objValue = RelatedParameter.GetAttribute(AttributeId).AsObject();

                try
                {

                    bool convertValue = Convert.ToBoolean(objValue);
                    bool success;

                    if (convertValue)
                    {
                        success = RelatedParameter.GetAttribute(AttributeId).ChangeFrom(this, (UInt32)0);
                        if (success)
                        {
                            ChangeCheckedState(this.baseRadio1, false);
                            OnValueChanged(this, true);
                        }
                    }
                    else
                    {
                        success = RelatedParameter.GetAttribute(AttributeId).ChangeFrom(this, (UInt32)1);
                        if (success)
                        {
                            ChangeCheckedState(this.baseRadio1, true);
                            OnValueChanged(this, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugOutput.WriteException(ex);
                }
            }
        }

        public override void Destroy()
        {
            // Only the text subscription is removed here.
            if (textToDisplayAttribute != null)
            {
                textToDisplayAttribute.ValueChanged -= textToDisplayAttribute_ValueChanged;
            }

            base.Destroy();
        }

        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {  
            // Needs AttributeId set first. When the parameter lacks that attribute, the text and
            // checked state keep their designer values.
            base.InitializeFromParameter(parameterToDisplay);

            if (AttributeId != null)
            {
                textToDisplayAttribute = parameterToDisplay.GetAttribute(AttributeId);

                if (textToDisplayAttribute != null)
                {   
                    textToDisplayAttribute.ValueChanged += textToDisplayAttribute_ValueChanged;
                    ChangeText(this, textToDisplayAttribute.AsDisplayedValue());
                    // The checked state is read once here; the ValueChanged handler above
                    // refreshes only the text.
                    ChangeCheckedState(baseRadio1, textToDisplayAttribute);
                }
            }
        }

        /// <summary>
        /// Change state, on the control's thread if needed
        /// </summary>
        /// <param name="radioControl">The RadioButton to change</param>
        /// <param name="state">New state</param>
        protected void ChangeCheckedState(RadioButton radioControl, bool state)
        {
            // Invoke blocks until the UI thread has applied the state.
            if (radioControl.InvokeRequired)
            {
                radioControl.Invoke(changeCheckedStateDelegate, radioControl, state);
            }
            else
            {
                radioControl.Checked=state;
            }
        }

        /// <summary>
        /// Convert attribute to bool, then calls ChangeCheckedState(RadioButton, bool)
        /// </summary>
        /// <param name="radioControl">Control to change</param>
        /// <param name="attribute">Attribute use to change state</param>
        protected void ChangeCheckedState(RadioButton radioControl, IAttribute attribute)
        {
            // Convert.ToBoolean maps any nonzero number to true. A value it cannot convert is
            // logged, and the button keeps its state.
            object objValue = attribute.AsObject();

            try
            {
                ChangeCheckedState(radioControl, Convert.ToBoolean(objValue));
            }
            catch (Exception ex)
            {
                DebugOutput.WriteException(ex);
            }
        }

        /// <summary>
        /// A click on an already checked button still runs the toggle, so it unchecks the button
        /// when the write succeeds.
        /// </summary>
        private void baseRadio1_Click(object sender, EventArgs e)
        {
            ApplyCheckedState();
        }

        private void textToDisplayAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            ChangeText(this, attribute.AsDisplayedValue());
        }
    }
}
