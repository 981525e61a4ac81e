using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.Threading;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonDomain.HelpManager.Architecture;
using RENLAVO.FM.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.DeviceServices;
using RENLAVO.SysDev.SystemTools;
using DependenciesEngine;
using GroupHierarchyTools.Tools;
using GUIManager.Architecture;
using GUIManager.Common;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using Tools.Xml;
using SYSATIX.PrintManager.Architecture;
using SYSATIX.PrintManager.Services;
using SYSATIX.PrintManager.Tools;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Scope.Device;
using RENLAVO.SysDev.Scope.ScopeInterface;
using Tools;
using ScopeGUI.tools;

//======================================================================
#region [Namespace : RENLAVO.SysDev.Architecture]
namespace RENLAVO.SysDev.Architecture
{
  public class DeviceBrick : Brick, IDeviceBrick, IServiceOwner, IDataToPrintProvider
  {
    #region Constants

    #region _DependenciesEnginePortName
    /// <summary>
    /// Represents the id of dependencies engine port
    /// </summary>
    private const string _DependenciesEnginePortName = "DependenciesEngine";
    #endregion

    #region _FunctionsManagerPortName
    /// <summary>
    /// Represents the id of functions manager port
    /// </summary>
    private const string _FunctionsManagerPortName = "FunctionsManager";
    #endregion

    #region _ParametersManagerPortName
    /// <summary>
    /// Represents the id of parameters manager port
    /// </summary>
    private const string _ParametersManagerPortName = "ParametersManagerPort";
    private const string _IHMParametersManagerPortName = "ExtraData.ParametersManagerPort";
    #endregion

    #region _PrintManagerPortName
    /// <summary>
    /// Represents the id of print manager port
    /// </summary>
    private const string _PrintManagerPortName = "PrintManager";
    #endregion

    #region _ProtocolsManagerPortName
    /// <summary>
    /// Represents the id of protocols manager port
    /// </summary>
    private const string _ProtocolsManagerPortName = "ProtocolsManager";
    #endregion
    
    #region _SystemDevicePortName
    /// <summary>
    /// Represents the id of System Device port
    /// </summary>
    private const string _SystemDevicePortName = "ConsumedSystemDevicePort";
    #endregion

    #region _GUIManagerPortName
    /// <summary>
    /// Represents the id of GUI manager port
    /// </summary>
    private const string _GUIManagerPortName = "GUIManagerPort";
    #endregion

    #region _HelpManagerPortName
    /// <summary>
    /// Represents the id of Help manager port
    /// </summary>
    /// 
    private const string _HelpManagerPortName = "HelpManagerPort";
    #endregion

    #region ParameterListPanelId
    /// <summary>
    /// Represents the Panel Id of the ListPanel where the parameter list is displayed for the device
    /// </summary>
    protected const string ParameterListPanelId = "DeviceView.TabsPanel.ParametersListPanel";
    #endregion

    #region FaultPanelId
    /// <summary>
    /// Represents the Panel Id of the ListPanel where the parameter list is displayed for the device
    /// </summary>
    protected const string FaultPanelId = "DeviceView.TabsPanel.FaultPanel";
    #endregion

    #region MONITORING_PANEL_ID
    /// <summary>
    /// Represents the Panel Id of the Monitoring Panel
    /// </summary>
    protected const string MONITORING_PANEL_ID = "DeviceView.TabsPanel.MonitoringPanel";
    #endregion

    #region ATTR_PATH_SCOPE_FUNCTION_SUPORTED
    /// <summary>
    /// This constant represents the scope for function supported by device
    /// </summary>
    private const string ATTR_PATH_SCOPE_FUNCTION_SUPORTED = "MDL#DeviceParameters|GRP#Scope|ATB#ScopeFunctionSupported";
    #endregion

    #region _ContextXmlFileModuleValidationSchemaName
    /// <summary>
    /// Represents the name of the schema used by context xml file validation of a DD brick
    /// </summary>
    protected const string _ContextXmlFileModuleValidationSchemaName = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.context.xsd";

    /// <summary>
    /// Represents the name of the schema used by context xml file validation of a AK brick
    /// </summary>
    protected const string _ContextXmlFileAkValidationSchemaName = @".\data\Schemas\CommonFmk\ArchitectureLayer\modules.context.xsd";

    /// <summary>
    /// Represents the name of the schema used by context xml file validation of a Device brick
    /// </summary>
    protected const string _ContextXmlFileDeviceValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.Device.context.xsd";

    /// <summary>
    /// Represents the name of the schema used by context xml file validation of a System Device brick
    /// </summary>
    protected const string _ContextXmlFileSystemDeviceValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.context.xsd"; 
    #endregion

    #region _ContextXmlFileParametersManagerFilesNodeName
    /// <summary>
    /// Represents the path of the file xml node of the PM model of the device
    /// </summary>
    private const string _ContextXmlFileParametersManagerFilesNodeName = "ParametersManagerFiles/Physical";
    #endregion

    #region _ContextXmlFileExtraDataParametersManagerFilesNodeName
    /// <summary>
    /// Represents the path of the file xml node of the extra data PM model of the device
    /// </summary>
    private const string _ContextXmlFileExtraDataParametersManagerFilesNodeName = "ParametersManagerFiles/ExtraData";
    #endregion

    #region _ContextXmlFileHelpParametersManagerFilesNodeName
    /// <summary>
    /// Represents the path of the file xml node of the PM model of the device
    /// </summary>
    private const string _ContextXmlFileHelpParametersManagerFilesNodeName = "ParametersManagerFiles/Help";
    #endregion

    #region _ContextXmlFileHelpProviderFilesNodeName
    /// <summary>
    /// Represents the path of the file xml node of the extra data PM model of the device
    /// </summary>
    private const string _ContextXmlFileHelpProviderFilesNodeName = "ParametersManagerFiles/HelpProvider";
    #endregion

    #region _ContextXmlFileDeviceParametersManagerDependenciesEngineFileAttributeName
    /// <summary>
    /// Represents the path of the "file" attribute of the 'DEFile' node of the dependencies engine file of the device
    /// </summary>
    private const string _ContextXmlFileDeviceParametersManagerDependenciesEngineFileAttributeName = "file";
    #endregion

    #region _ContextXmlFileParametersManagerModelFileAttributeName
    /// <summary>
    /// Represents the path of the "file" attribute of the 'PMFile' node of the PM model file of the device
    /// </summary>
    private const string _ContextXmlFileParametersManagerModelFileAttributeName = "file";
    #endregion

    #region _ContextXmlFileParametersManagerModelCultureAttributeName
    /// <summary>
    /// Represente the name of the 'culture' attribute in the files XML context
    /// </summary>
    private const string _ContextXmlFileParametersManagerModelCultureAttributeName = "culture"; 
    #endregion

    #region _ContextXmlFileFunctionServicesListNodeName
    /// <summary>
    /// Represents the path of the function services nodes list of the device
    /// </summary>
    private const string _ContextXmlFileFunctionServicesListNodeName = "FunctionServices"; 
    #endregion

    #region _ContextXmlFileFunctionServiceNodeName
    /// <summary>
    /// Represents the path of the function service node of the device
    /// </summary>
    private const string _ContextXmlFileFunctionServiceNodeName = "FunctionService"; 
    #endregion

    #region _DeviceDataNodeName
    /// <summary>
    /// Represents the path of the device node where are saved the device's datas
    /// </summary>
    protected const string _DeviceDataNodeName = "DeviceData";
    #endregion

    #region _ParametersManagerDataNodeName
    /// <summary>
    /// Represents the path of the parameters manager datas node where are saved the device's 
    /// parameters manager datas
    /// </summary>
    protected const string _ParametersManagerDataNodeName = "ParametersManagerData";
    #endregion

    #region _ParametersManagerDataVersionAttributeName
    /// <summary>
    /// Represents the name of the version attribute of the parameters manager datas node where are saved the device's 
    /// parameters manager datas
    /// </summary>
    protected const string _ParametersManagerDataVersionAttributeName = "version";
    #endregion

    #region _ParametersManagerDataVersionAttributeDefaultValue
    /// <summary>
    /// Represents the default value of the version attribute of the parameters manager datas node where are saved the device's 
    /// parameters manager datas
    /// </summary>
    protected const string _ParametersManagerDataVersionAttributeDefaultValue = "1.0.0.0";
    #endregion

    #region _ContextXmlFileFunctionServiceAssemblyPathAttributeName
    /// <summary>
    /// Represents the path of the 'file' attribute of the 'functionService' node of the device
    /// </summary>
    private const string _ContextXmlFileFunctionServiceAssemblyPathAttributeName = "assemblyPath"; 
    #endregion

    #region _ContextXmlFileFunctionFilesListNodeName
    /// <summary>
    /// Represents the path of the function files nodes list of the device
    /// </summary>
    private const string _ContextXmlFileFunctionFilesListNodeName = "FunctionsFiles"; 
    #endregion

    #region _ContextXmlFileFunctionFileNodeName
    /// <summary>
    /// Represents the path of the function file node of the device
    /// </summary>
    private const string _ContextXmlFileFunctionFileNodeName = "FunctionFile"; 
    #endregion

    #region _ContextXmlFileFunctionFileModelFileAttributeName
    /// <summary>
    /// Represents the name of the functions model file attribute node of the device's file xml
    /// </summary>
    private const string _ContextXmlFileFunctionFileModelFileAttributeName = "functionFile.pm.file";
    #endregion

    #region _ContextXmlFileFunctionFileModelIdAttributeName
    /// <summary>
    /// Represents the name of the functions model Id attribute node of the device's file xml
    /// </summary>
    private const string _ContextXmlFileFunctionFileModelIdAttributeName = "functionFile.pm.modelId";
    #endregion

    #region _ContextXmlFileFunctionFileDependenciesFileAttributeName
    /// <summary>
    /// Represents the name of the functions dependencies engine file attribute node of the device's file xml
    /// </summary>
    private const string _ContextXmlFileFunctionFileDependenciesFileAttributeName = "functionFile.de.file";
    #endregion

    #region _ContextXmlFileUserInterfacesFilesNodeName
    /// <summary>
    /// Represents the path of the user interfaces 'GUIModuleFiles' file node
    /// </summary>
    private const string _ContextXmlFileUserInterfacesFilesNodeName = "UserInterfacesFiles";
    #endregion

    #region _ContextXmlFileUserInterferfacesGUIModuleNode
    /// <summary>
    /// Represents the path of the File node of a GUI module
    /// </summary>
    private const string _ContextXmlFileUserInterferfacesGUIModuleNode = "GUIModuleFiles";
    #endregion

    #region _ContextXmlFileUserInterferfacesFileViewsAttributeName
    /// <summary>
    /// Represents the name of the 'file' attribute node of the device's '_ContextXmlFileFunctionFileNodeName' xml node
    /// </summary>
    private const string _ContextXmlFileUserInterferfacesFileViewsAttributeName = "xmlOfViews";
    #endregion

    #region _ContextXmlFileDeviceViewFilesNode
    /// <summary>
    /// Represents the path of the File node of a GUI module
    /// </summary>
    private const string _ContextXmlFileDeviceViewFilesNode = "DeviceViewFiles";
    #endregion

    #region _ContextXmlFileDeviceViewTabsPanelFilesNode
    /// <summary>
    /// Represents the path to the 'TabsPanelFiles' node 
    /// </summary>
    private const string _ContextXmlFileDeviceViewTabsPanelFilesNode = "TabsPanelFiles";
    #endregion

    #region _ContextXmlFileDeviceViewTabsPanelTabPageListFileAttributeName
    /// <summary>
    /// Represents the name of the attribute for a file of TabPages to add to the tabPage last
    /// </summary>
    private const string _ContextXmlFileDeviceViewTabsPanelTabPageListFileAttributeName = "xmlOfTabPages";
    #endregion

    #region _ContextXmlFileDeviceServicesListNodeName
    /// <summary>
    /// Represents the path of the device services nodes list of the device
    /// </summary>
    private const string _ContextXmlFileDeviceServicesListNodeName = "DeviceServices"; 
    #endregion

    #region _SavedDatasParametersManagerModelsDatasNodeName

    /// <summary>
    /// Represents the name of the parameters manager models datas node where are saved the device parameters manager models datas
    /// </summary>
    private const string _SavedDatasParametersManagerModelsDatasNodeName = "ParametersManagerData";

    #endregion

    #region _REGISTER_CLIENT
    /// <summary>
    /// The register client property
    /// </summary>
    private const string _REGISTER_CLIENT = "REGISTER_CLIENT";
    #endregion

    #region _UNREGISTER_CLIENT
    /// <summary>
    /// The unregister client property
    /// </summary>
    private const string _UNREGISTER_CLIENT = "UNREGISTER_CLIENT";
    #endregion

    #region _SavedDatasParametersManagerModelsDatasXPath

    /// <summary>
    /// Represents the XPath of the parameters manager model datas node where are saved the device parameters manager models datas
    /// </summary>
    protected const string _SavedDatasParametersManagerModelsDatasXPath = ".//" + _SavedDatasParametersManagerModelsDatasNodeName;

    #endregion

    #region _SynchronizedAttributeParametersManagerPath
    /// <summary>
    /// Represents the path of the parameter indicating if the device is synchronized or not
    /// </summary>
    protected const string _SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
    #endregion

    #region _SynchronizedAttributeEnumYesId
    /// <summary>
    /// Represents the id of the enum value indicating the SYNCHRONIZED ATTRIBUTE the device is synchronized
    /// </summary>
    protected const string _SynchronizedAttributeEnumYesId = "YES";
    #endregion
    #region TOOLBAR_PANEL_ID
    /// <summary>
    /// Represent the ToolBarPanel
    /// </summary>
    protected const string TOOLBAR_PANEL_ID = "DeviceView.ToolBarsPanel";
    #endregion
    #region _ErrorMessages
    #region _ErrorMsgBrickContextNotValid
    /// <summary>
    /// Represents the error message used when the brick context xml is not valid
    /// </summary>
    private const string _ErrorMsgBrickContextNotValid = "{0}-{1} : the brick context xml is not valid";
    #endregion

    #region _ErrorMsgInvalidParametersListColumnPrintedWidth
    /// <summary>
    /// Represents the error message used when the column width of parameters list for printing is invalid
    /// </summary>
    private const string _ErrorMsgInvalidParametersListColumnPrintedWidth = "{0}-{1} : the column width of parameters list for printing must be greater than 0 : \"{2}\" is not valid.";
    #endregion

    #region _ErrorMsgParameterCanNotBeNull
    /// <summary>
    /// Represents the error message used when a parameter can not be null
    /// </summary>
    private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
    #endregion

    #region _ErrorMsgCanNotRetrieveLabelForGroup
    /// <summary>
    /// Represents the error message used when the label of a group can not be retrieved
    /// </summary>
    private const string _ErrorMsgCanNotRetrieveLabelForGroup = "{0}-{1} : can not retrieve the label for the group \"{2}\".";
    #endregion

    #region _ErrorMsgCanNotRetrieveLabelForDevice
    /// <summary>
    /// Represents the error message used when the label of a device can not be retrieved
    /// </summary>
    private const string _ErrorMsgCanNotRetrieveLabelForDevice = "{0}-{1} : can not retrieve the label for the device \"{2}\".";
    #endregion

    #region _ErrorMsgCanBuildGroupHierarchyForGroup
    /// <summary>
    /// Represents the error message used when the group hierarchy of a group can not be built
    /// </summary>
    private const string _ErrorMsgCanBuildGroupHierarchyForGroup = "{0}-{1} : can not build the group hierarchy for the group \"{2}\".";
    #endregion
    #endregion
    #region _FunctionNames
    #region _FunctionNameOnLoadContext
    /// <summary>
    /// Represents the name of function OnLoadContext
    /// </summary>
    private const string _FunctionNameOnLoadContext = "OnLoadContext";
    #endregion

    #region _FunctionNameBuildDeviceSelectableGroupHierarchy
    /// <summary>
    /// Represents the name of the function 'BuildDeviceSelectableGroupHierarchy'
    /// </summary>
    private const string _FunctionNameBuildDeviceSelectableGroupHierarchy = "BuildDeviceSelectableGroupHierarchy";
    #endregion

    #region _FunctionNameWriteDeviceSelectedGroupHierarchyRootNodeStart
    /// <summary>
    /// Represents the name of the function 'WriteDeviceSelectedGroupHierarchyRootNodeStart'
    /// </summary>
    private const string _FunctionNameWriteDeviceSelectedGroupHierarchyRootNodeStart = "WriteDeviceSelectedGroupHierarchyRootNodeStart";
    #endregion

    #region _FunctionNameWriteDeviceSelectedGroupHierarchyRootNodeEnd
    /// <summary>
    /// Represents the name of the function 'WriteDeviceSelectedGroupHierarchyRootNodeEnd'
    /// </summary>
    private const string _FunctionNameWriteDeviceSelectedGroupHierarchyRootNodeEnd = "WriteDeviceSelectedGroupHierarchyRootNodeEnd";
    #endregion

    #region _FunctionNameBuildSelectableGroupHierarchy
    /// <summary>
    /// Represents the name of the function 'BuildSelectableGroupHierarchy'
    /// </summary>
    private const string _FunctionNameBuildSelectableGroupHierarchy = "BuildSelectableGroupHierarchy";
    #endregion
    #endregion
    #region _ParameterNames
    #region _ParameterNameSelectableGroupHierarchyDataProvider
    /// <summary>
    /// Represents the name of the parameter 'selectableGroupHierarchyDataProvider'
    /// </summary>
    private const string _ParameterNameSelectableGroupHierarchyDataProvider = "selectableGroupHierarchyDataProvider";
    #endregion

    #region _ParameterNameXmlWriter
    /// <summary>
    /// Represents the name of the parameter 'xmlWriter'
    /// </summary>
    private const string _ParameterNameXmlWriter = "xmlWriter";
    #endregion
    #endregion

    #region _GetParameterTableToPrintServiceId
    /// <summary>
    /// Represents the id of the service building the parameter table to print
    /// </summary>
    private const string _GetParameterTableToPrintServiceId = "DeviceGetParameterTableToPrint";
    #endregion

    #region DeviceView GUI properties
    /// <summary>
    /// Represents the GUI id of the device view
    /// </summary>
    protected const string _DeviceViewGuiId = "DeviceView.TabsPanel";

    /// <summary>
    /// Represents the GUI property id of the owner id
    /// </summary>
    private const string _DeviceViewOwnerIdGuiPropertyId = "PROPERTY_OWNER_ID";

    /// <summary>
    /// Represents the GUI property id of the attribute provider to add
    /// </summary>
    private const string _DeviceViewAttributeProviderToAddGuiPropertyId = "ATTRIBUTE_PROVIDER_TO_ADD";

    /// <summary>
    /// Represents the GUI property id of the tab page list buffer to add
    /// </summary>
    private const string _DeviceViewTabPageListBufferToAddGuiPropertyId = "TAB_PAGE_LIST_BUFFER_TO_ADD";

    /// <summary>
    /// Represents the GUI property id of the owner id of the tab pages to remove
    /// </summary>
    private const string _DeviceViewOwnerIdTabPagesToRemoveGuiPropertyId = "OWNER_ID_TAB_PAGES_TO_REMOVE";

    /// <summary>
    /// Represents the GUI property id of the owner id of the attribute providers to remove
    /// </summary>
    private const string _DeviceViewOwnerIdAttributeProvidersToRemoveGuiPropertyId = "OWNER_ID_ATTRIBUTE_PROVIDERS_TO_REMOVE";
    #endregion

    #region Printable data
    /// <summary>
    /// Represents the name of the schema used to validate the topology table to print
    /// </summary>
    protected const string _DataToPrintTopologyXmlFileSystemDeviceValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.DataToPrint.TopologyTable.xsd";

    /// <summary>
    /// Represents the name of the schema used to validate the parameter table to print
    /// </summary>
    protected const string _DataToPrintParameterTableXmlFileDeviceValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.Device.DataToPrint.ParameterTable.xsd";

    /// <summary>
    /// Represents the name of the printable data node of the context
    /// </summary>
    private const string _ContextXmlPrintableDataNodeName = "PrintableData";

    /// <summary>
    /// Represents the name of the culture dependant PM file node
    /// </summary>
    private const string _ContextXmlDefaultSettingsForCulturePMFile = "CulturePMFile";

    /// <summary>
    /// Represents the name of the printable data file node
    /// </summary>
    private const string _ContextXmlPrintableDataFileNodeName = "PrintableDataFile";

    /// <summary>
    /// Represents the name of the context attribute of the printable data file node
    /// </summary>
    private const string _ContextXmlPrintableDataFileContextAttributeName = "context";

    /// <summary>
    /// Represents the name of the file attribute of the printable data file node
    /// </summary>
    private const string _ContextXmlPrintableDataFilePathAttributeName = "file";

    /// <summary>
    /// Represents the default buffer length of the data to print provider
    /// </summary>
    private const int _DataToPrintProviderBufferDefaultLength = 1024;

    /// <summary>
    /// Represents the default length of the data to print buffer
    /// </summary>
    private const int _DataToPrintBufferDefaultLength = 256;

    /// <summary>
    /// Represents the id of the printable parameters list
    /// </summary>
    public const string _PrintableDataParametersListId = "ParametersList";
    #endregion

    #region Factory settings
    /// <summary>
    /// Represents the id of the PM model containing the factory settings
    /// </summary>
    private const string _FactorySettingsModelIdParametersManagerModel = "DeviceParameters";

    /// <summary>
    /// Represents the id of the PM group containing the factory settings
    /// </summary>
    private const string _FactorySettingsGroupIdParametersManagerName = "FactorySettings";

    /// <summary>
    /// Represents the schema of the factory settings hierarchy
    /// </summary>
    private const string _FactorySettingsXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.SGH.xsd";

    /// <summary>
    /// Represents the PM model containing the device informations for factory settings
    /// </summary>
    protected const string _FactorySettingsDeviceInformationsParametersManagerModel = "DeviceParameters";

    /// <summary>
    /// Represents the configuration containing the device informations for factory settings
    /// </summary>
    protected const string _FactorySettingsDeviceInformationsConfigurationsId = "DeviceIdentificationData";

    /// <summary>
    /// Represents the attribute containing the device label for factory settings
    /// </summary>
    protected const string _FactorySettingsDeviceLabelAttributeId = "DeviceName";

    /// <summary>
    /// Represents the id of the service applying factory settings
    /// </summary>
    private const string _ApplyFactorySettingsServiceId = "ApplyFactorySettingsService";
    #endregion

    #region Macro configurations
    /// <summary>
    /// Represents the id of the PM model containing the macro configurations
    /// </summary>
    private const string _MacroConfigurationsModelIdParametersManagerName = "DeviceParameters";

    /// <summary>
    /// Represents the id of the PM group containing the macro configurations
    /// </summary>
    private const string _MacroConfigurationsGroupIdParametersManagerName = "MacroConfigurations";

    /// <summary>
    /// Represents the schema of the macro configurations hierarchy
    /// </summary>
    private const string _MacroConfigurationsXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.SGH.xsd";

    /// <summary>
    /// Represents the PM model containing the device informations for macro configurations
    /// </summary>
    protected const string _MacroConfigurationsDeviceInformationsParametersManagerModel = "DeviceParameters";

    /// <summary>
    /// Represents the configuration containing the device informations for macro configurations
    /// </summary>
    protected const string _MacroConfigurationsDeviceInformationsConfigurationsId = "DeviceIdentificationData";

    /// <summary>
    /// Represents the attribute containing the device label for macro configurations
    /// </summary>
    protected const string _MacroConfigurationsDeviceLabelAttributeId = "DeviceName";

    /// <summary>
    /// Represents the id of the service applying macro configurations
    /// </summary>
    private const string _ApplyMacroConfigurationsServiceId = "ApplyMacroConfigurationsService";
    #endregion

    #region _ModuleIdDynamicTag
    /// <summary>
    /// Represents the tag replaced by the module id in the tab pages buffer
    /// </summary>
    protected const string _ModuleIdDynamicTag = "{moduleId}";
    #endregion

    #region EDITING_ATT
    /// <summary>
    /// Represents the id of the editing attribute
    /// </summary>
    private const string EDITING_ATT = "editing";
    #endregion

    #endregion

    #region Properties

    #region ParametersManager
    /// <summary>
    /// Provides the parameters manager port consumed by the brick
    /// </summary>
    [ConsumedPort(_ParametersManagerPortName, InitializationRequired.Yes)]
    public IParametersManagerPort parametersManager;

    /// <summary>
    /// Provides the attributes for device's interfaces
    /// </summary>
    public ScopeGUI.tools.ITreeElement DevicePMTree { get { return devicePMTree; } }

    #endregion

    #region ProtocolManager
    /// <summary>
    /// Gets the protocol manager consumed by the Device
    /// </summary>
    public IProtocolsManagerPort ProtocolManager { get { return protocolsManager; } }
    #endregion

    #region DeviceServices Manager
    /// <summary>
    /// Gets the DeviceServicesManager
    /// </summary>
    public DeviceServicesManager DeviceServicesManager { get { return deviceServicesManager; } }
    #endregion

    #region DependenciesEngine
    /// <summary>
    /// Provides the dependencies engine port consumed by the brick
    /// </summary>
    [ConsumedPort(_DependenciesEnginePortName)]
    public IDependenciesEngine dependenciesEngine;

    /// <summary>
    /// Returns the dependency engine (public accessor)
    /// </summary>
    public IDependenciesEngine DependenciesEngine { get { return dependenciesEngine; } }

    #endregion DependenciesEngine

    #region FunctionManager
    /// <summary>
    /// Provides the functions manager port consumed by the brick
    /// </summary>
    [ConsumedPort(_FunctionsManagerPortName)]
    public IFunctionsProvider functionManager;

    /// <summary>
    /// Returns the function manager (public accessor)
    /// </summary>
    public IFunctionsProvider FunctionManager { get { return functionManager; } }
    #endregion

    #region ParametersManager
    /// <summary>
    /// Returns the parameters manager port consumed by the brick (public accessor)
    /// </summary>
    public IParametersManagerPort ParametersManager { get { return parametersManager; } }
    #endregion

    #region ExtraDataParametersManager
    /// <summary>
    /// Provides the extraData parameters manager port consumed by the brick
    /// </summary>
    [ConsumedPort(_IHMParametersManagerPortName, InitializationRequired.Yes)]
    public IParametersManagerPort extraDataParametersManager;

    /// <summary>
    /// Returns the presentation parameters manager port consumed by the brick (public accessor)
    /// </summary>
    public IParametersManagerPort ExtraDataParametersManager { get { return extraDataParametersManager; } }
    #endregion

    #region HelpManager
    /// <summary>
    /// Returns the help manager (public accessor)
    /// </summary>
    public IHelpManagerPort HelpManager { get { return helpManagerPort; } }
    #endregion

    #region GroupHierarchyBuilderTools (protected accessor)

    /// <summary>
    /// Gets the group hierarchy builder tools
    /// </summary>
    protected SysDev.SystemTools.GroupHierarchyBuilderTools MyGroupHierarchyBuilderTools { get { return groupHierarchyBuilderTools; } } 

    #endregion 

    #region FactorySettingsGroupHierarchyBuilderDataProvider (protected accessor)

    /// <summary>
    /// Gets the FactorySettings group hierarchy builder data provider
    /// </summary>
    protected FactorySettingsGroupHierarchyBuilderDataProvider MyFactorySettingsGroupHierarchyBuilderDataProvider { get { return factorySettingsGroupHierarchyBuilderDataProvider; } }
    /// <summary>
    /// The selected factory settings IDs
    /// </summary>
    protected IList<string> SelectedFactorySettings { get { return selectedFactorySettings; } } 

    #endregion

    #region MacroConfigurationsGroupHierarchyBuilderDataProvider (protected accessor)

    /// <summary>
    /// Gets the macro configurations group hierarchy builder data provider
    /// </summary>
    protected MacroConfigurationsGroupHierarchyBuilderDataProvider MyMacroConfigurationsGroupHierarchyBuilderDataProvider { get { return macroConfigurationsGroupHierarchyBuilderDataProvider; } }
    /// <summary>
    /// The selected macro configurations IDs
    /// </summary>
    protected IList<string> SelectedMacroConfigurations { get { return selectedMacroConfigurations; } } 

    #endregion

    #region Function Services
    /// <summary>
    /// The synchronous and asynchronous services of the device
    /// </summary>
    protected List<IFunctionService> functionServices = new List<IFunctionService>();
    #endregion

    #region Sub Devices
    /// <summary>
    /// The list of sub devices
    /// </summary>
    protected Dictionary<string, IDeviceBrick> subDevices = new Dictionary<string, IDeviceBrick>();
    #endregion

    /// <summary>
    /// The list of additional modules indexed by their respective mnemoId
    /// </summary>
    protected readonly Dictionary<string, IAdditionalModule> additionalModules = new Dictionary<string, IAdditionalModule>();

    #region DependenciesEngineFiles
    /// <summary>
    /// The resources path of files to load in dependencies engine brick at initialization
    /// </summary>
    protected readonly List<string> dependenciesEngineFiles = new List<string>();

    /// <summary>
    /// The resources path of files to load in parameters manager brick at initialization
    /// </summary>
    protected readonly List<string> parametersManagerModelFiles = new List<string>();

    /// <summary>
    /// The resources path of files to load in parameters manager brick at initialization
    /// </summary>
    protected readonly List<string> helpParametersManagerModelFiles = new List<string>();

    /// <summary>
    /// The resources path of files to load in HelpProvider at initialization
    /// </summary>
    protected readonly List<string> helpProviderFiles = new List<string>();
    #endregion

    #region Extra DataDependenciesEngineFiles
    /// <summary>
    /// The resources path of files to load in dependencies engine brick at initialization
    /// </summary>
    protected readonly List<string> extraDataDependenciesEngineFiles = new List<string>();

    /// <summary>
    /// The resources path of files to load in parameters manager brick at initialization
    /// </summary>
    protected readonly List<string> extraDataParametersManagerModelFiles = new List<string>();
    #endregion

    #region FunctionServiceAssemblyPathes
    /// <summary>
    /// The path of assemblies which contain functions services to load at initialization
    /// </summary>
    private readonly List<string> functionServiceAssemblyPathes = new List<string>();

    /// <summary>
    /// The type of each function service to load (null: every function service type of the assembly)
    /// </summary>
    private readonly List<string> functionServiceTypeNames = new List<string>();
    #endregion

    #region FunctionModelFiles
    /// <summary>
    /// The resource paths of the functions model to load in function manager brick at initialization
    /// </summary>
    private List<string> functionFileModelFiles = new List<string>();
    #endregion

    #region FunctionModelIds
    /// <summary>
    /// The functions model ids corresponding to functions model files (functionFileModelFiles property)
    /// </summary>
    private readonly List<string> functionFileModelIds = new List<string>();
    #endregion

    #region FunctionDepedenciesEngineFiles
    /// <summary>
    /// The resource paths of the functions dependencies engine file to load in function manager brick at initialization
    /// </summary>
    private readonly List<string> functionFileDependenciesFiles = new List<string>();
    #endregion

    #region UserInterfacesFiles 
    /// <summary>
    /// This dictionary contains the key-value pairs with the node name as key and the file path in value
    /// </summary>
    private readonly Dictionary<string, string> userInterfacesFiles = new Dictionary<string, string>();
    #endregion

    #region DeviceViewTabsPanelFiles 
    /// <summary>
    /// This dictionary contains the key-value pairs with the node name as key and the file path in value
    /// </summary>
    private readonly Dictionary<string, string> DeviceViewTabsPanelFiles = new Dictionary<string, string>();
    #endregion

    #region NotifyFDTEnabled
    /// <summary>
    /// Indicates if we have to notify FDT of changes saved inside device datas
    /// </summary>
    private bool m_notifyFDTEnabled = true;
    #endregion

    #region SystemDevicePort
    /// <summary>
    /// Provides the SystemDevice port consumed by the brick
    /// </summary>
    [ConsumedPort(_SystemDevicePortName, InitializationRequired.Yes)]
    public ISystemDevicePort consumedSystemDevicePort;
    #endregion

    #region DevicePMTree
    /// <summary>
    /// Provides attributes for device's interfaces by device's tree
    /// </summary>
    protected ScopeGUI.tools.TreeElement devicePMTree = new ScopeGUI.tools.TreeElement();
    #endregion

    #region GUIManager
    /// <summary>
    /// The application GUI manager port consumed by the brick
    /// </summary>
    [ConsumedPort(_GUIManagerPortName)]
    public IGUIManagerPort guiManager;
    #endregion 

    #region PrintManager
    /// <summary>
    /// The application print manager port consumed by the brick
    /// </summary>
    [ConsumedPort(_PrintManagerPortName)]
    public IPrintManagerPort printManager;
    #endregion

    #region DatasToPrintBuffer
    /// <summary>
    /// Represents the buffer used to contain datas to print
    /// </summary>
    private readonly StringBuilder datasToPrintBuffer = new StringBuilder(_DataToPrintBufferDefaultLength);
    #endregion

    #region DatasToPrintProvider
    /// <summary>
    /// Represents the data to print provider registered to the print manager
    /// </summary>
    private readonly DataToPrintProvider datasToPrintProvider = new DataToPrintProvider();
    #endregion

    #region ParentDevice
    IDeviceBrick parentDevice;
    /// <summary>
    /// The parent device (null if this device is directly at the system device level)
    /// </summary>
    public IDeviceBrick ParentDevice
    {
      get { return parentDevice; }
      set { parentDevice = value; }
    }
    #endregion

    #region ProtocolsManager
    /// <summary>
    /// Provides the protocols manager port consumed by the brick
    /// </summary>
    [ConsumedPort(_ProtocolsManagerPortName)]
    public IProtocolsManagerPort protocolsManager;

    /// <summary>
    /// Gets the protocols manager
    /// </summary>
    public IProtocolsManagerPort ProtocolsManager { get { return protocolsManager; } }
    #endregion

    #region DeviceId
    /// <summary>
    /// The device id
    /// </summary>
    protected string deviceId;

    /// <summary>
    /// Gets The device id
    /// </summary>
    public string DeviceId { get { return deviceId; } }
    #endregion

    #region HelpManagerPort
    /// <summary>
    /// Provides the help manager port consumed by the brick
    /// </summary>
    [ConsumedPort(_HelpManagerPortName)]
    public IHelpManagerPort helpManagerPort;

    #endregion

    #region Fields
    /// <summary>
    /// Indicates if the brick is already started
    /// </summary>
    private bool brickIsAlreadyStarted;

    /// <summary>
    /// The device services definition read in the context
    /// </summary>
    private XmlElement deviceServicesXmlElement;

    /// <summary>
    /// The service building the parameter table to print
    /// </summary>
    [ProvidedService]
    private DeviceGetParameterTableToPrint deviceGetParameterTableToPrint;

    /// <summary>
    /// The group hierarchy builder tools
    /// </summary>
    private readonly RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools groupHierarchyBuilderTools;

    /// <summary>
    /// The factory settings group hierarchy builder data provider
    /// </summary>
    private readonly FactorySettingsGroupHierarchyBuilderDataProvider factorySettingsGroupHierarchyBuilderDataProvider;

    /// <summary>
    /// The factory settings group hierarchy data provider
    /// </summary>
    private RENLAVO.SysDev.SystemTools.GroupHierarchyDeviceDataProvidersDefault factorySettingsGroupHierarchyDataProvider;

    /// <summary>
    /// The parameters manager containing the device informations for factory settings
    /// </summary>
    private IParametersManagerPort factorySettingsGroupHierarchyDeviceInformationsParametersManager;

    /// <summary>
    /// The macro configurations group hierarchy builder data provider
    /// </summary>
    private readonly MacroConfigurationsGroupHierarchyBuilderDataProvider macroConfigurationsGroupHierarchyBuilderDataProvider;

    /// <summary>
    /// The macro configurations group hierarchy data provider
    /// </summary>
    private RENLAVO.SysDev.SystemTools.GroupHierarchyDeviceDataProvidersDefault macroConfigurationsGroupHierarchyDataProvider;

    /// <summary>
    /// The parameters manager containing the device informations for macro configurations
    /// </summary>
    private IParametersManagerPort macroConfigurationsGroupHierarchyDeviceInformationsParametersManager;

    /// <summary>
    /// Indicates if this device is the system device
    /// </summary>
    protected bool isSystemDevice;

    /// <summary>
    /// The system device
    /// </summary>
    protected ISystemDevice systemDevice;

    /// <summary>
    /// Scope services
    /// </summary>
    [ProvidedService]
    private DeviceStartAcquisition deviceStartAcquisition;
    [ProvidedService]
    private DeviceStopAcquisition deviceStopAcquisition;
    [ProvidedService]
    private DeviceConfigureScope deviceConfigureScope;
    [ProvidedService]
    private DeviceGetScopeData deviceGetScopeData;
    [ProvidedService]
    private DeviceForceTriggerStart deviceForceTriggerStart;
    [ProvidedService]
    private DeviceForceTriggerStop deviceForceTriggerStop;

    /// <summary>
    /// Loader services
    /// </summary>
    [ProvidedService]
    private ExportDeviceLoaderData exportDeviceLoaderData;
    [ProvidedService]
    private ImportDeviceLoaderData importDeviceLoaderData;
    [ProvidedService]
    private GetFunctionsIdToHideOrShow getFunctionsIdToHideOrShow;

    /// <summary>
    /// The UI owner
    /// </summary>
    protected OwnerUI ownerUI;

    /// <summary>
    /// The device services manager
    /// </summary>
    protected DeviceServicesManager deviceServicesManager;

    /// <summary>
    /// Indicates if the device is fully initialized
    /// </summary>
    protected bool isDeviceFullyInitialized;

    /// <summary>
    /// The physical position of this device inside the parent device
    /// </summary>
    private string slotId;

    /// <summary>
    /// The selected factory settings IDs
    /// </summary>
    private readonly List<string> selectedFactorySettings = new List<string>();

    /// <summary>
    /// The device label id used for factory settings
    /// </summary>
    private string factorySettingsGroupHierarchyDeviceLabelId = string.Empty;

    /// <summary>
    /// The selected macro configurations IDs
    /// </summary>
    private readonly List<string> selectedMacroConfigurations = new List<string>();

    /// <summary>
    /// The device label id used for macro configurations
    /// </summary>
    private string macroConfigurationsGroupHierarchyDeviceLabelId = string.Empty;

    /// <summary>
    /// The mappings between function model ids and service ids to register
    /// </summary>
    protected List<KeyValuePair<string, string>> functionsToRegister = new List<KeyValuePair<string, string>>();
    #endregion

    #region SetSubDevice
    /// <summary>
    /// Sets a sub device
    /// </summary>
    /// <param name="slotId">the slot position in the parent device</param>
    /// <param name="deviceId">the device id of the sub device (used to remove a device where the slot position is not known)</param>
    /// <param name="newDevice">the device to set (null to remove)</param>
    public void SetSubDevice(string slotId, string deviceId, IDeviceBrick newDevice)
    {
      // A null slot id or a null device means removal. The device to remove is then found by its
      // device id, because the caller may not know which slot it sits in.
      if (slotId == null || newDevice == null)
      {
        // We try to remove a device without knowing its slotId
        string slotIdOfDeviceToRemove = null;

        // Find the slotId of the device
        Dictionary<string, IDeviceBrick>.Enumerator subDevicesEnum = this.subDevices.GetEnumerator();
        // This is a linear scan over the slots, and it stops at the first sub device whose
        // DeviceId matches. If two slots hold devices with the same id, only the first one found
        // is removed.
        while (subDevicesEnum.MoveNext())
        {
          KeyValuePair<string, IDeviceBrick> subDevice = subDevicesEnum.Current;

          if (subDevice.Value.DeviceId == deviceId)
          {
            slotIdOfDeviceToRemove = subDevice.Key;
            break;
          }
        }

        // Effectively remove the device if it has been found
        if (slotIdOfDeviceToRemove != null)
        {
          // The parent link is cleared before the entry is removed from the map, so the detached
          // device no longer points back at this device. If no device matches, nothing changes.
          subDevices[slotIdOfDeviceToRemove].ParentDevice = null;
          subDevices.Remove(slotIdOfDeviceToRemove);
        }
      }
      else
      {
        // From here on, both slotId and newDevice are non-null. The slot is either filled for the
        // first time or its occupant is replaced.
        IDeviceBrick oldDevice = null;
        if (subDevices.ContainsKey(slotId))
        {
          oldDevice = subDevices[slotId];
        }

        // A slot key that is present but maps to null is handled the same as an empty slot.
        if (oldDevice == null)
        {
          // We add a new device
          newDevice.ParentDevice = this;
          subDevices[slotId] = newDevice;
        }
        else
        {
          // We change the old device
          oldDevice.ParentDevice = null;
          // On replacement, the old occupant is detached first, then the new device is attached.
          // After this, the slot map and every ParentDevice link stay consistent.
          newDevice.ParentDevice = this;
          subDevices[slotId] = newDevice;
        }

        // We affect the slotId
        newDevice.SlotId = slotId;
      }
    }
    #endregion

    #region SetAdditionalModule
    /// <summary>
    /// Sets an additional module inside this device
    /// </summary>
    /// <param name="moduleId">the mnemo id of the additional module to set</param>
    /// <param name="additionalModule">the additional module to set</param>
    public void SetAdditionalModule(string moduleId, IAdditionalModule additionalModule)
    {
      // A module id maps to null after a removal, so the key can stay in the dictionary with no
      // module attached. Callers must not read ContainsKey as "a module is present".
      IAdditionalModule oldModule = null;
      bool oldModuleExists = additionalModules.ContainsKey(moduleId);

      if (oldModuleExists)
      {
        oldModule = additionalModules[moduleId];
      }

      // There are four cases. Old present and new null means remove. Old null and new present
      // means add. Both present means replace. Both null does nothing.
      if (oldModule != null && additionalModule == null)
      {
        // We remove the old module
        oldModule.AssociatedDevice = null;
        // The key is kept with a null value rather than removed. A later add under the same id
        // therefore goes through the "add" branch.
        additionalModules[moduleId] = null;
      }
      else if (oldModule == null && additionalModule != null)
      {
        // We add a new module
        additionalModule.AssociatedDevice = this;
        additionalModules[moduleId] = additionalModule;
      }
      else if (oldModule != null)
      {
        // We replace the old module
        oldModule.AssociatedDevice = null;
        // The old module is detached before the new one is attached, so at any time only one
        // module claims this device under this id.
        additionalModule.AssociatedDevice = this;
        additionalModules[moduleId] = additionalModule;
      }
    }
    #endregion

    #region SubDevice
    /// <summary>
    /// The map of subDevices, indexed by slot id
    /// </summary>
    /// <returns>The map of sub devices per slot</returns>
    public Dictionary<string, IDeviceBrick> SubDevices { get { return this.subDevices; } }
    #endregion

    #region SlotId
    /// <summary>
    /// The slot id provides the physical position of this device inside the parent device
    /// </summary>
    /// <returns>The physical position of this device inside the parent device</returns>
    public string SlotId { get { return slotId; } set { slotId = value; } }
    #endregion

	#region IDataToPrintProvider implementation

    #region Properties
    #region PrintManager
    /// <summary>
    /// Gets the datas to print provider
    /// </summary>
    public DataToPrintProvider MyDatasToPrintProvider { get { return datasToPrintProvider; } } 
    #endregion
    #endregion

	#region Methods

	#region GetDataToPrint
    /// <summary>
    /// Returns the data to print corresponding to the specified data ids
    /// </summary>
    /// <param name="dataIds">the datas ids</param>
    /// <returns>The data retrieved on success, empty string otherwise</returns>
    public virtual string GetDataToPrint(IDictionary<string, PrintableData> dataIds)
    {
      return this.MyDatasToPrintProvider.GetDataToPrint(dataIds);
    }
    #endregion
	#endregion
	#endregion

    #region OwnerUI
    /// <summary>
    /// The UI owner
    /// </summary>
    /// <returns>The UI owner</returns>
    public OwnerUI OwnerUI { get { return ownerUI; } }
    #endregion
    #region this.BrickIsAlreadyStarted
    /// <summary>
    /// The brick is already started
    /// </summary>
    /// <returns>The brick is already started</returns>
    protected bool BrickIsAlreadyStarted { get { return brickIsAlreadyStarted; } }
    #endregion

    #region InitializeDevice
    /// <summary>
    /// Initializes the device once it is registered to the system device
    /// </summary>
    /// <param name="systemDevice">the system device</param>
    public void InitializeDevice(ISystemDevice systemDevice)
    {
      // The order matters here. The owner UI and the system device must exist before
      // LoadDataInLinkedBricks. That method reads the system device's extra data attributes and
      // registers GUI views under ownerUI.
      this.ownerUI = new OwnerUI(this, this.deviceId);
      this.systemDevice = systemDevice;
      LoadDataInLinkedBricks();
      // The device view is initialized with the system device port's owner UI, not this device's
      // own ownerUI.
      InitializeDeviceView(this.consumedSystemDevicePort.OwnerUI);
      // The PM tree is built only after the linked bricks are loaded. Scope support is read last,
      // from the loaded parameters model.
      InitializeDevicePMTree();
      InitializeScope();
      // This flag is only set after every step above has completed. Value-change notifications
      // check it before asking for an immediate save.
      this.isDeviceFullyInitialized = true;
    }
    #endregion

	#region function servciesmanager
	#region MacroConfigurationsGroupHierarchyDeviceInformationsParametersManager
	/// <summary>
	/// Represents the parameter manager with informations for macro configurations group hierarchy and device's label
	/// </summary>
	protected IParametersManagerPort MacroConfigurationsGroupHierarchyDeviceInformationsParametersManager
	{
	  get
	  {
		return this.macroConfigurationsGroupHierarchyDeviceInformationsParametersManager;
	  }
	  set
	  {
		this.macroConfigurationsGroupHierarchyDeviceInformationsParametersManager = value;
	  }
	}
	#endregion

	#region MacroConfigurationsGroupHierarchyDeviceLabelId
	/// <summary>
	/// Represents the device label id used for macro configurations
	/// </summary>
	protected string MacroConfigurationsGroupHierarchyDeviceLabelId
	{
	  get
	  {
		return this.macroConfigurationsGroupHierarchyDeviceLabelId;
	  }
	  set
	  {
		this.macroConfigurationsGroupHierarchyDeviceLabelId = value;
	  }
	}
	#endregion

	/// <summary>
	/// Gets the macroConfigurations parameters hierarchy as string
	/// </summary>
	/// <param name="dataProvidersCollector">The hierarchy data providers collector</param>
	/// <returns>the macroConfigurations parameters hierarchy as string</returns>
	public virtual string GetMacroConfigurations(IHierarchyDataProvidersCollector dataProvidersCollector)
	{
	  // The device's hierarchy data provider is registered under this device's full id before the
	  // builder runs. This lets the collector resolve labels for this device.
	  dataProvidersCollector.SetDeviceDataProvider(this.FullId, this.macroConfigurationsGroupHierarchyDataProvider);

	  //We retrieve data from the device
	  this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.RootGroups.Clear();
	  // The builder data provider is shared by all calls, so its root groups and data are reset
	  // each time. Without the reset, groups from a previous call would be repeated.
	  this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.ClearData();
	  IModel pmModel = null;
	  IGroup pmGroup = null;
	  if (this.parametersManager != null)
	  {
		pmModel = this.parametersManager.GetModel(_MacroConfigurationsModelIdParametersManagerName);
		if (pmModel != null)
		{
		  pmGroup = pmModel.GetGroup(_MacroConfigurationsGroupIdParametersManagerName);
		  // Only a root "MacroConfigurations" group is added. If the model or group is missing, or
		  // the group is not root, the hierarchy is built with no root groups.
		  if (pmGroup != null && pmGroup.IsRoot)
		  {
			this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.RootGroups.Add(pmGroup);
		  }
		}
	  }
	  this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.HierarchyDataProvidersCollector = dataProvidersCollector;
	  // The live selection list is passed by reference, not copied. Later changes to
	  // SelectedMacroConfigurations are seen by the provider.
	  this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.SelectedGroups = this.SelectedMacroConfigurations;
	  this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.SetData(RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyDeviceDataId.Label, this.MacroConfigurationsGroupHierarchyDeviceLabelId);
	  bool oneSelectedGroupAtLeast = false;
	  if (this.SelectedMacroConfigurations.Count > 0)
	  {
		oneSelectedGroupAtLeast = true;
	  }
	  // The selection state is written as lowercase "true" or "false". For example, 2 selected ids
	  // give "true", and 0 give "false".
	  this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.SetData(RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyDeviceDataId.SelectionState, oneSelectedGroupAtLeast.ToString().ToLower());

	  //We build the hierarchy     
	  return this.MyGroupHierarchyBuilderTools.BuildDeviceGroupHierarchy(this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider);
	}
	/// <summary>
	/// Applies the in parameter macroConfigurations parameters hierarchy
	/// </summary>
	/// <param name="isOnline">true to apply online, false to apply offline</param>
	/// <param name="macroConfigurationsHierarchy">the hierarchy of parameters</param>
	public virtual void ApplyMacroConfigurations(bool isOnline, string macroConfigurationsHierarchy)
	{
	  // We create the string content reader of the parameters hierarchy
	  XmlReader macroConfigurationsHierarchyReader = Reading.CreateXmlReader(macroConfigurationsHierarchy, false, false, true, this.kernel.GetFullAbsoluteDataPath(null, _MacroConfigurationsXsdPath));
	  // The reader is positioned on the first "DeviceGroupHierarchy" element. It validates against
	  // the SGH schema before the device loader starts reading.
	  macroConfigurationsHierarchyReader.ReadToFollowing("DeviceGroupHierarchy");

	  // We create the context of validation
	  MacroConfigurationsXmlReaderContext readerContext = new MacroConfigurationsXmlReaderContext(this, this.Kernel, isOnline);

	  // We create first level reader
	  MacroConfigurationsDeviceXmlLoader device = new MacroConfigurationsDeviceXmlLoader(readerContext);

	  // We read then stop
	  device.Read(macroConfigurationsHierarchyReader);
	}

	#region FactorySettingsGroupHierarchyDeviceInformationsParametersManager
	/// <summary>
	/// Represents the parameter manager with informations for FactorySettings group hierarchy and device's label
	/// </summary>
	protected IParametersManagerPort FactorySettingsGroupHierarchyDeviceInformationsParametersManager
	{
	  get
	  {
		return this.factorySettingsGroupHierarchyDeviceInformationsParametersManager;
	  }
	  set
	  {
		this.factorySettingsGroupHierarchyDeviceInformationsParametersManager = value;
	  }
	}
	#endregion

	#region FactorySettingsGroupHierarchyDeviceLabelId
	/// <summary>
	/// Represents the device label id used for FactorySettings
	/// </summary>
	protected string FactorySettingsGroupHierarchyDeviceLabelId
	{
	  get
	  {
		return this.factorySettingsGroupHierarchyDeviceLabelId;
	  }
	  set
	  {
		this.factorySettingsGroupHierarchyDeviceLabelId = value;
	  }
	}
	#endregion

	/// <summary>
	/// Gets the factory settings hierarchy as string
	/// </summary>
	/// <param name="dataProvidersCollector">The hierarchy data providers collector</param>
	/// <returns>the factory settings hierarchy as string</returns>
	public virtual string GetFactorySettings(IHierarchyDataProvidersCollector dataProvidersCollector)
	{
	  // This mirrors GetMacroConfigurations, but uses the factory settings model, group and
	  // selection list.
	  dataProvidersCollector.SetDeviceDataProvider(this.FullId, this.factorySettingsGroupHierarchyDataProvider);

	  //We retrieve data from the device
	  this.MyFactorySettingsGroupHierarchyBuilderDataProvider.RootGroups.Clear();
	  this.MyFactorySettingsGroupHierarchyBuilderDataProvider.ClearData();
	  IModel pmModel = null;
	  IGroup pmGroup = null;
	  if (this.parametersManager != null)
	  {
		pmModel = this.parametersManager.GetModel(_FactorySettingsModelIdParametersManagerModel);
		if (pmModel != null)
		{
		  pmGroup = pmModel.GetGroup(_FactorySettingsGroupIdParametersManagerName);
		  // Only a root "FactorySettings" group is used as the hierarchy root. Otherwise the root
		  // list stays empty.
		  if (pmGroup != null && pmGroup.IsRoot)
		  {
			this.MyFactorySettingsGroupHierarchyBuilderDataProvider.RootGroups.Add(pmGroup);
		  }
		}
	  }
	  this.MyFactorySettingsGroupHierarchyBuilderDataProvider.HierarchyDataProvidersCollector = dataProvidersCollector;
	  this.MyFactorySettingsGroupHierarchyBuilderDataProvider.SelectedGroups = this.selectedFactorySettings;
	  this.MyFactorySettingsGroupHierarchyBuilderDataProvider.SetData(RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyDeviceDataId.Label, this.FactorySettingsGroupHierarchyDeviceLabelId);
	  bool oneSelectedGroupAtLeast = false;
	  if (this.selectedFactorySettings.Count > 0)
	  {
		oneSelectedGroupAtLeast = true;
	  }
	  // As with macro configurations, any selected id at all marks the device as selected
	  // ("true").
	  this.MyFactorySettingsGroupHierarchyBuilderDataProvider.SetData(RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyDeviceDataId.SelectionState, oneSelectedGroupAtLeast.ToString().ToLower());

	  //We build the hierarchy     
	  return this.MyGroupHierarchyBuilderTools.BuildDeviceGroupHierarchy(this.MyFactorySettingsGroupHierarchyBuilderDataProvider);
	}
	/// <summary>
	/// Applies the in parameter factory settings hierarchy
	/// </summary>
	/// <param name="isOnline">true to apply online, false to apply offline</param>
	/// <param name="factorySettingsHierarchy">the hierarchy of factory settings</param>
	public virtual void ApplyFactorySettings(bool isOnline, string factorySettingsHierarchy)
	{
	  // We create the string content reader of the parameters hierarchy
	  XmlReader factorySettingsHierarchyReader = Reading.CreateXmlReader(factorySettingsHierarchy, false, false, true, this.kernel.GetFullAbsoluteDataPath(null, _FactorySettingsXsdPath));
	  // The same SGH schema is used here as for macro configurations. Both hierarchies share one
	  // XML shape.
	  factorySettingsHierarchyReader.ReadToFollowing("DeviceGroupHierarchy");

	  // We create the context of validation
	  FactorySettingsXmlReaderContext readerContext = new FactorySettingsXmlReaderContext(this, this.Kernel, isOnline);

	  // We create first level reader
	  FactorySettingsDeviceXmlLoader device = new FactorySettingsDeviceXmlLoader(readerContext);

	  // We read then stop
	  device.Read(factorySettingsHierarchyReader);
	}
	#region SynchronousServiceManagement
	/// <summary>
	/// Initializes the specified device service
	/// </summary>
	/// <param name="serviceId">the device service id to initialize</param>
	/// <param name="arguments">the arguments of the service</param>
	/// <returns>true if the specified service is initialized, false otherwise</returns>
	public bool InitSynchronousDeviceService(string serviceId, params object[] arguments)
	{
	  // Every service call below is scoped to this device by passing `this` to the kernel services
	  // manager, so the same service id can exist per device.
	  return this.kernel.ServicesManager.InitInternalService(serviceId, this, arguments);
	}
	/// <summary>
	/// Executes the specified device service, if the service is not yet initialized the service will be initialized and then executed
	/// </summary>
	/// <param name="serviceId">the device service id to execute</param>
	/// <param name="arguments">the data arguments of the service</param>
	/// <returns>the result of the execution</returns>
	public object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments)
	{
	  return this.kernel.ServicesManager.ExecuteInternalService(serviceId, this, arguments);
	}
	/// <summary>
	/// Ends the specified device service, the service must be executed before ending
	/// </summary>
	/// <param name="serviceId">the device service id to end</param>
	/// <param name="arguments">the data arguments of the service</param>
	public void EndSynchronousDeviceService(string serviceId, params object[] arguments)
	{
	  this.kernel.ServicesManager.EndInternalService(serviceId, this, arguments);
	}
	/// <summary>
	/// Indicates if the specified service id correspond to a service registered as a device synchronous service
	/// </summary>
	/// <param name="serviceId">the device service id to test</param>
	/// <returns>true if the specified service id correspond to a service registered as a synchronous device service, false otherwise</returns>
	public bool SynchronousServiceExists(string serviceId)
	{
	  return this.kernel.ServicesManager.SynchronousServiceRegistered(serviceId, this);
	}
	#endregion
	#region AsynchronousServiceManagement
	/// <summary>
	/// Execute the specified device service with the given parameters
	/// If a service was already running for this device, the service will be stopped properly
	/// before the launch of the new service
	/// </summary>
	/// <param name="serviceId">the device service id</param>
	/// <param name="callBack">the notifiable object which must be notified when call back have to be fired</param>
	/// <param name="parameters">the parameters used inside the method loaded by the device service</param>
	/// <returns>true if the service was correctly started, false otherwise</returns>
	public bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher callBack, params object[] parameters)
	{
	  // The summary says that an already running service of this device is stopped before the new
	  // one is launched. That behaviour belongs to the services manager.
	  return this.kernel.ServicesManager.Start(serviceId, this, callBack, parameters);
	}
	/// <summary>
	/// Stop the running device service.
	/// If the service is not running when this method is called, nothing is do.
	/// </summary>
	/// <param name="serviceId">the device service id</param>
	/// <returns>true if the service was correctly stopped, false otherwise</returns>
	public bool StopAsynchronousDeviceService(string serviceId)
	{
	  return this.kernel.ServicesManager.Stop(serviceId, this);
	}
	/// <summary>
	/// Stop, then wait for the asynchronous device service to totally stopped and handle the notification of the stopping
	/// If the service is not running when this method is called, nothing is do.
	/// </summary>
	/// <param name="serviceId">the asynchronous device service id</param>
	/// <returns>true if the service is stopped, false otherwise</returns>
	public bool StopAsynchronousDeviceService(string serviceId, ManualResetEvent evtStopped)
	{
	  // The event passed in lets the caller wait until the asynchronous stop has fully completed.
	  return this.kernel.ServicesManager.Stop(serviceId, this, evtStopped);
	}
	/// <summary>
	/// Indicates if the specified service id correspond to a service registered as a application asynchronous service
	/// </summary>
	/// <param name="serviceId">the service id to test</param>
	/// <returns>true if the specified service id correspond to a service registered as an asynchronous application service, false otherwise</returns>
	public bool AsynchronousServiceExists(string serviceId)
	{
	  return this.kernel.ServicesManager.AsynchronousServiceRegistered(serviceId, this);
	}
	/// <summary>
	/// Indicates if the specified service id correspond to a service running
	/// </summary>
	/// <param name="serviceId">the service id to test</param>
	/// <returns>true if the specified service is running, false otherwise</returns>
	public bool IsServiceRunning(string serviceId)
	{
	  // Unlike the other queries, this one is not scoped to this device. It asks whether the
	  // service id is running anywhere.
	  return this.kernel.ServicesManager.IsRunning(serviceId);
	}
	#endregion
	#endregion
    #region PMSaveEdition
    #region editLock
    /// <summary>
    /// This lock serialises updates to editedParametersOriginalValues from editing-attribute change
    /// events.
    /// </summary>
    private object editLock = new object();
    #endregion

    #region synchronizedParameterExclusionList
    /// <summary>
    /// Parameters whose ids are listed here never start a synchronized write when their edit ends
    /// with a changed value.
    /// </summary>
    protected List<String> synchronizedParameterExclusionList = new List<string>();

    /// <summary>
    /// Gets the list of parameters excluded from the synchronization
    /// </summary>
    public List<string> SynchronizedParameterExclusionList
    {
      get { return this.synchronizedParameterExclusionList; }
    }
    #endregion

    #region printableDataFilePaths
    /// <summary>
    /// Represents the dictionary of paths of files containing printable datas
    /// </summary>
    protected IDictionary<string, string> printableDataFilePaths = new Dictionary<string, string>();
    #endregion

    #region editedParametersOriginalValues
    /// <summary>
    /// Represents a dictionnary of parameters are being edited and their respective values before
    /// start of editing is stored here.
    /// </summary>
    protected IDictionary<IParameter, string> editedParametersOriginalValues = new Dictionary<IParameter, string>();
    #endregion
    #endregion
    #region ScopeInterface
    /// <summary>
    /// This property provides to access to the scope interface structure
    /// </summary>
    public ScopeInterfaceAttributes ScopeInterface { get; set; }

    /// <summary>
    /// This private member contains an IAttributes to isEditing Attribute 
    /// </summary>
    private IAttribute isEditing = null;

    #region ScopeSupported
    protected bool scopeSupported = false;
    /// <summary>
    /// Indicates if  Device supports the scope functionnality
    /// </summary>
    public bool ScopeSupported 
    {
      get
      {
        return this.scopeSupported;
      }
    }

    #endregion

    #endregion

    #region Notify FDT
    public bool NotifyFDTEnabled
    {
      get { return this.m_notifyFDTEnabled; }
      set { this.m_notifyFDTEnabled = value; }
    }
    #endregion
    #region b
    protected bool b = false;
    #endregion
    #endregion

    #region Constructor
    /// <summary>
    /// The group hierarchy tools and both builder data providers are created here and never
    /// replaced, which is why their fields are readonly. The parameters-list print provider is
    /// registered up front, so printing needs no later setup.
    /// </summary>
    public DeviceBrick()
    {
      this.groupHierarchyBuilderTools = new RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools(this);
      this.factorySettingsGroupHierarchyBuilderDataProvider = new FactorySettingsGroupHierarchyBuilderDataProvider(this);
      this.macroConfigurationsGroupHierarchyBuilderDataProvider = new MacroConfigurationsGroupHierarchyBuilderDataProvider(this);

      // This is the initial capacity given to the print provider's buffer: 1024 characters. The
      // brick's own datasToPrintBuffer starts at 256.
      this.MyDatasToPrintProvider.DatasToPrintBufferDefaultLength = _DataToPrintProviderBufferDefaultLength;
      this.MyDatasToPrintProvider.RegisterProvider(_PrintableDataParametersListId, GetParametersListDataToPrint);
    }

    #endregion

    #region Methods

    #region Loading and Initializing
    /// <summary>
    /// Extends method defined in opened layer to implement loading
    /// </summary>
    /// <param name="architectureElementConfiguration"></param>
    protected override void Loading(XmlDocument architectureElementConfiguration)
    {
      // We create the device services manager
      this.deviceServicesManager = new DeviceServicesManager(kernel, this);

      // The loader and function-visibility services are created for every device. The scope
      // services below are created only for a non-system device.
      this.exportDeviceLoaderData = new ExportDeviceLoaderData(this);
      this.importDeviceLoaderData = new ImportDeviceLoaderData(this);
      this.getFunctionsIdToHideOrShow = new GetFunctionsIdToHideOrShow(this);

      // isSystemDevice must already be set by the time Loading runs. Otherwise the scope services
      // are created for the system device as well.
      if (this.isSystemDevice == false)
      {
        // Scope Services
        this.deviceStartAcquisition = new DeviceStartAcquisition(this);
        this.deviceStopAcquisition = new DeviceStopAcquisition(this);
        this.deviceConfigureScope = new DeviceConfigureScope(this);
        this.deviceGetScopeData = new DeviceGetScopeData(this);
        this.deviceForceTriggerStart = new DeviceForceTriggerStart(this);
        this.deviceForceTriggerStop = new DeviceForceTriggerStop(this);
      }

      this.deviceGetParameterTableToPrint = new DeviceGetParameterTableToPrint(this);

      // The device id is taken from the owning element's id. All per-device registrations below
      // (functions, views, dependencies, print models) are keyed by it.
      this.deviceId = this.elementOwner.Id;
    }

    /// <summary>
    /// Extends method defined in opened layer to implement initialization
    /// </summary>
    protected override void Initializing()
    {
      // The PM models must be loaded before the device registers with the system device.
      // Registration leads to InitializeDevice, which walks those models.
      LoadPMAndDE();
      LoadHelpPM();

      // We register the device to the system device
      if (consumedSystemDevicePort != null)
      {
        consumedSystemDevicePort.RegisterDevice(this);
      }
    }

    /// <summary>
    /// Initialize the services used to perform upload and download operations 
    /// using functions manager.
    /// </summary>
    private void InitializeLoaderServices()
    {
      // The import and export loader services are registered under the device's
      // "<deviceId>Functions" model, using their service id as both the function id and the
      // service id.
      this.functionManager.RegisterFunctionService(this.deviceId + "Functions",
                                                         importDeviceLoaderData.Id,
                                                         importDeviceLoaderData.Id);

      this.functionManager.RegisterFunctionService(this.deviceId + "Functions",
                                                   exportDeviceLoaderData.Id,
                                                   exportDeviceLoaderData.Id);
    }

    /// <summary>
    /// Initializes the device's view (disptach to HMI servcies)
    /// </summary>
    protected virtual void InitializeDeviceView(OwnerUI ownerUI)
    {
      object[] registerClientArguments;
      // When a tab-pages file was declared, its content is passed as a fourth argument, with every
      // "{moduleId}" tag replaced by this device id. For example, "{moduleId}.Tab" becomes
      // "Dev1.Tab" for device "Dev1".
      if (this.DeviceViewTabsPanelFiles.Count > 0)
      {
        string toAdd = null;
        if (this.kernel != null)
          toAdd = this.kernel.FilesManager.BuildStringReader(this.DeviceViewTabsPanelFiles[_ContextXmlFileDeviceViewTabsPanelTabPageListFileAttributeName]);
        if (toAdd != null)
          toAdd = toAdd.Replace(_ModuleIdDynamicTag, this.deviceId);
        registerClientArguments = new object[] { this.deviceId, this.extraDataParametersManager, this.parametersManager, toAdd };
        InitializeMonitoringPanel();
      }
      else
        registerClientArguments = new object[] { this.deviceId, this.extraDataParametersManager, this.parametersManager };
      
      // The property id embeds the device id, for example "REGISTER_CLIENT#Dev1".
      // ReleaseDeviceView uses the matching "UNREGISTER_CLIENT#Dev1".
      this.guiManager.SetFunctionalProperty(_REGISTER_CLIENT + "#" + this.deviceId, registerClientArguments);
    }

    /// <summary>
    /// Gives the monitoring panel of the device's tabs the device's parameters as its data source,
    /// and shows it
    /// </summary>
    private void InitializeMonitoringPanel()
    {
      this.guiManager.SetFunctionalProperty(MONITORING_PANEL_ID, "DATA_SOURCE_PMPORT_MODELID", new KeyValuePair<IParametersManagerPort, string>(this.parametersManager, "DeviceParameters"));
      this.guiManager.SetFunctionalProperty(MONITORING_PANEL_ID, "DATA_SOURCE_DATASET", "MonitoringParameters");
      this.guiManager.SetFunctionalProperty(MONITORING_PANEL_ID, "SHOW_DYNAMIC_PANEL", true);
    }

    /// <summary>
    /// Initializes the device PM tree
    /// </summary>
    private void InitializeDevicePMTree()
    {
      if (this.parametersManager != null)
      {
        string ident = string.Empty;
        if (this.SlotId != null)
        {
          // The tree key is "<slotId>,<deviceId>", or ",<deviceId>" when there is no slot. For
          // example, slot "2" and device "Dev1" give "2,Dev1".
          ident = ident + SlotId;
        }
        ident = ident + ',';
        ident = ident + this.deviceId;
        this.devicePMTree.SetElement(ident, parametersManager);

        if (this.parentDevice != null)
        {
          // The child tree is registered on the parent under the bare device id, not under the
          // "slot,device" key used for this device's own element.
          this.parentDevice.AddChildPMTree(this.deviceId, this.devicePMTree);
        }
      }
    }

    /// <summary>
    /// Load intial data by registering linked bricks
    /// </summary>
    protected virtual void LoadDataInLinkedBricks()
    {
      // Change handlers are attached before the linked bricks are loaded. This needs systemDevice
      // and parametersManager to be set, so InitializeDevice must assign systemDevice first.
      RegisterToAttributesChanges();

      // 1) Extra data Parameters manager
      foreach (String extraDataParameterManagerFileName in this.extraDataParametersManagerModelFiles)
      {
        // Extra data models are loaded before the dependencies engine registers the extra data
        // manager. This way its attributes exist when the dependencies are loaded.
        this.extraDataParametersManager.LoadModelFromResource(this.deviceId, extraDataParameterManagerFileName);
      }


      // 2) Dependencies engine
      if (this.dependenciesEngine != null)
      {
        // 2-1) Register parameters manager
        if (this.extraDataParametersManager != null)
        {
          this.dependenciesEngine.RegisterAttributeProvider(this.extraDataParametersManager);
        }

        // 2-2) Load dependencies engine files
        foreach (string dependenciesEngineFile in extraDataDependenciesEngineFiles)
        {
          // Dependencies are loaded under the device id as group. FreeDependenciesEngine unloads
          // them with the same key, or with the kernel domain id for the system device.
          this.dependenciesEngine.LoadDependencies(this.deviceId, dependenciesEngineFile, true);
        }
      }


      // 3) Function manager
      int functionServiceCount = this.functionServiceAssemblyPathes.Count;
      List<IFunctionService> functionForThisDevice = new List<IFunctionService>();
      object[] constructorParameters = new object[] { this };
      for (int i = 0; i < functionServiceCount; i++)
      {
        string assemblyFilePath = this.functionServiceAssemblyPathes[i];
        string assemblyFullFilePath = this.Kernel.GetFullAbsoluteBinPath(assemblyFilePath);
        // Each listed assembly is scanned for IFunctionService implementations. Each one is built
        // with this device as its single constructor argument.
        functionForThisDevice.AddRange(Utilities._GetClassTypeInstancesFromAssembly<IFunctionService>(assemblyFullFilePath, constructorParameters, this.functionServiceTypeNames[i]));
      }
      int functionCountForThisDevice = functionForThisDevice.Count;
      ServiceListSearch search = new ServiceListSearch();
      for (int functionNumber = 0; functionNumber < functionCountForThisDevice; functionNumber++)
      {
        IFunctionService function = functionForThisDevice[functionNumber];
        search.SearchedServiceId = function.Id;

        // Services are de-duplicated by id against functionServices. If the same id is found
        // twice, only the first instance is registered and kept.
        bool serviceAlreadyRegistered = this.functionServices.Exists(search.HasSameServiceId);
        if (serviceAlreadyRegistered == false)
        {
          // Services of the asynchronous kind and the graphical kind are registered with the
          // kernel. Other IFunctionService types are only kept in the list.
          if (typeof(RENLAVO.SysDev.Device.FunctionService).IsInstanceOfType(function))
          {
            this.kernel.ServicesManager.RegisterAsynchronousService((AsynchronousService)function);
          }
          else if(typeof(RENLAVO.SysDev.Device.GraphicalFunctionService).IsInstanceOfType(function))
          {
            this.kernel.ServicesManager.RegisterGraphicalService((GraphicalService)function);
          }

          this.functionServices.Add(function);
        }//else, the service has already been registered

      }


      int functionModelFileCounter = this.functionFileModelFiles.Count;
      for (int i = 0; i < functionModelFileCounter; ++i)
      {
        // The model files, model ids and dependency files are matched by index. All three lists
        // must have the same length, in context file order.
        this.functionManager.LoadFunctionsModelBuffer(this.functionFileModelIds[i], this.deviceId, this.functionFileModelFiles[i], this.functionFileDependenciesFiles[i]);
      }

      foreach (IFunctionService functionService in functionServices)
      {
        // The mappings from the context are kept and each loaded service's model-to-service pair
        // is appended. FreeFunctionsManager unregisters the whole list again.
        functionsToRegister.Add(new KeyValuePair<string, string>(functionService.FunctionModelId, functionService.Id));
      }

      foreach (KeyValuePair<string, string> FunctionToRegister in functionsToRegister)
      {
        this.functionManager.RegisterFunctionService(this.deviceId + "Functions", FunctionToRegister.Key, FunctionToRegister.Value);
      }

      // The device services definition cloned from the context is loaded only after all function
      // services are registered.
      this.deviceServicesManager.LoadDeviceServicesDefinition(this.deviceServicesXmlElement, this.deviceId);
      
      // 4) HMI 
      if (this.userInterfacesFiles.Count >0 )
        this.guiManager.LoadGraphicalViews(this.deviceId, this.ownerUI, this.userInterfacesFiles[_ContextXmlFileUserInterferfacesFileViewsAttributeName]);

      // Only the device whose id is exactly "System" gets dialog box functions registered on its
      // "<deviceId>Functions" model.
      if (this.deviceId == "System")
      {
        this.functionManager.RegisterDialogBoxFunctions(this.deviceId + "Functions", this.ownerUI);
      }

      // Dialog box functions are also registered for every function model id read from the
      // context.
      for (int i = 0; i < functionModelFileCounter; ++i)
      {
        this.functionManager.RegisterDialogBoxFunctions(this.functionFileModelIds[i], this.ownerUI);
      }

      // We register printable data models
      foreach (KeyValuePair<string, string> printableDataFilePath in this.printableDataFilePaths)
      {
        bool printableDataFileExists = false;
        // With a zipped data folder, the files manager checks whether the file exists. Otherwise
        // the file system is checked. A missing file is skipped without any error.
        if (this.kernel != null && this.kernel.FilesManager.DataFolderZipped == true)
        {
          printableDataFileExists = this.kernel.FilesManager.IsFileExist(printableDataFilePath.Value);
        }
        else
        {
          printableDataFileExists = File.Exists(printableDataFilePath.Value);
        }
        if (printableDataFileExists == true)
        {
          // Each printable data model is registered with its context name as the key. The device
          // id is passed both as owner and as source.
          this.printManager.RegisterPrintableDataModelFromBuffer(this.deviceId, this.deviceId, this, printableDataFilePath.Value, printableDataFilePath.Key);
        }
      }
    }

    /// <summary>
    /// Load the help of the PM model
    /// </summary>
    protected virtual void LoadHelpPM()
    {
      if (this.parametersManager != null && helpParametersManagerModelFiles.Count > 0)
      {
	DateTime loadingStart = DateTime.Now;
	// 1) PM Help
	string _helpPMModel = null;
	string _helpPMProvider = null;

	if (this.kernel != null)
	{
	  // Only the first help model file and the first help provider file are used.
	  _helpPMModel = this.kernel.FilesManager.BuildStringReader(helpParametersManagerModelFiles[0]);
	  _helpPMProvider = this.kernel.FilesManager.BuildStringReader(helpProviderFiles[0]);	  
	}
	HelpManager.RegisterHelp(this, _helpPMModel, _helpPMProvider);

	DateTime loadingEnd = DateTime.Now;
	TimeSpan loadingTimeSpan = loadingEnd - loadingStart;
      }
    }

    /// <summary>
    /// Load the PM and the DE
    /// </summary>
    protected virtual void LoadPMAndDE()
    {
      // 1) PM
      if (this.parametersManager != null)
      {
        DateTime loadingStart;
        DateTime loadingEnd;

        foreach (string modelFile in parametersManagerModelFiles)
        {
          loadingStart = DateTime.Now;
          // Models load in context order, which is the culture-resolved order from
          // RetreiveListOfPMSortByCulture.
          this.parametersManager.LoadModelFromResource(this.deviceId, modelFile);
          loadingEnd = DateTime.Now;
          TimeSpan loadingTimeSpan = loadingEnd - loadingStart;
        }
      }

      // 2) DE
      if (this.dependenciesEngine != null)
      {
        // 2-1) PM
        if (this.parametersManager != null)
        {
          // The PM is registered as an attribute provider before the dependency files are loaded,
          // so the rules can resolve its attributes.
          this.dependenciesEngine.RegisterAttributeProvider(this.parametersManager);
        }

        // 2-2) DE
        foreach (string dependenciesEngineFile in dependenciesEngineFiles)
        {
          this.dependenciesEngine.LoadDependencies(this.deviceId, dependenciesEngineFile, true);
        }
      }
    }

    /// <summary>
    /// Registers to attribute changes events
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected virtual void RegisterToAttributesChanges()
    {
      IDeviceBrick systemDevice = this.systemDevice;
      // The system device's IsEditing attribute is looked up once. Edit state changes of this
      // device's attributes are mirrored into it.
      this.isEditing = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsEditing");
      foreach (IModel model in this.parametersManager.GetModels())
      {
        foreach (IConfiguration rootConfig in model.GetRootConfigurations())
        {
          RegisterToAttributesChanges(rootConfig);
        }
      }
    }

    /// <summary>
    /// Register to attribute changes events recursively
    /// </summary>
    /// <param name="config">The configuration being checked</param>
    private void RegisterToAttributesChanges(IConfiguration config)
    {
      // Configurations can carry an "editing" attribute too. The walk covers nested configurations
      // and all of their parameters.
      IAttribute editingAtt = config.GetAttribute(EDITING_ATT);
      if (editingAtt != null) editingAtt.ValueChanged += new IAttributeValueChangedHandler(this.OnEditingAttributeChanged);
      foreach (IParameter param in config.GetParameters())
      {
        RegisterToAttributesChanges(param);
      }
      foreach (IConfiguration subConfig in config.GetSubConfigurations())
      {
        RegisterToAttributesChanges(subConfig);
      }
    }

    /// <summary>
    /// Register to attribute changes events
    /// </summary>
    /// <param name="param">The parameter being checked</param>
    private void RegisterToAttributesChanges(IParameter param)
    {
      IAttribute editingAtt = param.GetAttribute(EDITING_ATT);
      IAttribute valueAtt = param.GetAttribute("Value");
      if (editingAtt != null) editingAtt.ValueChanged += new IAttributeValueChangedHandler(this.OnEditingAttributeChanged);
      // Only parameters get a "Value" change handler. Only that handler can raise a save request.
      if (valueAtt != null) valueAtt.ValueChanged += new IAttributeValueChangedHandler(this.OnValueAttributeChanged);
    }

    #region GetRootDevice
    /// <summary>
    /// Returns the root device
    /// </summary>
    /// <returns>The root device</returns>
    protected IDeviceBrick GetRootDevice()
    {
      IDeviceBrick currentDevice = this;
      // The walk stops at a device whose parent is itself, which prevents an endless loop on such
      // a link. Longer cycles are not detected.
      while (currentDevice.ParentDevice != null && currentDevice.ParentDevice != currentDevice)
      {
        currentDevice = currentDevice.ParentDevice;
      }
      return currentDevice;
    }
    #endregion

    private void OnEditingAttributeChanged(object sender, IAttribute attribute)
    {
      bool val = attribute.AsBoolean();
      if (this.isEditing != null)
      {
        // Every edit state change is forwarded to the system device's IsEditing attribute,
        // whatever the synchro mode.
        this.isEditing.ChangeFrom(this, val);
      }
      IParameter param = attribute.Parent as IParameter;
      // Original values are tracked only in synchro mode, and only for parameters, not
      // configurations.
      if (this.systemDevice.IsInSynchroMode && param != null)
      {
        //handling regular parameter case
        lock (editLock)
        {
          string originalValue = string.Empty;
          if (param != null)
          {
            IAttribute valueAttr = param.GetAttribute("Value");
            if (valueAttr != null)
            {
              originalValue = valueAttr.AsString();
            }
          }
          // When editing starts, the current value is stored, replacing any older entry. When
          // editing ends, the stored value is compared with the value now present.
          if (val)
          {
            if (this.editedParametersOriginalValues.ContainsKey(param))
            {
              this.editedParametersOriginalValues[param] = originalValue;
            }
            else
            {
              this.editedParametersOriginalValues.Add(param, originalValue);
            }
          }
          else
          {
            if (this.editedParametersOriginalValues.ContainsKey(param))
            {
              string originalValueFromCollection = this.editedParametersOriginalValues[param];
              this.editedParametersOriginalValues.Remove(param);

              // A write is started only when the value really changed and the parameter is not
              // excluded. Ending an edit with no earlier start does nothing.
              if (originalValue != originalValueFromCollection && !synchronizedParameterExclusionList.Contains(param.Id))
              {
                UpdateSynchronizedAttribute uSyncAttr = new UpdateSynchronizedAttribute(param, this.kernel, this);
                // The synchronized write runs on its own thread, so the attribute event handler
                // does not wait on it.
                Thread updateSynchronizedAttribute = new Thread(new ThreadStart(uSyncAttr.ExecuteWriteParam));
                updateSynchronizedAttribute.Name = "DeviceBrick.OnEditingAttributeChanged";
                updateSynchronizedAttribute.Start();
              }
            }
          }
        }

      }
    }

    private void OnValueAttributeChanged(object sender, IAttribute attribute)
    {
      // Setting NotifyFDTEnabled to false turns off save requests from value changes.
      if (this.m_notifyFDTEnabled)
      {
        bool saveNow = false;
        IElement elem = attribute.Parent;
        IParameter param = elem as IParameter;
        // Changes that only affect the displayed value of an enum are ignored. Only persisted
        // parameters raise a request.
        if (attribute.Id == "Value")
          if (!(attribute is IEnumAttribute) ||
             (attribute is IEnumAttribute) && !(attribute as IEnumAttribute).IsDisplayedValueChanged)
            if (param != null && param.Persisted)
            {
              // A request asks for an immediate save only under all of these conditions: topology
              // initialized, device fully initialized, the listed field check, a kernel present,
              // and no "UploadSystem" service running. Otherwise the request is sent with saveNow
              // false.
              if (this.systemDevice.IsTopologyInitialized && this.isDeviceFullyInitialized && this.b == false
                && this.kernel != null && this.kernel.ServicesManager.IsRunning("UploadSystem") == false
                )
              {
                saveNow = true;
              }
              this.NotifyToFDTSaveRequest(saveNow);
            }
      }
    }

    /// <summary>
    /// Extends method defined in opened layer to implement loading data
    /// This method here is override from Brick
    /// </summary>
    protected override void LoadingData(XmlElement dataElement)
    {
    }

    #endregion

    #region Releasing
    /// <summary>
    /// Extends method defined in opened layer to implement releasing
    /// </summary>
    protected override void Releasing()
    {
      // The PM tree is detached from the parent before the field is cleared. After this,
      // AddChildPMTree and RemoveChildPMTree on this device do nothing.
      this.devicePMTree.RemoveAllChilds();
      if (this.parentDevice != null)
      {
        this.parentDevice.RemoveChildPMTree(this.deviceId);
      }
      this.devicePMTree = null;

      // The view is released while guiManager and ownerUI are still set. FreeUserInterfaces later
      // clears guiManager.
      ReleaseDeviceView();
      FreePrintManager();
      FreeFunctionsManager();
      FreeUserInterfaces();
      // The device services manager is released after the functions manager and the GUI, but
      // before the dependencies engine and the parameters manager.
      this.deviceServicesManager.PrepareToRelease();
      this.deviceServicesManager = null;
      // FreeDependenciesEngine runs before FreeParametersManager. It still needs the parameters
      // manager fields to unregister the providers.
      FreeDependenciesEngine();
      FreeParametersManager();
      FreeSystemDevice();
    }

    /// <summary>
    /// Release the device's view (GUI)
    /// </summary>
    protected virtual void ReleaseDeviceView()
    {
      if (this.guiManager != null)
      {
        // Unregistering uses the owner id of ownerUI, while registration used the device id and
        // the PM ports.
        guiManager.SetFunctionalProperty(_UNREGISTER_CLIENT + "#" + this.deviceId, new object[] { this.ownerUI.UIOwnerId });
      }
    }

    private void FreePrintManager()
    {
      if (this.printManager != null)
      {
        this.printManager.UnregisterPrintableDataModel(this.deviceId);
      }
      this.printManager = null;
    }
    /// <summary>
    /// Unregisters device from system device
    /// </summary>
    private void FreeSystemDevice()
    {
      if (this.consumedSystemDevicePort != null)
      {
        this.consumedSystemDevicePort.UnregisterDevice(this);
      }
    }

    private void FreeParametersManager()
    {
      if (this.dependenciesEngine != null)
      {
        if (this.parametersManager != null)
        {
          this.dependenciesEngine.UnregisterAttributeProvider(this.parametersManager);
        }
        if (this.extraDataParametersManager != null)
        {
          this.dependenciesEngine.UnregisterAttributeProvider(this.extraDataParametersManager);
        }
      }

      this.parametersManager = null;
      this.extraDataParametersManager = null;
    }

    private void FreeDependenciesEngine()
    {
      if (this.dependenciesEngine != null)
      {
        if (this.isSystemDevice)
        {
          // The system device's dependencies are unloaded by the kernel domain id. Every other
          // device's are unloaded by its own device id.
          dependenciesEngine.UnloadDependenciesFromGroup(this.kernel.DomainId);
        }
        else
        {
          dependenciesEngine.UnloadDependenciesFromGroup(this.DeviceId);
        }

        if (this.parametersManager != null)
        {
          this.dependenciesEngine.UnregisterAttributeProvider(this.parametersManager);
        }
        if (this.extraDataParametersManager != null)
        {
          this.dependenciesEngine.UnregisterAttributeProvider(this.extraDataParametersManager);
        }
      }

      this.dependenciesEngine = null;
    }

    private void FreeFunctionsManager()
    {
      if (this.functionManager != null)
      {
        string functionModelId = this.deviceId + "Functions";

        foreach (KeyValuePair<string, string> FunctionToRegister in functionsToRegister)
        {
          // Each mapping is unregistered from the "<deviceId>Functions" model, using the mapping
          // key, which is the function model id.
          this.functionManager.UnregisterFunctionService(functionModelId, FunctionToRegister.Key);
        }

        this.functionManager.UnregisterDialogBoxFunctions(functionModelId, this.ownerUI);
        this.functionManager.UnloadFunctionsModel(functionModelId);
        // The list is cleared, so a second call cannot unregister the same mappings again.
        functionsToRegister.Clear();
      }
      this.functionManager = null;
    }

    private void FreeUserInterfaces()
    {
      if (this.guiManager != null)
      {
        this.guiManager.UnLoadGraphicalViews(this.ownerUI);
      }
      this.guiManager = null;
    }
    #endregion

    #region Persisting
    /// <summary>
    /// Extends method defined in opened layer to implement saving
    /// </summary>
    /// <param name="savedDataElement"></param>
    protected override void Saving(XmlElement savedDataElement)
    {
      // All device data is written under a "DeviceData" child of the saved element. DoSave in
      // derived bricks writes there as well.
      XmlElement deviceDataElement = savedDataElement.OwnerDocument.CreateElement(DeviceBrick._DeviceDataNodeName);
      savedDataElement.AppendChild(deviceDataElement);

      //-------------------------------
      // Save PM
      SavePM(deviceDataElement);

      //-------------------------------
      // Save data in each new device
      DoSave(deviceDataElement);
    }

    /// <summary>
    /// Saves the PM (nothing is saved at this level)
    /// </summary>
    /// <param name="deviceDataElement">The element where to save the device datas</param>
    private void SavePM(XmlElement deviceDataElement)
    {
    }

    /// <summary>
    /// Should be implemented by inherited (specific device) bricks to perform specific saved data
    /// </summary>
    protected virtual void DoSave(XmlElement deviceDataElement)
    {
    }
    #endregion

    #region PortReleasing and PortInitialized
    /// <summary>
    /// Extends method defined in opened layer to implement port releasing
    /// </summary>
    protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
    {
      //-------------------------------
      // 1) Ports of device
      if (this.parametersManager != null && releasingFunctionalPort == this.parametersManager)
      {
        // When the parameters manager port goes away, the view is released first. It was
        // registered with that port.
        ReleaseDeviceView();
        FreeParametersManager();
      }

      if (this.dependenciesEngine != null && releasingFunctionalPort == this.dependenciesEngine)
      {
        FreeDependenciesEngine();
      }

      if (this.functionManager != null && releasingFunctionalPort == this.functionManager)
      {
        FreeFunctionsManager();
      }

      if (this.printManager != null && releasingFunctionalPort == this.printManager)
      {
        FreePrintManager();
      }

      if (this.consumedSystemDevicePort != null && releasingFunctionalPort == this.consumedSystemDevicePort)
      {
        // We unregister the user interface beforeRealease SystemDevice
        ReleaseDeviceView();

        FreeSystemDevice();
      }

      //-------------------------------
      // 2) Ports of PM
      if (this.parametersManager != null && this.dependenciesEngine != null)
      {
        // Beside the reference checks above, a port can also be matched by its consumed port id
        // against the manager's id.
        bool releaseParametersManagerPort = consumedPortId.Equals(parametersManager.Id);
        if (releaseParametersManagerPort)
        {
          this.dependenciesEngine.UnregisterAttributeProvider(this.parametersManager);
          this.parametersManager = null;
        }
      }

      if (this.extraDataParametersManager != null && this.dependenciesEngine != null)
      {
        bool releasePresentationParametersManagerPort = consumedPortId.Equals(extraDataParametersManager.Id);
        if (releasePresentationParametersManagerPort)
        {
          this.dependenciesEngine.UnregisterAttributeProvider(this.extraDataParametersManager);
          this.extraDataParametersManager = null;
        }
      }

      //-------------------------------
      // 3) Ports of GUI
      if (this.guiManager != null && releasingFunctionalPort == this.guiManager)
      {
        ReleaseDeviceView();
        this.guiManager = null;
      }
    }

    /// <summary>
    /// Extends method defined in opened layer to implement port initialized
    /// </summary>
    protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
    {
    }
    #endregion

    #region DomainInformationsListChanged, RemoteDomainAdded and RemoteDomainRemoved
    /// <summary>
    /// Extends method defined in opened layer to implement document changed
    /// </summary>
    protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
    {
    }

    /// <summary>
    /// Extends method defined in opened layer to implement 'RemoteDomainAdded'
    /// </summary>
    protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
    {
    }

    /// <summary>
    /// Extends method defined in opened layer to implement 'RemoteDomainRemoved'
    /// </summary>
    protected override void RemoteDomainRemoved(string removedRemoteDomainId)
    {
    }
    #endregion

    #region BeforeRealease
    /// <summary>
    /// Do work just before releasing
    /// </summary>
    public override void BeforeRelease()
    {
    }
    #endregion

    #region Start
    /// <summary>
    /// This method is called to start the brick
    /// </summary>
    public override void Start()
    {
      if (this.BrickIsAlreadyStarted == false)
      {
        // Start runs its body only once. It needs both parameters managers to be connected.
        // Otherwise the PMId reads fail.
        this.factorySettingsGroupHierarchyDataProvider = new RENLAVO.SysDev.SystemTools.GroupHierarchyDeviceDataProvidersDefault(this.FullId);
        this.factorySettingsGroupHierarchyDataProvider.AddLabelProvider(this.parametersManager.PMId, this.parametersManager);
        this.factorySettingsGroupHierarchyDataProvider.AddLabelProvider(this.extraDataParametersManager.PMId, extraDataParametersManager);

        this.FactorySettingsGroupHierarchyDeviceInformationsParametersManager = this.ParametersManager;
        string pmId = this.ParametersManager.PMId;
        string mdlPath = ElementPath._CreateNode("MDL", _FactorySettingsDeviceInformationsParametersManagerModel);
        string grpPath = ElementPath._CreateNode("CFG", _FactorySettingsDeviceInformationsConfigurationsId);
        string atbPath = ElementPath._CreateNode("ATB", _FactorySettingsDeviceLabelAttributeId);
        // The factory settings label path joins the PM id with the MDL, CFG and ATB nodes:
        // "DeviceParameters", "DeviceIdentificationData" and "DeviceName".
        string fullPath = ElementPath._CreatePathFromNodes(pmId, mdlPath, grpPath, atbPath);
        this.FactorySettingsGroupHierarchyDeviceLabelId = fullPath;

        this.macroConfigurationsGroupHierarchyDataProvider = new RENLAVO.SysDev.SystemTools.GroupHierarchyDeviceDataProvidersDefault(this.FullId);
        this.macroConfigurationsGroupHierarchyDataProvider.AddLabelProvider(this.parametersManager.PMId, this.parametersManager);
        this.macroConfigurationsGroupHierarchyDataProvider.AddLabelProvider(this.extraDataParametersManager.PMId, this.extraDataParametersManager);

        this.MacroConfigurationsGroupHierarchyDeviceInformationsParametersManager = this.ParametersManager;
        this.MacroConfigurationsGroupHierarchyDeviceLabelId = _MacroConfigurationsDeviceInformationsParametersManagerModel;
        pmId = this.ParametersManager.PMId;
        mdlPath = ElementPath._CreateNode("MDL", _MacroConfigurationsDeviceInformationsParametersManagerModel);
        grpPath = ElementPath._CreateNode("CFG", _MacroConfigurationsDeviceInformationsConfigurationsId);
        atbPath = ElementPath._CreateNode("ATB", _MacroConfigurationsDeviceLabelAttributeId);
        fullPath = ElementPath._CreatePathFromNodes(pmId, mdlPath, grpPath, atbPath);
        // The model name assigned a few lines above is overwritten here by the full path. Only
        // this value stays.
        this.MacroConfigurationsGroupHierarchyDeviceLabelId = fullPath;

        // The flag is set only after both providers and label ids are ready.
        this.brickIsAlreadyStarted = true;
      }
    }
    #endregion

    #region AddChildPMTree
    /// <summary>
    /// Adds a child for the device's PM tree
    /// </summary>
    /// <param name="ident">the id used to reference the device's PM tree to insert to this device's PM tree</param>
    /// <param name="devPMTree">the device's PM tree to insert</param>
    public void AddChildPMTree(string ident, TreeElement devPMTree)
    {
      if (this.devicePMTree != null)
      {
        this.devicePMTree.AddChild(ident, devPMTree);
      }
    }
    #endregion

    #region RemoveChildPMTree
    /// <summary>
    /// Gets rid of a child in this device's PM tree
    /// </summary>
    /// <param name="ident">the id of the device's PM tree to remove of this device's PM tree</param>
    public void RemoveChildPMTree(string ident)
    {
      if (this.devicePMTree != null)
      {
        string path = string.Empty;
        if (this.SlotId != null)
        {
          path = path + SlotId;
        }
        // This builds the same "<slotId>,<deviceId>" key as InitializeDevicePMTree, and passes the
        // removal on to the parent.
        path = path + ',';
        path = path + this.deviceId;

        if (this.parentDevice != null)
        {
          this.parentDevice.RemoveChildPMTree(path);
        }
      }
    }
    #endregion

    #region Stop
    /// <summary>
    /// This method is called to stop the brick
    /// </summary>
    public override void Stop()
    {
    }
    #endregion

    #region OnLoadContext
    protected override void OnLoadContext(XmlElement elementContext)
    {
      if (elementContext != null)
      {
        bool contextIsValid = true;
        // Schema validation runs only when the data folder is unzipped. With zipped data, the
        // context is accepted without validation.
        if (this.Kernel.FilesManager.DataFolderZipped == false)
        {
          XmlDocument configurationXmlDocument = new XmlDocument();
          // No resolver is set, so the context XML cannot pull external resources while it is
          // parsed.
          configurationXmlDocument.XmlResolver = null;
          configurationXmlDocument.InnerXml = elementContext.OuterXml;
          // All four schemas (AK, module, device, system device) are loaded together, so one
          // context can use elements from any of them.
          configurationXmlDocument.Schemas.Add(null, this.Kernel.GetFullAbsoluteDataPath(null, DeviceBrick._ContextXmlFileAkValidationSchemaName));
          configurationXmlDocument.Schemas.Add(null, this.Kernel.GetFullAbsoluteDataPath(null, DeviceBrick._ContextXmlFileModuleValidationSchemaName));
          configurationXmlDocument.Schemas.Add(null, this.Kernel.GetFullAbsoluteDataPath(null, DeviceBrick._ContextXmlFileDeviceValidationSchemaName));
          configurationXmlDocument.Schemas.Add(null, this.Kernel.GetFullAbsoluteDataPath(null, DeviceBrick._ContextXmlFileSystemDeviceValidationSchemaName));
          XmlValidationState validationState = new XmlValidationState();
          configurationXmlDocument.Validate(validationState.ValidationEventHandler);
          contextIsValid = validationState.IsValid;
        }

        if (contextIsValid)
        {
          // Search & Treat for the PM and DE file
          FoundPMandDeFiles(elementContext, DeviceBrick._ContextXmlFileParametersManagerFilesNodeName);
          FoundPMandDeFiles(elementContext, DeviceBrick._ContextXmlFileExtraDataParametersManagerFilesNodeName);

          FoundPMandDeFiles(elementContext, DeviceBrick._ContextXmlFileHelpParametersManagerFilesNodeName);
          FoundHelpProviderFiles(elementContext, DeviceBrick._ContextXmlFileHelpProviderFilesNodeName);

          // Search & Treat for the assemblies where functionServices are stored
          string functionServicesListNodePath = DeviceBrick._ContextXmlFileFunctionServicesListNodeName;
          XmlNode functionServicesListNode = elementContext.SelectSingleNode(functionServicesListNodePath);
          IDictionary<string, IList<string>> functionServiceAttributesValues = Utilities._GetXmlNodeAttributesValues(
            functionServicesListNode,
            DeviceBrick._ContextXmlFileFunctionServiceNodeName,
            DeviceBrick._ContextXmlFileFunctionServiceAssemblyPathAttributeName, "type");
          // Assembly paths are kept as written in the context. They are resolved against the bin
          // path only when loading.
          this.functionServiceAssemblyPathes.AddRange(functionServiceAttributesValues[DeviceBrick._ContextXmlFileFunctionServiceAssemblyPathAttributeName]);
          this.functionServiceTypeNames.AddRange(functionServiceAttributesValues["type"]);

          //--------
          //Retrieve mappings
          XmlElement functionsServiceMappings = (XmlElement)elementContext.SelectSingleNode("Mappings");
          // Each mapping child gives one (functionModelId, serviceId) pair. These pairs are
          // registered later together with the loaded services' own pairs.
          foreach (XmlElement mappingNode in functionsServiceMappings.ChildNodes)
          {
            string functionModelId = mappingNode.GetAttribute("functionModelId");
            string serviceId = mappingNode.GetAttribute("serviceId");
            KeyValuePair<string, string> functionModelServiceIdMapping = new KeyValuePair<string, string>(functionModelId, serviceId);
            functionsToRegister.Add(functionModelServiceIdMapping);
          }


          // Search & Treat for the functions model and their dependencies engine files
          functionServicesListNodePath = DeviceBrick._ContextXmlFileFunctionFilesListNodeName;
          functionServicesListNode = elementContext.SelectSingleNode(functionServicesListNodePath);
          functionServiceAttributesValues = Utilities._GetXmlNodeAttributesValues(functionServicesListNode,
                                                                                  DeviceBrick._ContextXmlFileFunctionFileNodeName,
                                                                                  DeviceBrick._ContextXmlFileFunctionFileModelFileAttributeName,
                                                                                  DeviceBrick._ContextXmlFileFunctionFileModelIdAttributeName,
                                                                                  DeviceBrick._ContextXmlFileFunctionFileDependenciesFileAttributeName);
          XmlNodeList xmlNodeList = functionServicesListNode.SelectNodes(DeviceBrick._ContextXmlFileFunctionFileNodeName);
          // Open the functions model depending of the culture
          functionFileModelFiles = RetreiveListOfPMSortByCulture(xmlNodeList, DeviceBrick._ContextXmlFileFunctionFileModelFileAttributeName);

          this.functionFileModelIds.AddRange(functionServiceAttributesValues[DeviceBrick._ContextXmlFileFunctionFileModelIdAttributeName]);

          foreach (string currentFunctionFileDependenciesFile in functionServiceAttributesValues[DeviceBrick._ContextXmlFileFunctionFileDependenciesFileAttributeName])
          {
            string functionFileDependenciesFile = this.kernel.GetFullAbsoluteDataPath(this, currentFunctionFileDependenciesFile);
            this.functionFileDependenciesFiles.Add(functionFileDependenciesFile);
          }


          // Search & Treat for the device services definition
          functionServicesListNodePath = DeviceBrick._ContextXmlFileDeviceServicesListNodeName;
          functionServicesListNode = elementContext.SelectSingleNode(functionServicesListNodePath);
          // The node is cloned, so the stored element outlives the context document.
          this.deviceServicesXmlElement = (XmlElement)functionServicesListNode.Clone();


          // Search & Treat for user interfaces modules
          string userInterfacesNodePath = DeviceBrick._ContextXmlFileUserInterfacesFilesNodeName;
          XmlNode userInterfacesNode = elementContext.SelectSingleNode(userInterfacesNodePath);
          if (userInterfacesNode.HasChildNodes)
          {
            // Open the views file depending of the culture
            XmlNode guiModuleFilesXmlNode = userInterfacesNode.SelectSingleNode(DeviceBrick._ContextXmlFileUserInterferfacesGUIModuleNode);
            if (guiModuleFilesXmlNode != null)
            {
              // Only the "xmlOfViews" key is ever added. InitializeDeviceView and
              // LoadDataInLinkedBricks read it by that key.
              string guiModuleFile = this.RetrieveXmlViewsFileToLoadForCurrentCulture(guiModuleFilesXmlNode);
              this.userInterfacesFiles.Add(DeviceBrick._ContextXmlFileUserInterferfacesFileViewsAttributeName, guiModuleFile);
            }

            // Open the device view (for tabPages/attributeGroup)
            XmlNode deviceViewFilesNode = userInterfacesNode.SelectSingleNode(DeviceBrick._ContextXmlFileDeviceViewFilesNode);
            if (deviceViewFilesNode != null)
            {
              string deviceViewTabsPanelFilesNodePath = DeviceBrick._ContextXmlFileDeviceViewFilesNode + @"/" + DeviceBrick._ContextXmlFileDeviceViewTabsPanelFilesNode;

              IDictionary<string, IList<string>> tabsPanelFilesAttributesValues = Utilities._GetXmlNodeAttributesValues(
                userInterfacesNode,
                deviceViewTabsPanelFilesNodePath,
                DeviceBrick._ContextXmlFileDeviceViewTabsPanelTabPageListFileAttributeName);

              foreach (KeyValuePair<string, IList<string>> tabsPanelFile in tabsPanelFilesAttributesValues)
              {
                // Only the first value of each attribute list is used, resolved to an absolute
                // data path; the device view files may name command panels only.
                if (tabsPanelFile.Value.Count == 0)
                  continue;
                string filePath = this.kernel.GetFullAbsoluteDataPath(this, tabsPanelFile.Value[0]);
                this.DeviceViewTabsPanelFiles.Add(tabsPanelFile.Key, filePath);
              }
            }
          }

          // Search & Treat for printable data
          XmlElement printableData = elementContext.SelectSingleNode(_ContextXmlPrintableDataNodeName) as XmlElement;
          if (printableData.HasChildNodes)
          {
            IDictionary<string, IList<string>> printableDataFileAttributesValues = Utilities._GetXmlNodeAttributesValues(printableData,
                                                                                                                        _ContextXmlPrintableDataFileNodeName,
                                                                                                                        _ContextXmlPrintableDataFileContextAttributeName, _ContextXmlPrintableDataFilePathAttributeName);
            int filePathCount = printableDataFileAttributesValues[_ContextXmlPrintableDataFilePathAttributeName].Count;
            for (int i = 0; i < filePathCount; ++i)
            {
              // Each printable file is keyed by its context attribute. Context and file lists are
              // matched by index, and a duplicate context value throws.
              printableDataFilePaths.Add(printableDataFileAttributesValues[_ContextXmlPrintableDataFileContextAttributeName][i],
                                       this.kernel.GetFullAbsoluteDataPath(this, printableDataFileAttributesValues[_ContextXmlPrintableDataFilePathAttributeName][i]));
            }
          }

        }//if (contextIsValid)
        else
        {
          // An invalid context is reported as a fatal error, and none of its file lists are
          // filled.
          this.kernel.ServicesManager.NotifyError(ErrorLevel.Fatal,
                                                  this.FullId + 
                                                  string.Format(CultureInfo.InvariantCulture, _ErrorMsgBrickContextNotValid, this.GetType().FullName, _FunctionNameOnLoadContext));
        }
      }

    }

    /// <summary>
    /// To retreive a list of PM files (for a particular context) sorted by culture if a "CulturePMFile" nodes is found.
    /// </summary>
    /// <param name="xmlNodesList">the nodes containing the file config</param>
    /// <param name="PMFileAttribute">attribut containg file path</param>
    /// <returns>the list of PM files to load in the system device for a particular context</returns>
    private List<string> RetreiveListOfPMSortByCulture(XmlNodeList xmlNodesList, string PMFileAttribute)
    {
      CultureInfo culture = this.kernel.ServicesManager.GetUICulture();
      // The culture is compared by its LCID as a decimal string, for example "1036". "unknown"
      // never matches a culture attribute.
      string currentCultureLCID = "unknown";

      if (culture != null)
      {
        currentCultureLCID = culture.LCID.ToString();
      }

      List<string> fileList = new List<string>();

      int xmlNodesCount = xmlNodesList.Count;
      for (int nodeCounter = 0; nodeCounter < xmlNodesCount; nodeCounter++)
      {
        string defaultPMFilePath = string.Empty;
        string cultureDependantPMFilePath = null;
        XmlNode PMFileNode = xmlNodesList[nodeCounter];
        XmlAttributeCollection xmlPMFileNodeAttributes = PMFileNode.Attributes;

        XmlAttribute nodeAttribute = xmlPMFileNodeAttributes[PMFileAttribute];
        if (nodeAttribute != null)
        {
          defaultPMFilePath = nodeAttribute.Value;
        }

        XmlNodeList cultureNodesList = PMFileNode.SelectNodes(_ContextXmlDefaultSettingsForCulturePMFile);

        int cultureNodesCount = cultureNodesList.Count;
        for (int cultureNodeCounter = 0; cultureNodeCounter < cultureNodesCount; cultureNodeCounter++)
        {
          XmlNode fileNode = cultureNodesList[cultureNodeCounter];

          XmlAttributeCollection fileNodeAttributes = fileNode.Attributes;

          string cultureAttribtue = string.Empty;
          nodeAttribute = fileNodeAttributes[DeviceBrick._ContextXmlFileParametersManagerModelCultureAttributeName];
          if (nodeAttribute != null)
          {
            cultureAttribtue = nodeAttribute.Value;
          }

          // A culture file wins only when its LCID matches and the file exists. When several
          // entries match, the last one that exists is used.
          if (cultureAttribtue == currentCultureLCID)
          {
            nodeAttribute = fileNodeAttributes[DeviceBrick._ContextXmlFileParametersManagerModelFileAttributeName];
            if (nodeAttribute != null)
            {
              string currentPMFilePath = nodeAttribute.Value;
              string absolutePMFilePath = base.Kernel.GetFullAbsoluteDataPath(this, currentPMFilePath);
              
              bool fileExistst = false;
              if (base.Kernel.FilesManager.DataFolderZipped == true)
              {
                fileExistst = kernel.FilesManager.IsFileExist(absolutePMFilePath);
              }
              else
              {
                fileExistst = File.Exists(absolutePMFilePath);
              }
                if (fileExistst)
                {
                  cultureDependantPMFilePath = absolutePMFilePath;
                }
            }
          }
        }

        // If no culture file matches, the node's default file attribute is used. When that
        // attribute is missing, the empty path is still resolved and added.
        if (cultureDependantPMFilePath == null)
        {
          string pmFilePath = base.Kernel.GetFullAbsoluteDataPath(this, defaultPMFilePath);
          fileList.Add(pmFilePath);
        }
        else
        {
          fileList.Add(cultureDependantPMFilePath);
        }
      }
      return fileList;
    }

    /// <summary>
    /// Retrieves xml views file to load for current culture
    /// </summary>
    /// <param name="guiModuleFilesXmlNode"></param>
    /// <returns>the xml views file to load for the current culture</returns>
    private string RetrieveXmlViewsFileToLoadForCurrentCulture(XmlNode guiModuleFilesXmlNode)
    {
      string retrievedfilePath = null;
      CultureInfo culture = this.kernel.ServicesManager.GetUICulture();

      string currentCultureLCID = "unknown";

      if (culture != null)
      {
        currentCultureLCID = culture.LCID.ToString();
      }

      try
      {
        // Reading file node depending on culture
        XmlAttribute filePathAttribute = null;

        foreach (XmlNode fileNode in guiModuleFilesXmlNode.ChildNodes)
        {
          // Only "CultureViewsFile" children are checked. The first one whose culture matches is
          // used, whether or not its file exists.
          if (fileNode.Name == "CultureViewsFile")
          {
            
              XmlAttribute fileNodeAttribute = fileNode.Attributes[_ContextXmlFileParametersManagerModelCultureAttributeName];
              if (fileNodeAttribute.Value == currentCultureLCID)
              {
                filePathAttribute = fileNode.Attributes["file"];
                break;
              }
          }
        }

        if (filePathAttribute != null)
        {
          string filePath = base.Kernel.GetFullAbsoluteDataPath(this, filePathAttribute.Value);
          bool filesExists = false;
          if (this.kernel != null && this.kernel.FilesManager.DataFolderZipped == true)
          {
            filesExists = this.kernel.FilesManager.IsFileExist(filePath);
          }
          else
          {
            filesExists = File.Exists(filePath);
          }
          if (filesExists)
          {
            retrievedfilePath = filePath;
          }
        }

        // Default case
        if (retrievedfilePath == null)
        {

          // If there is no usable culture file, the "xmlOfViews" attribute of the GUIModuleFiles
          // node is used. Any exception leaves the result null.
          filePathAttribute = guiModuleFilesXmlNode.Attributes[_ContextXmlFileUserInterferfacesFileViewsAttributeName];
          retrievedfilePath = base.Kernel.GetFullAbsoluteDataPath(this, filePathAttribute.Value);
        }
      }
      catch (Exception )
      {
      }
      return retrievedfilePath;
    }

    /// <summary>
    /// Search and treat for the help provider files
    /// </summary>
    /// <param name="elementContext"></param>
    /// <param name="currentNode"></param>
    private void FoundHelpProviderFiles(XmlNode elementContext, string currentNode)
    {
      IList<string> helpProviderFile = null;
      // Help provider entries are "HelpFile" children, culture-resolved in the same way as PM
      // files.
      XmlNodeList helpProviderFileRessource = elementContext.SelectNodes(currentNode + "/HelpFile");
      helpProviderFile = RetreiveListOfPMSortByCulture(helpProviderFileRessource, "file");
      foreach (string helpProviderRessource in helpProviderFile)
      {
        if (currentNode == DeviceBrick._ContextXmlFileHelpProviderFilesNodeName)
        {
          this.helpProviderFiles.Add(helpProviderRessource);
        }
      }


    }

    /// <summary>
    /// Search and treat for the PM and DE file
    /// </summary>
    /// <param name="elementContext"></param>
    /// <param name="currentNode"></param>
    private void FoundPMandDeFiles(XmlNode elementContext, string currentNode)
    {
      // 1) PM, DE ids and file
      IList<string> fileList = null;
      // PM entries are "PMFile" children under the given node. Any node path other than Physical
      // or Help is treated as extra data.
      XmlNodeList listFiles = elementContext.SelectNodes(currentNode + "/PMFile");
      fileList = RetreiveListOfPMSortByCulture(listFiles, "file"); 
      foreach (string currentPMFile in fileList)
      {
        if (currentNode == DeviceBrick._ContextXmlFileParametersManagerFilesNodeName)
        {
          this.parametersManagerModelFiles.Add(currentPMFile);
        }
        else if(currentNode == DeviceBrick._ContextXmlFileHelpParametersManagerFilesNodeName)
        {
          this.helpParametersManagerModelFiles.Add(currentPMFile);
        }
        else
        {
          this.extraDataParametersManagerModelFiles.Add(currentPMFile);
        }
      }
      {
        // Dependency files of Physical go to the device list. Those of every other node, including
        // Help, go to the extra data list.
        IDictionary<string, IList<string>> deModelPaths = Utilities._GetXmlNodeAttributesValues(elementContext, currentNode + "/DEFile", DeviceBrick._ContextXmlFileDeviceParametersManagerDependenciesEngineFileAttributeName);
        foreach (string currentDEFile in deModelPaths[DeviceBrick._ContextXmlFileDeviceParametersManagerDependenciesEngineFileAttributeName])
        {
          string fullAbsoluteDEFilePath = kernel.GetFullAbsoluteDataPath(this, currentDEFile);
          if (currentNode == DeviceBrick._ContextXmlFileParametersManagerFilesNodeName)
          {
            this.dependenciesEngineFiles.Add(fullAbsoluteDEFilePath);
          }
          else
          {
            this.extraDataDependenciesEngineFiles.Add(fullAbsoluteDEFilePath);
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Updates the device services depending on the specified protocol Id
    /// </summary>
    /// <param name="protocolId">the mnemo id of the protocol</param>
    /// <returns>true if device services are found and updated, false otherwise</returns>
    public virtual bool UpdateDeviceServices(string protocolId)
    {
      return this.deviceServicesManager.UpdateDeviceServices(protocolId);
    }


    #region GetParametersListDataToPrint
    /// <summary>
    /// Returns the parameter list to print
    /// </summary>
    /// <param name="title">the tile of the datas to print provider</param>
    /// <param name="dataSourceId">the data source id</param>
    /// <param name="representationId">the representation id : represent the parameter list panel id</param>
    /// <param name="filterSettings">filter settings</param>
    /// <returns>The parameters manager model is xml format</returns>
    private string GetParametersListDataToPrint(string title, string dataSourceId, string representationId, Dictionary<string, string> filterSettings)
    {
      //****************************************************************************************
      // 0) We get the online state of the device
      bool toPrintInOnlineMode = false;
      IDeviceBrick sysDev = this.systemDevice;
      IAttribute connexionStatusAttribute = sysDev.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
      if (connexionStatusAttribute != null)
      {
        // Any state other than "OFFLINE" prints in online mode.
        string lastSupervisionState = ((UInt32EnumAttribute)connexionStatusAttribute).AsString();
        if (lastSupervisionState != "OFFLINE")
        {
          toPrintInOnlineMode = true;
        }
      }

      //****************************************************************************************
      // 1) We clear the buffer
      this.datasToPrintBuffer.Length = 0;

      //****************************************************************************************
      // 2) We read the PM model used for printing
      IModel pmModel = this.parametersManager.GetModel("DeviceParameters");

      //****************************************************************************************
      // 3) We read the PM model used visualization (DIV of PM)
      IModel visuPmModel = null;

      // The visualization model is read from the first "Model" element of the panel's widget
      // configuration. It is loaded into the extra data manager only if it is not loaded yet.
      PanelData parameterListPanelData = this.guiManager.GetPanelData(representationId);
      if(parameterListPanelData != null)
      {
        string modelString = string.Empty;
        string modelIdString = string.Empty;

        string widgetConfiguration = parameterListPanelData.Configuration;
        if (!string.IsNullOrEmpty(widgetConfiguration))
        {
          XmlDocument widgetConfigurationDoc = new XmlDocument { XmlResolver = null, InnerXml = widgetConfiguration };
          XmlNodeList modelNodes = widgetConfigurationDoc.GetElementsByTagName("Model");
          if (modelNodes.Count > 0)
          {
            modelIdString = modelNodes[0].Attributes["id"].Value;
            modelString = modelNodes[0].OuterXml;
          }
        }//else, no need to handle this case: we simply print the default device view

        if (!string.IsNullOrEmpty(modelString) && !string.IsNullOrEmpty(modelIdString))
        {
          //We try to get an already loaded model
          if (this.extraDataParametersManager.GetModel(modelIdString) == null)
          {
            //Otherwise, we load the model
            this.extraDataParametersManager.LoadModelFromResource(modelString);
          }
          visuPmModel = this.extraDataParametersManager.GetModel(modelIdString);
        }//else, no need to handle this case: we simply print the default device view
      }
      

      //****************************************************************************************
      // 4) We retrieve the data to print
      if (parametersManager != null && dataSourceId != null && visuPmModel != null && pmModel != null)
      {
        object[] result = null;

        result = this.ExecuteSynchronousDeviceService(_GetParameterTableToPrintServiceId, 
                                                      new object[] { pmModel, 
                                                      toPrintInOnlineMode, 
                                                      title, 
                                                      dataSourceId, 
                                                      visuPmModel, 
                                                      filterSettings });


        if (result != null && result.Length > 0)
        {
          XmlDocument xmlData = new XmlDocument();
          xmlData.XmlResolver = null;
          xmlData.InnerXml = (string)result[0];

          bool contextIsValid = false;
            // As with the context, the schema check is skipped when the data folder is zipped.
            if (this.kernel != null && this.kernel.FilesManager.DataFolderZipped == true)
            {
              contextIsValid = true;
            }
            else
            {
            xmlData.Schemas.Add(null, this.Kernel.GetFullAbsoluteDataPath(null, DeviceBrick._DataToPrintParameterTableXmlFileDeviceValidationSchemaName));
              XmlValidationState validationState = new XmlValidationState();
              xmlData.Validate(validationState.ValidationEventHandler);
              contextIsValid = validationState.IsValid;
            }

          if (contextIsValid)
          {
            // We add the data to print
            this.datasToPrintBuffer.Append(result[0]);
          }
          else
          {
            this.kernel.ServicesManager.NotifyError(ErrorLevel.Normal, "DeviceGetParameterTableToPrint" + 
                                                    " service returned an invalid xml" + 
                                                    " (schema: " + 
                                                    DeviceBrick._DataToPrintParameterTableXmlFileDeviceValidationSchemaName + ")");
          }
        }
      }

      //****************************************************************************************
      // Finally, we return the model
      return this.datasToPrintBuffer.ToString();
    }
    #endregion
    #region ReinitializeAndUpdateParameter
    public virtual void ReadAndUpdateParameter(ParametersManager.Valorizations.Parameters.IParameter parameter)
    {
    }
    #endregion
    #region GetDataToPrintTitle
    /// <summary>
    /// Gets the data to print title
    /// </summary>
    /// <param name="titleId">the tile id</param>
    /// <returns>the data to print title</returns>
    public string GetDataToPrintTitle(string titleId)
    {
      string dataTitle = titleId;
      // The title is looked up by id in the localizable data. If there is no attribute, the id
      // itself is returned.
      string titleAttributepath = "MDL#LocalizableDatas|CFG#DeviceView_SelectPrintableDataPanel|PRM#" + titleId + "|ATB#DataToPrintTitle";

      StringAttribute titleAttribute = (StringAttribute)ExtraDataParametersManager.GetAttribute(titleAttributepath);
      if (titleAttribute != null)
      {
        dataTitle = titleAttribute.Value;
      }
      return dataTitle;
    }
    #endregion
    #region Available for scope
    /// <summary>
    /// Read the Pm corresponding to the scope
    /// </summary>
    protected virtual void InitializeScope()
    {
      if (this.ParametersManager != null)
      {
        // Scope support comes from a boolean PM attribute. If it is missing or of another type,
        // scopeSupported stays false.
        BooleanAttribute scopeSupportedAttribute = this.parametersManager.GetElement(ATTR_PATH_SCOPE_FUNCTION_SUPORTED) as BooleanAttribute;

        if (scopeSupportedAttribute != null)
        {
          this.scopeSupported = scopeSupportedAttribute.Value;
        }
      }
      bool scopeSup = this.ScopeSupported;
    }

    #endregion

    #region NotifyToFDTSaveRequest
    /// <summary>
    /// Fires an event to FDTManager to notify it a save is requested on brick datas (PM and others) 
    /// </summary>
    protected void NotifyToFDTSaveRequest(object saveNow)
    {
      // saveNow must be a boxed bool. The event carries XML such as <SaveRequest saveNow="True"
      // />.
      bool b = (bool)saveNow;
      XmlDocument xmlDoc = new XmlDocument();
      XmlElement saveRequestElement = xmlDoc.CreateElement("SaveRequest");
      saveRequestElement.SetAttribute("saveNow", b.ToString());
      xmlDoc.AppendChild(saveRequestElement);
      this.kernel.ServicesManager.NotifyEvent("SaveRequest", xmlDoc.InnerXml);
    }
    #endregion 

    #region IDeviceBrick implementation
    #region Kernel
    /// <summary>
    /// The kernel
    /// </summary>
    IKernel IDeviceBrick.Kernel
    {
      get { return this.Kernel; }
    }
    #endregion
    #endregion

    #region Classes

    #region MacroConfigurationsGroupHierarchyBuilderDataProvider class

    /// <summary>
    /// Represents the class providing data for group hierarchy builder from device for the macro configurations selection purpose
    /// </summary>
    protected class MacroConfigurationsGroupHierarchyBuilderDataProvider : RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyBuilderDataProviderBase
    {

      #region Constants

      #region _FunctionNameGetGroupHierarchy
      /// <summary>
      /// Represents the name of the function 'GetGroupHierarchy'
      /// </summary>
      private const string _FunctionNameGetGroupHierarchy = @"GetGroupHierarchy";
      #endregion

      #region _FunctionNameGetData
      /// <summary>
      /// Represents the name of the function 'GetData'
      /// </summary>
      private const string _FunctionNameGetData = @"GetData";
      #endregion

      #region _ParameterNameDevice
      /// <summary>
      /// Represents the name of the parameter 'device'
      /// </summary>
      private const string _ParameterNameDevice = @"device";
      #endregion

      #region _ParameterNameGroup
      /// <summary>
      /// Represents the name of the parameter 'group'
      /// </summary>
      private const string _ParameterNameGroup = @"group";
      #endregion

      #region _ErrorMsgParameterCanNotBeNull
      /// <summary>
      /// Represents the error message used when a parameter can not be null
      /// </summary>
      private const string _ErrorMsgParameterCanNotBeNull = @"{0}-{1} : parameter ""{2}"" can not be null.";
      #endregion

      #region _RootLabelAttributeName
      /// <summary>
      /// Represents the name of the label attribute for root group
      /// </summary>
      private const string _RootLabelAttributeName = "MacroConfigurations_Label";
      #endregion

      #region _LabelAttributeIdFormat
      /// <summary>
      /// Represents the format of a label attribute id
      /// <remarks>{0} : group id</remarks>
      /// </summary>
      private const string _LabelAttributeIdFormat = "MacroConfiguration_{0}_Label";
      #endregion

      #region _GroupLabelAttributeModel
      /// <summary>
      /// Represents the name of the model in which is contained the group label attribute
      /// </summary>
      private const string _GroupLabelAttributeModel = "DeviceParameters";
      #endregion

      #endregion

      #region Properties

      #region hierarchyDataProvidersCollector
      private IHierarchyDataProvidersCollector hierarchyDataProvidersCollector;
      /// <summary>
      /// Gets or sets the hierarchy data providers collector
      /// </summary>
      public IHierarchyDataProvidersCollector HierarchyDataProvidersCollector
      {
        get
        {
          return this.hierarchyDataProvidersCollector;
        }
        set
        {
          this.hierarchyDataProvidersCollector = value;
        }
      }
      #endregion

      #region SelectedGroups
      IList<string> selectedGroups;

      /// <summary>
      /// The selected macro configurations IDs
      /// </summary>
      public IList<string> SelectedGroups
      {
        get
        {
          return this.selectedGroups;
        }
        set
        {
          this.selectedGroups = value;
        }
      }
      #endregion

      #endregion

      #region Constructor

      #region MacroConfigurationsGroupHierarchyBuilderDataProvider
      /// <summary>
      /// Constructs the provider
      /// </summary>
      /// <param name="theDevice">the associated device</param>
      /// <remarks>The device can not be null</remarks>
      public MacroConfigurationsGroupHierarchyBuilderDataProvider(IDeviceBrick theDevice)
        : base(theDevice)
      {
      }

      #endregion

      #endregion

      #region Methods

      #region MacroConfigurationsGroupHierarchyBuilderDataProvider implementation

      #region GetGroupHierarchy

      /// <summary>
      /// Gets the group hierarchy for the device
      /// </summary>
      /// <param name="device">the device</param>
      /// <returns>the group hierarchy</returns>
      /// <remarks>The device can not be null</remarks>
      public override string GetGroupHierarchy(IDeviceBrick device)
      {
        string groupHierarchy = null;
        if (device != null)
        {
          groupHierarchy = device.GetMacroConfigurations(this.hierarchyDataProvidersCollector);
        }
        return groupHierarchy;
      }

      #endregion
      #region GetData

      /// <summary>
      /// Gets the data corresponding to the data id for the group
      /// </summary>
      /// <param name="group">the group</param>
      /// <param name="groupDataId">the group data id</param>
      /// <returns>the data corresponding to the data id for the group</returns>
      public override string GetData(IGroup group, RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyGroupDataId groupDataId)
      {
        string data = null;

        switch (groupDataId)
        {
          case RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyGroupDataId.Label:
            {
              //We build the model path
              string pm = this.Device.ParametersManager.PMId;
              string mdl = ElementPath._CreateNode("MDL", _GroupLabelAttributeModel);
              string grp = ElementPath._CreateNode("GRP", group.Id);

              //We check if it's the root group label
              string atb = null;
              // The root group gets a fixed label attribute. Other groups get
              // "MacroConfiguration_<groupId>_Label". For group "G1" the path ends in the ATB node
              // "MacroConfiguration_G1_Label".
              bool isRoot = this.RootGroups.Contains(group);
              if (isRoot)
              {
                atb = _RootLabelAttributeName;
              }
              else
              {
                atb = string.Format(CultureInfo.InvariantCulture, _LabelAttributeIdFormat, group.Id);
              }
              atb = ElementPath._CreateNode("ATB", atb);

              data = ElementPath._CreatePathFromNodes(pm, mdl, grp, atb);
            }
            break;

          case RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyGroupDataId.SelectionState:
            {
              // The selection state stays null when no selection list has been set.
              if (this.selectedGroups != null)
              {
                bool isSelected = this.selectedGroups.Contains(group.Id);
                data = (isSelected.ToString().ToLower());
              }
            }
            break;
        }

        return data;
      }

      #endregion

      #endregion

      #endregion
    }

    #endregion

    #region FactorySettingsGroupHierarchyBuilderDataProvider class

    /// <summary>
    /// Represents the class providing data for group hierarchy builder from device for the factory settings selection purpose
    /// </summary>
    protected class FactorySettingsGroupHierarchyBuilderDataProvider : RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyBuilderDataProviderBase
    {

      #region Constants

      #region _FunctionNameGetGroupHierarchy
      /// <summary>
      /// Represents the name of the function 'GetGroupHierarchy'
      /// </summary>
      private const string _FunctionNameGetGroupHierarchy = @"GetGroupHierarchy";
      #endregion

      #region _FunctionNameGetData
      /// <summary>
      /// Represents the name of the function 'GetData'
      /// </summary>
      private const string _FunctionNameGetData = @"GetData";
      #endregion

      #region _ParameterNameDevice
      /// <summary>
      /// Represents the name of the parameter 'device'
      /// </summary>
      private const string _ParameterNameDevice = @"device";
      #endregion

      #region _ParameterNameGroup
      /// <summary>
      /// Represents the name of the parameter 'group'
      /// </summary>
      private const string _ParameterNameGroup = @"group";
      #endregion

      #region _ErrorMsgParameterCanNotBeNull
      /// <summary>
      /// Represents the error message used when a parameter can not be null
      /// </summary>
      private const string _ErrorMsgParameterCanNotBeNull = @"{0}-{1} : parameter ""{2}"" can not be null.";
      #endregion

      #region _RootLabelAttributeName
      /// <summary>
      /// Represents the name of the label attribute for root group
      /// </summary>
      private const string _RootLabelAttributeName = "FactorySettings_Label";
      #endregion

      #region _LabelAttributeIdFormat
      /// <summary>
      /// Represents the format of a label attribute id
      /// <remarks>{0} : group id</remarks>
      /// </summary>
      private const string _LabelAttributeIdFormat = "FactorySetting_{0}_Label";
      #endregion

      #region _GroupLabelAttributeModel
      /// <summary>
      /// Represents the name of the model in which is contained the group label attribute
      /// </summary>
      private const string _GroupLabelAttributeModel = "DeviceParameters";
      #endregion

      #endregion

      #region Properties

      #region SelectedGroups
      IList<string> selectedGroups;

      /// <summary>
      /// The selected factory settings IDs
      /// </summary>
      public IList<string> SelectedGroups
      {
        get
        {
          return this.selectedGroups;
        }
        set
        {
          this.selectedGroups = value;
        }
      }

      #endregion

      #region HierarchyDataProvidersCollector
      private IHierarchyDataProvidersCollector hierarchyDataProvidersCollector;
      /// <summary>
      /// Gets or sets the hierarchy data providers collector
      /// </summary>
      public IHierarchyDataProvidersCollector HierarchyDataProvidersCollector
      {
        get
        {
          return this.hierarchyDataProvidersCollector;
        }
        set
        {
          this.hierarchyDataProvidersCollector = value;
        }
      }
      #endregion

      #endregion

      #region Constructor

      #region FactorySettingsGroupHierarchyBuilderDataProvider
      /// <summary>
      /// Constructs the provider
      /// </summary>
      /// <param name="theDevice">the associated device</param>
      /// <remarks>The device can not be null</remarks>
      public FactorySettingsGroupHierarchyBuilderDataProvider(IDeviceBrick theDevice)
        : base(theDevice)
      {
      }

      #endregion

      #endregion

      #region Methods

      #region FactorySettingsGroupHierarchyBuilderDataProvider implementation

      #region GetGroupHierarchy

      /// <summary>
      /// Gets the group hierarchy for the device
      /// </summary>
      /// <param name="device">the device</param>
      /// <returns>the group hierarchy</returns>
      /// <remarks>The device can not be null</remarks>
      public override string GetGroupHierarchy(IDeviceBrick device)
      {
        string groupHierarchy = null;
        if (device != null)
        {
          groupHierarchy = device.GetFactorySettings(hierarchyDataProvidersCollector);
        }
        return groupHierarchy;
      }

      #endregion
      #region GetData

      /// <summary>
      /// Gets the data corresponding to the data id for the group
      /// </summary>
      /// <param name="group">the group</param>
      /// <param name="groupDataId">the group data id</param>
      /// <returns>the data corresponding to the data id for the group</returns>
      public override string GetData(IGroup group, RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyGroupDataId groupDataId)
      {
        string data = null;

        switch (groupDataId)
        {
          case RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyGroupDataId.Label:
            {
              //We build the model path
              string pm = this.Device.ParametersManager.PMId;
              string mdl = ElementPath._CreateNode("MDL", _GroupLabelAttributeModel);
              string grp = ElementPath._CreateNode("GRP", group.Id);

              //We check if it's the root group label
              string atb = null;
              // Label ids work as for macro configurations. For group "G1" the ATB node is
              // "FactorySetting_G1_Label", and the root uses "FactorySettings_Label".
              bool isRoot = this.RootGroups.Contains(group);
              if (isRoot)
              {
                atb = _RootLabelAttributeName;
              }
              else
              {
                atb = string.Format(CultureInfo.InvariantCulture, _LabelAttributeIdFormat, group.Id);
              }
              atb = ElementPath._CreateNode("ATB", atb);

              data = ElementPath._CreatePathFromNodes(pm, mdl, grp, atb);
            }
            break;

          case RENLAVO.SysDev.SystemTools.GroupHierarchyBuilderTools.GroupHierarchyGroupDataId.SelectionState:
            {
              if (this.selectedGroups != null)
              {
                bool isSelected = this.selectedGroups.Contains(group.Id);
                data = (isSelected.ToString().ToLower());
              }
            }
            break;
        }

        return data;
      }

      #endregion

      #endregion

      #endregion
    }

    #endregion

    #region ServiceListSearch class
    private class ServiceListSearch
    {
      private string searchedServiceId;

      #region SearchedServiceId
      public string SearchedServiceId
      {
        get
        {
          return this.searchedServiceId;
        }
        set
        {
          this.searchedServiceId = value;
        }
      }
      #endregion
      #region HasSameServiceId
      /// <summary>
      /// A null searched id never matches, so a service with a null id is always registered as new.
      /// </summary>
      public bool HasSameServiceId(IFunctionService testedService)
      {
        bool servicesHaveSameId = false;

        if (this.searchedServiceId != null)
        {
          servicesHaveSameId = testedService.Id.Equals(this.searchedServiceId);
        }
        return servicesHaveSameId;
      }
      #endregion
    }
    #endregion

    #region FactorySettingsXmlReaderContext class
    /// <summary>
    /// Represents the context of a factory settings node reader
    /// </summary>
    private class FactorySettingsXmlReaderContext : HierarchyXmlReaderContextBase
    {
      #region Fields

      private readonly IDeviceBrick device;

      private readonly IKernel kernel;

      private readonly bool isOnline;

      #endregion

      #region Constructor

      /// <summary>
      /// Constructs the factory settings context of the selection
      /// </summary>
      /// <param name="myDevice">the device</param>
      /// <param name="myKernel">the kernel</param>
      /// <param name="onlineState">true if the applcation is online, false otherwise</param>
      public FactorySettingsXmlReaderContext(IDeviceBrick myDevice, IKernel myKernel, bool onlineState)
      {
        this.device = myDevice;
        this.kernel = myKernel;
        this.isOnline = onlineState;
      }
      #endregion

      #region IsOnline
      public bool IsOnline
      {
        get
        {
          return this.isOnline;
        }
      }
      #endregion

      #region Methods

      #region GetSubDevice
      /// <summary>
      /// Returns the sub device with the specified full device id, null if it does not exist
      /// </summary>
      /// <param name="deviceFullId">the device full id</param>
      /// <returns>the sub device with the specified full device id, null if it does not exist</returns>
      public IDeviceBrick GetSubDevice(string deviceFullId)
      {
        IDeviceBrick retrievedDevice = null;

        ICollection subDevices = this.device.SubDevices.Values;

        foreach (IDeviceBrick subDevice in subDevices)
        {
          // Sub devices are matched by full id, not by slot. If there is no match, null is
          // returned.
          bool isSameDevice = subDevice.FullId.Equals(deviceFullId);
          if (isSameDevice)
          {
            retrievedDevice = subDevice;
            break;
          }
        }

        return retrievedDevice;
      }
      #endregion
      #region ApplyFactorySettings
      /// <summary>
      /// Applies the FactorySettings in the provided hierarchy
      /// </summary>
      /// <param name="factorySettingsHierarchy">the factory settings hierarchy as xml string</param>
      public void ApplyFactorySettings(string factorySettingsHierarchy)
      {
        // The apply service is run for the context's device, with the online flag, the hierarchy
        // XML and the model version.
        this.kernel.ServicesManager.ExecuteInternalService(DeviceBrick._ApplyFactorySettingsServiceId, this.device, this.device, this.isOnline, factorySettingsHierarchy, this.ModelVersion);
      }
      #endregion

      #endregion
    }
    #endregion

    #region FactorySettingsDeviceBaseXmlLoader class
    /// <summary>
    /// Represents the base class of the xml reader provider of the factory settings device.
    /// </summary>
    private class FactorySettingsDeviceBaseXmlLoader : DeviceHierarchyXmlReaderBase<FactorySettingsXmlReaderContext>
    {
      #region Constructor

      /// <summary>
      /// Constructs the device selection loader
      /// </summary>
      /// <param name="myContext">the device calculation context</param>
      public FactorySettingsDeviceBaseXmlLoader(FactorySettingsXmlReaderContext myContext)
        : base(myContext)
      {
        // We set if the notes has embed reader node
        this.HasChilds = true;

        // We create the child reader providers
        StaticReaderProvider providerForFactorySettingsNodeLoader = new StaticReaderProvider(new FactorySettingsXmlLoader(myContext));
        // Device nodes read "Group" children through the group loader, so each group applies its
        // own settings.
        providerForFactorySettingsNodeLoader.NodeName = "Group";
        providerForFactorySettingsNodeLoader.MustCheckNodeName = true;

        // We set the reader providers to the base
        this.RegisterChildReader(providerForFactorySettingsNodeLoader);
      }

      #endregion
    }
    #endregion

    #region FactorySettingsDeviceXmlLoader class
    /// <summary>
    /// Represents the xml reader of the factory settings device selection.
    /// </summary>
    private class FactorySettingsDeviceXmlLoader : FactorySettingsDeviceBaseXmlLoader
    {
      #region Constructor

      /// <summary>
      /// Constructs the device selection loader
      /// </summary>
      /// <param name="myContext">the device calculation context</param>
      public FactorySettingsDeviceXmlLoader(FactorySettingsXmlReaderContext myContext)
        : base(myContext)
      {
        // We create the child reader providers
        StaticReaderProvider providerForSubDeviceLoader = new StaticReaderProvider(new FactorySettingsSubDeviceXmlLoader(myContext));
        // The top device loader also reads nested "DeviceGroupHierarchy" nodes, so that sub
        // devices apply their own parts.
        providerForSubDeviceLoader.NodeName = "DeviceGroupHierarchy";
        providerForSubDeviceLoader.MustCheckNodeName = true;

        // We set the reader providers to the base
        this.RegisterChildReader(providerForSubDeviceLoader);
      }

      #endregion
    }
    #endregion

    #region FactorySettingsSubDeviceXmlLoader class
    /// <summary>
    /// Represents the xml reader of the factory settings sub device selection.
    /// </summary>
    private class FactorySettingsSubDeviceXmlLoader : FactorySettingsDeviceBaseXmlLoader
    {
      #region _ErrorMessages

      #region _ErrorMsgCanNotFindFactorySettingsDevice
      /// <summary>
      /// Represents the error message when sub device can not be found for the factory settings
      /// <remarks>
      /// {0} : the brick mnemo name, {1} : the brick method full name, {2} : the device full id
      /// </remarks>
      /// </summary>
      private const string _ErrorMsgCanNotFindFactorySettingsDevice = @"{0}-{1} : can not find the factory settings device ""{2}"".";
      #endregion

      #endregion

      #region Constructor

      /// <summary>
      /// Constructs the device selection loader
      /// </summary>
      /// <param name="myContext">the device calculation context</param>
      public FactorySettingsSubDeviceXmlLoader(FactorySettingsXmlReaderContext myContext)
        : base(myContext)
      {
        // We set if the notes has embed reader node
        this.HasChilds = false;
      }

      #endregion

      #region Methods

      #region ReadRoot
      /// <summary>
      /// Reads the elements and attributes of the factory settings node
      /// </summary>
      protected override void ReadRoot()
      {
        base.ReadRoot();

        // Only selected sub devices are applied. The sub device's subtree is handed to it as an
        // XML string, which starts a new, separate read.
        if (this.IsSelected)
        {
          IDeviceBrick factorySettingsDevice = this.Context.GetSubDevice(this.DeviceId);

          XmlReader factorySettingsHierarchyReader = this.ProvidedXmlReader.ReadSubtree();
          factorySettingsHierarchyReader.Read();
          string factorySettingsHierarchy = factorySettingsHierarchyReader.ReadOuterXml();
          factorySettingsDevice.ApplyFactorySettings(this.Context.IsOnline, factorySettingsHierarchy);
          factorySettingsHierarchyReader.Close();
        }
      }
      #endregion 

      #endregion
    }
    #endregion

    #region FactorySettingsXmlLoader class
    /// <summary>
    /// Represents the xml reader of the factory settings node selection.
    /// </summary>
    private class FactorySettingsXmlLoader : GroupHierarchyXmlReaderBase<FactorySettingsXmlReaderContext>
    {
      #region Readers

      /// <summary>
      /// Contains all xml reader providers corresponding to the root group child nodes
      /// </summary>
      private readonly FactorySettingsXmlLoaderProvider factorySettingsXmlLoaderProvider;

      #endregion

      #region Constructor

      /// <summary>
      /// Constructs the factory settings selection loader
      /// </summary>
      /// <param name="myContext">the factory settings calculation context</param>
      public FactorySettingsXmlLoader(FactorySettingsXmlReaderContext myContext)
        : base(myContext)
      {
        // We set if the notes has embed reader node
        this.HasChilds = true;

        // We create the sub child providers
        this.factorySettingsXmlLoaderProvider = new FactorySettingsXmlLoaderProvider(myContext);
        this.factorySettingsXmlLoaderProvider.NodeName = "Group";
        this.factorySettingsXmlLoaderProvider.MustCheckNodeName = true;

        // We set the reader providers to the base
        this.RegisterChildReader(factorySettingsXmlLoaderProvider);
      }

      #endregion

      #region Methods

      #region ReadRoot
      /// <summary>
      /// Reads the root node of the factory settings hierarchy
      /// </summary>
      protected override void ReadRoot()
      {
        // The whole group subtree is passed to the apply service as one XML string.
        XmlReader factorySettingsHierarchyReader = this.ProvidedXmlReader.ReadSubtree();
        factorySettingsHierarchyReader.Read();
        string factorySettingsHierarchy = factorySettingsHierarchyReader.ReadOuterXml();

        this.Context.ApplyFactorySettings(factorySettingsHierarchy);

        factorySettingsHierarchyReader.Close();
      }
      #endregion 

      #endregion

      #region Embedded classes

      #region FactorySettingsXmlLoaderProvider
      /// <summary>
      /// Represents the factory settings loader provider
      /// </summary>
      public class FactorySettingsXmlLoaderProvider : ContextualDynamicReaderProviderBase<FactorySettingsXmlReaderContext>
      {
        #region Constructor

        /// <summary>
        /// Constructs the factory settings loader provider
        /// </summary>
        /// <param name="loadingContext">the factory settings calculation context</param>
        public FactorySettingsXmlLoaderProvider(FactorySettingsXmlReaderContext loadingContext)
          : base(loadingContext)
        {
          // The reader is reused across sibling "Group" nodes.
          this.AllowPersistentReader = true;
        }

        #endregion

        #region ContextualDynamicReaderProviderBase implementation

        /// <summary>
        /// Creates the reader
        /// </summary>
        /// <returns>the created reader</returns>
        protected override CustomNodeReader CreateReader()
        {
          return new FactorySettingsXmlLoader(this.ReaderContext);
        }

        #endregion

      }
      #endregion

      #endregion
    }
    #endregion

    #region MacroConfigurationsXmlReaderContext class
    /// <summary>
    /// Represents the context of a macro configurations node reader
    /// </summary>
    private class MacroConfigurationsXmlReaderContext : HierarchyXmlReaderContextBase
    {
      #region Fields

      private readonly IDeviceBrick device;

      private readonly IKernel kernel;

      private readonly bool isOnline;

      #endregion

      #region Constructor

      /// <summary>
      /// Constructs the macro configurations context of the selection
      /// </summary>
      /// <param name="myDevice">the device</param>
      /// <param name="myKernel">the kernel</param>
      /// <param name="onlineState">true if the applcation is online, false otherwise</param>
      public MacroConfigurationsXmlReaderContext(IDeviceBrick myDevice, IKernel myKernel, bool onlineState)
      {
        this.device = myDevice;
        this.kernel = myKernel;
        this.isOnline = onlineState;
      }
      #endregion

      #region IsOnline
      public bool IsOnline
      {
        get
        {
          return this.isOnline;
        }
      }
      #endregion

      #region Methods

      #region GetSubDevice
      /// <summary>
      /// Returns the sub device with the specified full device id, null if it does not exist
      /// </summary>
      /// <param name="deviceFullId">the device full id</param>
      /// <returns>the sub device with the specified full device id, null if it does not exist</returns>
      public IDeviceBrick GetSubDevice(string deviceFullId)
      {
        IDeviceBrick retrievedDevice = null;

        ICollection subDevices = this.device.SubDevices.Values;

        foreach (IDeviceBrick subDevice in subDevices)
        {
          bool isSameDevice = subDevice.FullId.Equals(deviceFullId);
          if (isSameDevice)
          {
            retrievedDevice = subDevice;
            break;
          }
        }

        return retrievedDevice;
      }
      #endregion
      #region ApplyMacroConfigurations
      /// <summary>
      /// Applies the macro configurations in the provided hierarchy
      /// </summary>
      /// <param name="macroConfigurationsHierarchy">the macro configurations hierarchy as xml string</param>
      public void ApplyMacroConfigurations(string macroConfigurationsHierarchy)
      {
        this.kernel.ServicesManager.ExecuteInternalService(DeviceBrick._ApplyMacroConfigurationsServiceId, this.device, this.device, this.isOnline, macroConfigurationsHierarchy, this.ModelVersion);
      }
      #endregion

      #endregion
    }
    #endregion

    #region MacroConfigurationsDeviceBaseXmlLoader class
    /// <summary>
    /// Represents the base class of the xml reader provider of the macro configurations device.
    /// </summary>
    private class MacroConfigurationsDeviceBaseXmlLoader : DeviceHierarchyXmlReaderBase<MacroConfigurationsXmlReaderContext>
    {
      #region Constructor

      /// <summary>
      /// Constructs the device selection loader
      /// </summary>
      /// <param name="myContext">the device calculation context</param>
      public MacroConfigurationsDeviceBaseXmlLoader(MacroConfigurationsXmlReaderContext myContext)
        : base(myContext)
      {
        // We set if the notes has embed reader node
        this.HasChilds = true;

        // We create the child reader providers
        StaticReaderProvider providerForMacroConfigurationsNodeLoader = new StaticReaderProvider(new MacroConfigurationsXmlLoader(myContext));
        providerForMacroConfigurationsNodeLoader.NodeName = "Group";
        providerForMacroConfigurationsNodeLoader.MustCheckNodeName = true;

        // We set the reader providers to the base
        this.RegisterChildReader(providerForMacroConfigurationsNodeLoader);
      }

      #endregion
    }
    #endregion

    #region MacroConfigurationsDeviceXmlLoader class
    /// <summary>
    /// Represents the xml reader of the macro configurations device selection.
    /// </summary>
    private class MacroConfigurationsDeviceXmlLoader : MacroConfigurationsDeviceBaseXmlLoader
    {
      #region Constructor

      /// <summary>
      /// Constructs the device selection loader
      /// </summary>
      /// <param name="myContext">the device calculation context</param>
      public MacroConfigurationsDeviceXmlLoader(MacroConfigurationsXmlReaderContext myContext)
        : base(myContext)
      {
        // We create the child reader providers
        StaticReaderProvider providerForSubDeviceLoader = new StaticReaderProvider(new MacroConfigurationsSubDeviceXmlLoader(myContext));
        providerForSubDeviceLoader.NodeName = "DeviceGroupHierarchy";
        providerForSubDeviceLoader.MustCheckNodeName = true;

        // We set the reader providers to the base
        this.RegisterChildReader(providerForSubDeviceLoader);
      }

      #endregion
    }
    #endregion

    #region MacroConfigurationsSubDeviceXmlLoader class
    /// <summary>
    /// Represents the xml reader of the macro configurations sub device selection.
    /// </summary>
    private class MacroConfigurationsSubDeviceXmlLoader : MacroConfigurationsDeviceBaseXmlLoader
    {
      #region _ErrorMessages

      #region _ErrorMsgCanNotFindMacroConfigurationsDevice
      /// <summary>
      /// Represents the error message when sub device can not be found for the macro configurations
      /// <remarks>
      /// {0} : the brick mnemo name, {1} : the brick method full name, {2} : the device full id
      /// </remarks>
      /// </summary>
      private const string _ErrorMsgCanNotFindMacroConfigurationsDevice = @"{0}-{1} : can not find the macro configurations device ""{2}"".";
      #endregion

      #endregion

      #region Constructor

      /// <summary>
      /// Constructs the device selection loader
      /// </summary>
      /// <param name="myContext">the device calculation context</param>
      public MacroConfigurationsSubDeviceXmlLoader(MacroConfigurationsXmlReaderContext myContext)
        : base(myContext)
      {
        // We set if the notes has embed reader node
        this.HasChilds = false;
      }

      #endregion

      #region Methods

      #region ReadRoot
      /// <summary>
      /// Reads the elements and attributes of the macro configurations node
      /// </summary>
      protected override void ReadRoot()
      {
        base.ReadRoot();

        // Only a selected sub device receives its subtree, as for factory settings.
        if (this.IsSelected)
        {
          IDeviceBrick macroConfigurationsDevice = this.Context.GetSubDevice(this.DeviceId);

          XmlReader macroConfigurationsHierarchyReader = this.ProvidedXmlReader.ReadSubtree();
          macroConfigurationsHierarchyReader.Read();
          string macroConfigurationsHierarchy = macroConfigurationsHierarchyReader.ReadOuterXml();
          macroConfigurationsDevice.ApplyMacroConfigurations(this.Context.IsOnline, macroConfigurationsHierarchy);
          macroConfigurationsHierarchyReader.Close();
        }
      }
      #endregion 

      #endregion
    }
    #endregion

    #region MacroConfigurationsXmlLoader class
    /// <summary>
    /// Represents the xml reader of the macro configurations node selection.
    /// </summary>
    private class MacroConfigurationsXmlLoader : GroupHierarchyXmlReaderBase<MacroConfigurationsXmlReaderContext>
    {
      #region Readers

      /// <summary>
      /// Contains all xml reader providers corresponding to the root group child nodes
      /// </summary>
      private readonly MacroConfigurationsXmlLoaderProvider macroConfigurationsXmlLoaderProvider;

      #endregion

      #region Constructor

      /// <summary>
      /// Constructs the macro configurations selection loader
      /// </summary>
      /// <param name="myContext">the macro configurations calculation context</param>
      public MacroConfigurationsXmlLoader(MacroConfigurationsXmlReaderContext myContext)
        : base(myContext)
      {
        // We set if the notes has embed reader node
        this.HasChilds = true;

        // We create the sub child providers
        this.macroConfigurationsXmlLoaderProvider = new MacroConfigurationsXmlLoaderProvider(myContext);
        this.macroConfigurationsXmlLoaderProvider.NodeName = "Group";
        this.macroConfigurationsXmlLoaderProvider.MustCheckNodeName = true;

        // We set the reader providers to the base
        this.RegisterChildReader(macroConfigurationsXmlLoaderProvider);
      }

      #endregion

      #region Methods

      #region ReadRoot
      /// <summary>
      /// Reads the root node of the macro configurations hierarchy
      /// </summary>
      protected override void ReadRoot()
      {
        // The whole group subtree goes to the macro configurations apply service.
        XmlReader macroConfigurationsHierarchyReader = this.ProvidedXmlReader.ReadSubtree();
        macroConfigurationsHierarchyReader.Read();
        string macroConfigurationsHierarchy = macroConfigurationsHierarchyReader.ReadOuterXml();

        this.Context.ApplyMacroConfigurations(macroConfigurationsHierarchy);

        macroConfigurationsHierarchyReader.Close();
      }
      #endregion

      #endregion

      #region Embedded classes

      #region MacroConfigurationsXmlLoaderProvider
      /// <summary>
      /// Represents the macro configurations loader provider
      /// </summary>
      public class MacroConfigurationsXmlLoaderProvider : ContextualDynamicReaderProviderBase<MacroConfigurationsXmlReaderContext>
      {
        #region Constructor

        /// <summary>
        /// Constructs the macro configurations loader provider
        /// </summary>
        /// <param name="loadingContext">the macro configurations calculation context</param>
        public MacroConfigurationsXmlLoaderProvider(MacroConfigurationsXmlReaderContext loadingContext)
          : base(loadingContext)
        {
          this.AllowPersistentReader = true;
        }

        #endregion

        #region ContextualDynamicReaderProviderBase implementation

        /// <summary>
        /// Creates the reader
        /// </summary>
        /// <returns>the created reader</returns>
        protected override CustomNodeReader CreateReader()
        {
          return new MacroConfigurationsXmlLoader(this.ReaderContext);
        }

        #endregion

      }
      #endregion

      #endregion
    }
    #endregion

    #region XmlValidationState class
    /// <summary>
    /// Represents the state of an xml schema validation
    /// </summary>
    protected class XmlValidationState
    {
      private bool isValid;

      /// <summary>
      /// Gets the handler to give to the validation (resets the validation state)
      /// </summary>
      public ValidationEventHandler ValidationEventHandler
      {
        get
        {
          // Reading this property resets the state to valid. It must be read once, just before
          // each Validate call.
          this.isValid = true;
          return new ValidationEventHandler(this.InternalValidationEventHandler);
        }
      }

      /// <summary>
      /// Indicates if no validation error occured
      /// </summary>
      public bool IsValid
      {
        get
        {
          return this.isValid;
        }
      }

      private void InternalValidationEventHandler(object sender, ValidationEventArgs eventArguments)
      {
        // Any validation event, warnings included, marks the document as invalid.
        this.isValid = false;
      }
    }
    #endregion

    #endregion
    #endregion
  }
}
#endregion
