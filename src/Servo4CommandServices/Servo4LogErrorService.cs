/*
 * Joins its arguments into one message and shows it as the LOG_ERROR functional property of the
 * device view command panel, through the owning device's GUI manager.
 */
using System.Collections.Generic;
using ArchitectureLayer.Services;
using Servo4Debug;
using GUIManager.Architecture;
using ParametersManager.Architecture;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;


namespace Servo4CommandServices
{
   public class Servo4LogErrorService : SynchronousService
   {
      private IGUIManagerPort guiManager;

      public Servo4LogErrorService(IServiceOwner serviceOwner)
         : base("Servo4LogErrorService", serviceOwner)
      {
      }

      protected override object[] DoExecute(params object[] arguments)
      {
          string result = string.Empty;
          for (int i = 0; i < arguments.Length; i++)
          {
              var currentParam = arguments[i].ToString();
              // Each argument is prefixed with the separator, and the Remove below drops the first
              // one. For example, arguments A and B give " : A : B", then "A : B".
              result = result + " : "+currentParam;
          }
          result = result.Remove(0, 3);

          RetrieveGUIManager();
          // When the owner is not a DeviceBrick or has no GUI manager, the message is dropped, but
          // true is still returned.
          if (guiManager != null)
          {
              guiManager.SetFunctionalProperty("DeviceView.CommandPanel","LOG_ERROR", result);
          }

         return new object[] { true };
      }

      private void RetrieveGUIManager()
      {
         // The manager is cached after the first successful lookup.
         if (guiManager != null)
            return;

         DeviceBrick device = this.owner as DeviceBrick;
         if (device != null)
            guiManager = device.guiManager;
      }
   }
}
