using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Servo4utils;
using Syncfusion.Windows.Forms.Tools;

namespace Servo4GraphicControls.Numeric
{
    /// <summary>
    /// Servo4UpDownFactorEditControl is an edit box control, with up and down incrementer and decrementer buttons. It can display format, unit...
    /// </summary>
    public class Servo4UpDownFactorEditControl : Servo4UpDownEditControl
    {
        /// <summary>
        /// Multiplier per press, so with 1.1 a value of 200 goes up to 220 or down to about 181.8.
        /// </summary>
        protected double upDownFactor = 1.1;

        /// <summary>
        /// Create a new Servo4UpDownFactorEditControl.
        /// </summary>
        public Servo4UpDownFactorEditControl()
        {
            // Plain push buttons give one step per press instead of the base class's repeating
            // buttons.
            upButton.ButtonType = ButtonTypes.Pushbutton;
            downButton.ButtonType = ButtonTypes.Pushbutton;
            // The buttons are taken out of their base-class cells so they can be placed side by
            // side in the bottom row.
            controlsLayout.Controls.Remove(upButton);
            controlsLayout.Controls.Remove(downButton);
            upButton.Font = new Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            downButton.Font = new Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            controlsLayout.Controls.Add(upButton, 0, 3);
            controlsLayout.Controls.Add(downButton, 1, 3);
            upButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            downButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            upButton.Size = new System.Drawing.Size(50, 50);
            downButton.Size = new System.Drawing.Size(50, 50);
        }


        #region Control properties
        /// <summary>
        /// Gets or sets the incremental or decremental value, which is 1 by default.
        /// Should not be changed.
        /// </summary>
        [Browsable(false)]
        public override double UpDownStep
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
        /// Gets or sets the incremental or decremental factor.
        /// </summary>
        [Browsable(true)]
        [Description("The factor to use for incrementing or decrementing")]
        public double UpDownFactor
        {
            get { return upDownFactor; }
            set { upDownFactor = value; }
        }
        #endregion


        #region Protected Methods
        /// <summary>
        /// Updates number to next incremented value with the incremental factor.
        /// For instance: speed from 10 rpm to 11 rpm with a factor of 1.1.
        /// </summary>
        protected override void UpdateToNextIncrementedValue()
        {
            // Reads the value in manipulation format, which may differ from the string
            // GetOldEditModeValue returns to the base step.
            string oldEditValue = ParametersUtils.GetEditModeValue(valueAttribute, editControl.UnitAttribute, CultureInfo.InvariantCulture, ParametersUtils.FormatType.ManipulationFormat);
            
            double oldNumberValue = 0;
            if (Double.TryParse(oldEditValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out oldNumberValue))
            {
                double NewNumberValue = oldNumberValue * UpDownFactor;
                // Turns the factor into an absolute step for the base method, so 10 with a factor
                // of 1.1 gives a step of 1 and a new value of 11.
                this.upDownStep = NewNumberValue - oldNumberValue;
                // Enforces a minimum step of 1, so small values still move; 3 times 1.1 gives 0.3,
                // which is raised to 1.
                if (upDownStep < 1) upDownStep = 1;
                // Not reached when the text does not parse, so the press is then ignored without
                // any message.
                base.UpdateToNextIncrementedValue();
            }
        }

        /// <summary>
        /// Updates number to previous decremented value with the decremental factor.
        /// For instance: speed from 11 rpm to 10 rpm with a factor of 1.1.
        /// </summary>
        protected override void UpdateToPreviousDecrementedValue()
        {
            string oldEditValue = ParametersUtils.GetEditModeValue(valueAttribute, editControl.UnitAttribute, CultureInfo.InvariantCulture, ParametersUtils.FormatType.ManipulationFormat);
            double oldNumberValue = 0;
            if (Double.TryParse(oldEditValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out oldNumberValue))
            {
                double NewNumberValue = oldNumberValue / UpDownFactor;
                // 110 divided by 1.1 is 100, giving a step of 10; near zero or below 1 the step is
                // raised to 1.
                upDownStep = oldNumberValue - NewNumberValue;
                if (upDownStep < 1) upDownStep = 1;
                base.UpdateToPreviousDecrementedValue();
            }
        }
        #endregion


        #region event methods

        protected override void downButton_Pressed()
        {
            initialIncDecValue = GetOldEditModeValue();
            // Performs one step on the UI thread, replacing the base class's repeating background
            // thread.
            UpdateToPreviousDecrementedValue();
        }

        protected override void upButton_Pressed()
        {
            initialIncDecValue = GetOldEditModeValue();
            // Performs one step on the UI thread, replacing the base class's repeating background
            // thread.
            UpdateToNextIncrementedValue();
        }

        #endregion


    }
}
