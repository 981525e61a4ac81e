namespace Servo4.TabPanel
{
    /// <summary>
    /// The tuning methods that the auto-tune tab offers.
    /// </summary>
    public enum AutotuneMethod
    {
        easy,
        comfort,
        autoMachineCycle1,
        autoMachineCycle2
    }
}
