namespace Servo4SketchViewBusinessPresenters.Scaling.Mechanics
{
    /// <summary>
    /// HMI event names that the mechanics business presenters send to their panels.
    /// </summary>
    public static class PanelUIEvents
    {
        /// <summary>
        /// The device data refresh has ended; MechanicsBaseHMIPresenter waits for this name.
        /// </summary>
        public const string PanelUIEvent_RefreshCompleted = "REFRESH_COMPLETED";
    }
}
