/*
 * Mechanics panel for mechanics 0 whose six inputs are used directly as the numerators and
 * denominators of the scaling factors. PopulateUserInputs copies them into scalingFactors and sets
 * the scaling fractions. The scaling action attached in CreateHMIPresenter passes those stored
 * fields to the presenter, so it applies whatever the last PopulateUserInputs call stored.
 */
using GUILibraryInterfaces.UIPresenter;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Mechanics panel where the user types the scaling factors themselves (numerator and
    /// denominator for position, velocity and acceleration) with the user units.
    /// </summary>
    public class UserDefinitonPanel : MechanicsInputsPanel
    {
        private const ushort MechanicsId = 0;
        private static readonly string[] FactorLabels =
        {
            "Position numerator", "Position denominator", "Velocity numerator",
            "Velocity denominator", "Acceleration numerator", "Acceleration denominator"
        };

        public UserDefinitonPanel() : base(MechanicsId, FactorLabels, null, false)
        {
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            panelId = id;
            UserDefinitionHMIPresenter presenter = new UserDefinitionHMIPresenter(this);
            // The lambda ignores its argument and passes the stored fractions and factors instead.
            return Attach(presenter, mechanicalInputs => presenter.ApplyScaling(scalingFractionsAsValue, scalingFactors, MechanicsId));
        }

        public override void PopulateUserInputs()
        {
            // The mechanics variable entry records this panel's id 0.
            editingMechanicalInputs[TransferParameter.DEVICE_MECHVAR + 1] = MechanicsId;
            // inputs[i] follows the order of FactorLabels: position, velocity, then acceleration,
            // each as numerator and then denominator.
            scalingFactors = new ScalingFactors<int>
            {
                posNumerator = (int)inputs[0].Value, posDenominator = (int)inputs[1].Value,
                velNumerator = (int)inputs[2].Value, velDenominator = (int)inputs[3].Value,
                accNumerator = (int)inputs[4].Value, accDenominator = (int)inputs[5].Value
            };
            // Each of the three scaling fractions is set to 1.
            SetScalingFractions("1", "1", "1");
        }
    }
}
