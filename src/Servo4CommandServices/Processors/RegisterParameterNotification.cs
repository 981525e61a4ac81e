using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;

namespace Servo4CommandServices.Processors
{
    /// <summary>
    /// Handles notification when an action related to the specified parameter is finished.
    /// Currently uploads the parameter if the DownloadParameter fails.
    /// </summary>
   public class RegisterParameterNotification : IAsynchronousServiceLauncher
   {
      private IParameter parameter;
      private DeviceBrick device;

      /// <summary>
      /// Initializes a new instance of the <see cref="RegisterParameterNotification"/> class.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <param name="parameter">The parameter.</param>
      public RegisterParameterNotification(DeviceBrick device, IParameter parameter)
      {
         this.device = device;
         this.parameter = parameter;
      }

      /// <summary>
      /// Handles the asynchronous service execution finished event from DeviceBrick.ExecuteAsynchronousDeviceService(serviceId, notificationParameter, arguments)
      /// </summary>
      /// <param name="serviceId">The service identifier.</param>
      /// <param name="ownerNotifier">The owner notifier.</param>
      /// <param name="result">The result.</param>
      public void NotifyAsynchronousServiceExecutionFinished(string serviceId, ArchitectureLayer.Services.IServiceOwner ownerNotifier, object[] result)
      {
         // Only an explicit false result triggers the upload; an empty or non-bool result is
         // treated as success.
         if (result.Length > 0 && result[0] is bool && ((bool)result[0]) == false)
         {
            DebugOutput.WriteDebug("RegisterParameterProcessor.NotifyAsynchronousServiceExecutionFinished : write failed -> Retrieve value from drive parameterId=" + parameter.Id);
            // Reading the value back from the drive replaces the value the drive refused, so the
            // tool shows what the drive really holds.
            device.ExecuteSynchronousDeviceService("UploadParameter", parameter);
         }
      }
   }
}
