namespace EDSParser {
    using System.Collections.Generic;
    using global::EDSParser.EDS;

    /// <summary>
    /// Represents an EDS file.
    /// </summary>
    internal class EDSFile {
        private string fileName;
        private ushort fileVersion;
        private ushort fileRevision;
        private string description;
        private string edsVersionSpecification;
        private readonly ProductReference productReference;
        /// <summary>
        /// Sorted by object index so objects are visited in ascending index order.
        /// </summary>
        private SortedDictionary<uint, CANIndex> objectsDictionary;

        /// <summary>
        /// Initializes an empty instance of <see cref="EDSFile"/>.
        /// </summary>
        public EDSFile() {
            // String fields start empty rather than null so callers can read them before parsing
            // fills them.
            this.description = string.Empty;
            this.edsVersionSpecification = string.Empty;
            this.fileName = string.Empty;
            this.fileRevision = 0;
            this.fileVersion = 0;
            this.objectsDictionary = new SortedDictionary<uint, CANIndex>();
            this.productReference = new ProductReference();
        }

        /// <summary>
        /// Gets or sets the EDS file name.
        /// </summary>
        public string FileName {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        /// <summary>
        /// Gets or sets the EDS file version.
        /// </summary>
        public ushort FileVersion {
            get { return this.fileVersion; }
            set { this.fileVersion = value; }
        }

        /// <summary>
        /// Gets or sets the EDS file revision.
        /// </summary>
        public ushort FileRevision {
            get { return this.fileRevision; }
            set { this.fileRevision = value; }
        }

        /// <summary>
        /// Gets or sets the EDS version specification.
        /// </summary>
        public string EdsVersionSpecification { get; set; }

        /// <summary>
        /// Gets or sets the description of the product represented by this EDS file.
        /// </summary>
        public string Description {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Gets the product reference of the product represented by this EDS file.
        /// </summary>
        public ProductReference ProductReference {
            get { return this.productReference; }
        }

        /// <summary>
        /// Gets the objects dictionary of the product represented by this EDS file.
        /// </summary>
        public SortedDictionary<uint, CANIndex> ObjectsDictionary {
            get { return this.objectsDictionary; }
        }

        /// <summary>
        /// Returns the CANObject referenced by the specified parameters.
        /// </summary>
        public CANobject GetCANobject(uint index, uint subIndex) {
            // Throws KeyNotFoundException when the index is absent; the sub-index lookup is left
            // to CANIndex.
            return this.objectsDictionary[index].GetCANobject(subIndex);
        }

        /// <summary>
        /// Sets the vendor name of the product.
        /// </summary>
        public void SetVendorName(string vendorName) {
            this.productReference.VendorName = vendorName;
        }

        /// <summary>
        /// Sets the vendor number of the product.
        /// </summary>
        public void SetVendorNumber(uint vendorNumber) {
            this.productReference.VendorNumber = vendorNumber;
        }

        /// <summary>
        /// Sets the product name.
        /// </summary>
        public void SetProductName(string productName) {
            this.productReference.ProductName = productName;
        }

        /// <summary>
        /// Sets the product number.
        /// </summary>
        public void SetProductNumber(uint productNumber) {
            this.productReference.ProductNumber = productNumber;
        }

        /// <summary>
        /// Sets the product revision number.
        /// </summary>
        public void SetRevisionNumber(uint revisionNumber) {
            this.productReference.RevisionNumber = revisionNumber;
        }

        /// <summary>
        /// Add a supported baudrate.
        /// </summary>
        public void AddSupportedBaudrates(uint baudrate) {
            // Appends without checking for duplicates, so a baudrate listed twice is stored twice.
            this.productReference.SupportedBaudrates.Add(baudrate);
        }

        /// <summary>
        /// Sets the simpleBootUp master mode support.
        /// </summary>
        public void SetSimpleBootUpMaster(bool simpleBootUpMaster) {
            this.productReference.SimpleBootUpMaster = simpleBootUpMaster;
        }

        /// <summary>
        /// Sets the simpleBootUp slave mode support.
        /// </summary>
        public void SetSimpleBootUpSlave(bool simpleBootUpSlave) {
            this.productReference.SimpleBootUpSlave = simpleBootUpSlave;
        }

        /// <summary>
        /// Sets the product process granularity.
        /// </summary>
        public void SetGranularity(uint granularity) {
            this.productReference.Granularity = granularity;
        }

        /// <summary>
        /// Sets the dynamic channels support.
        /// </summary>
        public void SetDynamicChannelsSupported(bool supportsDynamicChannels) {
            this.productReference.DynamicChannelsSupported = supportsDynamicChannels;
        }

        /// <summary>
        /// Sets the group messaging support.
        /// </summary>
        public void SetGroupMessaging(bool groupMessaging) {
            this.productReference.GroupMessaging = groupMessaging;
        }

        /// <summary>
        /// Sets the RPDOs counter of the product.
        /// </summary>
        public void SetNrOfRXPDO(ushort number) {
            this.productReference.NrOfRXPDO = number;
        }

        /// <summary>
        /// Sets the TPDOs counter of the product.
        /// </summary>
        public void SetNrOfTXPDO(ushort number) {
            this.productReference.NrOfTXPDO = number;
        }

        /// <summary>
        /// Sets the LSS support of the product.
        /// </summary>
        public void SetLssSupported(bool lssSupported) {
            this.productReference.LssSupported = lssSupported;
        }
    }
}
