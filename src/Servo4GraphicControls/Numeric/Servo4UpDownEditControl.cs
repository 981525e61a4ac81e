using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Base;
using Servo4GraphicControls.Button;
using Servo4GraphicControls.Edit;
using Servo4utils;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms;



namespace Servo4GraphicControls.Numeric
{
    /// <summary>
    /// Decrementer for Servo4UpDownEditControl.
    /// </summary>
    public class Decrementer
    {
        #region Variables

        /// <summary>
        /// Decremention status.
        /// </summary>
        public volatile bool isStopped;

        /// <summary>
        /// Displayed value will be decremented.
        /// </summary>
        private readonly Action updateToPreviousDecrementedValue;
       
        #endregion


        /// <summary>
        /// Creates a new decrementer.
        /// The displayed value will be decremented with unit through the UpdateToPreviousDecrementedValue action.
        /// </summary>
        public Decrementer(Action UpdateToPreviousDecrementedValue)
        {
            updateToPreviousDecrementedValue = UpdateToPreviousDecrementedValue;
        }

        /// <summary>
        /// Decrements value step by step.
        /// </summary>
        public void Decrement()
        {
            // Each press uses a new decrementer whose flag starts cleared, so a Stop that arrives
            // before the loop starts still ends this run.
            while (!isStopped)
            {
                // Runs on the worker thread started by downButton_Pressed, so the action is called
                // off the UI thread.
                updateToPreviousDecrementedValue.Invoke();
                // One step every 100 ms while the button is held, so holding it for one second
                // applies about ten steps.
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Stops decrement value.
        /// </summary>
        public void Stop()
        {
            isStopped = true;
        }
    }

    /// <summary>
    /// Incrementer for Servo4UpDownEditControl.
    /// </summary>
    public class Incrementer
    {
        #region Variables

        /// <summary>
        /// Incrementation status.
        /// </summary>
        private volatile bool isStopped;

        /// <summary>
        /// Action to execute little by little in the thread to increase.
        /// </summary>
        private readonly Action updateToNextIncrementedValue;
        #endregion

        /// <summary>
        /// Creates a new incrementer.
        /// The displayed value will be incremented with unit through the UpdateToNextIncrementedValue action.
        /// </summary>
        public Incrementer(Action UpdateToNextIncrementedValue)
        {
            updateToNextIncrementedValue = UpdateToNextIncrementedValue;
        }

        /// <summary>
        /// Increments value and displays the result. Updates step by step.
        /// </summary>
        public void Increment()
        {
            // Each press uses a new incrementer whose flag starts cleared, so a Stop that arrives
            // before the loop starts still ends this run.
            while(!isStopped)
            {
                // Runs on the worker thread started by upButton_Pressed, so the action is called
                // off the UI thread.
                updateToNextIncrementedValue.Invoke();
                // One step every 100 ms while the button is held, so holding it for half a second
                // applies about five steps.
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Stops increment value.
        /// </summary>
        public void Stop()
        {
            isStopped = true;
        }
    }


    /// <summary>
    /// Servo4UpDownEditControl is an edit box control, with up and down incrementer and decrementer buttons. It can display format, unit...
    /// </summary>
    public class Servo4UpDownEditControl : CommandControl
    {
        #region Variables

        /// <summary>
        /// Decrementer used for decrementation.
        /// </summary>
        protected Decrementer decrementer;

        /// <summary>
        /// Incrementer used for incrementation.
        /// </summary>
        protected Incrementer incrementer;

        /// <summary>
        /// Value in edit mode at the beginning of the incrementation/decrementation.
        /// </summary>
        protected volatile string initialIncDecValue;

        /// <summary>
        /// Value in edit mode at the end of the incrementation/decrementation.
        /// </summary>
        protected volatile string lastIncDecValue;

        /// <summary>
        /// Raw step in edit-mode units applied on each tick; the factor subclass rewrites it before
        /// every step.
        /// </summary>
        protected double upDownStep = 1;
        #endregion


        /// <summary>
        /// Create a new Servo4UpDownEditControl.
        /// </summary>
        public Servo4UpDownEditControl()
        {
            InitializeComponent();
            // Both helpers are bound to the virtual update methods, so a subclass override changes
            // what each tick does.
            incrementer = new Incrementer(UpdateToNextIncrementedValue);
            decrementer = new Decrementer(UpdateToPreviousDecrementedValue);
        }


        #region Properties

        /// <summary>
        /// Gets or sets the attribute Id binded to the label of the edit control, in edit mode.
        /// </summary>
        public string LabelAttributeId
        {
            get { return editControl.LabelAttributeId; }
            set { editControl.LabelAttributeId = value; }
        }

        /// <summary>
        /// Gets or sets the read/write mode.
        /// </summary>
        public new bool ReadOnly
        {
            get { return editControl.ReadOnly; }
            set { editControl.ReadOnly = value; }
        }

        /// <summary>
        /// Gets the unit attribute.
        /// </summary>
        public IExtendedAttribute UnitAttribute { get { return editControl.UnitAttribute; } }

        /// <summary>
        /// Gets or sets the unitAttribute of the edit control.
        /// </summary>
        public string UnitAttributeId
        {
            get { return editControl.UnitAttributeId; }
            set { editControl.UnitAttributeId = value; }
        }
        /// <summary>
        /// Gets or sets the raw step value used while incrementing or decrementing.
        /// </summary>
        [Browsable(true)]
        [Description("The raw step value to use while incrementing or decrementing")]
        public virtual double UpDownStep
        {
            get
            {
                return upDownStep;
            }
            set
            {
                upDownStep = value; 
            }
        }

        /// <summary>
        /// Activates the usage of the separate columns for the parameter label values.
        /// </summary>
        public bool UsingColumn
        {
            get { return editControl.UsingColumn; }
            set { editControl.UsingColumn = value; }
        }

        /// <summary>
        /// Gets or sets the value attribute id.
        /// </summary>
        /// <remarks> To apply the valueAttribute Id, a call to the InitializeFromParameter method is needed. </remarks>
        public string ValueAttributeId
        {
            get
            {
                return editControl.ValueAttributeId;
            }
            set
            {
                editControl.ValueAttributeId = value;
            }
        }

        #endregion


        /// <summary>
        /// Destroys Servo4UpDownEditControl.
        /// </summary>
        public override void Destroy()
        {
            // The handler removed here is added in InitializeFromParameter, so each initialize
            // needs a matching Destroy to avoid duplicate ValueChanged events.
            valueAttribute = null;
            editControl.ValueChanged -= editControl_ValueChanged;
            editControl.Destroy();
            
        }



        /// <summary>
        /// Initializes its value attributes from its parameter.
        /// </summary>
        /// <param name="parameterToDisplay"></param>
        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            base.InitializeFromParameter(parameterToDisplay);
            editControl.InitializeFromParameter(parameterToDisplay);
            valueAttribute = editControl.ValueAttribute;
            // Each call adds one more subscription; calling this twice without Destroy raises
            // ValueChanged twice per edit.
            editControl.ValueChanged += editControl_ValueChanged;
        }



        #region Controls Events

        /// <summary>
        /// Applies new incremented/decremented value to the selected parameter.
        /// </summary>
        private void ApplyIncDecValue()
        {
            // Compared as strings, so a value that formats differently but is numerically equal
            // still counts as changed.
            bool valueHasChanged = initialIncDecValue != lastIncDecValue;
            // The last value is written even when nothing changed; only the ValueChanged
            // notification depends on the change.
            bool result = ParametersUtils.WriteEditModeValue(this, valueAttribute, editControl.UnitAttribute, lastIncDecValue, CultureInfo.InvariantCulture);
            if (result)
            {
                if (valueHasChanged)
                    OnValueChanged();
            }
        }

        /// <summary>
        /// Gets the old edit mode value.
        /// </summary>
        /// <returns></returns>
        protected string GetOldEditModeValue()
        {
            string oldEditValue = editControl.PreviousValue;

            // With a unit shown, the box text holds the unit as well, so the value is re-read from
            // the attribute in invariant edit format.
            if (editControl.UnitDisplayed)
                oldEditValue = ParametersUtils.GetEditModeValue(valueAttribute, editControl.UnitAttribute, CultureInfo.InvariantCulture);
            return oldEditValue;
        }

        /// <summary>
        /// Updates text box edit value.
        /// </summary>
        /// <param name="editModeValue"></param>
        private void UpdateTextBoxEditValue(string editModeValue)
        {
            editControl.ChangeTextBoxValue(editModeValue, false);
        }

        /// <summary>
        /// Sets new value to increment/decrement with UpDownStep.
        /// </summary>
        protected virtual void UpdateToNextIncrementedValue()
        {
            string oldEditValue = GetOldEditModeValue();
            // The first tick starts from the attribute value while the unit is shown; it clears
            // the unit, so each later tick steps from the box's last value.
            string incrementedValue = ParametersUtils.GetEditModeIncrementedValue(valueAttribute, editControl.UnitAttribute, oldEditValue, CultureInfo.InvariantCulture, upDownStep);
            UpdateTextBoxEditValue(incrementedValue);
            // Kept for ApplyIncDecValue, which writes this last stepped value when the button is
            // released.
            lastIncDecValue = incrementedValue;
        }

        /// <summary>
        /// Sets new value to decrement/decrement with UpDownStep.
        /// </summary>
        protected virtual void UpdateToPreviousDecrementedValue()
        {
            string oldEditValue = GetOldEditModeValue();
            string decrementedValue = ParametersUtils.GetEditModeDecrementedValue(valueAttribute, editControl.UnitAttribute, oldEditValue, CultureInfo.InvariantCulture, upDownStep);
            UpdateTextBoxEditValue(decrementedValue);
            lastIncDecValue = decrementedValue;
        }

        /// <summary>
        /// Handles down button events.
        /// </summary>
        private void downButton_Click(object sender, EventArgs e)
        {
            // Stops a loop that may still be running if a click arrives without a matching
            // release.
            decrementer.Stop();
        }

        private void downButton_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Records the starting value so that release can tell whether anything changed, then steps
        /// on a new thread while the button is held.
        /// </summary>
        protected virtual void downButton_Pressed()
        {
            initialIncDecValue = GetOldEditModeValue();
            lastIncDecValue = initialIncDecValue;
            //Creates a new thread, starts at it and invokes the decrement method of the decrementer.
            decrementer = new Decrementer(UpdateToPreviousDecrementedValue);
            new System.Threading.Thread(decrementer.Decrement).Start();
        }

        private void downButton_Released()
        {
            // Ends the stepping loop before the final value is written, so a late tick cannot
            // overwrite it after the write.
            decrementer.Stop();
            ApplyIncDecValue();
        }

        /// <summary>
        /// Pops up ValueChanged event to the PanelScreen.
        /// </summary>
        void editControl_ValueChanged()
        {
            OnValueChanged();
        }

        /// <summary>
        /// Handles up button events.
        /// </summary>
        private void upButton_Click(object sender, EventArgs e)
        {
            incrementer.Stop();
        }

        private void upButton_Leave(object sender, EventArgs e)
        {
        }

        protected virtual void upButton_Pressed()
        {
            // Records the starting value so that release can tell whether anything changed, then
            // steps on a new thread while the button is held.
            initialIncDecValue = GetOldEditModeValue();
            lastIncDecValue = initialIncDecValue;
            //Creates a new thread, starts at it and invokes the increment method of the incrementer.
            incrementer = new Incrementer(UpdateToNextIncrementedValue);
            new System.Threading.Thread(incrementer.Increment).Start();
        }

        private void upButton_Released()
        {
            // Ends the stepping loop before the final value is written, so a late tick cannot
            // overwrite it after the write.
            incrementer.Stop();
            ApplyIncDecValue();
        }
        #endregion




    //For designer

    #region Component Designer generated code

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        this.components = new System.ComponentModel.Container();
        this.editControl = new Servo4GraphicControls.Edit.EditControl();
        this.controlsLayout = new System.Windows.Forms.TableLayoutPanel();
        this.controlsLayout.SuspendLayout();
        this.SuspendLayout();

        upButton = new AdvButton(components);
        this.upButton.Appearance = ButtonAppearance.Metro;

        this.upButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.None;
        this.upButton.ButtonType = Syncfusion.Windows.Forms.Tools.ButtonTypes.Repeat;
        this.upButton.Dock = System.Windows.Forms.DockStyle.Fill;

        this.upButton.Location = new System.Drawing.Point(297, 66);
        this.upButton.Margin = new System.Windows.Forms.Padding(1);
        this.upButton.Name = "upButton";
        this.upButton.Size = new System.Drawing.Size(39, 13);
        this.upButton.TabIndex = 1;
        this.upButton.Text = "+";
        
        this.upButton.UseVisualStyle = true;
        this.upButton.Pressed += new Button.AdvButton.ButtonEvent(upButton_Pressed);
        this.upButton.Click += new System.EventHandler(this.upButton_Click);
        this.upButton.Released += new Button.AdvButton.ButtonEvent(upButton_Released);
        this.upButton.Leave += new System.EventHandler(this.upButton_Leave);
        
        
        downButton = new AdvButton(components);
        this.downButton.Appearance = ButtonAppearance.Metro;

        this.downButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.None;
        this.downButton.ButtonType = Syncfusion.Windows.Forms.Tools.ButtonTypes.Repeat;
        this.downButton.Dock = System.Windows.Forms.DockStyle.Fill;

        this.downButton.Location = new System.Drawing.Point(297, 81);
        this.downButton.Margin = new System.Windows.Forms.Padding(1);
        this.downButton.Name = "downButton";
        this.downButton.Size = new System.Drawing.Size(39, 13);
        this.downButton.TabIndex = 2;
        this.downButton.Text = "-";
        
        this.downButton.UseVisualStyle = true;
        this.downButton.Pressed += new Button.AdvButton.ButtonEvent(downButton_Pressed);
        this.downButton.Click += new System.EventHandler(this.downButton_Click);
        this.downButton.Released += new Button.AdvButton.ButtonEvent(downButton_Released);
        this.downButton.Leave += new System.EventHandler(this.downButton_Leave);

        
        // 
        // editControl
        // 
        this.editControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
        this.controlsLayout.SetColumnSpan(this.editControl, 2);
        this.editControl.LabelAttributeId = "LongLabel";
        this.editControl.Location = new System.Drawing.Point(3, 68);
        this.editControl.Name = "editControl";
        this.editControl.ReadOnly = false;
        this.controlsLayout.SetRowSpan(this.editControl, 2);
        this.editControl.Size = new System.Drawing.Size(290, 24);
        this.editControl.TabIndex = 0;
        this.editControl.UnitAttributeId = "UnitLabel";
        this.editControl.UsingColumn = false;
        this.editControl.ValueAttributeId = "Value";
        // 
        // controlsLayout
        // 
        this.controlsLayout.ColumnCount = 3;
        this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
        this.controlsLayout.Controls.Add(this.editControl, 0, 1);
        this.controlsLayout.Controls.Add(this.upButton, 2, 1);
        this.controlsLayout.Controls.Add(this.downButton, 2, 2);
        this.controlsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.controlsLayout.Location = new System.Drawing.Point(0, 0);
        this.controlsLayout.Name = "controlsLayout";
        this.controlsLayout.RowCount = 4;
        this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
        this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
        this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.controlsLayout.Size = new System.Drawing.Size(337, 160);
        this.controlsLayout.TabIndex = 1;

        // 
        // Servo4UpDownEditControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.controlsLayout);
        this.Name = "Servo4UpDownEditControl";
        this.Size = new System.Drawing.Size(337, 160);
        this.controlsLayout.ResumeLayout(false);
        this.ResumeLayout(false);
        }

    #endregion

    /// <summary>
    /// Servo4UpDownEditControl Edit Control.
    /// </summary>
    protected EditControl editControl;
    #region controls

    /// <summary>
    /// Up button of Servo4UpDownEditControl.
    /// </summary>
    protected Servo4GraphicControls.Button.AdvButton upButton;

    /// <summary>
    /// Down button of Servo4UpDownEditControl.
    /// </summary>
    protected Servo4GraphicControls.Button.AdvButton downButton;
    #endregion

    /// <summary>
    /// Main layout of the Servo4UpDownEditControl.
    /// </summary>
    protected System.Windows.Forms.TableLayoutPanel controlsLayout;
    }
}
