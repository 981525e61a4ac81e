using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries
{
    /// <summary>
    /// Used by the _ExtPSGridGrouping control to store rowElement and its cellElements.
    /// </summary>
    /// 

    internal sealed class RowCellDictionary
    {
        #region fields
        // Dictionary of cell elements ( cell of a row )
        private Dictionary<string, CellElement> m_Dictionary;
        #endregion

        #region Ctors
        public RowCellDictionary()
        {
            // Cell elements of one row, keyed by string. The dictionary is exposed directly, so
            // callers change it in place.
            m_Dictionary = new Dictionary<string, CellElement>();
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Dictionary of cell elements ( cell of a row )
        /// </summary>
        public Dictionary<string, CellElement> Dictionary
        {
            get
            {
                return this.m_Dictionary;
            }
        }
        #endregion
    }
}
