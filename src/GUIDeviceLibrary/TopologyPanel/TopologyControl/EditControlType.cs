namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    /// <summary>
    /// Types de contrôles pour l'édition d'une TopologyData.
    /// </summary>
    public enum EditControlType
    {
        /// <summary>
        /// Kinds of edit control for a topology data value.
        /// </summary>
        ComboBox = 0,
        TextBox = 1,
        CheckBox = 2,
        Label = 3
    }
}
