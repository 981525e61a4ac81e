/*
 * Stores the DTM tag passed as arguments[0] in the project's DtmTag attribute. Returns a
 * one-element array holding the string "true" when the attribute exists, or an empty string when
 * it does not.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    internal class SetDtmTag : SynchronousService
    {
        private SystemDeviceBrick systemDevice;
        private string DTM_TAG = "MDL#Environment|CFG#ProjectInformation|ATB#DtmTag";

        public SetDtmTag(IServiceOwner serviceOwner)
            : base("SetDtmTag", serviceOwner)
        {
            systemDevice = serviceOwner as SystemDeviceBrick;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            string result = string.Empty;
            // A non-string argument becomes null through the as cast and is still written.
            string DtmTag = arguments[0] as string;
            IAttribute dtmTagAttribute = systemDevice.extraDataParametersManager.GetAttribute(DTM_TAG);
            if (dtmTagAttribute != null)
            {
                dtmTagAttribute.ChangeFrom(this, DtmTag);
                result = "true";
            }

            return new object[] { result };
        }
    }
}
