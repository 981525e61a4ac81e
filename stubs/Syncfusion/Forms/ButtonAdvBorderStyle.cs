// Stands in for Syncfusion's ButtonAdvBorderStyle: the border a ButtonAdv draws.
namespace Syncfusion.Windows.Forms
{
    public enum ButtonAdvBorderStyle
    {
        None,
        Solid,
        Dotted,
        FixedSingle,
        FixedSingleSunken,
        FlatThin,
        InsetFlat,
        InsetPressed,
        InsetShadow,
        Out,
        Sunken,
        Rounded,
        RoundedThickFocused,
        RoundedThickFocusedPressed,
        SinglePlusThin,
        SingleThick,
        Office2007Button
    }
}
