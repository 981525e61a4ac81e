/*
 * Mechanics panel for mechanics 9 that declares six inputs. CreateHMIPresenter records the id in
 * panelId, then attaches the new presenter's scaling method and its position, velocity and
 * acceleration factor methods.
 */
using GUILibraryInterfaces.UIPresenter;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Mechanics panel of the rotary table (mechanics 9).
    /// </summary>
    public class RotaryTablePanel : MechanicsInputsPanel
    {
        /// <summary>
        /// The six labels come with six indices, which skip 6, so both arrays keep the same length.
        /// </summary>
        public RotaryTablePanel()
            : base(9, new[] { "Relevance", "Motor gear numerator", "Motor gear denominator", "Load gear (radius)", "Unit multiplier numerator", "Unit multiplier" },
                new[] { 2, 3, 4, 5, 7, 8 }, true)
        {
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            panelId = id;
            RotaryTableHMIPresenter presenter = new RotaryTableHMIPresenter(this);
            return Attach(presenter, presenter.ApplyScaling, presenter.CalculatePositionTrafoFctor,
                presenter.CalculateVelocityTrafoFactor, presenter.CalculateAccelerationTrafoFactor);
        }
    }
}
