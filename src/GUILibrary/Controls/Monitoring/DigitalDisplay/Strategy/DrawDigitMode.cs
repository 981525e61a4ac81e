namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// How a digit of a digital display is drawn
    /// </summary>
    public enum DrawDigitMode
    {
        /// <summary>
        /// Seven segments
        /// </summary>
        Seven
    }
}
