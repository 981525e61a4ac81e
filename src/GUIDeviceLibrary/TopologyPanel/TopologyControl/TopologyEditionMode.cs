namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    /// <summary>
    /// Type de mode d'édition d'une topologie.
    /// </summary>
    public enum TopologyEditionMode
    {
        /// <summary>
        /// Creation enables the project name and resets it on ReInitialize.
        /// </summary>
        Creation = 0,
        Modification = 1,

        /// <summary>
        /// Concatenation preselects the second item of each combo box.
        /// </summary>
        Concatenation = 2,

        /// <summary>
        /// Names used by the drive topology panel: create a new topology, or view and edit the
        /// existing one.
        /// </summary>
        TOPOLOGY_CREATE_MODE = Creation,
        TOPOLOGY_VIEW_MODE = Modification
    }
}
