namespace Servo4SketchViewBusinessPresenters.Scaling
{
    /// <summary>
    /// Quantity whose user unit is looked up for a mechanics.
    /// </summary>
    public enum ResolutionType
    {
        Position,
        Velocity,
        Acceleration
    }
}
