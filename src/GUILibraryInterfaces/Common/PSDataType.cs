/*
 * Holds one data-type string and carries designer attributes for the "PSProperties" category;
 * DataType starts empty, and its setter stores any value, null included, without checks.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// Default Data Type
    /// </summary>
    [Browsable(true)]
    [Description("Specify the data type")]
    [Category("PSProperties")]
    [DefaultValue(0)]
    public class PSDataType
    {
        /// <summary>
        /// Gets or set data type
        /// </summary>
        [Description("Specify the data type of the control")]
        public string DataType
        {
            get { return dataType; }
            set
            {
                dataType = value;
            }
        }

        private string dataType = "";
    }
}
