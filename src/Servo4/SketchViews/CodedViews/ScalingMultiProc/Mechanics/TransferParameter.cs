namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Prefix of the mechanical input keys: "DEVICE_MECHVAR" followed by the input number 1 to 8.
    /// </summary>
    static class TransferParameter
    {
        public const string DEVICE_MECHVAR = "DEVICE_MECHVAR";
    }
}
