using System;
using ParametersManager;
using ParametersManager.Descriptors.DataTypes;

namespace ScopeGUI
{
    /// <summary>
    /// Representing a parameter which is identified by an Id contained into a Path
    /// </summary>
    public interface IParameterInfo
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        String Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the display value.
        /// </summary>
        /// <value>The display value.</value>
        String DisplayValue
        {
            get;
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>The type of the data.</value>
        IDataType DataType
        {
            get;
        }

        /// <summary>
        /// Gets the long label.
        /// </summary>
        /// <value>The long label.</value>
        String LongLabel
        {
            get;
        }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        String DeviceName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>The path.</value>
        String Path
        {
            // Holds segments separated by '|'; the controller requires MDL, CFG and PRM tags in
            // it.
            get;
        }

        /// <summary>
        /// Gets or sets the tool tip.
        /// </summary>
        /// <value>The tool tip.</value>
        String Tooltip
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the unit of the value, such as "mA" or "dBm"
        /// </summary>
        /// <value>The unit.</value>
        String Unit
        {
            get;
        }

        /// <summary>
        /// Gets the channel parameter caption.
        /// </summary>
        /// <param name="itemIndex">Index of the item : Name or Description</param>
        /// <returns></returns>
        string ParameterCaption(Int32 itemIndex);
    }
}
