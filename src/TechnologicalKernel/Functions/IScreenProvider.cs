namespace TechnologicalKernel.Functions
{
    /// <summary>
    ///   Provides the screens of the HMI.
    /// </summary>
    public interface IScreenProvider
    {
        /// <summary>
        /// The bool returns report success.
        /// </summary>
        bool LoadUseOfScreen(string functionId);

        bool CloseHMI(string invokeId);

        void OnHmiRelease(string invokeId);

        bool BeforeCloseHMI();
    }
}
