/*
 * Builds the display label for a parameter as its Id, then " > ", then the displayed value of its
 * LongLabel attribute, falling back to ShortLabel when LongLabel shows empty.
 */
using System.Windows.Forms;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
	internal class CommonUtils
	{
		internal static string BuildParameterLabel(IParameter parameter)
		{
            string paramLabel;
            IExtendedAttribute labelAttrib = parameter.GetAttribute("LongLabel");
            if (string.IsNullOrEmpty(labelAttrib.AsDisplayedValue()))
            {
                labelAttrib = parameter.GetAttribute("ShortLabel");
                paramLabel = labelAttrib.AsDisplayedValue();
            }
            else
            {
                paramLabel = labelAttrib.AsDisplayedValue();
            }
            // Example: Id "P1" with an empty LongLabel and ShortLabel "Temp" gives "P1 > Temp".
            return parameter.Id + " > " + paramLabel;
		}
	}
}
