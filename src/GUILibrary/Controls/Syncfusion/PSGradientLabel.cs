namespace GUILibrary.Controls.Syncfusion
{
    /// <summary>
    /// Gradient label of the widget library.
    /// </summary>
    public class PSGradientLabel : global::Syncfusion.Windows.Forms.Tools.GradientLabel
    {
    }
}
