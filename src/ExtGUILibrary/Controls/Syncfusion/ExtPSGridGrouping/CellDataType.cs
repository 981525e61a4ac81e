/*
 * Captures the data type of an extended attribute model at construction and exposes it read-only;
 * nothing else of the attribute is kept.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    internal sealed class CellDataType
    {
        private readonly IDataType m_PSType;




        #region ctor
        /// <summary>
        /// A null attribModel throws here, since DataType is read at once.
        /// </summary>
        public CellDataType(IExtendedAttribute attribModel)

        {
            // Keeps only the data type.
            m_PSType = attribModel.DataType;
        }
        #endregion

        #region Public property
        /// <summary>
        /// Attribute data type Ie.Int32
        /// </summary>
        public IDataType DataType
        {
            get { return m_PSType; }
        }
        #endregion
    }
}
