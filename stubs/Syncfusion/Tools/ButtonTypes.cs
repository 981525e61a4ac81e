// Stands in for Syncfusion's ButtonTypes: the kind of a ButtonAdv (Repeat raises Click again and again while held down).
namespace Syncfusion.Windows.Forms.Tools
{
    public enum ButtonTypes
    {
        Normal,
        Pushbutton,
        Repeat,
        Pin,
        PinOff
    }
}
