/*
 * Holds one tab's identifier, order, label and tooltip attributes, background image and
 * default-selection flag, all fixed by the constructor since every setter is private.
 */
namespace ExtGUILibrary.Panels.TreeViewScreenPanelSettings
{
    internal sealed class TabSetting
    {
        public TabSetting(string tabIdentifier, ushort tabOrder, ParametersManager.Valorizations.Attributes.IExtendedAttribute tabLabelAttr, ParametersManager.Valorizations.Attributes.IExtendedAttribute tabTooltipAttr, string treeViewBackgroundImage, bool defaultSelected)
        {
            Id = tabIdentifier;
            Order = tabOrder;
            LabelAttr = tabLabelAttr;
            TooltipAttr = tabTooltipAttr;
            TreeViewBackgroundImage = treeViewBackgroundImage;
            DefaultSelected = defaultSelected;
        }

        /// <summary>
        /// Label and tooltip are kept as attribute objects rather than strings, so callers read
        /// their value when they need it.
        /// </summary>
        public ParametersManager.Valorizations.Attributes.IExtendedAttribute LabelAttr { get; private set; }

        public ParametersManager.Valorizations.Attributes.IExtendedAttribute TooltipAttr { get; private set; }

        public ushort Order { get; private set; }

        public string Id { get; private set; }

        public string TreeViewBackgroundImage { get; private set; }

        public bool DefaultSelected { get; private set; }
    }
}
