using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonTools.IO;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Concrete service of the ImportConversionData service
    /// </summary>
    [DefaultService(true)]
    public class ImportConversionData : SynchronousService
    {
        //strings to launch internal services
        /// <summary>
        /// Identifier for SetTopology service in the namespace DeviceConversionSystemData.
        /// </summary>
        public const string _SetTopologyServiceId = @"DeviceConversion.SetTopology";
        /// <summary>
        /// Identifier for BeforeSystemConvert service in the namespace DeviceConversionSystemData.
        /// </summary>
        public const string _BeforeSystemConvertServiceId = @"DeviceConversion.BeforeSystemConvert";
        /// <summary>
        /// Identifier for SystemConvert service in the namespace DeviceConversionSystemData.
        /// </summary>
        public const string _SystemConvertServiceId = @"DeviceConversion.SystemConvert";
        /// <summary>
        /// Identifier for AfterSystemConvert service in the namespace DeviceConversionSystemData.
        /// </summary>
        public const string _AfterSystemConvertServiceId = @"DeviceConversion.AfterSystemConvert";

        /// <summary>
        /// Service identifier.
        /// </summary>
        public const string _ServiceId = "ImportConversionData";

        //Constant values for the buffer of the ImportConversionData service

        private const string _DeviceConversion = @"DeviceConversion";
        private const string _TargetDTMApplicationType = @"TargetDTMApplicationType";
        private const string _IdAttribute = @"id";
        private const string _SourceDTMInformation = @"SourceDTMInformation";


        private readonly SystemDeviceBrick systemDevice;
        /// <summary>
        /// Reset by DecodeArguments on every run; Guid.Empty means the buffer held no usable
        /// TargetDTMApplicationType id.
        /// </summary>
        private Guid guidTargetApplicationType = Guid.Empty;
        /// <summary>
        /// Null after decoding means the buffer was invalid and DoExecute reports an error instead
        /// of converting.
        /// </summary>
        private string storedData = null;

        private string sourceDTMId;
        private Version sourceDTMVersion;

        /// <summary>
        /// Replaced with new lists at the start of each LoadParameterModels call, so models from an
        /// earlier import do not remain when the service runs again on the same instance.
        /// </summary>
        private List<DeviceSavedPMStructure> topologyModelList = new List<DeviceSavedPMStructure>();
        private List<DeviceSavedPMStructure> deviceModelList = new List<DeviceSavedPMStructure>();

        #region constructors
        /// <summary>
        /// Default constructor of the service ImportConversionData.
        /// </summary>
        /// <param name="serviceOwner">Device DTM instance that provides this service.</param>
        public ImportConversionData(SystemDeviceBrick serviceOwner)
            : base("ImportConversionData", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Converts the saved XML node to the internal model xml format and loads it.
        /// </summary>
        /// <param name="savedModelNode">The xml node specifying the saved model.</param>
        void LoadModelFromSavedXmlNode(XmlNode savedModelNode, XslCompiledTransform xslTransform)
        {
            StringWriter destinationWriter = new StringWriter();
            // The node is transformed on its own, after its modelId has been rewritten to the
            // internal id, so the loaded model is registered under that id.
            xslTransform.Transform(savedModelNode, null, destinationWriter);

            systemDevice.deviceConversionPMPort.LoadModelFromResource(destinationWriter.ToString(), null);
        }

        void LoadParameterModels()
        {
            topologyModelList = new List<DeviceSavedPMStructure>();
            deviceModelList = new List<DeviceSavedPMStructure>();
            XmlDocument savedData = new XmlDocument();
            savedData.XmlResolver = null;
            // Throws XmlException if the decoded stored data is not well-formed XML; that is not
            // caught here.
            savedData.LoadXml(storedData);

            XmlNode savedDataNode = savedData.SelectSingleNode("SavedData");
            if (savedDataNode != null)
            {
                sourceDTMId = savedDataNode.Attributes["name"].Value;
                // Throws if the version attribute is missing or is not a valid Version string such
                // as "2.1.0".
                sourceDTMVersion = new Version(savedDataNode.Attributes["version"].Value);
            }
            XslCompiledTransform converter = new XslCompiledTransform();
            // Load the XSLT stylesheet into the transform.
            kernel.GetFullAbsoluteDataPath(null, @"data/DeviceConversionModule/DeviceConversionSavedDataToPM.xslt");
            converter.Load(kernel.GetFullAbsoluteDataPath(null, @"data/DeviceConversionModule/DeviceConversionSavedDataToPM.xslt"));

            // Load the topology and device models
            XmlNodeList list = savedData.SelectNodes(@"SavedData/ModuleData/BrickData/ParametersManagerData/ModelData");
            foreach (XmlNode modelNode in list)
            {
                XmlAttribute modelIdAttribute = modelNode.Attributes["modelId"];
                if (modelIdAttribute != null)
                {
                    // Build unique deviceId(=string because a unique deviceId is defined by a string: brickName + moduleId + brickId here), modelId pair
                    string deviceId = modelNode.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["name"].Value + "#" + modelNode.ParentNode.ParentNode.ParentNode.Attributes["moduleId"].Value + "#" + modelNode.ParentNode.ParentNode.Attributes["brickId"].Value;
                    string modelId = modelIdAttribute.Value;
                    string internalModelId = DeviceSavedPMStructure.InternalModelId(deviceId, modelId);
                    // The attribute is rewritten in the loaded document before the transform, so
                    // models from different devices with the same modelId do not clash in the
                    // conversion port.
                    modelIdAttribute.Value = internalModelId;

                    LoadModelFromSavedXmlNode(modelNode, converter);

                    // Only models named exactly "Topology" go to SetTopology; every other model
                    // goes to SystemConvert.
                    if (modelId == (@"Topology"))
                    {
                        topologyModelList.Add(new DeviceSavedPMStructure(deviceId, modelId, systemDevice.deviceConversionPMPort));
                    }
                    else
                    {
                        deviceModelList.Add(new DeviceSavedPMStructure(deviceId, modelId, systemDevice.deviceConversionPMPort));
                    }
                }
            }
            // Load the topology and device models of all slave devices
            XmlNodeList subDeviceModelList = savedData.SelectNodes(@"SavedData/ModuleData/BrickData/DeviceData/DeviceData/ModuleData/BrickData/ParametersManagerData/ModelData");
            foreach (XmlNode modelNode in subDeviceModelList)
            {
                XmlAttribute modelIdAttribute = modelNode.Attributes["modelId"];
                if (modelIdAttribute != null)
                {
                    // Build unique deviceId(=string because a unique deviceId is defined by a string: name (of the device) + ordernumber (=deviceid of the device) here), modelId pair
                    string deviceId = modelNode.ParentNode.ParentNode.ParentNode.ParentNode.Attributes["deviceId"].Value;
                    string modelId = modelIdAttribute.Value;
                    string internalModelId = DeviceSavedPMStructure.InternalModelId(deviceId, modelId);
                    modelIdAttribute.Value = internalModelId;

                    LoadModelFromSavedXmlNode(modelNode, converter);

                    // Slave models always go to the device list, even if their modelId is
                    // "Topology".
                    deviceModelList.Add(new DeviceSavedPMStructure(deviceId, modelId, systemDevice.deviceConversionPMPort));
                }
            }
        }

        /// <summary>
        /// Executes service 'SetTopology' of SystemDeviceBrick
        /// </summary>
        /// <returns>Returns true if operation succeeded, else false indicating that the service has encounter an error.</returns>
        private bool SetTopology()
        {
            bool setTopologyResult = true;

            object[] setTopologyResults = systemDevice.ExecuteSynchronousDeviceService(_SetTopologyServiceId,
                new object[] { sourceDTMId, sourceDTMVersion, guidTargetApplicationType, topologyModelList });
            try
            {
                // A missing, null or non-bool first result throws and is turned into a FATAL
                // notification and a false result.
                setTopologyResult = (bool)setTopologyResults[0];
            }
            catch
            {
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FATAL, "Unable to launch the service '" + _SetTopologyServiceId + "': " + setTopologyResults.ToString());
                setTopologyResult = false;
            }

            return setTopologyResult;
        }

        /// <summary>
        /// Executes service 'BeforeSystemConvert' of SystemDeviceBrick
        /// </summary>
        /// <returns>Returns true if operation succeeded, else false indicating that the service has encounter an error.</returns>
        private bool BeforeSystemConvert()
        {
            bool beforeConvertResult = true;

            object[] beforeConvertResults = systemDevice.ExecuteSynchronousDeviceService(_BeforeSystemConvertServiceId, new object[] { });
            try
            {
                beforeConvertResult = (bool)beforeConvertResults[0];
            }
            catch
            {
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FATAL, "Unable to launch the service '" + _BeforeSystemConvertServiceId + "': " + beforeConvertResults.ToString());
                beforeConvertResult = false;
            }

            return beforeConvertResult;
        }

        /// <summary>
        /// Executes service 'SystemConvert' of SystemDeviceBrick
        /// </summary>
        /// <returns>Returns true if operation succeeded, else false indicating that the service has encounter an error.</returns>
        private bool SystemConvert()
        {
            bool systemConvertResult = true;

            object[] systemConvertResults = systemDevice.ExecuteSynchronousDeviceService(_SystemConvertServiceId,
                new object[] { sourceDTMId, sourceDTMVersion, guidTargetApplicationType, deviceModelList });
            try
            {
                systemConvertResult = (bool)systemConvertResults[0];
            }
            catch
            {
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FATAL, "Unable to launch the service '" + _SystemConvertServiceId + "': " + systemConvertResults.ToString());
                systemConvertResult = false;
            }

            return systemConvertResult;
        }

        /// <summary>
        /// Executes service 'AfterSystemConvert' of SystemDeviceBrick
        /// </summary>
        /// <returns>Returns true if operation succeeded, else false indicating that the service has encounter an error.</returns>
        private bool AfterSystemConvert()
        {
            bool afterConvertResult = true;

            object[] afterConvertResults = systemDevice.ExecuteSynchronousDeviceService(_AfterSystemConvertServiceId, new object[] { });
            try
            {
                afterConvertResult = (bool)afterConvertResults[0];
            }
            catch
            {
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FATAL, "Unable to launch the service '" + _AfterSystemConvertServiceId + "': " + afterConvertResults.ToString());
                afterConvertResult = false;
            }

            return afterConvertResult;
        }


        #endregion

        #region override methods
        /// <summary>
        /// Executes the import of the conversion data.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool success = true;
            // The cast throws if the first argument is not a string; it happens before any
            // decoding.
            string buffer = (string)arguments[0];

            this.DecodeArguments(arguments);

            if (storedData != null)
            {
                systemDevice.LoadConversionModule();

                this.LoadParameterModels();
                // Topology editing is prepared only after all models are loaded into the
                // conversion port.
                systemDevice.PrepareForEditTopology(true);

                success = this.SetTopology();
                if (success)
                {
                    systemDevice.ApplyTopology(true);

                    success = this.BeforeSystemConvert();

                    if (success)
                    {
                        success = this.SystemConvert();

                        // AfterSystemConvert runs even when SystemConvert failed, so the cleanup
                        // step is not skipped; the overall result stays false if either step
                        // fails.
                        success = this.AfterSystemConvert() ? success : false;
                    }
                }

                // The conversion module is unloaded on every path that loaded it, whether the
                // steps succeeded or failed; an exception would skip this.
                systemDevice.UnloadConversionModule();
            }
            else
            {
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FATAL,
                    "Invalid buffer format:\t"
                    + "BUFFER TO IMPORT: "
                    + buffer);
                success = false;
            }

            return new object[] { success };
        }


        /// <summary>
        /// Decodes the buffer that is passed in and sets the following additional settings dependending on the content of the buffer:
        /// - storedData
        /// - guidTargetApplicationType
        /// </summary>
        /// <param name="arguments">buffer that is passed in</param>
        private void DecodeArguments(object[] arguments)
        {
            String buffer = (String)arguments[0];

            // Both outputs are reset first so a failed decode cannot reuse values from an earlier
            // call.
            this.storedData = null;
            guidTargetApplicationType = Guid.Empty;
            // The format of the Buffer is as follows:
            // <DeviceConversion> 
            //   <TargetDTMApplicationType id="045727fb-1439-4cb6-84db-8309d49f2069" />
            //   <SourceDTMInformation>
            //     XML element SavedData from DTM source.
            //   </SourceDTMInformation>
            // </DeviceConversion> 
            try
            {
                XmlDocument bufferDocument = new XmlDocument();
                bufferDocument.XmlResolver = null;
                bufferDocument.LoadXml(buffer);

                if (bufferDocument.DocumentElement != null)
                {
                    XmlNode node = bufferDocument.DocumentElement;
                    if (node.Name == ImportConversionData._DeviceConversion)
                    {
                        //Decode target DTM application id
                        node = node.FirstChild;
                        if ((node != null) && (node.Name == ImportConversionData._TargetDTMApplicationType))
                        {
                            XmlNode idNode = node.Attributes.GetNamedItem(_IdAttribute);
                            if (idNode != null)
                            {
                                // Throws FormatException if the id is not a valid GUID; only
                                // XmlException is caught below.
                                guidTargetApplicationType = new Guid(idNode.Value);
                                Trace.WriteLine(@"ImportConversionData Service: TargetDTMApplicationType=" + guidTargetApplicationType.ToString());
                            }
                            node = node.NextSibling;
                        }

                        //Decode stored data that shall be converted
                        if ((node != null) && (node.Name == ImportConversionData._SourceDTMInformation))
                        {
                            // Throws if SourceDTMInformation has no child nodes.
                            if (node.FirstChild.Name == "ZippedSavedData")
                            {
                                this.storedData = CommonTools.IO.FilesManager.Decompress(node.FirstChild.InnerText);
                            }
                            else
                            {
                                this.storedData = node.InnerXml;
                            }
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                // A parse error leaves storedData null, so DoExecute goes on to report an invalid
                // buffer as well.
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FATAL,
                    e.Message
                    + "\tBUFFER TO IMPORT: "
                    + buffer
                    );
            }
        }
        #endregion
    }

    /// <summary>
    /// Class that provides easy access to the input data that must be passed in to all convert modules of the Device DTM.
    /// </summary>
    public class DeviceSavedPMStructure
    {
        /// <summary>
         /// Gets the device id of this device.
         /// </summary>
        public string DeviceId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the model id.
        /// </summary>
        public string ModelId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the parameter model.
        /// </summary>
        public ParametersManager.Valorizations.Model.IModel Model
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceId">The device id unique for the topology produced by the configuration master.</param>
        /// <param name="modelId">Identifier of the parameter model.</param>
        /// <param name="internalPMPort">PM port of the DeviceConversion module.</param>
        public DeviceSavedPMStructure(string deviceId, string modelId, ParametersManager.Architecture.IParametersManagerPort internalPMPort)
        {
            this.DeviceId = deviceId;
            this.ModelId = modelId;

            // Looks up the model under the same internal id that LoadParameterModels wrote into
            // the XML before it was loaded.
            this.Model = internalPMPort.GetModel(InternalModelId(deviceId, modelId));
        }

        /// <summary>
        /// Returns the internal model id for the PM port of the Device DTM.
        /// </summary>
        /// <param name="deviceId">device id that is unique for the current topoloy.</param>
        /// <param name="modelId">model id that is unique for the device specified with deviceId</param>
        /// <returns>internal model id suitable for the IParameterManagerPort.</returns>
        public static string InternalModelId(string deviceId, string modelId)
        {
            // Example: deviceId "Dev1" and modelId "Params" give "{Dev1}Params".
            return "{" + deviceId + "}" + modelId;
        }
    }
}
