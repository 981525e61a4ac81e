using System.Xml.Xsl;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Concrete service of the ImportPS2Data service
    /// </summary>
    [DefaultService(true)]
    public class ImportPS2Data : SynchronousService
    {
        //strings to launch internal services
        private const string _PS2ImportSetTopology = "PS2ImportSetTopology";
        private const string _PS2ImportConfigureDevices = "PS2ImportConfigureDevices";

        /// <summary>
        /// Service identifier.
        /// </summary>
        public const string _ServiceId = "ImportPS2Data";

        private readonly SystemDeviceBrick systemDevice;

        #region constructors
        /// <summary>
        /// Default constructor of the service ImportPS2Data
        /// </summary>
        /// <param name="serviceOwner">Device DTM instance that provides this service</param>
        public ImportPS2Data(SystemDeviceBrick serviceOwner)
            : base("ImportPS2Data", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }
        #endregion

        #region override methods
        /// <summary>
        /// Executes the import of the PS2 data.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            // The service always returns a one-element array holding a bool.
            bool success = true;
            // Topology editing is prepared before anything is loaded, and the topology is applied
            // only after PS2ImportSetTopology succeeds.
            systemDevice.PrepareForEditTopology(true);
            // A non-string first argument becomes null and is passed on unchanged to both internal
            // services.
            string buffer = arguments[0] as string;

            // Set the Topology Parameters model
            success = this.SetTopologyPM(buffer);
            if (success)
            {
                // The topology must be applied before the devices are configured, because
                // configuration works on the child devices that the topology loads.
                systemDevice.ApplyTopology(true);
                // Configure all loaded child devices in the topology
                object[] configureDevicesResults = systemDevice.ExecuteSynchronousDeviceService(_PS2ImportConfigureDevices, new object[] { buffer });
                // The same raw buffer goes to both internal services; each one reads the part it
                // needs.
                success = (bool)configureDevicesResults[0];
            }

            return new object[] { success };
        }

        #endregion

        #region private methods

        /// <summary>
        /// Executes service 'PS2ImportSetTopology' of SystemDeviceBrick
        /// </summary>
        /// <returns>Returns true if operation succeeded, else false indicating that the service has encounter an error to load the topology.</returns>
        public bool SetTopologyPM(string data)
        {
            object[] setTopologyResults = systemDevice.ExecuteSynchronousDeviceService(_PS2ImportSetTopology, new object[] { data });

            // Casts the first result element; a missing or non-bool result throws here instead of
            // returning false.
            return (bool)setTopologyResults[0];
        }

        #endregion
    }
}
