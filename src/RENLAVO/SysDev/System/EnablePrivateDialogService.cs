/*
 * Handles the "EnablePrivateDialog" request, which arrives as an XML string and is answered as an
 * XML string. DecodeParameters parses parameters[0] and checks it against a schema when the
 * owner's data folder is not zipped. It then turns the root's enabled attribute into a bool.
 * ExecuteService does not use that value and always reports success. EncodeResult writes the first
 * result as a lower-case "successed" attribute on an EnablePrivateDialogRet element.
 */
using System;

using RENLAVO.SysDev.Architecture;
using System.Xml;
using System.Xml.Schema;
using System.Globalization;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    class EnablePrivateDialogService : InputService
    {
        #region constant data ...
        private const string _SERVICE_SCHEMA_FILE = @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\EnablePrivateDialogArgs.xsd";
        private const string _XpathEnabledSelect = @"./EnablePrivateDialogArgs/@enabled";
        private const string DefaultCultureName = "en-US";
        private const string _SuccessAttributeName = "successed";
        private const string _RetElementName = "EnablePrivateDialogRet";

        #endregion // constant data 

        #region Attributes

        private SystemDeviceBrick systemDevice = null;

        #endregion Attributs

        #region constructors...

        public EnablePrivateDialogService(SystemDeviceBrick serviceOwner)
            : base("EnablePrivateDialog", serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        #endregion //constructors
        #region InputService Members

        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading and validation do not fetch external DTDs or entities.
            xmlDoc.XmlResolver = null;

            string XmlBuffer = (string)parameters[0];

            xmlDoc.LoadXml(XmlBuffer);
            object[] result = null;

            // Schema validation is skipped entirely when the owner is null or the data folder is
            // zipped; only the XML syntax check of LoadXml applies then.
            if (systemDevice != null && !systemDevice.Kernel.FilesManager.DataFolderZipped)
            {

                xmlDoc.Schemas.Add(null, systemDevice.Kernel.GetFullAbsoluteDataPath(null, _SERVICE_SCHEMA_FILE));
                xmlDoc.Validate(new ValidationEventHandler(_OnSchemaValidationFailed));
            }
            // Selects the enabled attribute of a root element named EnablePrivateDialogArgs; if
            // either is missing, the method returns null.
            XmlAttribute enabledAttribute = xmlDoc.SelectSingleNode(_XpathEnabledSelect) as XmlAttribute;


            CultureInfo cultureInfoEn = new CultureInfo(DefaultCultureName);

            if (enabledAttribute != null)
            {
                // Convert.ToBoolean on a string accepts only "true"/"false", ignoring case and
                // surrounding whitespace; a value such as "1" throws FormatException.
                result = new object[] { Convert.ToBoolean(enabledAttribute.Value, cultureInfoEn)};
            }

            return result;

        }


        protected override object[] ExecuteService(object[] parameters)
        {
            return new object[] { true};
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            XmlDocument document = new XmlDocument();
            XmlElement element = document.CreateElement(_RetElementName);

            // For the value true, the invariant string "True" is lowered, giving successed="true".
            element.SetAttribute(_SuccessAttributeName, Convert.ToString(parameters[0], CultureInfo.InvariantCulture).ToLower());

            document.AppendChild(element);

            return new object[] { document.InnerXml};
        }

       

        #endregion
    }

}
