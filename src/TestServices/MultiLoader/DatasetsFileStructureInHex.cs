using System;
using System.Collections.Generic;

namespace TestServices.MultiLoader
{
    /// <summary>
    /// Holds dataset counts and per-dataset attribute values as strings; all fields start null and
    /// must be filled before use.
    /// </summary>
    class DatasetsFileStructureInHex
    {
        ///<summary>
        ///No. of datasets available
        ///</summary>
        public String NoOfDataSetsAvaialable = null;
        ///<summary>
        ///No of attributes in a single dataset
        ///</summary>
        public String NoOfAttributesInDataSet = null;
        ///<summary>
        ///Dataset No and the corresponding attribute values till the end of the dataset
        ///</summary>
        public Dictionary<String, string> DataSetNumbersWithAttributeValues = null;
    }
}
