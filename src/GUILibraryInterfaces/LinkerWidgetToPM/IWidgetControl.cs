using System.Collections.Generic;

using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Architecture;

namespace GUILibraryInterfaces.LinkerWidgetToPM
{
	/// <summary>
	/// This Interface indicates that a component is a graphic widget which can receive and send some properties.
	/// It is the generic type for all widgets
	/// </summary>
	public interface IWidgetControl
	{
        /// <summary>
        /// Retrieves all widget properties and its definition from infrastructure
        /// </summary>
        /// <returns></returns>
        Dictionary<string, PropertyModel> GetAttributesPropertiesList();
        
		/// <summary>
		/// Register new subscriber
		/// </summary>
        /// <param name="handlerIUIChanged"></param>
        void SetPropertiesSubscriber(IUIHandler handlerIUIChanged);

        /// <summary>
        /// Set property value
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Value</param>
        void SetPropertyValue(string propertyName, object propertyValue);

        /// <summary>
        /// Get property value
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        object GetPropertyValue(string propertyName);
    }
}
