/*
 * Keeps a table of callbacks keyed by provider id and builds printable output from a set of
 * PrintableData. For each item it calls the callback that matches the item's ProviderId and wraps
 * the returned string in a DataToPrint element, writing all of them into one XML fragment. Items
 * with no registered callback are skipped. Titles are not resolved here: GetDataToPrintTitle
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using SYSATIX.PrintManager.Services;
using SYSATIX.PrintManager;

namespace SYSATIX.PrintManager.Tools
{
    public class DataToPrintProvider : IDataToPrintProvider
    {
        #region constants declarations

        private const String _GetDataToPrintReturnXmlDataToPrintElementName = "DataToPrint";

        protected const String _FunctionNameRegisterProvider = "RegisterProvider";
        protected const String _FunctionNameGetDataToPrint = "GetDataToPrint";

        protected const String _ParameterNameId = "id";
        protected const String _ParameterNameProvider = "provider";

        protected const String _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const String _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";
        private const String _ErrorMsgPrintableDataIdNotValid = "{0}-{1} : this id for a data to print is not valid : \"{2}\"";

        #endregion

        #region public property declarations

        /// <summary>
        /// Only the initial capacity of the StringBuilder; the output is not limited to it and
        /// grows past it as needed.
        /// </summary>
        public Int32 DatasToPrintBufferDefaultLength
        {
            get
            {
                return datasToPrintBufferDefaultLength;
            }
            set
            {
                datasToPrintBufferDefaultLength = value;
            }
        }

        #endregion

        #region private field declarations

        private Int32 datasToPrintBufferDefaultLength = 1024;

        /// <summary>
        /// Holds at most one callback per provider id.
        /// </summary>
        private readonly Dictionary<String, GetDataToPrintFunction> datasToPrintProviders = new Dictionary<String, GetDataToPrintFunction>();
        
        #endregion

        #region public delegate declarations

        public delegate String GetDataToPrintFunction(String title, String dataSourceId, String representationId, Dictionary<String, String> filterSettings);

        #endregion

        /// <summary>
        /// Registering an id that already exists replaces the earlier callback, so the last
        /// registration wins, unlike DataToPrintManager, where the first one is kept.
        /// </summary>
        public void RegisterProvider(String id, GetDataToPrintFunction provider)
        {
            Boolean idAlreadyRegistered = datasToPrintProviders.ContainsKey(id);
            if (idAlreadyRegistered == true)
            {
                datasToPrintProviders[id] = provider;
            }
            else
            {
                datasToPrintProviders.Add(id, provider);
            }
        }
        
        /// <summary>
        /// An unknown id is ignored.
        /// </summary>
        public void UnregisterProvider(String id)
        {
            Boolean idAlreadyRegistered = datasToPrintProviders.ContainsKey(id);
            if (idAlreadyRegistered == true)
            {
                datasToPrintProviders.Remove(id);
            }
        }

        public String GetDataToPrint(IDictionary<String, PrintableData> dataIds)
        {
            StringBuilder datasToPringBuffer = new StringBuilder(datasToPrintBufferDefaultLength);

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = Encoding.Unicode;
            xmlWriterSettings.OmitXmlDeclaration = true;
            // A fragment conformance level lets several DataToPrint elements sit side by side
            // without one enclosing root element.
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
            XmlWriter xmlWriter = XmlWriter.Create(datasToPringBuffer, xmlWriterSettings);

            String dataToPrint = null;
            GetDataToPrintFunction getPrintableDataFunction;

            Boolean dataIdIsValid;

            // Output follows the dictionary's enumeration order of the values.
            foreach (PrintableData printableData in dataIds.Values)
            {
                // An item whose ProviderId has no callback is skipped without any error, and a
                // null ProviderId makes TryGetValue throw ArgumentNullException.
                dataIdIsValid = datasToPrintProviders.TryGetValue(printableData.ProviderId, out getPrintableDataFunction);

                if (dataIdIsValid == true)
                {
                    dataToPrint = getPrintableDataFunction(
                        printableData.Title,
                        printableData.DataSourceId,
                        printableData.RepresentationId,
                        printableData.GetFiltersForPrint());

                    xmlWriter.WriteStartElement(_GetDataToPrintReturnXmlDataToPrintElementName);
                    // The callback's string is written unescaped, so it must already be
                    // well-formed markup. Example: two callbacks that return "<a/>" and "<b/>"
                    // produce "<DataToPrint><a/></DataToPrint><DataToPrint><b/></DataToPrint>".
                    xmlWriter.WriteRaw(dataToPrint);
                    xmlWriter.WriteEndElement();
                }
            }
            
            // The writer is flushed and closed before the builder is read, so no buffered output
            // is lost from the result.
            xmlWriter.Flush();
            xmlWriter.Close();

            return datasToPringBuffer.ToString();
        }

        /// <summary>
        /// Returns null for every id, so any title resolved through this provider is null.
        /// </summary>
        public String GetDataToPrintTitle(String titleId)
        {
            return null;
        }
    }
}
