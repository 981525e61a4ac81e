namespace RENLAVO.SysDev.Architecture
{
    /// <summary>Interface of the system device, as the device views and the topology panels see it. </summary>
    public interface ISystemDevice : IDeviceBrick
    {
        /// <summary>Raised when a topology has been applied. </summary>
        event TopologyApplied TopologyApplied;

        /// <summary>Indicates if the topology is initialized. </summary>
        bool IsTopologyInitialized
        {
            get;
        }

        /// <summary>Indicates if the system device is in synchronized mode. </summary>
        bool IsInSynchroMode
        {
            get;
        }

        /// <summary>Indicates if the DTM runs in a PS3 FDT frame. </summary>
        bool IsPS3FDT();

        /// <summary>Prepares the topology for edition. </summary>
        /// <param name="creationModeActivated">true in topology creation mode</param>
        void PrepareForEditTopology(bool creationModeActivated);

        /// <summary>Applies (or cancels) the edited topology. </summary>
        /// <param name="activated">true to apply the edited topology</param>
        void ApplyTopology(bool activated);
    }
}
