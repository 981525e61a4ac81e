/*
 * Holds a representation's id and the attributes supplying its label and bitmap file name. Values
 * are set once in the constructor and exposed read-only.
 */
using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Panels.TreeViewScreenPanelSettings
{
	internal sealed class RepresentationSetting
	{
		public RepresentationSetting(string reprIdentifier, IExtendedAttribute labelAttr, IExtendedAttribute bitmapFileNameAttr)
		{
			Id = reprIdentifier;
			LabelAttr = labelAttr;
			BitmapFileNameAttr = bitmapFileNameAttr;
		}

		public string Id { get; private set; }

		public IExtendedAttribute LabelAttr { get; private set; }

		public IExtendedAttribute BitmapFileNameAttr { get; private set; }
	}
}
