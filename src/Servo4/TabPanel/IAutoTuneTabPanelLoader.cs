namespace Servo4.TabPanel
{
    /// <summary>
    /// The auto-tune tab, as its sub-panels see it: it shows the sub-panel of a tuning method.
    /// </summary>
    public interface IAutoTuneTabPanelLoader
    {
        void SelectAutoTune(AutotuneMethod newAutoTune);

        bool IsAutotuneMethodSupported(AutotuneMethod autotuneMethod);
    }
}
