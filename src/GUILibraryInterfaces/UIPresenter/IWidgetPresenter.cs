using System.Collections.Generic;
using KernelInterfaces.Techno;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Architecture;

namespace GUILibraryInterfaces.UIPresenter
{
    /// <summary>
    /// Interface defining  properties for Widget BusinessPresenter side
    /// </summary>
    public interface IWidgetPresenter
    {
        /// <summary>
        /// Retrieves all widget properties and its definition from infrastructure
        /// </summary>
        /// <returns></returns>
        Dictionary<string, GUILibraryInterfaces.Common.PropertyModel> GetAttributesPropertiesList();

        /// <summary>
        /// Set property value
        /// </summary>
        /// <param name="panelId"></param>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Value</param>
        void SetPropertyValue(string panelId, string propertyName, object propertyValue);

        /// <summary>
        /// Unlike SetPropertyValue, this takes no panel id, so the property is looked up by name
        /// alone.
        /// </summary>
        object GetPropertyValue(string propertyName);

    }
}
