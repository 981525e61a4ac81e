/*
 * Mechanics panel for mechanics 6 that declares four labelled inputs with indices 2 to 5.
 * CreateHMIPresenter records the id in panelId before it builds the presenter and attaches the
 * presenter's scaling method and its position, velocity and acceleration factor methods.
 */
using GUILibraryInterfaces.UIPresenter;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Mechanics panel of the spindle axis (mechanics 6).
    /// </summary>
    public class SpindleAxisPanel : MechanicsInputsPanel
    {
        public SpindleAxisPanel()
            : base(6, new[] { "Belt type", "Ratio, input side", "Ratio, output side", "Spindle pitch" },
                new[] { 2, 3, 4, 5 }, true)
        {
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            panelId = id;
            SpindleAxisHMIPresenter presenter = new SpindleAxisHMIPresenter(this);
            return Attach(presenter, presenter.ApplyScaling, presenter.CalculatePositionTrafoFctor,
                presenter.CalculateVelocityTrafoFactor, presenter.CalculateAccelerationTrafoFactor);
        }
    }
}
