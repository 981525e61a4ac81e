namespace ScopeGUI.Architecture
{
    /// <summary>
    /// The scope services that the views ask for, run through the ExtraDataPM service attributes.
    /// </summary>
    public interface IScopeServices
    {
        event System.EventHandler<PrepareToExecuteEventArgs> PrepareToExecute;

        event System.EventHandler<ScopeStateEnableEventArgs> ProcessKeepTrace;

        void PrepareStartAcquisition();

        void StartAcquisition();

        void StopAcquisition();

        void ConfigureScope();

        void ForceTriggerStart();
    }
}
