/*
 * Decodes SetDeviceInfoArgs XML into an array of device-info strings, validating it against a
 * schema only when the data folder is not zipped, and always answers with an accepted reply.
 * DecodeParameters fills one slot per DeviceInfoArgIndexes entry, or returns null when the name
 * attribute is absent. ExecuteService ignores that array and returns [true]. EncodeResult then
 * serialises this as a SetDeviceInfoRet element carrying the accepted flag.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Concrete service of the SetDeviceInfo service
    /// </summary>
    [DefaultService(true)]
    internal class SetDeviceInfoService : InputService
    {
        /// <summary>
        /// Relative data path resolved to an absolute location by the kernel before it is added to
        /// the schema set.
        /// </summary>
        private const string _SERVICE_SCHEMA_FILE = @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\SetDeviceInfoArgs.xsd";

        private const string _XpathRootSelect = @"./SetDeviceInfoArgs";
        /// <summary>
        /// Each XPath is rooted at the document, so attributes are found only when the root element
        /// is SetDeviceInfoArgs.
        /// </summary>
        private const string _SetDeviceInfoArgsNameAttribute = @"./SetDeviceInfoArgs/@name";
        private const string _SetDeviceInfoArgsVendorAttribute = @"./SetDeviceInfoArgs/@vendor";
        private const string _SetDeviceInfoArgsVersionAttribute = @"./SetDeviceInfoArgs/@version";
        private const string _SetDeviceInfoArgsDateAttribute = @"./SetDeviceInfoArgs/@date";
        private const string _SetDeviceInfoArgsDescriptorAttribute = @"./SetDeviceInfoArgs/@descriptor";

        /// <summary>
        /// Name and attribute of the reply element built by EncodeResult.
        /// </summary>
        private const string _SetDeviceInfoRetNodeName = @"SetDeviceInfoRet";
        private const string _AcceptedAttributeName = "accepted";

        private SystemDeviceBrick systemDevice;

        #region constructors
        /// <summary>
        /// Default constructor of the service SetDeviceInfo
        /// </summary>
        /// <param name="serviceOwner">SystemDevice instance that provides this service</param>
        public SetDeviceInfoService(SystemDeviceBrick serviceOwner)
            : base("SetDeviceInfo", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }
        #endregion

        #region override methods

        /// <summary>
        /// Override DecodetParameters
        /// </summary>
        /// <param name="parameters">Parameters to decode</param>
        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlDocument xdArgs = new XmlDocument();
            xdArgs.XmlResolver = null;
            string strArgs = (string)parameters[0];
            // Malformed XML throws XmlException here, and nothing in this method catches it.
            xdArgs.LoadXml(strArgs);
            // Sized by the enum's count member, so each named index has a slot.
            object[] deviceInfo = new object[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsCount];

            // Validate the Xml
            if ((systemDevice != null) && (!systemDevice.Kernel.FilesManager.DataFolderZipped))
            {
                // Skipped when the data folder is zipped, in which case the arguments are read
                // without schema checks.
                xdArgs.Schemas.Add(null, systemDevice.Kernel.GetFullAbsoluteDataPath(null, _SERVICE_SCHEMA_FILE));
                // Passing a handler makes validation errors go to _OnSchemaValidationFailed
                // instead of being thrown here.
                xdArgs.Validate(_OnSchemaValidationFailed);
            }

            // The name attribute gates the whole decode. Without it the method returns null, even
            // if vendor or version are present.
            XmlAttribute nameAttribute = xdArgs.SelectSingleNode(_SetDeviceInfoArgsNameAttribute) as XmlAttribute;
            if (nameAttribute != null)
            {
                deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsName] = nameAttribute.Value;

                // Optional attributes that are absent are stored as explicit nulls, so callers can
                // test each slot directly.
                XmlAttribute vendorAttribute = xdArgs.SelectSingleNode(_SetDeviceInfoArgsVendorAttribute) as XmlAttribute;
                if (vendorAttribute != null)
                {
                    deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsVendorId] = vendorAttribute.Value;
                }
                else
                {
                    deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsVendorId] = null;
                }

                XmlAttribute versionAttribute = xdArgs.SelectSingleNode(_SetDeviceInfoArgsVersionAttribute) as XmlAttribute;
                if (versionAttribute != null)
                {
                    deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsVersion] = versionAttribute.Value;
                }
                else
                {
                    deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsVersion] = null;
                }

                XmlAttribute dateAttribute = xdArgs.SelectSingleNode(_SetDeviceInfoArgsDateAttribute) as XmlAttribute;
                if (dateAttribute != null)
                {
                    deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsDate] = dateAttribute.Value;
                }
                else
                {
                    deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsDate] = null;
                }

                XmlAttribute descriptorAttribute = xdArgs.SelectSingleNode(_SetDeviceInfoArgsDescriptorAttribute) as XmlAttribute;
                if (descriptorAttribute != null)
                {
                    deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsDescriptor] = descriptorAttribute.Value;
                }
                else
                {
                    deviceInfo[(int)DeviceInfoArgIndexes.SetDeviceInfoArgsDescriptor] = null;
                }
            }
            else
            {
                // No DeviceInfo found.
                deviceInfo = null;
            }

            return deviceInfo;
        }

        /// <summary>
        /// Override ExecuteService
        /// </summary>
        /// <param name="parameters">Parameters to execute</param>
        protected override object[] ExecuteService(object[] parameters)
        {
            // The decoded device info is not examined, so the reply always reports acceptance.
            return new object[1] { true };
        }

        /// <summary>
        /// Override EncodeResult
        /// </summary>
        /// <param name="parameters">Results to encode</param>
        protected override object[] EncodeResult(object[] parameters)
        {

            XmlDocument xdDocument = new XmlDocument();
            // Create the xml declaration
            XmlNode xmlNode = xdDocument.CreateNode(XmlNodeType.XmlDeclaration, null, null);
            // The declaration is appended first, so it precedes the root element in the serialised
            // output.
            xdDocument.AppendChild(xmlNode);

            // Convert.ToString(true, InvariantCulture) yields "True", and ToLower makes it "true",
            // so the attribute reads accepted="true".
            XmlElement newnodeDevice = xdDocument.CreateElement(_SetDeviceInfoRetNodeName);
            // Set the accepted information
            newnodeDevice.SetAttribute(_AcceptedAttributeName, Convert.ToString(parameters[0], CultureInfo.InvariantCulture).ToLower());

            xdDocument.AppendChild(newnodeDevice);

            // InnerXml returns the declaration followed by the SetDeviceInfoRet element as one
            // string.
            return new object[1] { xdDocument.InnerXml };
        }
        #endregion
    }
}
