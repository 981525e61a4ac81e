/*
 * Handles a SetUserInfo request. Of the SetUserInfoArgs attributes only userLevel is decoded, and
 * ExecuteService writes it as a string into the UserLevel attribute of the system device's
 * extra-data parameters. Success is reported only when that attribute exists and reads back the
 * same string after the change, so a value the attribute rejects or rewrites gives
 * successed="False". EncodeResult writes the boolean into a SetUserInfoRet XML string.
 */
using System.Text;
using System.Xml;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service receiving the frame user information: the user level is written into the environment,
    /// whose change handler sets the kernel user level and the allowed functions.
    /// Input : SetUserInfoArgs@projectName@userName@userLevel
    /// Output : SetUserInfoRet@successed
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    internal class SetUserInfoService : InputService
    {
        /// <summary>
        /// Path of the UserLevel attribute in the extra-data parameters. If GetAttribute finds
        /// nothing there, ExecuteService reports failure without changing anything.
        /// </summary>
        private const string _UserLevelAttributePath = "MDL#Environment|CFG#ProjectInformation|PRM#UserInformation|ATB#UserLevel";

        private SystemDeviceBrick systemDevice;

        public SetUserInfoService(SystemDeviceBrick serviceOwner)
            : base("SetUserInfo", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlReader setUserInfoArgs = Tools.Xml.Reading.CreateXmlReader((string)parameters[0], true, true, true);
            object[] decodedParameters = null;
            if (setUserInfoArgs.ReadToFollowing("SetUserInfoArgs"))
            {
                string userLevel = setUserInfoArgs.GetAttribute("userLevel");
                if (userLevel != null)
                {
                    decodedParameters = new object[] { userLevel };
                }
            }
            setUserInfoArgs.Close();
            return decodedParameters;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            bool successed = false;
            IAttribute userLevelAttribute = this.systemDevice.extraDataParametersManager.GetAttribute(_UserLevelAttributePath);
            if (userLevelAttribute != null)
            {
                // The service itself is passed as the source of the change. The read-back then
                // checks that the change took: "2" written and read back as "2" is success, while
                // a value that leaves the old level in place is not.
                userLevelAttribute.ChangeFromString(this, (string)parameters[0]);
                successed = (userLevelAttribute.AsString() == (string)parameters[0]);
            }
            return new object[] { successed };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriter resultWr = Tools.Xml.Writing.CreateXmlWriter(true, true, builder);
            Tools.Xml.Writing.StartBuffer(resultWr, "SetUserInfoRet", null);
            resultWr.WriteAttributeString("successed", parameters[0].ToString());
            Tools.Xml.Writing.CloseBuffer(resultWr);
            return new object[] { builder.ToString() };
        }
    }
}
