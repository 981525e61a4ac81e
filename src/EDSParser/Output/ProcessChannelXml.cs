#region

using System.Collections.Generic;
using System.Text;
using System.Xml;
using EDSParser.EDS;
using Tools.Xml;

#endregion

namespace EDSParser.Output
{
    /// <summary>
    ///   SignalType enum
    /// </summary>
    internal enum SignalType
    {
        Input, Output
    }

    /// <summary>
    ///   ProcessChannelXml class is used to generate one xml buffer 
    /// per input or output process channel.
    /// </summary>
    internal class ProcessChannelXml
    {
        #region CONSTRUCTORS

        /// <summary>
        ///   Constructor
        /// </summary>
        public ProcessChannelXml()
        {
            // Counts how often each parameter name has been mapped so repeated mappings get
            // distinct channel ids; cleared after each full pass.
            this.mappedParameters = new Dictionary<string, int>();
        }

        #endregion CONSTRUCTORS

        #region METHODS

        /// <summary>
        ///   Generate one xml buffer per process channel (outputs first, then inputs)
        ///   and add it to processChannels, keyed by the channel id.
        /// </summary>
        /// <param name="edsFile">EDS file object parsed from an EDS file</param>
        /// <param name="processChannels"></param>
        /// <param name="nodeId"> id of equipement</param>
        public void GetProcessChannels(EDSFile edsFile, Dictionary<string, string> processChannels, uint nodeId)
        {
            // Both scans walk one enumerator over a sorted dictionary, so the output and input
            // passes rely on indices ascending; outputs come first because 0x1600 precedes 0x1A00.
            SortedDictionary<uint, CANIndex>.Enumerator iter = edsFile.ObjectsDictionary.GetEnumerator();
            bool hasNext = iter.MoveNext();

            // Outputs process channels 
            while (hasNext && iter.Current.Key < 0x1600)
            {
                // this SHOULD be base adress for MappingParameters we ignore this
                hasNext = iter.MoveNext();
            }

            // RPDO mapping parameters occupy 0x1600..0x17FF; each entry there yields zero or more
            // output channels.
            while (hasNext && iter.Current.Key <= 0x17FF)
            {
                CANIndex pdoMappingParameter = iter.Current.Value;
                GenerateOneChannelFile(pdoMappingParameter, edsFile, SignalType.Output, processChannels, nodeId);
                hasNext = iter.MoveNext();
            }

            // Inputs process channels 
            while (hasNext && iter.Current.Key < 0x1A00)
            {
                // this SHOULD be base adress for MappingParameters we ignore this
                hasNext = iter.MoveNext();
            }

            // TPDO mapping parameters occupy 0x1A00..0x1BFF; anything above is left unvisited.
            while (hasNext && iter.Current.Key <= 0x1BFF)
            {
                CANIndex pdoMappingParameter = iter.Current.Value;
                GenerateOneChannelFile(pdoMappingParameter, edsFile, SignalType.Input, processChannels, nodeId);
                hasNext = iter.MoveNext();
            }

            // clean the mapped parameters 
            this.mappedParameters.Clear();
        }
        
        /// <summary>
        ///   GenerateOneChannelFile method generates the 
        /// xml buffers of the process channels mapped by one PDO mapping parameter.
        /// </summary>
        /// <param name = "pdoMappingParameter">PDOmapping main dictionary object</param>
        /// <param name = "edsFile">EDS file object parsed from an EDS file</param>
        /// <param name="signalType"></param>
        /// <param name="processChannelDictionnary"></param>
        /// <param name="nodeId"></param>
        internal void GenerateOneChannelFile(CANIndex pdoMappingParameter, EDSFile edsFile, SignalType signalType, Dictionary<string, string> processChannelDictionnary, uint nodeId)
        {
            //
            // Each subENTRY's value has the mapped object main index, subIndex and size as follow
            // |   2 bytes   |  1 byte     |     1 byte    |   
            //    main index    subIndex        size (in bit)
            //
            SortedDictionary<uint, CANobject>.Enumerator iter = pdoMappingParameter.GetEnumerator();
            // iter.Current is always the element#0 -> Jumping
            iter.MoveNext();
            this.pdoBitOffset = 0;

            // Sub-index 0 holds the entry count, so only sub-index 1 onward carries mapping words.
            while (iter.MoveNext())
            {
                CANobject mappedObject = iter.Current.Value;
                // A null default value means the entry has no mapping and is skipped.
                string mappedObjectFromAttributeString = mappedObject.GetAttribute("DefaultValue", nodeId);

                if (mappedObjectFromAttributeString != null)
                {
                    // Splits value into 3 parts
                    uint mappedObjectBase32Bits = System.Convert.ToUInt32(mappedObjectFromAttributeString);
                    // A zero mapping word marks an unused slot. Example: 0x60000108 gives index
                    // 0x6000, sub-index 1, size 8 bits.
                    if (mappedObjectBase32Bits != 0)
                    {
                        // 2 high bytes of value : main index of the mapped object.
                        uint mappedObjectMainIndex = (mappedObjectBase32Bits & 0xFFFF0000) >> 16;
                        // Next byte : sub index of the mapped object.
                        uint mappedObjectSubIndex = (mappedObjectBase32Bits & 0x0000FF00) >> 8;

                        // Last byte : size of mapped data
                        uint mappedObjectSize = mappedObjectBase32Bits & 0x000000FF;

                        // Object matching description given by PDOmapping parameter
                        CANobject mappedObjectFromOD = edsFile.GetCANobject(mappedObjectMainIndex, mappedObjectSubIndex);
                        // The mapping entry itself, not its parameter, is passed as the PDO
                        // object; its Index drives the COB id lookup.
                        GenerateXMLBuffer(edsFile, mappedObject, mappedObjectFromOD, signalType, mappedObjectSize, processChannelDictionnary, nodeId);
                    }
                }
            }
        }

        /// <summary>
        ///   Write the COB id of the communication parameter related to the pdo object.
        /// </summary>
        /// <param name = "pdoObject"><C>CANobject</C> object of the PDO mapping parameter</param>
        /// <param name = "edsFile">EDS file object parsed from an EDS file</param>        
        /// <param name = "outputWriter">xmlstream</param>
        /// <param name = "nodeId">equipment Id</param>
        private void WriteAssociatedCOBId(CANobject pdoObject, EDSFile edsFile, XmlWriter outputWriter, uint  nodeId)
        {
            // Get the cob id which is the sub index 1
            uint pdoParameterIndex = pdoObject.Index - 0x200;
            // Mapping parameters sit 0x200 above their communication parameters, e.g. 0x1A00 maps
            // to 0x1800, whose sub-index 1 holds the COB id.
            CANobject cobId = edsFile.GetCANobject(pdoParameterIndex, 1);
            string cobIdString = cobId.GetAttribute("DefaultValue", nodeId );
            // Convert.ToUInt32 throws if the default value is null or not a decimal number.
            uint cobIdUinT = System.Convert.ToUInt32(cobIdString);
            outputWriter.WriteAttributeString("cobId", cobIdUinT.ToString());
        }

        /// <summary>
        ///   GenerateXMLBuffer method generates the XML buffer 
        /// corresponding to one process channel.
        /// </summary>
        /// <param name = "edsFile">EDS file object parsed from an EDS file</param>
        /// <param name = "pdoObject">PDOMapping object such as RPDO1Mapping or TPDO2Mapping</param>
        /// <param name = "mappedObject"><C>CANobject</C> object mapped in PDO object</param>
        /// <param name = "signalType">Type of signal, input or output</param>
        /// <param name = "objectSize"><C>CANobject/SubObject</C> 's size in bits</param>
        /// <param name = "processChannelsBuffers">xml buffers of the process channels, keyed by channel id</param>        
        /// <param name = "nodeId">equipment Id</param>
        private void GenerateXMLBuffer(EDSFile edsFile, CANobject pdoObject, CANobject mappedObject, SignalType signalType, uint objectSize, Dictionary<string, string> processChannelsBuffers, uint nodeId)
        {
            // ParameterName is used as a dictionary key below, so a null name throws there.
            string parameterName = mappedObject.GetAttribute("ParameterName", nodeId);
            string dataType = mappedObject.GetAttribute("DataType", nodeId);

            // DataType indexes fdtDataType and iecDataType directly; a value above 10 or below 0
            // throws IndexOutOfRangeException.
            int dataTypeIndex = System.Convert.ToInt32(dataType);

            if (this.mappedParameters.ContainsKey(parameterName))
            {
                this.mappedParameters[parameterName] += 1;
            }
            else
            {
                this.mappedParameters.Add(parameterName, 1);
            }

            // Ids read like "Name_ID_1", "Name_ID_2"; the counter survives across mapping
            // parameters until GetProcessChannels clears it.
            string id = parameterName + "_ID_" + this.mappedParameters[parameterName];
            mappedObject.AddLinkedProcessChannel(id);

            StringBuilder stringBuilder = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true , true , stringBuilder);

            Writing.StartBuffer(outputWriter, "FDT", "FDTCANopenChannelParameterSchema", fdtDataTypeSchemaNS, appIdSchemaNS, xdrSchemaNS, dtSchemaNS);

            //
            // Generate xml buffer for the process channel
            //
            outputWriter.WriteStartElement("FDTChannelType");
            outputWriter.WriteStartElement("VersionInformation", _NS_FDT_DATATYPES_SCHEMA);
            outputWriter.WriteAttributeString("name", parameterName);
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();

            outputWriter.WriteStartElement("FDTChannel");
            // The tag and id attributes are written in the FDT datatypes namespace, unlike
            // bitLength and iecDataType.
            outputWriter.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, parameterName);
            outputWriter.WriteAttributeString("id", _NS_FDT_DATATYPES_SCHEMA, id);
            outputWriter.WriteAttributeString("protectedByChannelAssignment", "0");
            outputWriter.WriteAttributeString("dataType", _NS_FDT_DATATYPES_SCHEMA, this.fdtDataType[dataTypeIndex]);
            outputWriter.WriteAttributeString("signalType", _NS_FDT_DATATYPES_SCHEMA, (signalType == SignalType.Input) ? "input" : "output");
            outputWriter.WriteAttributeString("bitLength", objectSize.ToString());
            outputWriter.WriteAttributeString("iecDataType", this.iecDataType[dataTypeIndex]);

            outputWriter.WriteStartElement("PDOAddress");
            this.WriteAssociatedCOBId(pdoObject, edsFile, outputWriter, nodeId);
            outputWriter.WriteAttributeString("bitOffset", this.pdoBitOffset.ToString());
            this.pdoBitOffset += objectSize;
            outputWriter.WriteEndElement();

            outputWriter.WriteStartElement("SDOAddress");
            outputWriter.WriteAttributeString("index", mappedObject.Index.ToString());
            outputWriter.WriteAttributeString("subIndex", mappedObject.SubIndex.ToString());
            outputWriter.WriteAttributeString("bitOffset", objectSize.ToString());
            outputWriter.WriteEndElement();

            outputWriter.WriteEndElement();
            Writing.CloseBuffer(outputWriter);

            // Add throws on a duplicate id, which the per-name counter prevents within one pass.
            processChannelsBuffers.Add(id, stringBuilder.ToString());
        }

        #endregion

        #region FIELDS

        /// <summary>
        ///   FDT prefix namespace and schema file
        /// </summary>
        private const string _NS_FDT_PREFIX = "fdt";
        private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
        private readonly KeyValuePair<string, string> fdtDataTypeSchemaNS = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

        /// <summary>
        ///   AppId prefix namespace and schema file
        /// </summary>
        private const string NS_APPID_PREFIX = "appId";
        private const string NS_APPID_SCHEMA = "x-schema:FDTApplicationIdSchema.xml";
        private readonly KeyValuePair<string, string> appIdSchemaNS = new KeyValuePair<string, string>(NS_APPID_PREFIX, NS_APPID_SCHEMA);

        /// <summary>
        ///   XDR prefix namespace and schema file
        /// </summary>
        private const string NS_XDR_PREFIX = "xdr";
        private const string NS_XDR_SCHEMA = "urn:schemas-microsoft-com:xml-data";
        private readonly KeyValuePair<string, string> xdrSchemaNS = new KeyValuePair<string, string>(NS_XDR_PREFIX, NS_XDR_SCHEMA);

        /// <summary>
        /// Both tables are indexed by the same DataType value and must stay the same length and
        /// order; index 0 is a placeholder.
        /// </summary>
        private readonly string[] fdtDataType = { string.Empty, "byte", "byte", "int", "double", "unsigned", "unsigned", "unsigned", "double", "ascii", "hexString" };

        private readonly string[] iecDataType = { string.Empty, "BOOL", "SINT", "INT", "DINT", "USINT", "UINT", "UDINT", "REAL", "STRING", "STRING" };

        /// <summary>
        ///   DT prefix namespace and schema file
        /// </summary>
        private const string NS_DT_PREFIX = "dt";
        private const string NS_DT_SCHEMA = "urn:schemas-microsoft-com:datatypes";
        private readonly KeyValuePair<string, string> dtSchemaNS = new KeyValuePair<string, string>(NS_DT_PREFIX, NS_DT_SCHEMA);

        #endregion

        #region

        /// <summary>
        /// Shared state across calls, so one instance must not run two passes at once.
        /// </summary>
        private Dictionary<string, int> mappedParameters;

        /// <summary>
        /// Sum of the sizes in bits of the objects already mapped in the current PDO.
        /// </summary>
        private uint pdoBitOffset;

        #endregion
    }
}
