using System;
using System.Collections.Generic;

namespace ScopeGUI
{
    /// <summary>
    /// Representing the interface of a Data Element
    /// </summary>
    public interface IDeviceParameter
    {
        /// <summary>
        /// Gets the metadata identifier
        /// </summary>
        /// <value>The id.</value>
        String Id
        {
            // Used as the key of the dictionary returned by GetChilds.
            get;
        }

        /// <summary>
        /// Gets or sets the parent element
        /// </summary>
        /// <value>The parent.</value>
        IDeviceParameter Parent
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the child with the given id
        /// </summary>
        /// <param name="theId"></param>
        /// <returns>child or null if not found</returns>
        IDeviceParameter GetChild(String theId);

        /// <summary>
        /// Gets all childs
        /// </summary>
        /// <returns></returns>
        Dictionary<String, IDeviceParameter> GetChilds();

        /// <summary>
        /// Adds the given child
        /// </summary>
        /// <param name="theObject"></param>
        /// <returns>True if added, false otherwise</returns>
        Boolean AddChild(IDeviceParameter theObject);

        /// <summary>
        /// Removes the child with the given id
        /// </summary>
        /// <param name="theId"></param>
        /// <returns>True if removed, false otherwise</returns>
        Boolean RemoveChild(String theId);

        /// <summary>
        /// Removes all child
        /// </summary>
        void RemoveAllChild();

    }
}
