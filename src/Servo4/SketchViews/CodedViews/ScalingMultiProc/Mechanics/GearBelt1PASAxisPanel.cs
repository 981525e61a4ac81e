/*
 * Mechanics panel for mechanics 4 that declares four labelled inputs with a matching list of four
 * indices. CreateHMIPresenter stores the id in panelId, then passes the new presenter's scaling
 * method and its position, velocity and acceleration factor methods to Attach.
 */
using GUILibraryInterfaces.UIPresenter;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Mechanics panel of the gear belt linear axis (mechanics 4).
    /// </summary>
    public class GearBelt1PASAxisPanel : MechanicsInputsPanel
    {
        public GearBelt1PASAxisPanel()
            : base(4, new[] { "Transmission", "Transmission denominator", "Transmission numerator", "Engineering unit" },
                new[] { 2, 3, 4, 5 }, false)
        {
        }

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            panelId = id;
            GearBelt1PASAxisHMIPresenter presenter = new GearBelt1PASAxisHMIPresenter(this);
            return Attach(presenter, presenter.ApplyScaling, presenter.CalculatePositionTrafoFctor,
                presenter.CalculateVelocityTrafoFactor, presenter.CalculateAccelerationTrafoFactor);
        }
    }
}
