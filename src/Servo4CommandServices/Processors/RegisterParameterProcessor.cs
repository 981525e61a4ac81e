using System.Collections.Generic;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Servo4utils;
using RENLAVO.SysDev.Architecture;

namespace Servo4CommandServices.Processors
{
    /**********************************************/
    //||-> RegisterParameterProcessor :
    //||		- Computes Bidirectional attribute link. (synchro point DeviceDescription/Device of the attribute value)
    //||        - trigger Asynchronous message if value has changed. (!!! thread !!!)
    /**********************************************/
   internal class RegisterParameterProcessor : SynchronousService
   {
      /**********************************************/
      // fields
      /***********************************************/

      ///<summary>
      /// Constant Synchro On string.
      /// Put this mode here and not inside CfgParameters.xml
      /// because with new PM, we can have a list of value built from only 1 word
      /// and not from 2 words like normal
      /// so because the value on is not the first word, affect and report
      /// don't work.
      ///</summary>
      private const string _SYNCHRO_ON = "YES";

      /// <summary>
      /// The path of the SYNCHRONIZED parameter to check
      /// </summary>
      private const string _SYNCHRONIZED_PARAM_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

      /// <summary>
      /// The owner is expected to be a DeviceBrick; the constructor dereferences it immediately.
      /// </summary>
      private readonly DeviceBrick device;

      private IAttribute synchronizedAttribute;

      /// <summary>
      /// Contains all the parameters of the ModbusSL_Writable groups.
      /// Only these paramaters have to be written/uploaded to the drive when they change.
      /// Only they can be different in the drive.
      /// </summary>
      /// <remarks>key=parameter id ; value=parameter.
      /// Faster than List</remarks>
      private Dictionary<string, IParameter> toUploadDownload;

      /**********************************************/
      // constructors
      /***********************************************/

     public RegisterParameterProcessor(IServiceOwner serviceOwner) : base ("RegisterParameterProcessor", serviceOwner)
     {
        device = this.owner as DeviceBrick;

        // Browse the parameters to prepare the Dictionary.
        this.toUploadDownload = new Dictionary<string, IParameter>();
        // Duplicate parameter ids across models make Add throw, so ids in ModbusSL_Writable groups
        // must be unique per device.
        foreach(var model in device.ParametersManager.GetModels())
        {
           var parametersGroup = model.GetGroup("ModbusSL_Writable");
           if(parametersGroup != null)
           {
              foreach (var param in parametersGroup.GetParameters())
              {
                 this.toUploadDownload.Add(param.Id, param);
              }
           }
        }
     }

      /**********************************************/
      // methods
      /***********************************************/

      protected override object[] DoExecute(params object[] arguments)
      {
         // Expects source, changed attribute and the processor parameter, in that order; with
         // fewer than three arguments it only returns false.
         bool resultExecution = false;

         if (arguments != null && 3 <= arguments.Length)
         {
            object source = arguments[0];
            IAttribute handledAttribute = arguments[1] as IAttribute;
            IParameter processorParameter = arguments[2] as IParameter;

            DebugOutput.WriteDebug("RegisterParameterProcessor.DoExecute handledAttributePath=" + (handledAttribute != null ? handledAttribute.Path : "null"));

            if (handledAttribute != null && processorParameter != null)
            {
               // Trigger Only Case
               IExtendedAttribute triggerOnly = processorParameter.GetAttribute("triggerOnly");

               // A processor parameter without a triggerOnly attribute is ignored, as is a change
               // raised by triggerOnly itself.
               if (triggerOnly != null && source != triggerOnly)
               {
                  // Changes that this processor wrote through ChangeFrom come back with itself as
                  // source; skipping them stops the link from bouncing values back and forth.
                  if (source != this)
                  {
                     IAttribute targetAttribute = null;
                     // bi-directional link Search target
                     foreach (var otherAttr in processorParameter.GetAttributes())
                     {
                        // Of the remaining attributes, one under a different parent becomes the
                        // target, and one under the same parent replaces the source value; with
                        // several, the last one seen wins.
                        if (otherAttr.Key != "ServiceId" && otherAttr.Key != "triggerOnly" && otherAttr.Key != handledAttribute.Id)
                        {
                           if (!ReferenceEquals(otherAttr.Value.Parent, handledAttribute.Parent))
                           {
                              targetAttribute = otherAttr.Value;
                           }
                           else
                           {
                              handledAttribute = otherAttr.Value;
                           }
                        }
                     }

                     if (targetAttribute != null)
                     {
                        // Propage changes
                        resultExecution = targetAttribute.ChangeFrom(this, handledAttribute.AsObject());


                        // Do not launch asynchronous writing for download/upload operation...
                        if (triggerOnly.Parent == targetAttribute.Parent)
                        {
                           // Only changes propagated into the triggerOnly parameter are written to
                           // the drive; propagation the other way is a download or upload result
                           // and is not written back.
                           var writeParam = triggerOnly.Parent as IParameter;
                           // Don't write the parameter if it's not in the writable modbus model.
                           // This will remove the warnings.
                           if (writeParam != null && this.toUploadDownload.ContainsKey(writeParam.Id))
                           {
                              SendParameterToDrive(writeParam);
                           }
                           else
                           {
                              DebugOutput.WriteDebug("RegisterParameterProcessor.DoExecute -> parameter is not writable, so don't write it : parameterId=" + triggerOnly.Path);
                           }
                        }
                     }
                     else
                     {
                        DebugOutput.WriteInfo("RegisterParameterProcessor.DoExecute : TargetAttribute is null");
                     }
                  }
                  else
                  {
                     DebugOutput.WriteInfo("RegisterParameterProcessor.DoExecute : (this) Prevent recursive write from " + handledAttribute.Path);
                  }
               }
            }
            else
            {
               DebugOutput.WriteInfo("RegisterParameterProcessor.DoExecute : handledAttribute or processorParameter is null");
            }
         }

         return new object[] { resultExecution };
      }

      /// <summary>
      /// Sends the specified parameter to the drive.
      /// </summary>
      /// <param name="parameterToSend">The parameter to send.</param>        
      private void SendParameterToDrive(IParameter parameterToSend)
      {
         if (this.device != null && parameterToSend != null)
         {
            if (this.synchronizedAttribute == null)
            {
               // The Synchronized attribute is looked up once on the System device and cached;
               // while it cannot be found the lookup is retried on each send.
               DeviceBrick systemDevice = ServoUtils.GetDevice(this.device.Kernel, "System");
               if (systemDevice != null)
                  this.synchronizedAttribute = systemDevice.ExtraDataParametersManager.GetAttribute(_SYNCHRONIZED_PARAM_PATH);
            }

            // Only the exact string "YES" enables writing; any other value, including null, keeps
            // the change local.
            if (this.synchronizedAttribute != null && this.synchronizedAttribute.AsString() == _SYNCHRO_ON)
            {
               DebugOutput.WriteDebug("RegisterParameterProcessor.SendParameterToDrive parameterId=" + parameterToSend.Id);
               // Runs asynchronously; the notification uploads the parameter again if the download
               // reports failure.
               device.ExecuteAsynchronousDeviceService("StartSynchronous", new RegisterParameterNotification(device, parameterToSend), "DownloadParameter", parameterToSend);
            }
            else
            {
               DebugOutput.WriteDebug("RegisterParameterProcessor.SendParameterToDrive _SYNCHRONIZED=OFF, so don't send to the drive: parameterId=" + parameterToSend.Id);
            }
         }
      }
   }
}
