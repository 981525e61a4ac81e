/*
 * Holds a set of PrintableData keyed by Id and, on request, hands the whole set to an
 * IDataToPrintProvider, which turns it into printable text. Titles are also resolved through that
 * same provider. Adding a duplicate id or removing an unknown one is ignored without error, and an
 * empty set yields an empty string without consulting the provider.
 */
using System;
using System.Collections.Generic;

namespace SYSATIX.PrintManager.Services
{
    public class DataToPrintManager
    {
        #region constants declarations

        protected const String _FunctionNameDataToPrintManager = "DataToPrintManager";
        protected const String _FunctionNameAddDataToPrintId = "AddDataToPrintId";
        protected const String _FunctionNameRemoveDataToPrintId = "RemoveDataToPrintId";

        protected const String _ParameterNameMyDataToPrintProvider = "myDataToPrintProvider";

        protected const String _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const String _ErrorMsgDataToPrintIdAlreadyRegistered = "{0}-{1} : this printable data id is already registered : \"{2}\".";
        protected const String _ErrorMsgDataToPrintIdNotRegistered = "{0}-{1} : this printable data id is already registered : \"{2}\".";

        #endregion

        #region private fields declarations
    
        /// <summary>
        /// Set once in the constructor; both GetDatasToPrint and GetDataToPrintTitle depend on it.
        /// </summary>
        private readonly IDataToPrintProvider dataToPrintProvider;
        /// <summary>
        /// Keyed by PrintableData.Id, so the set holds at most one entry per id.
        /// </summary>
        private readonly Dictionary<String, PrintableData> dataIds = new Dictionary<String, PrintableData>();

        #endregion

        public DataToPrintManager(IDataToPrintProvider myDataToPrintProvider)
        {
            dataToPrintProvider = myDataToPrintProvider;
        }

        /// <summary>
        /// If the id is already present, the first object stays registered and the new one is
        /// dropped rather than replacing it; a null Id makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public void AddDataToPrintId(PrintableData printableData)
        {
            Boolean alreadyRegistered = dataIds.ContainsKey(printableData.Id);
            if (alreadyRegistered == false)
            {
                dataIds.Add(printableData.Id, printableData);
            }
        }

        /// <summary>
        /// Removing an id that is not present does nothing; the count test only skips the lookup
        /// when the set is empty.
        /// </summary>
        public void RemoveDataToPrintId(String dataId)
        {
            if (dataIds.Count > 0)
            {
                Boolean exists = dataIds.ContainsKey(dataId);
                if (exists == true)
                {
                    dataIds.Remove(dataId);
                }
            }
        }

        public void ClearDataToPrintIdList()
        {
            dataIds.Clear();
        }

        /// <summary>
        /// Example: with no registered ids this returns String.Empty and the provider is not
        /// called; with two ids, the whole dictionary is passed and the provider's string is
        /// returned as is.
        /// </summary>
        public String GetDatasToPrint()
        {
            
            String result = String.Empty;
            int dataIdsCount = dataIds.Count;

            if (dataIdsCount > 0)
            {
                result = dataToPrintProvider.GetDataToPrint(dataIds);
            }

            return result;
        }

        /// <summary>
        /// Passed straight to the provider, so the result is whatever it returns, including null.
        /// </summary>
        public String GetDataToPrintTitle(String titleId)
        {
            return dataToPrintProvider.GetDataToPrintTitle(titleId);
        }
    }
}
