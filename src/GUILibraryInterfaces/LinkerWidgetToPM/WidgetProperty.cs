namespace GUILibraryInterfaces.LinkerWidgetToPM
{
    /// <summary>
    /// This structure defines all required information to identify a property related to a widget 
    /// </summary>
    public struct WidgetProperty
    {
        /// <summary>
        /// Readonly fields keep the struct unchanged after creation. Default struct equality
        /// compares these fields, which lets it serve as a dictionary key, as
        /// IHMIPresenter.Initialize uses it.
        /// </summary>
        private readonly string propertyName;
        private readonly IWidgetControl widget;

        /// <summary>
        /// Public structure constructor
        /// </summary>
        /// <param name="widgetConrol">Sof the widget where property is linked</param>
        /// <param name="graphicPropertyName">Name of the property in the widget</param>
        public WidgetProperty(IWidgetControl widgetConrol, string graphicPropertyName)
        {
            widget       = widgetConrol;
            propertyName = graphicPropertyName;
        }

        public IWidgetControl Widget
        {
            get { return widget;}
        }

        public string PropertyName
        {
            get { return propertyName; }
        }
    }
}
