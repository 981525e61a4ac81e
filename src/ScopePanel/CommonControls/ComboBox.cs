namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The combo box of the scope widgets.
    /// </summary>
    public class ComboBox : System.Windows.Forms.ComboBox
    {
    }
}
