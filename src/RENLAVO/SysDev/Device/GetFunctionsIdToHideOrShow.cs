/*
 * Answers a device service request with a pair of empty string arrays, whatever arguments it
 * receives. The owner is cast and stored when the service is built, but the answer does not depend
 * on it.
 */
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.Device
{
    [DefaultService(true)]
    public class GetFunctionsIdToHideOrShow : SynchronousService
    {
        #region private attributes ...

        private IDeviceBrick systemDevice = null;
        
        #endregion // private attributes

        #region constructors...
        public GetFunctionsIdToHideOrShow(IArchitectureElement serviceOwner)
            : base("GetFunctionsIdToHideOrShow", (IServiceOwner)serviceOwner)
        {
            // The cast throws InvalidCastException when the owner does not implement IDeviceBrick,
            // so construction fails for such owners.
            systemDevice = (IDeviceBrick)serviceOwner;
        }
        #endregion  // constructors
        #region protected methods ...

        protected override object[] DoExecute(params object[] arguments)
        {        
            // Arguments are ignored, and each call builds a new two-element array of empty string
            // arrays.
            return new object[] { new string[0], new string[0] };
        }

        #endregion // protected methods
    }
}
