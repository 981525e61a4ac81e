using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using GUILibraryInterfaces.UIPresenter;
using Servo4.SketchViews.Properties;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Mechanics panel of the linear motor (mechanics 10). The inputs are sent as DEVICE_MECHVARn,
    /// the presenter derives the scaling factors from them and applies the scaling.
    /// </summary>
    public class LinearMotorPanel : MechanicsBase
    {
        private const ushort MechanicsId = 10;
        private static readonly int[] InputNumbers = { 5 };
        private static readonly string[] InputLabels = { "Pole pair pitch" };

        private readonly NumericUpDown[] inputs = new NumericUpDown[InputNumbers.Length];
        private readonly ComboBox unitCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly TextBox[] multiplicationFactors = new TextBox[3];
        private readonly Button applyButton = new Button { Text = "Apply", Dock = DockStyle.Right };
        private LinearMotorHMIPresenter presenter;

        public LinearMotorPanel()
        {
            selectedMechanicsId = MechanicsId;
            editingMechanicalInputs = new Dictionary<string, ushort>();
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            for (int i = 0; i < InputNumbers.Length; i++)
            {
                inputs[i] = new NumericUpDown { Maximum = ushort.MaxValue, Dock = DockStyle.Fill };
                inputs[i].ValueChanged += (sender, e) => IsDirty = true;
                AddRow(layout, InputLabels[i], inputs[i]);
            }
            foreach (string unit in AppPositionUnits.Values)
                unitCombo.Items.Add(unit);
            unitCombo.SelectedIndex = 0;
            AddRow(layout, "Position unit", unitCombo);
            string[] factorLabels = { "Position factor", "Velocity factor", "Acceleration factor" };
            for (int i = 0; i < multiplicationFactors.Length; i++)
            {
                multiplicationFactors[i] = new TextBox { Text = "1", Dock = DockStyle.Fill };
                AddRow(layout, factorLabels[i], multiplicationFactors[i]);
            }
            applyButton.Click += (sender, e) => ApplyScaling();
            layout.Controls.Add(applyButton, 1, layout.RowCount);
            Controls.Add(layout);
        }

        /// <summary>
        /// Application position units by the code sent in the unit input.
        /// </summary>
        public IDictionary<string, string> AppPositionUnits
        {
            get { return MechanicsUnits.PositionUnits; }
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            panelId = id;
            presenter = new LinearMotorHMIPresenter(this);
            return presenter;
        }

        public override void PopulateUserInputs()
        {
            // The drive takes all eight inputs; those this mechanics does not use are sent as 0.
            editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + 1] = MechanicsId;
            for (int number = 2; number <= 8; number++)
                editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + number] = 0;
            for (int i = 0; i < InputNumbers.Length; i++)
                editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + InputNumbers[i]] = (ushort)inputs[i].Value;
            editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + 6] = (ushort)unitCombo.SelectedIndex;
            string unit = (string)unitCombo.SelectedItem;
            string unitCode = unitCombo.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            scalingFractionsAsText = new ScalingFractions
            {
                positionMF = multiplicationFactors[0].Text, positionUnits = unit,
                velocityMF = multiplicationFactors[1].Text, velocityUnits = unit + "/s",
                accelerationMF = multiplicationFactors[2].Text, accelerationUnits = unit + "/s2"
            };
            scalingFractionsAsValue = new ScalingFractions
            {
                positionMF = multiplicationFactors[0].Text, positionUnits = unitCode,
                velocityMF = multiplicationFactors[1].Text, velocityUnits = unitCode,
                accelerationMF = multiplicationFactors[2].Text, accelerationUnits = unitCode
            };
        }

        /// <summary>
        /// Computes the integer factors from the inputs and sends them with the inputs; factors
        /// that cannot be computed are refused with a message.
        /// </summary>
        public override void ApplyScaling()
        {
            PopulateUserInputs();
            presenter.CalculatePositionTrafoFctor(editingMechanicalInputs);
            presenter.CalculateVelocityTrafoFactor(editingMechanicalInputs);
            presenter.CalculateAccelerationTrafoFactor(editingMechanicalInputs);
            ScalingFactors<double> factors = presenter.CalculateScalingFactors(editingMechanicalInputs);
            isInvalidFactors = presenter.HasInvalidFactors(factors);
            if (isInvalidFactors)
            {
                ShowMessage(Resources.INVALID_SCALING_FACTORS_Text, MessageBoxIcon.Error, MessageBoxButtons.OK);
                return;
            }
            string normalizedFactors;
            if (presenter.NeedsNormalization(factors))
                factors = presenter.GetNormalizedScalingFactor(factors, out normalizedFactors);
            scalingFactors = presenter.GetReducedScalingFactors(factors);
            if (OnScalingFactorsUpdated != null)
                OnScalingFactorsUpdated(scalingFactors);
            presenter.ApplyScaling(editingMechanicalInputs);
            IsApplied = true;
            IsDirty = false;
        }

        public override void EnableInputControls(bool enable)
        {
            isActivePanel = enable;
            foreach (NumericUpDown input in inputs)
                input.Enabled = enable;
            unitCombo.Enabled = applyButton.Enabled = enable;
        }

        protected override void UpdateDeveloperZone()
        {
            PopulateUserInputs();
        }

        private static void AddRow(TableLayoutPanel layout, string label, Control control)
        {
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, layout.RowCount);
            layout.Controls.Add(control, 1, layout.RowCount);
            layout.RowCount++;
        }
    }
}
