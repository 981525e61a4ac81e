/*
 * Mechanics panel for mechanics 10 with a single input, given index 5 in the list passed to the
 * base. CreateHMIPresenter records the id in panelId, then attaches the new presenter's scaling
 * method and its position, velocity and acceleration factor methods.
 */
using GUILibraryInterfaces.UIPresenter;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Mechanics panel of the linear motor (mechanics 10).
    /// </summary>
    public class LinearMotorPanel : MechanicsInputsPanel
    {
        public LinearMotorPanel()
            : base(10, new[] { "Pole pair pitch" },
                new[] { 5 }, true)
        {
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            panelId = id;
            LinearMotorHMIPresenter presenter = new LinearMotorHMIPresenter(this);
            return Attach(presenter, presenter.ApplyScaling, presenter.CalculatePositionTrafoFctor,
                presenter.CalculateVelocityTrafoFactor, presenter.CalculateAccelerationTrafoFactor);
        }
    }
}
