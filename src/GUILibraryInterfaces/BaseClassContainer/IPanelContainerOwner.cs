namespace GUILibraryInterfaces.BaseClassContainer
{
    /// <summary>
    /// Owner side of IPanelContainer.PanelContainerOwner. Containers call RequestUnload to be
    /// closed through their owner.
    /// </summary>
    public interface IPanelContainerOwner
    {
        /// <summary>
        /// Method Called by the container when container is closed.
        /// This method saves properties in hmi persistent xml file (runState, parentPersistentId, modal, position, size)
        /// and calls Container unload methode.
        /// </summary>
        void RequestUnload();
    }
}
