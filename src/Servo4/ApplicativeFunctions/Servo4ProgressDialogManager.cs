/*
 * Service that opens the borderless progress dialog panel through the parent system device's
 * function manager. It forwards the service arguments unchanged as the dialog's data.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace Servo4.ApplicativeFunctions
{
    public class Servo4ProgressDialogManager : SynchronousService
    {
        public const string _ServiceId = "Servo4ProgressDialogService";
        private const string _PanelId = "Servo4ProgressDialogPanel";
        private readonly IDeviceBrick deviceBrick;
        private readonly SystemDeviceBrick systemDeviceBrick;

        public Servo4ProgressDialogManager(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner) :
            base(Servo4ProgressDialogManager._ServiceId, serviceOwner)
        {
            // A direct cast: construction throws InvalidCastException when the owner is not an
            // IDeviceBrick.
            this.deviceBrick = (IDeviceBrick)serviceOwner;
            // Also a direct cast, so construction throws when the parent is not a
            // SystemDeviceBrick.
            this.systemDeviceBrick = (SystemDeviceBrick)this.deviceBrick.ParentDevice;
        }

        private void ShowDialog(params object[] arguments)
        {
            // Same id as Servo4ProgressDialogPanel._PanelId.
            this.systemDeviceBrick.functionManager.DisplayComplexDialogBoxNoBorder(Servo4ProgressDialogManager._PanelId, arguments);
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            this.ShowDialog(arguments);
            // Reports success without checking whether the dialog was shown.
            return new object[1] { true };
        }
    }
}
