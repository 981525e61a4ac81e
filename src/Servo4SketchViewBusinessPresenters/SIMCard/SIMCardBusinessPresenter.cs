using KernelInterfaces.Techno;
using GUILibraryInterfaces.UIPresenter;
using RENLAVO.SysDev.Architecture;
using Servo4UIMessagesLibrary.UISpecificMessages;
using Servo4utils;

namespace Servo4SketchViewBusinessPresenters.SIMCard
{
    /// <summary>
    /// Business side of the SIM card screen (Servo4.SketchViews' SIMCardPanel). The drive's parameter model
    /// supports the card when it holds the memory card's configuration; the card's links, status
    /// and commands are asked for only then.
    /// </summary>
    public class SIMCardBusinessPresenter : PSDialogBoxGenericPresenter
    {
        private const string MEMORY_CARD_PATH = "MDL#DeviceParameters|CFG#Main|CFG#MemoryCard";

        public override UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            if (request is PMSupportsSIMCardRequest)
            {
                IDeviceBrick drive = ServoUtils.GetDevice(Kernel, "Drive");
                return new PMSupportsSIMCardResponse(request.PanelId) { PMSupportsCard = drive != null && drive.ParametersManager.GetElement(MEMORY_CARD_PATH) != null };
            }
            if (request is UnRegisterRequest)
            {
                return new UnRegisterResponse(request.PanelId);
            }
            return null;
        }
    }
}
