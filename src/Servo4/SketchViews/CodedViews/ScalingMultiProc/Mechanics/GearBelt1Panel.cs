/*
 * Mechanics panel for mechanics 3 that declares four labelled inputs with a matching list of
 * indices 2 to 5. CreateHMIPresenter records the id in panelId before it builds the presenter and
 * attaches the presenter's scaling and factor methods.
 */
using GUILibraryInterfaces.UIPresenter;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Mechanics panel of the gear and belt drive (mechanics 3).
    /// </summary>
    public class GearBelt1Panel : MechanicsInputsPanel
    {
        public GearBelt1Panel()
            : base(3, new[] { "Load type", "Gear ratio, motor side", "Gear ratio, load side", "Belt pulley diameter" },
                new[] { 2, 3, 4, 5 }, true)
        {
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            panelId = id;
            GearBelt1HMIPresenter presenter = new GearBelt1HMIPresenter(this);
            return Attach(presenter, presenter.ApplyScaling, presenter.CalculatePositionTrafoFctor,
                presenter.CalculateVelocityTrafoFactor, presenter.CalculateAccelerationTrafoFactor);
        }
    }
}
