#region Header
// Titre        :	IPrintManagerPort.cs
// Description  :	interface for PrintManagerPorts.
#endregion
#region Using Directives
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using SYSATIX.PrintManager.Services;
#endregion
namespace SYSATIX.PrintManager.Architecture
{
    /// <summary>
    /// Interface for PrintManagerPorts.
    /// </summary>
    public interface IPrintManagerPort : IFunctionalPort
    {
        /// <summary>
        /// Registers a printable data model from a file.
        /// </summary>
        /// <param name="theModelId">Id of the model to provide a printable elements.</param>
        /// <param name="theProvider">Provider of the data to print element.</param>
        /// <param name="theDescriptionFile">Description file for printable element.</param>
        void RegisterPrintableDataModelFromFile(string theModelId, IDataToPrintProvider theProvider, string theDescriptionFile, string contextId);
        /// <summary>
        /// Registers a printable data model from an XML string buffer.
        /// </summary>
        /// <param name="theModelId">Id of the model to provide a printable elements.</param>
        /// <param name="theProvider">Provider of the DataToPrint methods.</param>
        /// <param name="theDescriptionBuffer">Description buffer with string format for printable element.</param>
        void RegisterPrintableDataModelFromBuffer(string theModelId, IDataToPrintProvider theProvider, string theDescriptionBuffer, string contextId);
        /// <summary>
        /// Registers a printable data model from an XML string buffer.
        /// </summary>
        /// <param name="moduleId">MOdule id.</param>
        /// <param name="theModelId">Id of the model to provide a printable elements.</param>
        /// <param name="theProvider">Provider of the DataToPrint methods.</param>
        /// <param name="theDescriptionBufferFilePath">Printable definition file path for theDescriptionBuffer file.</param>
        void RegisterPrintableDataModelFromBuffer(string moduleId, string theModelId, IDataToPrintProvider theProvider, string theDescriptionBufferFilePath, string contextId);
        /// <summary>
        /// Unregisters a printable data model.
        /// </summary>
        /// <param name="theModelId">Id of the printable data model to unregister.</param>
        void UnregisterPrintableDataModel(string theModelId);
        /// <summary>
        /// Unregisters a printable data model.
        /// </summary>
        /// <param name="theModelId">Id of the printable data model to unregister.</param>
        /// <param name="contextId">Id of the printable data model context.</param>
        void UnregisterPrintableDataModel(string theModelId, string contextId);
        /// <summary>
        /// Sets the printable data hierarchy.
        /// </summary>
        /// <param name="thePrintableDataHierarchyDescriptionFile">Printable data hierarchy description file.</param>
        void SetPrintableDataHierarchy(string thePrintableDataHierarchyDescriptionFile);
        /// <summary>
        /// Adds printable data properties.
        /// </summary>
        /// <param name="thePrintableDataPropertiesDescriptionFile">Printable data properties description file.</param>
        void AddPrintableDataPropertiesFromFile(string thePrintableDataPropertiesDescriptionFile);
        /// <summary>
        /// Adds printable data properties from buffer.
        /// </summary>
        /// <param name="thePrintableDataPropertiesDescriptionBuffer">Printable data properties description buffer.</param>
        void AddPrintableDataPropertiesFromBuffer(string thePrintableDataPropertiesDescriptionBuffer);
        /// <summary>
        /// Activates the context corresponding to the given Id.
        /// </summary>
        /// <param name="contextId">Context Id.</param>
        void ActivateContext(string contextId);
        /// <summary>
        /// Restores the previous activated context.
        /// </summary>
        void RestorePreviousContext();
    }
}
