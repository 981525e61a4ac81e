using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using GUILibraryInterfaces.UIPresenter;
using Servo4.SketchViews.Properties;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Mechanics panel where the user types the scaling factors themselves (numerator and
    /// denominator for position, velocity and acceleration) with the user units.
    /// </summary>
    public class UserDefinitonPanel : MechanicsBase
    {
        private const ushort MechanicsId = 0;
        private static readonly string[] FactorLabels =
        {
            "Position numerator", "Position denominator", "Velocity numerator",
            "Velocity denominator", "Acceleration numerator", "Acceleration denominator"
        };

        private readonly NumericUpDown[] factors = new NumericUpDown[FactorLabels.Length];
        private readonly ComboBox unitCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly Button applyButton = new Button { Text = "Apply", Dock = DockStyle.Right };
        private UserDefinitionHMIPresenter presenter;

        public UserDefinitonPanel()
        {
            selectedMechanicsId = MechanicsId;
            editingMechanicalInputs = new Dictionary<string, ushort>();
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            for (int i = 0; i < factors.Length; i++)
            {
                factors[i] = new NumericUpDown { Minimum = 1, Maximum = int.MaxValue, Dock = DockStyle.Fill };
                factors[i].ValueChanged += (sender, e) => IsDirty = true;
                AddRow(layout, FactorLabels[i], factors[i]);
            }
            foreach (string unit in MechanicsUnits.PositionUnits.Values)
                unitCombo.Items.Add(unit);
            unitCombo.SelectedIndex = 0;
            AddRow(layout, "Position unit", unitCombo);
            applyButton.Click += (sender, e) => ApplyScaling();
            layout.Controls.Add(applyButton, 1, layout.RowCount);
            Controls.Add(layout);
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            panelId = id;
            presenter = new UserDefinitionHMIPresenter(this);
            return presenter;
        }

        public override void PopulateUserInputs()
        {
            editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + 1] = MechanicsId;
            scalingFactors = new ScalingFactors<int>
            {
                posNumerator = (int)factors[0].Value, posDenominator = (int)factors[1].Value,
                velNumerator = (int)factors[2].Value, velDenominator = (int)factors[3].Value,
                accNumerator = (int)factors[4].Value, accDenominator = (int)factors[5].Value
            };
            string unit = (string)unitCombo.SelectedItem;
            string unitCode = unitCombo.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            scalingFractionsAsText = new ScalingFractions
            {
                positionMF = "1", positionUnits = unit, velocityMF = "1", velocityUnits = unit + "/s",
                accelerationMF = "1", accelerationUnits = unit + "/s2"
            };
            scalingFractionsAsValue = new ScalingFractions
            {
                positionMF = "1", positionUnits = unitCode, velocityMF = "1", velocityUnits = unitCode,
                accelerationMF = "1", accelerationUnits = unitCode
            };
        }

        public override void ApplyScaling()
        {
            PopulateUserInputs();
            isInvalidFactors = presenter.HasInvalidFactors(presenter.CalculateScalingFactors(editingMechanicalInputs));
            if (isInvalidFactors)
            {
                ShowMessage(Resources.INVALID_SCALING_FACTORS_Text, MessageBoxIcon.Error, MessageBoxButtons.OK);
                return;
            }
            presenter.ApplyScaling(scalingFractionsAsValue, scalingFactors, MechanicsId);
            IsApplied = true;
            IsDirty = false;
        }

        public override void EnableInputControls(bool enable)
        {
            isActivePanel = enable;
            foreach (NumericUpDown factor in factors)
                factor.Enabled = enable;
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
