#region Header
// Titre        :	PrintableData.cs
// Description  :   Primitive element composing a printable data set.
#endregion
#region Using Directives
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using SYSATIX.PrintManager.Architecture;
#endregion
namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// Primitive element composing a printable data set.
    /// </summary>
    public class PrintableData : PrintableDataElement
    {
        #region Constants
        /// <summary>
        /// Class name of the printable data
        /// </summary>
        protected const string _FunctionNamePrintableData = "PrintableData";
        /// <summary>
        /// DataToPrintManager parameter.
        /// </summary>
        protected const string _ParameterNameMyDataToPrintManager = "myDataToPrintManager";
        #endregion
        #region Attributes
        /// <summary>
        /// Data to print manager.
        /// </summary>
        private readonly DataToPrintManager dataToPrintManager;
        /// <summary>
        /// Identifier of the data provider.
        /// </summary>
        private readonly string providerId;
        /// <summary>
        /// Identifier of the datasource
        /// </summary>
        private readonly string dataSourceId;
        /// <summary>
        /// Identifier of the representation
        /// </summary>
        private readonly string representationId;


        /// <summary>
        /// Filters dataset
        /// </summary>
        private List<FilterDataSet> filterDataSet;

        #endregion
        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="myId">Identifier of the element.</param>
        /// <param name="myProviderId">Identifier of the data provider (the element identifier when empty).</param>
        /// <param name="myTitleId">Identifier of the printable element title.</param>
        /// <param name="myDataSourceId">Identifier of the data source (used for filtering).</param>
        /// <param name="myRepresentationId">Identifier of the data representation (used for filtering).</param>
        /// <param name="myOwner">Owner of the element.</param>
        /// <param name="myDataToPrintManager">Data to print manager to inform when the selection change.</param>
        public PrintableData(string myId, string myProviderId, string myTitleId,
            string myDataSourceId, string myRepresentationId, 
            PrintableDataSet myOwner, DataToPrintManager myDataToPrintManager) :
            base(myId, myTitleId, myOwner)
        {
            // The manager is stored unchecked, and a null manager will throw on the first
            // selection change.
            dataToPrintManager = myDataToPrintManager;
            providerId = myProviderId;
            dataSourceId = myDataSourceId;
            representationId = myRepresentationId;

            // An empty or null provider identifier falls back to the element identifier. For
            // example, ("Graph1", "", ...) gives ProviderId "Graph1".
            if (String.IsNullOrEmpty(myProviderId) == true)
            {
                providerId = myId;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reacts to the IsSelected flag change.
        /// </summary>
        /// <param name="changeSourceElement">Element where modification appears.</param>
        protected override void ReactToSelectedStateChange(PrintableDataElement changeSourceElement)
        {
            // The manager is told on every selection change. Adding passes the whole element so
            // its provider and filters can be read later, but removing passes only the identifier.
            if (IsSelected == true)
            {
                dataToPrintManager.AddDataToPrintId(this);
            }
            else
            {
                // Removal is by identifier, so the manager matches entries on Id.
                dataToPrintManager.RemoveDataToPrintId(Id);
            }
        }

        #endregion
        #region Properties
        /// <summary>
        /// Identifier of the data provider.
        /// </summary>
        public string ProviderId
        {
            get { return providerId; }
        }

        /// <summary>
        /// Identifier of the datasource
        /// </summary>
        public string DataSourceId
        {
            get { return dataSourceId; }
        }

        /// <summary>
        /// Identifier of the representation
        /// </summary>
        public string RepresentationId
        {
            get { return representationId; }
        }

        #endregion

        #region Methods (Filters)

        /// <summary>
        /// Add a filter
        /// </summary>
        /// <param name="filterData"></param>
        public void AddFilterDataset(FilterDataSet filterData)
        {
            // The list is created lazily, so an element without filters keeps no list.
            // GetFiltersForPrint covers the null case.
            if (filterDataSet == null)
            {
                filterDataSet = new List<FilterDataSet>();
            }

            // Duplicates are kept in the list as added, and they are only merged when read back
            // for printing.
            filterDataSet.Add(filterData);
        }


        /// <summary>
        /// Returns all filters
        /// </summary>
        public Dictionary<string, string> GetFiltersForPrint()
        {
            // A new dictionary is built on every call, so callers can change it without touching
            // the stored filters. With no filters added, the result is empty and never null.
            Dictionary<string, string> filters = new Dictionary<string, string>();

            if (filterDataSet != null)
            {
                foreach (FilterDataSet filterData in filterDataSet)
                {
                    // The indexer overwrites rather than throwing, so when two filters share an
                    // attribute the one added last wins. For example, adding ("Zone","A") then
                    // ("Zone","B") gives {Zone: B}. A null FilterAttribute would throw here.
                    filters[filterData.FilterAttribute] = filterData.FilterValue;
                }
            }

            return filters;
        }

        #endregion

    }
}
