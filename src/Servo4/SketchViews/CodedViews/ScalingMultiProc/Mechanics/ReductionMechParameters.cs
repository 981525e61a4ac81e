namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Drive parameters written by a scaling; their names are the keys of the apply request.
    /// </summary>
    enum ReductionMechParameters
    {
        MOTION_USRPMF,
        MOTION_USRPPU,
        MOTION_USRVMF,
        MOTION_USRVPU,
        MOTION_USRAMF,
        MOTION_USRAPU,
        MOTION_NORMPOSNUM,
        MOTION_NORMPOSDENOM,
        MOTION_SCALSPEEDNUM,
        MOTION_SCALSPEEDDENOM,
        MOTION_SCALRAMPNUM,
        MOTION_SCALRAMPDENOM
    }
}
