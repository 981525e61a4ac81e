using System;
using System.Reflection;

using ArchitectureLayer.Architecture.Attributes;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// This class carries informations about the consumed ports
    /// </summary>
    public class ConsumedPortInformation : IDisposable
    {
        #region Debug string definition
        /// <summary>Debug string.</summary>
        private const string _DEBUG_CONSUMEDPORTSET = "Consumed port (%1/%2) is already set. Overwritten by %3/%4.";
        /// <summary>Debug string.</summary>
        private const string _DEBUG_CONSUMEDPORTRELEASED = "Consumed port (%1/%2) released.";
        #endregion

        /// <summary>
        /// Port identification
        /// </summary>
        private readonly String portId = string.Empty;

        /// <summary>
        /// Port type
        /// </summary>
        private readonly Type portType;

        /// <summary>
        /// Port is required to be initialized befor all FBs
        /// </summary>
        private readonly Boolean initializationRequired;

        /// <summary>
        /// Field information assiocated to the consumed port
        /// </summary>
        private FieldInfo fieldInfo;

        /// <summary>
        /// The consumed port binded to the one above
        /// </summary>
        private IFunctionalPort consumedPort;


        /// <summary>
        /// Class constructor building the information from the consumed port attribute and its field
        /// </summary>
        public ConsumedPortInformation(ConsumedPort consumedPortAttribute, FieldInfo reflectedFieldInfo)
        {
            // Keeps the reflected field so the bound port can later be written into the declaring
            // block's field.
            fieldInfo = reflectedFieldInfo;
            portId = consumedPortAttribute.PublishedPortId;
            initializationRequired = consumedPortAttribute.InitializationIsRequired;
            // The port type comes from the decorated field's declared type, not from the
            // attribute. Two fields consuming the same port id may therefore carry different
            // types.
            portType = reflectedFieldInfo.FieldType;
        }

        /// <summary>
        /// Property to get consumed port identification
        /// </summary>
        public string PortId
        {
            get { return portId; }
        }

        /// <summary>
        /// Property to get consumed port type
        /// </summary>
        public Type PortType
        {
            get { return portType; }
        }

        /// <summary>
        /// Property to get consumed port field information
        /// </summary>
        public FieldInfo FieldInfo
        {
            get { return fieldInfo; }
        }

        /// <summary>
        /// Property to get consumed port initialization request
        /// </summary>
        public bool InitializationRequired
        {
            get { return initializationRequired; }
        }

        /// <summary>
        /// Property to get/set the consumed port binded to this one
        /// </summary>
        public IFunctionalPort ConsumedPort
        {
            get { return consumedPort; }
            // Not checked against PortType. Any IFunctionalPort can be assigned here, including
            // null.
            set { consumedPort = value; }
        }

        /// <summary>
        /// Releases the references to the field information and the consumed port.
        /// </summary>
        public void Dispose()
        {
            // Only the field information and the bound port are cleared. PortId, PortType and
            // InitializationRequired stay readable after Dispose. Calling Dispose again has no
            // further effect.
            fieldInfo = null;
            consumedPort = null;
        }
    }
}
