using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using DeviceView.CommandPanel.Commands.Generic.Component;
using DeviceView.CommandPanel.Panels.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using Tools.Xml;
using static Tools.Xml.CustomNodeReader;
using static Tools.Xml.Reading;


namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Define a class for services for a mono-processor Domain Design system.
    /// </summary>
    [DefaultService(false)]
    public class CommandService
         : AsynchronousServiceLoop
    {

        #region CommandStateIds enumeration

        /// <summary>
        /// Define the system service states.
        /// </summary>
        /// <remarks>
        /// This enumeration is used  with "DoOneStep()" method (see "DoOneStep()" method declaration).
        /// </remarks>
        public enum CommandStateIds
        {
                /// <summary>
                /// Define the "Initialized" state (initial state).
                /// </summary>
                Initialized=0,
                /// <summary>
                /// Define the "Inactive" state.
                /// </summary>
                Inactive=1,
                /// <summary>
                /// Define the "Active" state.
                /// </summary>
                Active=2,
                /// <summary>
                /// Define the "Running" state.
                /// </summary>
                Running=3
        }

        #endregion //CommandStateIds enumeration
		
		#region fields

		#region private fields

		/// <summary>
		/// Synchronisation system state value.
		/// </summary>
		CommandStateIds commandState;
		
        /// <summary>
        /// Synchronisation system command tool interface (normaly the one embedded in the service owner).
        /// </summary>
        ICommandTool commandTool;

        /// <summary>
        /// "SoMoveConnectedMode" data component.
        /// </summary>
        private readonly EnumYesNoDataComponentDefault soMoveConnectedModeDataComponent;
        /// <summary>
        /// "ConnectDisconnectRequest" data component.
        /// </summary>
        private readonly IntegerDataComponentDefault connectDisconnectRequestDataComponent;
        /// <summary>
        /// "ConnectCommand" data component.
        /// </summary>
        private readonly BoolDataComponentDefault connectCommandDataComponent;
        /// <summary>
        /// "DisconnectCommandAllowed" data component.
        /// </summary>
        private readonly BoolDataComponentDefault disconnectCommandAllowedDataComponent;
        /// <summary>
        /// "DisconnectCommand" data component.
        /// </summary>
        private readonly BoolDataComponentDefault disconnectCommandDataComponent;
        /// <summary>
        /// "ConnectedState" data component.
        /// </summary>
        private readonly BoolDataComponentDefault connectedStateDataComponent;
        /// <summary>
        /// "NotConnectedState" data component.
        /// </summary>
        private readonly BoolDataComponentDefault notConnectedStateDataComponent;
        /// <summary>
        /// "RunStopRequest" data component.
        /// </summary>
        private readonly IntegerDataComponentDefault runStopRequestDataComponent;
        /// <summary>
        /// "RunCommand" data component.
        /// </summary>
        private readonly BoolDataComponentDefault runCommandDataComponent;
        /// <summary>
        /// "StopCommand" data component.
        /// </summary>
        private readonly BoolDataComponentDefault stopCommandDataComponent;
        /// <summary>
        /// "ForwardReverseRequest" data component.
        /// </summary>
        private readonly IntegerDataComponentDefault forwardReverseRequestDataComponent;
        /// <summary>
        /// "ForwardCommand" data component.
        /// </summary>
        private readonly BoolDataComponentDefault forwardCommandDataComponent;
        /// <summary>
        /// "ReverseCommand" data component.
        /// </summary>
        private readonly BoolDataComponentDefault reverseCommandDataComponent;
        /// <summary>
        /// "CommandValueRequest" data component.
        /// </summary>
        private readonly IntegerDataComponentDefault commandValueRequestDataComponent;
        /// <summary>
        /// "CommandValue" data component.
        /// </summary>
        private readonly UnsignedShortDataComponentDefault commandValueDataComponent;
        /// <summary>
        /// "ResetRequest" data component.
        /// </summary>
        private readonly IntegerDataComponentDefault resetRequestDataComponent;
        /// <summary>
        /// "ResetCommand" data component.
        /// </summary>
        private readonly BoolDataComponentDefault resetCommandDataComponent;
        /// <summary>
        /// "LocalStop" data component.
        /// </summary>
        private readonly BoolDataComponentDefault localStopDataComponent;
        /// <summary>
        /// "LocalForced" data component.
        /// </summary>
        private readonly BoolDataComponentDefault localForcedDataComponent;

        /// <summary>
        /// Manager of the service data components.
        /// </summary>
        private readonly ComponentManager componentManager = new ComponentManager();

        /// <summary>
        /// Root reader of the service configuration.
        /// </summary>
        private readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);
		#endregion //private fields
		
		/// <summary>
        /// Protected field for the 'wantQuit' property.
		/// </summary>
        protected bool wantQuit=false;

        /// <summary>
        /// Kernel exposed member.
        /// </summary>
        IKernel kernel;
	
		#endregion //fields	
		#region methods
		#region protected methods
		#region AsynchronousServiceLoop specific	
		#region ServiceBase overriden

        #region Function name

        /// <summary>
        /// A const string that contains Class function name "BeforeRun".
        /// </summary>
        protected const string _FunctionNameBeforeRun = "BeforeRun";

        /// <summary>
        /// A const string that contains Class function name "DoOneStep".
        /// </summary>
        protected const string _FunctionNameDoOneStep = "DoOneStep";

        /// <summary>
        /// A const string that contains Class function name "CheckServiceExecutionResult".
        /// </summary>
        protected const string _FunctionNameCheckServiceExecutionResult = "CheckServiceExecutionResult";

        /// <summary>
        /// A const string that contains Class function name "LoadConfiguration".
        /// </summary>
        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
        
        #endregion //Function name

        #region Parameter/Exception Message name
        
                #region _ParameterNameConfigurationReader

        /// <summary>
        /// A const string that contains parameter configurationReader text value for messages.
        /// </summary>
        const string _ParameterNameConfigurationReader="configurationReader";

                #endregion //_ParameterNameConfigurationReader
 
        #endregion //Parameter/Exception Message name    
       
        #region Error Message

        #region _ErrorMsgBadArgumentsCountForFunction

        /// <summary>
        /// A const string that contains the message error of class function bad arguments count.
        /// </summary>
        /// <remarks>
        /// Parameters: class full name, function name, found parameter count, expected parameter count.
        /// </remarks>
        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";

        #endregion //_ErrorMsgBadArgumentsCountForFunction
        
        #region _ErrorMsgCanNotGetWaitTime

        /// <summary>
        /// A const string that contains the message error if we can't get the wait time.
        /// </summary>
        /// <remarks>
        /// Parameters: class full name, function name, default value used.
        /// </remarks>
        private const string _ErrorMsgCanNotGetWaitTime = "{0}-{1} : can not get the wait time, default value \"{2}\" is used.";

        #endregion //_ErrorMsgCanNotGetWaitTime

        #region _ErrorMsgCanNotGetWaitTimeFromData

        /// <summary>
        /// A const string that contains the message error if we can't get the wait time from the data provided.
        /// </summary>
        /// <remarks>
        /// Parameters: class full name, function name, data found for waittime, default value used.
        /// </remarks>
        private const string _ErrorMsgCanNotGetWaitTimeFromData = "{0}-{1} : can not get the wait time from the data \"{2}\", default value \"{3}\" is used.";

        #endregion //_ErrorMsgCanNotGetWaitTimeFromData
        
        #region _ErrorMsgParameterCanNotBeNull

        /// <summary>
        /// A const string that contains the message error parameter can not be null.
        /// </summary>
        /// <remarks>
        /// Parameters: class full name, function name, parameter name.
        /// </remarks>
        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

        #endregion //_ErrorMsgParameterCanNotBeNull

        #region _ErrorMsgNoConfigurationReader

        /// <summary>
        /// A const string that contains the message error no configuration reader has been provided.
        /// </summary>
        /// <remarks>
        /// Parameters: class name, function name.
        /// </remarks>
        private const string _ErrorMsgNoConfigurationReader = "{0}-{1} : no configuration reader has been provided. Use \"ConfigurationXmlReader\" accessor to provide one.";

        #endregion //_ErrorMsgNoConfigurationReader

        #region _ErrorMsgNoCommandTool

        /// <summary>
        /// A const string that contains the message error no command tool has been provided.
        /// </summary>
        /// <remarks>
        /// Parameters: class name, function name.
        /// </remarks>
        private const string _ErrorMsgNoCommandTool = "{0}-{1} : no command tool has been provided.";

        #endregion //_ErrorMsgNoCommandTool

        #region _ErrorMsgNoNoServiceReturnedData

        /// <summary>
        /// A const string that contains the message error the invoked service has no return data.
        /// </summary>
        /// <remarks>
        /// Parameters: class name, function name, invoked service name.
        /// </remarks>
        private const string _ErrorMsgNoNoServiceReturnedData = "{0}-{1} : service \"{2}\" has no return data.";

        #endregion //_ErrorMsgNoNoServiceReturnedData

        #region _ErrorMsgCanNotEvaluateServiceExecutionResult

        /// <summary>
        /// A const string that contains the message error can not evaluate service execution result : wrong type data.
        /// </summary>
        /// <remarks>
        /// Parameters: class name, function name, service executed, type expected, type found.
        /// </remarks>
        private const string _ErrorMsgCanNotEvaluateServiceExecutionResult = "{0}-{1} : can not evaluate service \"{2}\" execution result : type \"{3}\" is expected, type \"{4}\" has been found.";

        #endregion //_ErrorMsgCanNotEvaluateServiceExecutionResult
        
        #endregion //Error Message
        
        #region _ServiceArgumentIds enumeration

        /// <summary>
        /// Define the service argument identification values.
        /// </summary>
        public enum ServiceArgumentIds
        {
            /// <summary>
            /// Define the "WaitTime" argument identification value.
            /// </summary>
            WaitTime = 0
        }

        #endregion //_ServiceArgumentIds enumeration

        #region _DefaultWaitTime

        /// <summary>
        /// A const int that contains the default wait time value.
        /// This value is used in "BeforeRun()" function implementation.
        /// </summary>
        private const int _DefaultWaitTime = 500;

        #endregion //_DefaultWaitTime

        #region _ServiceConfigurationRelativeFilePath

        /// <summary>
        /// A const string that contains the service configuration file path relative to commander tool "DataPath".
        /// </summary>
        private const string _ServiceConfigurationRelativeFilePath = @".\CommandServiceConfiguration.xml";

        #endregion //_ServiceConfigurationRelativeFilePath
        
        #region Command Requests

        /// <summary>
        /// A const integer that contains the request error state id value.
        /// </summary>
        protected const int _CommandRequestStateError = -1;
        /// <summary>
        /// A const integer that contains the request pending state id value.
        /// </summary>
        protected const int _CommandRequestStatePending = 1;
        /// <summary>
        /// A const integer that contains the request executed state id value.
        /// </summary>
        protected const int _CommandRequestStateExecuted = 2;
        /// <summary>
        /// A const integer that contains the request null state id value.
        /// </summary>
        protected const int _CommandRequestStateNull = 0;

        #endregion

        #region component identifier

        /// <summary>
        /// A const string that contains the "SoMoveConnectedModeComponent" id string value.
        /// </summary>
        public const string _SoMoveConnectedModeComponentId = "SoMoveConnectedModeComponent";
        /// <summary>
        /// A const string that contains the "ConnectDisconnectRequestComponent" id string value.
        /// </summary>
        public const string _ConnectDisconnectRequestComponentId = "ConnectDisconnectRequestComponent";
        /// <summary>
        /// A const string that contains the "ConnectCommandComponent" id string value.
        /// </summary>
        public const string _ConnectCommandComponentId = "ConnectCommandComponent";
        /// <summary>
        /// A const string that contains the "DisconnectCommandAllowedComponent" id string value.
        /// </summary>
        public const string _DisconnectCommandAllowedComponentId = "DisconnectCommandAllowedComponent";
        /// <summary>
        /// A const string that contains the "DisconnectCommandComponent" id string value.
        /// </summary>
        public const string _DisconnectCommandComponentId = "DisconnectCommandComponent";
        /// <summary>
        /// A const string that contains the "ConnectedStateComponent" id string value.
        /// </summary>
        public const string _ConnectedStateComponentId = "ConnectedStateComponent";
        /// <summary>
        /// A const string that contains the "NotConnectedStateComponent" id string value.
        /// </summary>
        public const string _NotConnectedStateComponentId = "NotConnectedStateComponent";
        /// <summary>
        /// A const string that contains the "RunStopRequestComponent" id string value.
        /// </summary>
        public const string _RunStopRequestComponentId = "RunStopRequestComponent";
        /// <summary>
        /// A const string that contains the "RunCommandComponent" id string value.
        /// </summary>
        public const string _RunCommandComponentId = "RunCommandComponent";
        /// <summary>
        /// A const string that contains the "StopCommandComponent" id string value.
        /// </summary>
        public const string _StopCommandComponentId = "StopCommandComponent";
        /// <summary>
        /// A const string that contains the "ForwardReverseRequestComponent" id string value.
        /// </summary>
        public const string _ForwardReverseRequestComponentId = "ForwardReverseRequestComponent";
        /// <summary>
        /// A const string that contains the "ForwardCommandComponent" id string value.
        /// </summary>
        public const string _ForwardCommandComponentId = "ForwardCommandComponent";
        /// <summary>
        /// A const string that contains the "ReverseCommandComponent" id string value.
        /// </summary>
        public const string _ReverseCommandComponentId = "ReverseCommandComponent";
        /// <summary>
        /// A const string that contains the "CommandValueRequestComponent" id string value.
        /// </summary>
        public const string _CommandValueRequestComponentId = "CommandValueRequestComponent";
        /// <summary>
        /// A const string that contains the "CommandValueComponent" id string value.
        /// </summary>
        public const string _CommandValueDataComponentId = "CommandValueComponent";
        /// <summary>
        /// A const string that contains the "ResetRequestComponent" id string value.
        /// </summary>
        public const string _ResetRequestComponentId = "ResetRequestComponent";
        /// <summary>
        /// A const string that contains the "ResetCommandComponent" id string value.
        /// </summary>
        public const string _ResetCommandComponentId = "ResetCommandComponent";
        /// <summary>
        /// A const string that contains the "LocalStopComponent" id string value.
        /// </summary>
        public const string _LocalStopComponentId = "LocalStopComponent";
        /// <summary>
        /// A const string that contains the "LocalForcedComponent" id string value.
        /// </summary>
        public const string _LocalForcedComponentId = "LocalForcedComponent";

        #endregion //component identifier

        #region service execution internal return structure index

        /// <summary>
        /// Slot of the internal service's returned array that holds the outcome. Slot 0 is read as
        /// either a bool or an XML string by CheckServiceExecutionResult.
        /// </summary>
        private const int _ServiceExecutionResultIndex = 0;

        #endregion //service execution internal return structure index

        #region service identifier

        /// <summary>
        /// A const string that contains the id string value of this service.
        /// </summary>
        public const string _ServiceId = "CommandSynchroService";
        /// <summary>
        /// A const string that contains the "_CommandBackgroundServiceId" id string value.
        /// </summary>
        private const string _CommandBackgroundServiceId = "CommandBackgroundService";
        /// <summary>
        /// A const string that contains the "_ConnectCommandServiceId" id string value.
        /// </summary>
        private const string _ConnectCommandServiceId = "ConnectCommandService";
        /// <summary>
        /// A const string that contains the "_DisconnectCommandServiceId" id string value.
        /// </summary>
        private const string _DisconnectCommandServiceId = "DisconnectCommandService";
        /// <summary>
        /// A const string that contains the "_RunCommandServiceId" id string value.
        /// </summary>
        private const string _RunCommandServiceId = "RunCommandService";
        /// <summary>
        /// A const string that contains the "_StopCommandServiceId" id string value.
        /// </summary>
        private const string _StopCommandServiceId = "StopCommandService";
        /// <summary>
        /// A const string that contains the "_ForwardCommandServiceId" id string value.
        /// </summary>
        private const string _ForwardCommandServiceId = "ForwardCommandService";
        /// <summary>
        /// A const string that contains the "_ReverseCommandServiceId" id string value.
        /// </summary>
        private const string _ReverseCommandServiceId = "ReverseCommandService";
        /// <summary>
        /// A const string that contains the "_ResetCommandServiceId" id string value.
        /// </summary>
        private const string _ResetCommandServiceId = "ResetCommandService";
        /// <summary>
        /// A const string that contains the "_CommandValueServiceId" id string value.
        /// </summary>
        private const string _CommandValueServiceId = "CommandValueService";

        #endregion //service identifier

        #region _ServiceConfigurationXsdPath

        /// <summary>
        /// A const string that contains the service configuration file XML schema path relative to main application directory.
        /// </summary>
        private const string _ServiceConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\System\CommandServiceConfigurationSchema.xsd";

        #endregion //_ServiceConfigurationXsdPath

        #region XML Nodes names & other

        /// <summary>
        /// A const string that contains the "CommandServiceConfiguration" name value.
        /// </summary>
        private const string _RootXmlNodeName = "CommandServiceConfiguration";

        /// <summary>
        /// A const string that contains the "SoMoveConnectedModeData" name value.
        /// </summary>
        private const string _SoMoveConnectedModeDataXmlNodeName = "SoMoveConnectedModeData";
        /// <summary>
        /// A const string that contains the "ConnectDisconnectRequestData" name value.
        /// </summary>
        private const string _ConnectDisconnectRequestDataXmlNodeName = "ConnectDisconnectRequestData";
        /// <summary>
        /// A const string that contains the "ConnectCommandData" name value.
        /// </summary>
        private const string _ConnectCommandDataXmlNodeName = "ConnectCommandData";
        /// <summary>
        /// A const string that contains the "DisconnectCommandAllowedData" name value.
        /// </summary>
        private const string _DisconnectCommandAllowedDataXmlNodeName = "DisconnectCommandAllowedData";
        /// <summary>
        /// A const string that contains the "DisconnectCommandData" name value.
        /// </summary>
        private const string _DisconnectCommandDataXmlNodeName = "DisconnectCommandData";
        /// <summary>
        /// A const string that contains the "ConnectedStateData" name value.
        /// </summary>
        private const string _ConnectedStateDataXmlNodeName = "ConnectedStateData";
        /// <summary>
        /// A const string that contains the "NotConnectedStateData" name value.
        /// </summary>
        private const string _NotConnectedStateDataXmlNodeName = "NotConnectedStateData";
        /// <summary>
        /// A const string that contains the "RunStopRequestData" name value.
        /// </summary>
        private const string _RunStopRequestDataXmlNodeName = "RunStopRequestData";
        /// <summary>
        /// A const string that contains the "RunCommandData" name value.
        /// </summary>
        private const string _RunCommandDataXmlNodeName = "RunCommandData";
        /// <summary>
        /// A const string that contains the "StopCommandData" name value.
        /// </summary>
        private const string _StopCommandDataXmlNodeName = "StopCommandData";
        /// <summary>
        /// A const string that contains the "ForwardReverseRequestData" name value.
        /// </summary>
        private const string _ForwardReverseRequestDataXmlNodeName = "ForwardReverseRequestData";
        /// <summary>
        /// A const string that contains the "ForwardCommandData" name value.
        /// </summary>
        private const string _ForwardCommandDataXmlNodeName = "ForwardCommandData";
        /// <summary>
        /// A const string that contains the "ReverseCommandData" name value.
        /// </summary>
        private const string _ReverseCommandDataXmlNodeName = "ReverseCommandData";
        /// <summary>
        /// A const string that contains the "CommandValueRequestData" name value.
        /// </summary>
        private const string _CommandValueRequestDataXmlNodeName = "CommandValueRequestData";
        /// <summary>
        /// A const string that contains the "CommandValueData" name value.
        /// </summary>
        private const string _CommandValueDataXmlNodeName = "CommandValueData";
        /// <summary>
        /// A const string that contains the "ResetRequestData" name value.
        /// </summary>
        private const string _ResetRequestDataXmlNodeName = "ResetRequestData";
        /// <summary>
        /// A const string that contains the "ResetCommandData" name value.
        /// </summary>
        private const string _ResetCommandDataXmlNodeName = "ResetCommandData";
        /// <summary>
        /// A const string that contains the "LocalStopData" name value.
        /// </summary>
        private const string _LocalStopDataXmlNodeName = "LocalStopData";
        /// <summary>
        /// A const string that contains the "LocalForcedData" name value.
        /// </summary>
        private const string _LocalForcedDataXmlNodeName = "LocalForcedData";

        #endregion //XML Nodes names

        /// <summary>
        /// Constructor of the "CommandService" class.
        /// </summary>
        /// <param name="serviceOwner">Service owner</param>
        public CommandService(IDeviceBrick serviceOwner)
        : base("CommandSynchroService", serviceOwner)
        {

            #region user construction

            // The owner must be a DeviceBrick. Any other IDeviceBrick makes this cast throw
            // InvalidCastException and the service is never built. Its kernel is the one every
            // data component below is created with.
            DeviceBrick owner = (DeviceBrick)serviceOwner;
            kernel = owner.Kernel;
            soMoveConnectedModeDataComponent = new EnumYesNoDataComponentDefault(kernel);
            connectDisconnectRequestDataComponent = new IntegerDataComponentDefault(kernel);
            connectCommandDataComponent = new BoolDataComponentDefault(kernel);
            disconnectCommandAllowedDataComponent = new BoolDataComponentDefault(kernel);
            disconnectCommandDataComponent = new BoolDataComponentDefault(kernel);
            connectedStateDataComponent = new BoolDataComponentDefault(kernel);
            notConnectedStateDataComponent = new BoolDataComponentDefault(kernel);
            runStopRequestDataComponent = new IntegerDataComponentDefault(kernel);
            runCommandDataComponent = new BoolDataComponentDefault(kernel);
            stopCommandDataComponent = new BoolDataComponentDefault(kernel);
            forwardReverseRequestDataComponent = new IntegerDataComponentDefault(kernel);
            forwardCommandDataComponent = new BoolDataComponentDefault(kernel);
            reverseCommandDataComponent = new BoolDataComponentDefault(kernel);
            commandValueRequestDataComponent = new IntegerDataComponentDefault(kernel);
            commandValueDataComponent = new UnsignedShortDataComponentDefault(kernel);
            resetRequestDataComponent = new IntegerDataComponentDefault(kernel);
            resetCommandDataComponent = new BoolDataComponentDefault(kernel);
            localStopDataComponent = new BoolDataComponentDefault(kernel);
            localForcedDataComponent = new BoolDataComponentDefault(kernel);

            // Each component is registered under its public id, and the manager then initializes,
            // enables, activates and releases all of them as a group. A component left out here is
            // skipped by every one of those group calls.
            componentManager.Add(_SoMoveConnectedModeComponentId, soMoveConnectedModeDataComponent);
            componentManager.Add(_ConnectDisconnectRequestComponentId, connectDisconnectRequestDataComponent);
            componentManager.Add(_ConnectCommandComponentId, connectCommandDataComponent);
            componentManager.Add(_DisconnectCommandAllowedComponentId, disconnectCommandAllowedDataComponent);
            componentManager.Add(_DisconnectCommandComponentId, disconnectCommandDataComponent);
            componentManager.Add(_ConnectedStateComponentId, connectedStateDataComponent);
            componentManager.Add(_NotConnectedStateComponentId, notConnectedStateDataComponent);
            componentManager.Add(_RunStopRequestComponentId, runStopRequestDataComponent);
            componentManager.Add(_RunCommandComponentId, runCommandDataComponent);
            componentManager.Add(_StopCommandComponentId, stopCommandDataComponent);
            componentManager.Add(_ForwardReverseRequestComponentId, forwardReverseRequestDataComponent);
            componentManager.Add(_ForwardCommandComponentId, forwardCommandDataComponent);
            componentManager.Add(_ReverseCommandComponentId, reverseCommandDataComponent);
            componentManager.Add(_CommandValueRequestComponentId, commandValueRequestDataComponent);
            componentManager.Add(_CommandValueDataComponentId, commandValueDataComponent);
            componentManager.Add(_ResetRequestComponentId, resetRequestDataComponent);
            componentManager.Add(_ResetCommandComponentId, resetCommandDataComponent);
            componentManager.Add(_LocalStopComponentId, localStopDataComponent);
            componentManager.Add(_LocalForcedComponentId, localForcedDataComponent);

            // Each component reads its own child element of the configuration file. The node name
            // must be set before the provider is registered with the root reader on the lines
            // below, and it must match the element name the XSD allows under
            // CommandServiceConfiguration.
            soMoveConnectedModeDataComponent.RootXmlReaderProvider.NodeName = _SoMoveConnectedModeDataXmlNodeName;
            connectDisconnectRequestDataComponent.RootXmlReaderProvider.NodeName = _ConnectDisconnectRequestDataXmlNodeName;
            connectCommandDataComponent.RootXmlReaderProvider.NodeName = _ConnectCommandDataXmlNodeName;
            disconnectCommandAllowedDataComponent.RootXmlReaderProvider.NodeName = _DisconnectCommandAllowedDataXmlNodeName;
            disconnectCommandDataComponent.RootXmlReaderProvider.NodeName = _DisconnectCommandDataXmlNodeName;
            connectedStateDataComponent.RootXmlReaderProvider.NodeName = _ConnectedStateDataXmlNodeName;
            notConnectedStateDataComponent.RootXmlReaderProvider.NodeName = _NotConnectedStateDataXmlNodeName;
            runStopRequestDataComponent.RootXmlReaderProvider.NodeName = _RunStopRequestDataXmlNodeName;
            runCommandDataComponent.RootXmlReaderProvider.NodeName = _RunCommandDataXmlNodeName;
            stopCommandDataComponent.RootXmlReaderProvider.NodeName = _StopCommandDataXmlNodeName;
            forwardReverseRequestDataComponent.RootXmlReaderProvider.NodeName = _ForwardReverseRequestDataXmlNodeName;
            forwardCommandDataComponent.RootXmlReaderProvider.NodeName = _ForwardCommandDataXmlNodeName;
            reverseCommandDataComponent.RootXmlReaderProvider.NodeName = _ReverseCommandDataXmlNodeName;
            commandValueRequestDataComponent.RootXmlReaderProvider.NodeName = _CommandValueRequestDataXmlNodeName;
            commandValueDataComponent.RootXmlReaderProvider.NodeName = _CommandValueDataXmlNodeName;
            resetRequestDataComponent.RootXmlReaderProvider.NodeName = _ResetRequestDataXmlNodeName;
            resetCommandDataComponent.RootXmlReaderProvider.NodeName = _ResetCommandDataXmlNodeName;
            localStopDataComponent.RootXmlReaderProvider.NodeName = _LocalStopDataXmlNodeName;
            localForcedDataComponent.RootXmlReaderProvider.NodeName = _LocalForcedDataXmlNodeName;

            // Registering the providers as children of the root reader is what lets a single
            // rootXmlReader.Read pass fill every component from one file. A component whose
            // provider is not registered here keeps its default value.
            rootXmlReader.RegisterChildReader(soMoveConnectedModeDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(connectDisconnectRequestDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(connectCommandDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(disconnectCommandAllowedDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(disconnectCommandDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(connectedStateDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(notConnectedStateDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(runStopRequestDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(runCommandDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(stopCommandDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(forwardReverseRequestDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(forwardCommandDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(reverseCommandDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(commandValueRequestDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(commandValueDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(resetRequestDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(resetCommandDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(localStopDataComponent.RootXmlReaderProvider);
            rootXmlReader.RegisterChildReader(localForcedDataComponent.RootXmlReaderProvider);

            #endregion //user construction

        }

        #region virtual methods
        
        #region  BeforeRun function

        /// <summary>
        /// Initialize service before run.
        /// </summary>
        /// <returns>
        /// "True" if initialization has successfully succeeded, "False" otherwise.
        /// </returns>
        /// <param name="arguments"> No arguments are taken into account.</param>
        /// <remarks>
        /// Here is a descriptive list of the code steps:
        /// <list type="bullet">
        ///         <item>
        ///         <description>
        ///                 Initialize service internal variables.
        ///         </description>
        ///         </item>
        ///         <item>
        ///         <description>
        ///                 Return "True" if initialization has successfully succeeded, "False" otherwise.
        ///         </description>
        ///         </item>
        /// </list>
        /// </remarks>        
        /// <seealso cref="_FunctionNameBeforeRun"/>
        /// <seealso cref="_ErrorMsgBadArgumentsCountForFunction"/>
        /// <seealso cref="_ParameterNameConfigurationReader"/>
        /// <seealso cref="_ErrorMsgParameterCanNotBeNull"/>
        /// <seealso cref="LoadConfiguration(XmlReader)"/>
        /// <seealso cref="_DefaultWaitTime"/>
        /// <seealso cref="_ErrorMsgCanNotGetWaitTime"/>
        /// <seealso cref="ServiceArgumentIds"/>
        /// <seealso cref="_ErrorMsgCanNotGetWaitTimeFromData"/>
        public override bool BeforeRun(params object[] arguments)
        {
            // Components are initialized before anything reads or writes them. The state machine
            // and the configuration load further down both depend on this.
            componentManager.InitializeComponents();

			// The embedded tool is wired to this service's kernel and owner on every run.
			// CommandData is replaced with a fresh, empty dictionary each time, so nothing left
			// over from an earlier run is carried into this one.
			defaultCommandTool.Kernel = kernel;
			
            defaultCommandTool.ArchitectureElementOwner = Owner as IArchitectureElement;
            defaultCommandTool.CommandData = new Dictionary<string,object>();

            // From here on, commandTool and the component manager share this same tool. The
            // internal services receive tmpTool.CommandData as their argument, so the dictionary
            // filled below is how they reach the panel's data components by id.
            ICommandTool tmpTool = defaultCommandTool;
            if (tmpTool != null)
            {
                commandTool = tmpTool;
                componentManager.Tool = tmpTool;

                // Dictionary.Add throws ArgumentException when the key is already present, so
                // every entry is guarded by ContainsKey. The keys are the public component ids,
                // which internal services use to look up the components.
                if(!tmpTool.CommandData.ContainsKey(_SoMoveConnectedModeComponentId))
                {
                    tmpTool.CommandData.Add(_SoMoveConnectedModeComponentId, soMoveConnectedModeDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_ConnectDisconnectRequestComponentId))
                {
                    tmpTool.CommandData.Add(_ConnectDisconnectRequestComponentId, connectDisconnectRequestDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_ConnectedStateComponentId))
                {
                    tmpTool.CommandData.Add(_ConnectedStateComponentId, connectedStateDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_NotConnectedStateComponentId))
                {
                    tmpTool.CommandData.Add(_NotConnectedStateComponentId, notConnectedStateDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_ConnectCommandComponentId))
                {
                    tmpTool.CommandData.Add(_ConnectCommandComponentId, connectCommandDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_DisconnectCommandAllowedComponentId))
                {
                    tmpTool.CommandData.Add(_DisconnectCommandAllowedComponentId, disconnectCommandAllowedDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_DisconnectCommandComponentId))
                {
                    tmpTool.CommandData.Add(_DisconnectCommandComponentId, disconnectCommandDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_RunStopRequestComponentId))
                {
                    tmpTool.CommandData.Add(_RunStopRequestComponentId, runStopRequestDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_RunCommandComponentId))
                {
                    tmpTool.CommandData.Add(_RunCommandComponentId, runCommandDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_StopCommandComponentId))
                {
                    tmpTool.CommandData.Add(_StopCommandComponentId, stopCommandDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_ForwardReverseRequestComponentId))
                {
                    tmpTool.CommandData.Add(_ForwardReverseRequestComponentId, forwardReverseRequestDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_ForwardCommandComponentId))
                {
                    tmpTool.CommandData.Add(_ForwardCommandComponentId, forwardCommandDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_ReverseCommandComponentId))
                {
                    tmpTool.CommandData.Add(_ReverseCommandComponentId, reverseCommandDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_CommandValueRequestComponentId))
                {
                    tmpTool.CommandData.Add(_CommandValueRequestComponentId, commandValueRequestDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_CommandValueDataComponentId))
                {
                    tmpTool.CommandData.Add(_CommandValueDataComponentId, commandValueDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_ResetRequestComponentId))
                {
                    tmpTool.CommandData.Add(_ResetRequestComponentId, resetRequestDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_ResetCommandComponentId))
                {
                    tmpTool.CommandData.Add(_ResetCommandComponentId, resetCommandDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_LocalStopComponentId))
                {
                    tmpTool.CommandData.Add(_LocalStopComponentId, localStopDataComponent);
                }
                if(!tmpTool.CommandData.ContainsKey(_LocalForcedComponentId))
                {
                    tmpTool.CommandData.Add(_LocalForcedComponentId, localForcedDataComponent);
                }
            }
            else
            {
                string message = string.Format(CultureInfo.InvariantCulture, _ErrorMsgNoCommandTool, GetType().FullName, _FunctionNameBeforeRun);
                if(kernel != null) 
                { 
                    kernel.ServicesManager.NotifyError(ErrorLevel.Critical, message);
                }
            }

            // Index 0 (ServiceArgumentIds.WaitTime) holds the wait time. A null or empty array is
            // handled as a null wait time.
            object waitTimeObj = (arguments != null && arguments.Length > (int)ServiceArgumentIds.WaitTime) ? arguments[(int)ServiceArgumentIds.WaitTime] : null;
            if (waitTimeObj != null)
            {
                try
                {
                    // This is an unboxing cast, so only a boxed int is accepted. A boxed long or
                    // short, or the string "500", throws InvalidCastException. In that case the
                    // error is reported and the wait time is left at whatever it was before, not
                    // set to _DefaultWaitTime, even though the message says the default is used.
                    int waitingTime = (int)waitTimeObj;
                    ChangeWaitTime(waitingTime);
                }
                catch(InvalidCastException)
                {
                    string message = string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetWaitTimeFromData, GetType().FullName, _FunctionNameBeforeRun, waitTimeObj, _DefaultWaitTime);
                    if (kernel != null)
                    {
                        kernel.ServicesManager.NotifyError(ErrorLevel.Critical, message);
                    }
                }
            }
            else
            {
                // A null wait time falls back to _DefaultWaitTime, which is 500.
                ChangeWaitTime(_DefaultWaitTime);
            }

            // Load the service configuration 
            string configurationFilePath = tmpTool.GetFullAbsoluteDataPathFromCommandPanelOwner(_ServiceConfigurationRelativeFilePath);
            // A null or empty path skips loading, and the components keep the values they got when
            // initialized. When a path is given, a file that cannot be read or does not validate
            // against the XSD propagates its exception out of BeforeRun.
            bool hasConfigurationFile = !string.IsNullOrEmpty(configurationFilePath);
            if (hasConfigurationFile)
            {
                LoadConfiguration(configurationFilePath);
            }

            // All components are enabled, but only the connect command is activated here. Until
            // the connected state changes, the panel can offer only a connect request.
            componentManager.EnabledComponents(true);
            connectCommandDataComponent.Activated = true;

            // The handler re-activates components each time the connected state changes. AfterRun
            // removes it with a new delegate on the same method and target, and that removal works
            // because delegate equality compares the method and the target.
            this.connectedStateDataComponent.ValueChanged += new ComponentValueChangedDelegate(ConnectedStateChangedHandler);

            this.wantQuit = false;

            // The return value reports only whether a command tool was available.
            return (tmpTool != null);
        }

        #endregion //BeforeRun function
   
        #region AfterRun fonction

        /// <summary>
        /// Stops the service after run (just after exiting DoOneStep() loop).
        /// Note: Called within the service execution loop.
        /// </summary>
        /// <param name="interupted">
        /// Define if the service has been interupted.
        /// </param>
        /// <param name="arguments">No arguments are taken into account, this parameter is ignored.</param>
        /// <returns>An empty object[].</returns>
        /// <remarks>
        /// Here is a descriptive list of the code steps:
        /// <list type="bullet">
        ///         <item>
        ///         <description>
        ///             Step the service until the command state is back to "Inactive" or "Initialized".
        ///         </description>
        ///         </item>
        ///         <item>
        ///         <description>
        ///             Deactivate, disable and release the components.
        ///         </description>
        ///         </item>
        ///         <item>
        ///         <description>
        ///             Return empty object array.
        ///         </description>
        ///         </item>
        /// </list>
        /// </remarks>         
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Setting wantQuit makes the Active and Running states act as if a disconnect had been
            // requested, whatever the request components hold. From Running the loop therefore
            // steps to Active, and from Active it steps to Inactive, before the exit condition is
            // met. Each iteration also runs the background service at the end of DoOneStep.
            wantQuit = true;
            // Initialized and Inactive are the only states with no connection open, so stepping
            // stops as soon as one of them is reached.
            while (commandState != CommandStateIds.Inactive && commandState != CommandStateIds.Initialized)
            {
                DoOneStep();
            }

            // The handler is unhooked before components are deactivated. Otherwise the
            // deactivation could set the connected state and call back into a manager that is
            // being shut down.
            this.connectedStateDataComponent.ValueChanged -= new ComponentValueChangedDelegate(ConnectedStateChangedHandler);

            // Deactivate, then disable, then release. This is the reverse of the order used in
            // BeforeRun.
            componentManager.ActivateComponents(false);
            componentManager.EnabledComponents(false);
            componentManager.ReleaseComponents();

            return new object[0];
        }

        #endregion //AfterRun fonction

        #region DoOneStep function

        /// <summary>
        /// Execute one service step.
        /// Note: Called within the service execution loop.
        /// </summary>    
        /// <remarks>
        /// Here is the seen diagram of this function :
        /// <img src="../Images/Tools_GenericServices_AsynchronousServiceLoop_ServiceLoop_DoOneStep.gif" />
        /// </remarks>        
        protected override void DoOneStep()
        {
            // Each call handles at most one pending request, whatever the state. In Active and
            // Running the priority is connect/disconnect, then reset, then run/stop, then
            // forward/reverse, then command value. Lower-priority requests stay pending until
            // later steps. Request components hold _CommandRequestStateNull (0), Pending (1),
            // Executed (2) or Error (-1). This method only acts on Pending and replaces it with
            // Executed or Error.
            switch(commandState)
            {
            case CommandStateIds.Initialized:
                // The service waits in Initialized until the SoMove connected mode flag is yes.
                // Requests are not looked at in this state.
                bool soMoveConnectedMode = soMoveConnectedModeDataComponent.GetValue();
                if(soMoveConnectedMode)
                {
                    commandState = CommandStateIds.Inactive;
                }

                break;
            case CommandStateIds.Inactive:
                // While there is no connection, the stop command flag is forced to true, so the
                // panel shows the drive as stopped.
                bool stopCommandValue = stopCommandDataComponent.GetValue();
                if(!stopCommandValue)
                {
                    stopCommandDataComponent.SetValue(this, true);
                }
                bool inConnectSoMoveMode = soMoveConnectedModeDataComponent.GetValue();
                // Dropping out of SoMove connected mode sends the state back to Initialized. The
                // request checks that follow still run during this same step.
                if(!inConnectSoMoveMode)
                {
                    commandState = CommandStateIds.Initialized;
                }
                else
                {
                    int connectDisconnectRequest = connectDisconnectRequestDataComponent.GetValue();
                    //
                    // Process connect request
                    //
                    if(connectDisconnectRequest == _CommandRequestStatePending)
                    {
                        // A pending request is read as a connect when the connect flag is set, and
                        // as a disconnect otherwise. A disconnect while already disconnected
                        // counts as executed, and a request with neither flag set counts as an
                        // error.
                        bool connectCommand = connectCommandDataComponent.GetValue();
                        if(connectCommand)
                        {
                            // execute connect command 
                            bool result = DoConnect(false);
                            // The move to Active happens only when the connect service reports
                            // success. On failure the state stays Inactive and the request is
                            // marked as an error.
                            if(result)
                            {
                                commandState = CommandStateIds.Active;
                                connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                // The connected panel may already send its other requests: the
                                // next step handles them in the Active state.
                                break;
                            }
                            else
                            {
                                connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                        else
                        {
                            bool disconnectCommand = disconnectCommandDataComponent.GetValue();
                            if(disconnectCommand)
                            {
                                connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                            }
                            else
                            {
                                connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                    }
                }
                int runStopRequest = runStopRequestDataComponent.GetValue();
                int resetRequest;
                int forwardReverseRequest;
                int commandValueRequest;

                // Run and stop cannot be accepted without a connection. A pending run/stop request
                // is marked as an error only when the run or stop flag is set. If neither is set
                // the request stays pending, and reset, direction and value requests are not
                // looked at in that step.
                if(runStopRequest == _CommandRequestStatePending)
                {
                    //
                    // error : run stop request can only be accepted in "active" state
                    //
                    
                    bool runCommand = runCommandDataComponent.GetValue();
                    if(runCommand)
                    {
                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateError);
                    }
                    else
                    {
                        bool stopCommand = stopCommandDataComponent.GetValue();
                        if(stopCommand)
                        {
                            runStopRequestDataComponent.SetValue(this, _CommandRequestStateError);
                        }
                    }
                }
                else
                {
                    resetRequest = resetRequestDataComponent.GetValue();
                    // Reset, direction and value requests are all rejected while Inactive. They
                    // are checked in that order, one per step.
                    if(resetRequest == _CommandRequestStatePending)
                    {
                        resetRequestDataComponent.SetValue(this, _CommandRequestStateError);
                    }
                    else
                    {
                        forwardReverseRequest = forwardReverseRequestDataComponent.GetValue();
                        if(forwardReverseRequest == _CommandRequestStatePending)
                        {
                            //
                            // error : forward reverse request can only be accepted in "active" state
                            //
        
                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateError);
                        }
                        else
                        {
                            commandValueRequest = commandValueRequestDataComponent.GetValue();
                            if(commandValueRequest == _CommandRequestStatePending)
                            {
                                //
                                // error : command value request can only be accepted in "active" state
                                //
                                commandValueRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                    }
                }
                break;
            case CommandStateIds.Active:
                // Disconnect is allowed while connected but not running. Running clears this flag
                // and Active sets it again.
                bool disconnectCommandAllowed = disconnectCommandAllowedDataComponent.GetValue();
                if(!disconnectCommandAllowed)
                {
                    disconnectCommandAllowedDataComponent.SetValue(this, true);
                }
                bool localForced = localForcedDataComponent.GetValue();
                int conDisconRequest = connectDisconnectRequestDataComponent.GetValue();

                // A pending connect/disconnect request, or a quit, takes priority over every other
                // request in this step. With local forcing active, the request is rejected and no
                // disconnect is attempted.
                if(conDisconRequest == _CommandRequestStatePending || wantQuit)
                {                
                    if(!localForced)
                    {
                        //
                        // process disconnect request
                        //
                        bool disconnectCommand = disconnectCommandDataComponent.GetValue();

                        if(disconnectCommand || wantQuit)
                        {
                            bool result = DoDisconnect(false);
                            // When quitting, the state goes to Inactive even if the disconnect
                            // service fails, so the AfterRun loop always ends. The request is
                            // marked executed only when a disconnect flag was really set, so a
                            // request that is not a disconnect stays untouched during a forced
                            // quit.
                            if(result || wantQuit)
                            {
                                commandState = CommandStateIds.Inactive;
                                if(disconnectCommand)
                                {
                                    connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                }
                            }
                            else
                            {
                                connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                        else
                        {
                            // A connect request while already connected counts as executed without
                            // calling any service.
                            bool connectCommand = connectCommandDataComponent.GetValue();
                            if(connectCommand)
                            {
                                connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                            }
                            else
                            {
                                connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                    }
                    else
                    {
                        connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateError);
                    }
                }
                else
                {
                    resetRequest = resetRequestDataComponent.GetValue();
                    if(resetRequest == _CommandRequestStatePending)
                    {
                        if(!localForced)
                        {
                            bool resetCommand = resetCommandDataComponent.GetValue();
                            if(resetCommand)
                            {
                                // execute reset command
                                bool result = DoReset(false);
                                if(result)
                                {
                                    resetRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                }
                                else
                                {
                                    resetRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                }
                            }
                            else
                            {
                                resetRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                        else
                        {
                            resetRequestDataComponent.SetValue(this, _CommandRequestStateError);
                        }
                    }
                    else
                    {
                        runStopRequest = runStopRequestDataComponent.GetValue();
                        if(runStopRequest == _CommandRequestStatePending)
                        {
                            if(!localForced)
                            {
                                //
                                // process run stop request
                                //    
                                bool runCommand = runCommandDataComponent.GetValue();
                                if(runCommand)
                                {
                                    bool result = DoRun(false);
                                    // On a successful run the state moves to Running and
                                    // disconnect is withdrawn at once, so the panel cannot offer
                                    // it in the same step.
                                    if(result)
                                    {
                                        commandState = CommandStateIds.Running;
                                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                        disconnectCommandAllowed = disconnectCommandAllowedDataComponent.GetValue();
                                        if(disconnectCommandAllowed) 
                                        {
                                            disconnectCommandAllowedDataComponent.SetValue(this, false);
                                        }
                                    }
                                    else
                                    {
                                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                    }
                                }
                                else
                                {
                                    // A stop request while only Active, not running, counts as
                                    // executed without calling any service.
                                    bool stopCommand = stopCommandDataComponent.GetValue();
                                    if(stopCommand)
                                    {
                                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                    }
                                    else
                                    {
                                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                    }
                                }
                            }
                            else
                            {
                                runStopRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                        else
                        {
                            forwardReverseRequest = forwardReverseRequestDataComponent.GetValue();
                            if(forwardReverseRequest == _CommandRequestStatePending)
                            {
                                if(!localForced)
                                {
                                    bool forwardCommand = forwardCommandDataComponent.GetValue();
                                    if(forwardCommand)
                                    {
                                        // execute forward command 
                                        bool result = DoForward(false);
                                        if(result)
                                        {
                                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                        }
                                        else
                                        {
                                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        // Whenever the forward flag is not set, the pending
                                        // request is handled as a reverse and the reverse service
                                        // is called. The reverse flag is not consulted.
                                        bool reverseCommand = DoReverse(false);
                                        if(reverseCommand)
                                        {
                                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                        }
                                        else
                                        {
                                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                }
                                else
                                {
                                    forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                }
                            }
                            else
                            {
                                commandValueRequest = commandValueRequestDataComponent.GetValue();
                                if(commandValueRequest == _CommandRequestStatePending)
                                {
                                    if(!localForced)
                                    {
                                        // A value request has no command flag. The command value
                                        // service always runs and reads the setpoint from
                                        // CommandData.
                                        bool result = DoValue();
                                        if(result)
                                        {
                                            commandValueRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                        }
                                        else
                                        {
                                            commandValueRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        commandValueRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                    }
                                }
                            }
                        }
                    }
                }
                
                // Local forcing closes the connection at the end of every Active step, even after
                // a request was handled above. The state goes to Inactive whatever the disconnect
                // service returns.
                if(localForced) 
                {
                    DoDisconnect(true);
                    commandState= CommandStateIds.Inactive;
                }
                break;
            case CommandStateIds.Running:
                bool disconnectCommandAllowed2 = disconnectCommandAllowedDataComponent.GetValue();
                if(disconnectCommandAllowed2)
                {
                    disconnectCommandAllowedDataComponent.SetValue(this, false);
                }
                // In Running, either a local stop or local forcing blocks remote requests. A local
                // stop alone does not block them in Active.
                bool localForced2 = localStopDataComponent.GetValue() || localForcedDataComponent.GetValue();
                int connectDisconnectRequest2 = connectDisconnectRequestDataComponent.GetValue();

                // With local forcing in effect, a pending connect/disconnect request is left
                // unchanged here. The forced stop at the end of the step then moves to Active,
                // where the request is handled.
                if(connectDisconnectRequest2 == _CommandRequestStatePending || wantQuit)
                {
                    if(!localForced2)
                    {
                        //
                        // process disconnect request
                        //
                        bool disconnectCommand = disconnectCommandDataComponent.GetValue();
                        if(disconnectCommand || wantQuit)
                        {
                            // From Running, a disconnect first stops the drive and moves to
                            // Active. The request is not marked, so it stays pending and is
                            // processed as a disconnect by Active on the next step. A quit follows
                            // the same two-step path.
                            bool result = DoStop(true);
                            if(result || wantQuit)
                            {
                                commandState = CommandStateIds.Active;
                            }
                            else
                            {
                                connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                        else
                        {
                            connectDisconnectRequestDataComponent.SetValue(this, _CommandRequestStateError);
                        }
                    }
                }
                else
                {
                    resetRequest = resetRequestDataComponent.GetValue();
                    if(resetRequest == _CommandRequestStatePending)
                    {
                        if(!localForced2)
                        {
                            bool resetCommand = resetCommandDataComponent.GetValue();
                            if(resetCommand)
                            {
                                // execute reset command
                                bool result = DoReset(false);
                                // A successful reset while running leaves the drive in Active. The
                                // run flag is not cleared here.
                                if(result)
                                {
                                    commandState = CommandStateIds.Active;
                                    resetRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                }
                                else
                                {
                                    resetRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                }
                            }
                            else
                            {
                                resetRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                        else
                        {
                            resetRequestDataComponent.SetValue(this, _CommandRequestStateError);
                        }
                    }
                    else
                    {
                        runStopRequest = runStopRequestDataComponent.GetValue();
                        if(runStopRequest == _CommandRequestStatePending)
                        {
                            if(!localForced2)
                            {
                                //
                                // process run stop request
                                //    
                                bool stopCommand = stopCommandDataComponent.GetValue();
                                if(stopCommand)
                                {
                                    bool result = DoStop(false);
                                    if(result)
                                    {
                                        commandState = CommandStateIds.Active;
                                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                    }
                                    else
                                    {
                                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                    }
                                }
                                else
                                {
                                    // A run request while already running counts as executed
                                    // without calling any service.
                                    bool runCommand = runCommandDataComponent.GetValue();
                                    if(runCommand)
                                    {
                                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                    }
                                    else
                                    {
                                        runStopRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                    }
                                }
                            }
                            else
                            {
                                runStopRequestDataComponent.SetValue(this, _CommandRequestStateError);
                            }
                        }
                        else
                        {
                            forwardReverseRequest = forwardReverseRequestDataComponent.GetValue();
                            if(forwardReverseRequest == _CommandRequestStatePending)
                            {
                                if(!localForced2)
                                {
                                    bool forwardCommand = forwardCommandDataComponent.GetValue();
                                    if(forwardCommand)
                                    {
                                        // execute forward command 
                                        bool result = DoForward(false);
                                        if(result)
                                        {
                                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                        }
                                        else
                                        {
                                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        // As in Active, any pending direction request without the
                                        // forward flag is handled as a reverse.
                                        bool reverseCommand = DoReverse(false);
                                        if(reverseCommand)
                                        {
                                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                        }
                                        else
                                        {
                                            forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                }
                                else
                                {
                                    forwardReverseRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                }
                            }
                            else
                            {
                                commandValueRequest = commandValueRequestDataComponent.GetValue();
                                if(commandValueRequest == _CommandRequestStatePending)
                                {
                                    if(!localForced2)
                                    {
                                        bool result = DoValue();
                                        if(result)
                                        {
                                            commandValueRequestDataComponent.SetValue(this, _CommandRequestStateExecuted);
                                        }
                                        else
                                        {
                                            commandValueRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        commandValueRequestDataComponent.SetValue(this, _CommandRequestStateError);
                                    }
                                }
                            }
                        }
                    }
                }
                
                // A local stop or local forcing stops the drive at the end of every Running step,
                // whatever requests were handled above. The state returns to Active whatever the
                // stop service returns.
                if(localForced2) 
                {
                    DoStop(true);
                    commandState = CommandStateIds.Active;
                }

                break;
            }
            // The background service runs after every step in every state, including Initialized
            // and the steps AfterRun drives. When it fails, a forced stop is issued, which sets
            // the stop flag even if the stop service itself also fails. The command state is not
            // changed.
            bool doOk = ExecuteCommandBackgroundService(); 
            if (!doOk)
            {
                DoStop(true);
            }
        }
    
        #endregion //DoOneStep function

        #endregion //virtual methods

        #endregion //ServiceBase overriden	

        #endregion //AsynchronousServiceLoop specific
        
        #region Configuration 

        #region ConfigurationXsdFilePath

        /// <summary>
        /// Service configuration XSD file path.
        /// </summary>
        protected virtual string ConfigurationXsdFilePath
        {
            get
            {

                // Null when no command tool has been set yet. BeforeRun sets one before it loads
                // the configuration.
                string result = null;

                // Get configuration file XSD absolute path
                if (commandTool != null)
                {
                    result = commandTool.GetFullAbsoluteDataPath(null, _ServiceConfigurationXsdPath);
                }

                return result;
            }
        }

        #endregion //ConfigurationXsdFilePath

        #region LoadConfiguration function

        /// <summary>
        /// Load the service configuration from a configuration file.
        /// </summary>
        public virtual void LoadConfiguration(string configurationFilePath)
        {
            // Cache XML schemas for reading
            string[] schemasFilePath = new string[] { ConfigurationXsdFilePath };

            // Open configuration XML reader
            using (XmlReader reader = Reading.CreateXmlReaderFromFile(kernel.FilesManager, configurationFilePath, true, true, schemasFilePath))
            {
                // Read configuration
                LoadConfiguration(reader);

                // Close configuration XML reader
                reader.Close();
            }
        }

        /// <summary>
        /// Load the service configuration from a configuration reader.
        /// </summary>
        public virtual void LoadConfiguration(XmlReader configurationReader)
        {
            // XMl reader provider
            rootXmlReader.Read(configurationReader);
        }
        #endregion //LoadConfiguration  

        #endregion //Configuration

        #endregion //protected methods
        #region public methods

        #region component men
        #region cmd
        /// <summary>
        /// forceCommand sets the connect flag even when the connect service fails. The connected
        /// and not-connected flags change only on success.
        /// </summary>
        protected bool DoConnect(bool forceCommand)
        {
            bool result = ExecuteConnectCommandService();
            if (result)
            {
                // Not-connected is cleared before connected is set. Setting connected raises
                // ValueChanged, and the handler then activates all components, so both flags
                // already agree by the time it runs.
                notConnectedStateDataComponent.SetValue(this, false);
                connectedStateDataComponent.SetValue(this, true);
            }
            if(result || forceCommand) 
            {
                connectCommandDataComponent.SetValue(this, true);
            }
        
            return result;
        }

        /// <summary>
        /// forceCommand has no effect here. The connection flags change only when the disconnect
        /// service reports success, so a failed forced disconnect leaves the connected flag as it
        /// was.
        /// </summary>
        protected bool DoDisconnect(bool forceCommand)
        {
            bool result = ExecuteDisconnectCommandService();
            if (result)
            {
                connectedStateDataComponent.SetValue(this, false);
                notConnectedStateDataComponent.SetValue(this, true);
            }
        
            return result;
        }

        /// <summary>
        /// These methods all share one pattern. The command flag is set to true on success, or
        /// always when forceCommand is true. The flag is never cleared here.
        /// </summary>
        protected bool DoReset(bool forceCommand)
        {
            bool result = ExecuteResetCommandService();
            if(result || forceCommand) 
            {
                resetCommandDataComponent.SetValue(this, true);
            }
            
            return result;
        }

        protected bool DoRun(bool forceCommand)
        {
            bool result = ExecuteRunCommandService();
            if(result || forceCommand) 
            {
                runCommandDataComponent.SetValue(this, true);
            }            
            return result;
        }

        protected bool DoStop(bool forceCommand)
        {
            bool result = ExecuteStopCommandService();
            if(result || forceCommand) 
            {
                stopCommandDataComponent.SetValue(this, true);
            }
            return result;
        }

        protected bool DoForward(bool forceCommand)
        {
            bool result = ExecuteForwardCommandService();
            if(result || forceCommand) 
            {
                forwardCommandDataComponent.SetValue(this, true);
            }
            return result;
        }

        protected bool DoReverse(bool forceCommand)
        {
            bool result = ExecuteReverseCommandService();
            if(result || forceCommand) 
            {
                reverseCommandDataComponent.SetValue(this, true);
            }
            return result;
        }

        /// <summary>
        /// The value request has no command flag to set. The result is passed straight through.
        /// </summary>
        protected bool DoValue()
        {
            return ExecuteCommandValueService();
        }
        #endregion cmd
        #region service men
        /// <summary>
        /// Every Execute method passes the shared CommandData dictionary and turns the returned
        /// array into a bool through CheckServiceExecutionResult. commandTool must already be set
        /// by BeforeRun, and kernel must not be null, or the call throws NullReferenceException.
        /// </summary>
        protected bool ExecuteCommandBackgroundService()
        {
            bool result = false;
            string serviceId = _CommandBackgroundServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        protected bool ExecuteConnectCommandService()
        {
            bool result = false;
            string serviceId = _ConnectCommandServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        protected bool ExecuteDisconnectCommandService()
        {
            bool result = false;
            string serviceId = _DisconnectCommandServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        protected bool ExecuteRunCommandService()
        {
            bool result = false;
            string serviceId = _RunCommandServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        protected bool ExecuteStopCommandService()
        {
            bool result = false;
            string serviceId = _StopCommandServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        protected bool ExecuteForwardCommandService()
        {
            bool result = false;
            string serviceId = _ForwardCommandServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        protected bool ExecuteReverseCommandService()
        {
            bool result = false;
            string serviceId = _ReverseCommandServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        protected bool ExecuteResetCommandService()
        {
            bool result = false;
            string serviceId = _ResetCommandServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        protected bool ExecuteCommandValueService()
        {
            bool result = false;
            string serviceId = _CommandValueServiceId;

            object[] serviceResult
                = kernel.ServicesManager.ExecuteInternalService(serviceId, commandTool.CommandData);

            result = CheckServiceExecutionResult(serviceResult, serviceId);

            return result;
        }

        /// <summary>
        /// The result is true only in two cases. Either slot 0 holds the bool true, or slot 0 is an
        /// XML string whose first Error element has type="cancelled", so a cancelled operation
        /// counts as success. Everything else gives false: null or empty returns, other types, XML
        /// with no Error element, or an Error of another type. An empty array or a slot of another
        /// type is also reported as critical, but a null array is not reported.
        /// </summary>
        protected bool CheckServiceExecutionResult(object[] serviceReturn, string serviceId)
        {
            bool result = false;

            if (serviceReturn != null)
            {
                if (serviceReturn.Length > 0 && serviceReturn[_ServiceExecutionResultIndex] is bool)
                {
                    try
                    {
                        result = (bool)serviceReturn[_ServiceExecutionResultIndex];
                    }
                    catch (InvalidCastException error)
                    {
                        string message = string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotEvaluateServiceExecutionResult, GetType().FullName, _FunctionNameCheckServiceExecutionResult, serviceId, typeof(bool).FullName, serviceReturn[_ServiceExecutionResultIndex].GetType().FullName);
                        if (kernel != null)
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Critical, message);
                        }
                        else
                        {
                            throw error;
                        }
                    }
                }
                else if(serviceReturn.Length > 0 && serviceReturn[_ServiceExecutionResultIndex] is string)
                {
                    // The string is parsed as XML, so a string that is not well-formed XML throws
                    // XmlException from ReadToFollowing.
                    XmlReader reader = Reading.CreateXmlReader((string)serviceReturn[_ServiceExecutionResultIndex], true, true, true, new string[0]);
                    bool nodeFound = reader.ReadToFollowing("Error");
                    if(nodeFound)
                    {
                        string type = reader.GetAttribute("type");
                        if(type == "cancelled")
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    string message = string.Format(CultureInfo.InvariantCulture, _ErrorMsgNoNoServiceReturnedData, GetType().FullName, _FunctionNameCheckServiceExecutionResult, serviceId);
                    if (kernel != null)
                    {
                        kernel.ServicesManager.NotifyError(ErrorLevel.Critical, message);
                    }
                }
            }

            return result;
        }
        #endregion service men
        #region event men method men
        private void ConnectedStateChangedHandler(object sender, EventArgs eventArguments)
        {
            if(eventArguments != null)
            {
                DataComponentBase<bool>.ValueChangedEventArguments valueChangeEventArguments
                    = eventArguments as DataComponentBase<bool>.ValueChangedEventArguments;
                if(valueChangeEventArguments != null)
                {
                    // The value the event carries is used rather than the field, so activation
                    // follows the new state. Connecting activates every component, and
                    // disconnecting deactivates them all.
                    bool connected = valueChangeEventArguments.DataValue;
                    if (connected)
                    {
                        componentManager.ActivateComponents(true);
                    }
                    else
                    {
                        componentManager.ActivateComponents(false);
                    }
                    // The connect command stays active in both cases, so that connecting again is
                    // always possible after a disconnect.
                    connectCommandDataComponent.Activated = true;
                }
            }
        }
        #endregion event men
        #region other men

        #region defaultCommandTool member

        /// <summary>
        /// Synchronisation system embedded command tool interface.
        /// </summary>
		private readonly DefaultCommandTool defaultCommandTool = new DefaultCommandTool(); 
        #endregion //defaultCommandTool member
		#endregion //other men
        #endregion //component men	

		#endregion //public methods

        #endregion //methods
    }
} //end of namespace DD.SysDev.System
