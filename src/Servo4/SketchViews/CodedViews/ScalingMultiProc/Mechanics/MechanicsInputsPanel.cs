/*
 * A mechanics panel with one numeric row per input, a position unit list, optional factor boxes
 * and an Apply button, laid out top to bottom in a two-column table. A derived panel must call
 * Attach before Apply is used. Attach supplies the presenter, the send call and the trafo calls
 * that ApplyScaling relies on. On Apply, PopulateUserInputs writes the DEVICE_MECHVAR1 to 8 keys
 * and the scaling fractions. The trafo calls and the presenter then check the factors, normalize
 * and reduce them, and the send call receives the inputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using GUILibraryInterfaces.UIPresenter;
using Servo4.SketchViews.Properties;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Base of the mechanics panels: a row per input, the position unit and Apply. With input numbers
    /// the inputs are sent as DEVICE_MECHVARn and the presenter derives the scaling factors from them;
    /// without, the rows are the factors themselves, typed by the user.
    /// </summary>
    public abstract class MechanicsInputsPanel : MechanicsBase
    {
        private readonly ushort mechanicsId;
        private readonly int[] inputNumbers;
        private readonly bool sendsUnit;
        protected readonly NumericUpDown[] inputs;
        private readonly ComboBox unitCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly TextBox[] multiplicationFactors = new TextBox[3];
        private readonly Button applyButton = new Button { Text = "Apply", Dock = DockStyle.Right };
        private MechanicsBaseHMIPresenter presenter;
        private Action<IDictionary<string, ushort>> sendScaling;
        private Func<IDictionary<string, ushort>, double>[] trafoFactors;

        protected MechanicsInputsPanel(ushort mechanicsId, string[] inputLabels, int[] inputNumbers, bool sendsUnit)
        {
            selectedMechanicsId = this.mechanicsId = mechanicsId;
            this.inputNumbers = inputNumbers;
            this.sendsUnit = sendsUnit;
            editingMechanicalInputs = new Dictionary<string, ushort>();
            inputs = new NumericUpDown[inputLabels.Length];
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            for (int i = 0; i < inputs.Length; i++)
            {
                // Without input numbers the rows are factors typed by the user, so they start at
                // 1. With input numbers each row is sent as a ushort, so its range is 0 to 65535.
                inputs[i] = inputNumbers == null
                    ? new NumericUpDown { Minimum = 1, Maximum = int.MaxValue, Dock = DockStyle.Fill }
                    : new NumericUpDown { Maximum = ushort.MaxValue, Dock = DockStyle.Fill };
                // Every edit marks the panel dirty. A successful ApplyScaling clears the flag
                // again.
                inputs[i].ValueChanged += (sender, e) => IsDirty = true;
                AddRow(layout, inputLabels[i], inputs[i]);
            }
            foreach (string unit in AppPositionUnits.Values)
                unitCombo.Items.Add(unit);
            // The code that gets sent is the selected index, not the dictionary key. With "mm" as
            // the third item, for example, "2" is sent.
            unitCombo.SelectedIndex = 0;
            AddRow(layout, "Position unit", unitCombo);
            string[] factorLabels = { "Position factor", "Velocity factor", "Acceleration factor" };
            // The condition also checks inputNumbers, so without input numbers the loop ends at
            // once and no factor boxes are created.
            for (int i = 0; inputNumbers != null && i < multiplicationFactors.Length; i++)
            {
                multiplicationFactors[i] = new TextBox { Text = "1", Dock = DockStyle.Fill };
                AddRow(layout, factorLabels[i], multiplicationFactors[i]);
            }
            applyButton.Click += (sender, e) => ApplyScaling();
            // The button goes into column 1 of the row after the last one. RowCount is not
            // advanced for it.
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

        /// <summary>
        /// Keeps the presenter with the calls that send the scaling and compute its trafo factors.
        /// </summary>
        protected HMIPresenter Attach(MechanicsBaseHMIPresenter hmiPresenter, Action<IDictionary<string, ushort>> send,
            params Func<IDictionary<string, ushort>, double>[] trafos)
        {
            presenter = hmiPresenter;
            sendScaling = send;
            trafoFactors = trafos;
            return presenter;
        }

        public override void PopulateUserInputs()
        {
            // The drive takes all eight inputs; those this mechanics does not use are sent as 0.
            editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + 1] = mechanicsId;
            // Inputs 2 to 8 are reset to 0 before the used ones are written, so values left from
            // an earlier Apply don't carry over.
            for (int number = 2; number <= 8; number++)
                editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + number] = 0;
            // Row i goes to the key numbered inputNumbers[i]. With inputNumbers {2, 3, 4, 5}, for
            // example, inputs[1] is written to DEVICE_MECHVAR3.
            for (int i = 0; i < inputNumbers.Length; i++)
                editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + inputNumbers[i]] = (ushort)inputs[i].Value;
            if (sendsUnit)
                editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + 6] = (ushort)unitCombo.SelectedIndex;
            SetScalingFractions(multiplicationFactors[0].Text, multiplicationFactors[1].Text, multiplicationFactors[2].Text);
        }

        /// <summary>
        /// Sets the text and value forms of the fractions from the multiplication factors and the unit.
        /// </summary>
        protected void SetScalingFractions(string positionMF, string velocityMF, string accelerationMF)
        {
            // The text form carries the unit name, so "mm" gives "mm/s" and "mm/s2". The value
            // form carries only the index code, for example "2", for all three.
            string unit = (string)unitCombo.SelectedItem;
            string unitCode = unitCombo.SelectedIndex.ToString(CultureInfo.InvariantCulture);
            scalingFractionsAsText = new ScalingFractions
            {
                positionMF = positionMF, positionUnits = unit,
                velocityMF = velocityMF, velocityUnits = unit + "/s",
                accelerationMF = accelerationMF, accelerationUnits = unit + "/s2"
            };
            scalingFractionsAsValue = new ScalingFractions
            {
                positionMF = positionMF, positionUnits = unitCode,
                velocityMF = velocityMF, velocityUnits = unitCode,
                accelerationMF = accelerationMF, accelerationUnits = unitCode
            };
        }

        /// <summary>
        /// Computes the factors and sends them with the inputs; factors that cannot be computed are
        /// refused with a message. Factors computed from the inputs are normalized and reduced first.
        /// </summary>
        public override void ApplyScaling()
        {
            PopulateUserInputs();
            foreach (Func<IDictionary<string, ushort>, double> trafo in trafoFactors)
                trafo(editingMechanicalInputs);
            ScalingFactors<double> factors = presenter.CalculateScalingFactors(editingMechanicalInputs);
            isInvalidFactors = presenter.HasInvalidFactors(factors);
            // When the factors are invalid, nothing is sent and IsApplied and IsDirty keep their
            // values.
            if (isInvalidFactors)
            {
                ShowMessage(Resources.INVALID_SCALING_FACTORS_Text, MessageBoxIcon.Error, MessageBoxButtons.OK);
                return;
            }
            if (inputNumbers != null)
            {
                string normalizedFactors;
                // The normalized text that comes back is not used; only the normalized factors go
                // on to the reduction.
                if (presenter.NeedsNormalization(factors))
                    factors = presenter.GetNormalizedScalingFactor(factors, out normalizedFactors);
                scalingFactors = presenter.GetReducedScalingFactors(factors);
                if (OnScalingFactorsUpdated != null)
                    OnScalingFactorsUpdated(scalingFactors);
            }
            // The inputs are sent in both modes, after the factors have been reported in the
            // input-number mode.
            sendScaling(editingMechanicalInputs);
            IsApplied = true;
            IsDirty = false;
        }

        public override void EnableInputControls(bool enable)
        {
            isActivePanel = enable;
            // The factor text boxes are not enabled or disabled here.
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
            // Each row takes the current RowCount, so rows appear in the order of the calls.
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, layout.RowCount);
            layout.Controls.Add(control, 1, layout.RowCount);
            layout.RowCount++;
        }
    }
}
