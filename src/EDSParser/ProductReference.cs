namespace EDSParser {
    using System.Collections.Generic;

    /// <summary>
    /// Represents the informations defined in the ProductReference section of an EDS file.
    /// </summary>
    internal class ProductReference {

        private string vendorName;
        private uint vendorNumber;
        private string productName;
        private uint productNumber;
        private uint revisionNumber;
        /// <summary>
        /// Always created empty by the constructor, but the setter accepts null.
        /// </summary>
        private List<uint> supportedBaudrates;
        private bool simpleBootUpMaster;
        private bool simpleBootUpSlave;
        private uint granularity;
        private bool dynamicChannelsSupported;
        private bool groupMessaging;
        /// <summary>
        /// Counts of receive and transmit PDOs as read from the file; ushort caps them at 65535.
        /// </summary>
        private ushort nrOfRXPDO;
        private ushort nrOfTXPDO;
        private bool lssSupported;

        /// <summary>
        /// Initializes an empty instance of <see cref="ProductReference"/>.
        /// </summary>
        public ProductReference() {
            this.supportedBaudrates = new List<uint>();
        }

        /// <summary>
        /// Gets or sets the product vendor name.
        /// </summary>
        public string VendorName {
            get { return this.vendorName; }
            set { this.vendorName = value; }
        }

        /// <summary>
        /// Gets or sets the product vendor number.
        /// </summary>
        public uint VendorNumber {
            get { return this.vendorNumber; }
            set { this.vendorNumber = value; }
        }

        /// <summary>
        /// Gets or sets the product name.
        /// </summary>
        public string ProductName {
            get { return this.productName; }
            set { this.productName = value; }
        }

        /// <summary>
        /// Gets or sets the product number.
        /// </summary>
        public uint ProductNumber {
            get { return this.productNumber; }
            set { this.productNumber = value; }
        }

        /// <summary>
        /// Gets or sets the product revision number.
        /// </summary>
        public uint RevisionNumber {
            get { return this.revisionNumber; }
            set { this.revisionNumber = value; }
        }

        /// <summary>
        /// Gets or sets the product supported baudrates.
        /// </summary>
        public List<uint> SupportedBaudrates {
            get { return this.supportedBaudrates; }
            set { this.supportedBaudrates = value; }
        }

        /// <summary>
        /// Gets or sets the support to SimpleBootUp mode of the product.
        /// </summary>
        public bool SimpleBootUpMaster {
            get { return this.simpleBootUpMaster; }
            set { this.simpleBootUpMaster = value; }
        }

        /// <summary>
        /// Gets or sets the support to SimpleBootUp mode of the device.
        /// </summary>
        public bool SimpleBootUpSlave {
            get { return this.simpleBootUpSlave; }
            set { this.simpleBootUpSlave = value; }
        }

        /// <summary>
        /// Gets or sets the process granularity of the product.
        /// </summary>
        public uint Granularity {
            get { return this.granularity; }
            set { this.granularity = value; }
        }

        /// <summary>
        /// Gets or sets the dynamic channel support of the product.
        /// </summary>
        public bool DynamicChannelsSupported {
            get { return this.dynamicChannelsSupported; }
            set { this.dynamicChannelsSupported = value; }
        }

        /// <summary>
        /// Gets or sets the group messaging support of the product.
        /// </summary>
        public bool GroupMessaging {
            get { return this.groupMessaging; }
            set { this.groupMessaging = value; }
        }

        /// <summary>
        /// Gets or sets the RPDOs counter of the product.
        /// </summary>
        public ushort NrOfRXPDO {
            get { return this.nrOfRXPDO; }
            set { this.nrOfRXPDO = value; }
        }

        /// <summary>
        /// Gets or sets the TPDOs counter of the product.
        /// </summary>
        public ushort NrOfTXPDO {
            get { return this.nrOfTXPDO; }
            set { this.nrOfTXPDO = value; }
        }

        /// <summary>
        /// Gets or sets the LSS support of the product.
        /// </summary>
        public bool LssSupported {
            get { return this.lssSupported; }
            set { this.lssSupported = value; }
        }
    }
}
