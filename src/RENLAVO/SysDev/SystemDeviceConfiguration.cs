using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using System.Collections;
using System.Reflection;
using RENLAVO.SysDev.Properties;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev
{
    /// <summary>
    /// Class gathering all the constant values used in the SystemDevice assembly
    /// </summary>
    public static class ConstantValues
    {
        /// <summary>Datagrid index of the first row</summary>
        public const int _DataGridFirstRowIndex = 0;
        /// <summary>Datagrid index of the first column</summary>
        public const int _DataGridFirstColumnIndex = 0;
        /// <summary>Difference between two row indexes</summary>
        public const int _DataGridRowIndexUnit = 1;
        /// <summary>Difference between two cell (column) indexes</summary>
        public const int _DataGridCellIndexUnit = 1;

        /// <summary>List : index of the first element</summary>
        public const int _ListFirstIndex = 0;
        /// <summary>List : count if the list is empty</summary>
        public const int _ListEmptyCount = 0;
        /// <summary>List : invalid index != _ListFirstIndex</summary>
        public const int _ListInvalidIndex = -1;

        /// <summary>Stack : count if the stack is empty</summary>
        public const int _StackEmptyCount = 0;
        /// <summary>Dictionary : count if the dictionary is empty</summary>
        public const int _DictionaryEmptyCount = 0;

        /// <summary>Array : index of the first element</summary>
        public const int _ArrayFirstIndex = 0;
        /// <summary>Array : length of an empty array</summary>
        public const int _ArrayEmptyLength = 0;

        /// <summary>String : start index</summary>
        public const int _StringStartIndex = 0;
        /// <summary>String : index of the next char in a string (used to increment an index)</summary>
        public const int _StringIndexUnit = 1;
        /// <summary>String : Length if the string is empty</summary>
        public const int _StringEmptyLength = 0;

        /// <summary>Integer : 0 value</summary>
        public const int _IntegerZeroValue = 0;
        /// <summary>Integer : 1 value</summary>
        public const int _IntegerOneValue = 1;
        /// <summary>Integer : 2 value</summary>
        public const int _IntegerTwoValue = 2;

        /// <summary>Hexadecimal code : number of characters</summary>
        public const int _HexadecimalCharSize = 2;
        /// <summary>Integer : base for hexadecimal casting</summary>
        public const int _IntegerHexadecimalBaseValue = 16;
            
        /// <summary>TableLayoutPanel : index of the first row</summary>
        public const int _TableLayoutPanelFirstRowIndex = 0;
        /// <summary>TableLayoutPanel : index of the first column</summary>
        public const int _TableLayoutPanelFirstColumnIndex = 0;

        /// <summary>ParametersManagerElementService : name separator</summary>
        public const string _ParametersManagerElementNameSeparator = "_";

        /// <summary>ControlName : separator</summary>
        public const string _ControlNameSeparator = "_";

        /// <summary>FileName : search joker</summary>
        public const string _FileNameSearchFullJoker = "*";
        /// <summary>FileName : extension separator</summary>
        public const string _FileNameExtensionSeparator = ".";
        /// <summary>FileName : assembly extension without separator</summary>
        public const string _FileNameAssemblyExtension = "dll";

        /// <summary>ModuleData : Xml attribute : id</summary>
        public const string _AdditionalModuleDataAdditionalModuleIdAttributeName = "additionalModuleId";
        /// <summary>ModuleData : Xml node name</summary>
        public const string _AdditionalModuleDataNodeName = "AdditionalModuleData";

        /// <summary>Additional Module : additional modules files (configuration)</summary>
        public const string _ADDITIONALMODULETOLOAD = "AdditionalModulesToLoad";

        /// <summary>Element Path : format for the additional module</summary>
        public const string _AddModulePathFormat = "|ADD#";
        /// <summary>Element Path : format for attribute</summary>
        public const string _AttributePathFormat = "|ATT#";
        /// <summary>Element Path : format for configuration</summary>
        public const string _ConfigurationCurrentPartName = "_Current";
        /// <summary>Element Path : format for configuration</summary>
        public const string _ConfigurationNewPartName = "_New";
        /// <summary>Element Path : format for configuration</summary>
        public const string _ConfigurationPathFormat = "|CFG#";
        /// <summary>Device Path : format for a device</summary>
        public const string _DevicePathFormat = "$DEV#";

        /// <summary>DeviceData : Xml attribute : device id</summary>
        public const string _DeviceDataDeviceIdAttributeName = "deviceId";

        /// <summary>Device Module : device module files (configuration)</summary>
        public const string _DEVICEMODULETOLOAD = "DeviceModuleToLoad";

        /// <summary>Message : module.context file not found</summary>
        public const string _ErrorMsgModuleContextNotLoadable = "Module.context ({0})not loadable";

        /// <summary>Context.xml file : Xml attribute Name for a file in a ContextXmlFile node</summary>
        public const string _FileAttributeName = "file";
        /// <summary>Context.xml file : Xml attribute Name for a folder in a ContextXmlFile node</summary>
        public const string _FolderAttributeName = "folder";

        /// <summary>Topology kernel.config : Xml element name Link</summary>
        public const string _KERNEL_CONFIG_LINK = "Link";
        /// <summary>Topology kernel.config : Xml element name ConsumedPort</summary>
        public const string _KERNEL_CONFIG_LINK_CONSUMED = "ConsumedPort";
        /// <summary>Topology kernel.config : Xml element name Link</summary>
        public const string _KERNEL_CONFIG_LINK_OWNERID = "ownerId";
        /// <summary>Topology kernel.config : Xml element name Link</summary>
        public const string _KERNEL_CONFIG_LINK_PORTID = "functionalPortId";
        /// <summary>Topology kernel.config : Xml element name Link</summary>
        public const string _KERNEL_CONFIG_LINK_PROVIDED = "ProvidedPort";
        /// <summary>Topology kernel.config : Xml element name Link</summary>
        public const string _KERNEL_CONFIG_LINKS = "Links";
        /// <summary>Topology kernel.config : Xml element name Link</summary>
        public const string _KERNEL_CONFIG_MODULE = "Module";
        /// <summary>Topology kernel.config : configuration file name</summary>
        public const string _KERNEL_CONFIG_MODULECONFIG = "module.config";
        /// <summary>Topology kernel.config : Xml attribute Id</summary>
        public const string _KERNEL_CONFIG_MODULEID = "id";
        /// <summary>Topology kernel.config : Xml element name Link</summary>
        public const string _KERNEL_CONFIG_MODULES = "Modules";
        /// <summary>Topology kernel.config : Xml element name Link</summary>
        public const string _KERNEL_CONFIG_ROOT = "DynamicTopology";
        
        /// <summary>Topology configuration name of the current topology</summary>
        public const string _MODEL_CONFIG_SYSTEM_CURRENT = "System_Current";
        /// <summary>Topology configuration name of the new topology</summary>
        public const string _MODEL_CONFIG_SYSTEM_NEW = "System_New";

        /// <summary>Config : name of a Context file to be loaded </summary>
        public const string _ModuleContextFileName = "module.context";

        /// <summary>XmlEle,mentName : Context : Identifier of the root node of module context</summary>
        public const string _XML_MODULE_CONTEXT_ROOT_NODE = "ModuleContext";

        /// <summary>XmlElementName : Context</summary>
        public const string _XmlElementContextName = "Context";
        /// <summary>XmlAttributeName : name</summary>
        public const string _XmlAttributeNameName = "name";
        /// <summary>XmlAttributeName : topology</summary>
        public const string _XmlAttributeNameValue = "topology";

        /// <summary>Current topology description keyword</summary>
        public const string _CurrentTopologyModelKeyword = "Current";
        /// <summary>New topology description keyword</summary>
        public const string _NewTopologyModelKeyword = "New";
        /// <summary>Old topology description keyword</summary>
        public const string _TemporaryTopologyModelKeyword = "Temp";
        /// <summary>Topology configuration name.</summary>
        public const string _TopologyConfigurationName = "System";

        /// <summary>Topology : used to load the module.</summary>
        public const string _TOPOLOGYMODEL = "Topology";

        /// <summary>Context.xml : additional files for the Topology module : Identifier into kernel.config file</summary>
        public const string _TopologyModelName = _TOPOLOGYMODEL;
      
        /// <summary>Topology configuration part, for device : name of a Context file to be loaded </summary>
        public const string _ContextXmlFileTopologyFilesNodeName = "TopologyFiles";

        /// <summary>SystemDevicePortName</summary>
        public const string _SystemDevicePortName = "SystemDevicePort";

        /// <summary>Identifier of the consumed languages manager port</summary>
        public const string CONSUMED_LANGUAGES_MANAGER_PORT_ID = "LanguagesManager";

        /// <summary>PrintableData buffer length</summary>
        public const int _DataToPrintBufferDefaultLength = 256;

        /// <summary>Format of the root device datas to print</summary>
        public const string _DataToPrintFormatTopologyRootDeviceDatas = "{0}";

        /// <summary>Format of the sub device datas to print</summary>
        public const string _DataToPrintFormatTopologySubDeviceDatas = "{0} : slot {1}";

        /// <summary>Number of characters allocated to the printing of the device identifier in the printing of the topology</summary>
        public const int _DataToPrintFormatTopologySubDeviceIdLength = 15;

        /// <summary>Number of characters allocated to the tabulation in the printing of the topology</summary>
        public const int _DataToPrintFormatTopologyTabulationLength = 3;

        /// <summary>Depth of the root device during the printing of the topology</summary>
        public const int _DataToPrintTopologyRootDeviceDepth = 0; // defined to avoid usage of '0' during first call

        /// <summary>'Topology' printable data identifier</summary>
        public const string _PrintableDataTopologyId = _TOPOLOGYMODEL;

        /// <summary>'Value' xml element name</summary>
        public const string _ValueAttributeName = "Value";
        
        /// <summary>'IsEditing' xml element name</summary>
        public const string _IsEditingAttributeName = "editing";

	}

}

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// Status of the context during the transition between states
    /// </summary>
    public enum FdtDtmContextPhase
    {
        /// <summary>
        /// Configuration phase
        /// </summary>
        TopologyCreated,
        /// <summary>
        /// During switch to connected mode
        /// </summary>
        SwitchToConnectedMode,
        /// <summary>
        /// During switch to disconnected mode
        /// </summary>
        SwitchToDisconnectedMode,
        /// <summary>
        /// The names the device services give the phases
        /// </summary>
        AUTODETECTION = TopologyCreated,
        EDITION = SwitchToConnectedMode,
        COMMISSIONING = SwitchToDisconnectedMode
    };
}
