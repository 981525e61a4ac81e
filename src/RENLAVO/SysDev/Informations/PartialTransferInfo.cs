/*
 * Publishes the public information "partialTransferAllowed" as the string form of a boolean; it
 * starts at false, and ChangeAuthorization pushes each new value through NotifyInformationChanged.
 */
using ArchitectureLayer.Informations;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.Informations
{
    public class PartialTransferInfo : Information
    {
        #region ArchitectureLayer.Informations.Information members

        private const string INFORMATION_ID = "partialTransferAllowed";

        #endregion ArchitectureLayer.Informations.Information members

        #region Public members

        public PartialTransferInfo(IArchitectureElement informationOwner)
            : base(INFORMATION_ID, informationOwner, InformationVisibility.Public)
        {
            ChangeAuthorization(false);
        }

        public void ChangeAuthorization(bool newValue)
        {
            // bool.ToString yields "True" or "False", so listeners receive capitalised strings.
            NotifyInformationChanged(newValue.ToString());
        }

        #endregion Public members
    }
}
