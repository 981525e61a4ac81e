/*
 * Performs a warm restart of the drive. It pauses online services through the Disconnect service,
 * writes an access-level parameter and then a CPU-reset parameter, and polls until the drive
 * answers. It then refreshes the topology and resumes services through the Connect service. Both
 * services run asynchronously and report back through NotifyAsynchronousServiceExecutionFinished,
 * which signals the AutoResetEvents the sequence waits on. A progress dialog runs on its own
 * thread and hands back, through a subscription callback, the delegate that receives progress
 * text.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using System.Threading;
using RENLAVO.SysDev.Architecture;
using RENLAVO.FM;
using Servo4utils;
using RENLAVO.Servo4Modbus;

namespace Servo4Modbus
{
  /// <summary>
  /// Provides the restart drive services.
  /// </summary>
  // ----------------------
  public class RestartDriveService : Servo4SynchronousService, IAsynchronousServiceLauncher
  // ----------------------
  {
    private readonly IDeviceBrick deviceBrick;
    private readonly SystemDeviceBrick systemDeviceBrick;

    /// <summary>
    /// Set only when the Disconnect service reports true. Because it is auto-reset, a signal that
    /// arrives after a timed-out wait stays set and satisfies the next wait.
    /// </summary>
    private AutoResetEvent disconnectFinished = new AutoResetEvent(false);
    private AutoResetEvent connectFinished = new AutoResetEvent(false);

    // Disconnect service
    private const string _DISCONNECT_SERVICE_ID = "Disconnect";

    // Connect service
    private const string _CONNECT_SERVICE_ID = "Connect";

    // Progress dialog service
    private const string _SERVO3_PROGRESS_DIALOG_SERVICE_ID = "Servo4ProgressDialogService";

    // Warm start in progres
    private const string _WARM_START_IN_PROGRESS_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#WarmStartInProgress";
    private const string _SYNCHRONIZED_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";


    private RENLAVO.Servo4Modbus.Servo4Modbus _mServo4Modbus;
    private string _mConnectionId;

    private Servo4UpdateTopologyHelper updateTopologyHelper;
    private IAttribute warmStartInProgressAtt;

    /// <summary>
    /// The number of milliseconds that WarmStartDisconnect and Connect each wait for their
    /// asynchronous service to report success.
    /// </summary>
    private int _WAIT_TIME_OUT = 35000;
    /// <summary>
    /// Set when the disconnect wait expires. ExecuteRestartSequence then tries a reconnect, since
    /// services may have been paused anyway.
    /// </summary>
    private bool disconnectServiceTimedout = false;
    private GuiHelper.UpdateProgressInfoDelegateSubscribed updateProgressInfoDelegateSubscribed;
    private GuiHelper.UpdateProgressInfoDelegate updateProgressInfoDelegate;

    /// <summary>
    /// Creates a new instance of the <see cref="RestartDriveService"/> class.
    /// </summary>
    /// <param name="serviceOwner">The service owner.</param>
    public RestartDriveService(IServiceOwner serviceOwner) : base("RestartDriveService", (DeviceBrick)serviceOwner)
    {
      this.deviceBrick = (IDeviceBrick)serviceOwner;
      systemDeviceBrick = deviceBrick.ParentDevice as SystemDeviceBrick;
      _mServo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();
      updateTopologyHelper = new Servo4UpdateTopologyHelper("RestartDriveService", serviceOwner);
      updateProgressInfoDelegateSubscribed = new GuiHelper.UpdateProgressInfoDelegateSubscribed(OnUpdateProgressInfoDelegateSuscribed);
    }

    // ---------------------------
    /// <summary>
    /// This method is executed to perform the service's job.
    /// </summary>
    /// <param name="arguments">The call parameters.</param>
    /// <returns>The result values of the service.</returns>
    protected override object[] DoExecute(params object[] arguments)
    // ---------------------------
    {
      object[] result = { false };
      MsgBt displayResult;

      // Confirmation is asked only when the first argument is true, and Cancel leaves the result
      // false. Null arguments or any other first argument start the restart directly.
      if (arguments != null && arguments[0] is Boolean && (Boolean)arguments[0])
      {
        MsgConf msgConf = new MsgConf(MsgIco.QS, MsgStyle.OK_CANCEL, MsgBt.OK, "Restart Drive");
        List<string> messages = new List<string> {"Would you like to perform a restart" };

        displayResult = systemDeviceBrick.functionManager.DisplayMessageDialogBox(msgConf, messages);
        if (displayResult == MsgBt.OK )
        {
          if (ExecuteRestartSequence())
            result[0] = true;
          else
            result[0] = false;
        }
      }
      else if (ExecuteRestartSequence())
        result[0] = true;
	  else
		  result[0] = false;
      return result;
    }

    private bool ExecuteRestartSequence()
    {
      // The dialog service starts on its own thread, and the one-second pause gives it time to
      // subscribe its update delegate. UpdateProgress drops messages until that delegate arrives.
      ThreadStart progressDialogThread = new ThreadStart(ShowProgressDialog);
      Thread thread1 = new Thread(progressDialogThread);

      thread1.Start();
      Thread.Sleep(1000);
      bool rebootSuccessful = false;

      // This starts true so that recovery Connect calls on the early failure paths and in finally
      // still start the Connect service.
      bool updateTopologySuccesful = true;

      try
      {
        // Progress runs from 1 to 100, and every path that ends the sequence sends a last message
        // with value 101, whether it succeeded or failed.
        UpdateProgress("Pausing Online Services ...", 1);

        bool updateReceived = true;
        if (WarmStartDisconnect())
        {
          UpdateProgress("Services paused successfully", 10);

          _mConnectionId = _mServo4Modbus.getConnectionId(deviceBrick);
          UpdateProgress("Rebooting CPU ...", 20);

            // download mand access level first. only this way soft can do a reboot
            if (!string.IsNullOrEmpty(_mConnectionId))
          {
              updateReceived = updateReceived &&
                               _mServo4Modbus.DownloadOneParameter(ServoUtils.GetDevice(kernel, "System"), _mConnectionId,
                                                                   "278",
                                                                   1413829460L, "MAND_ACCESSLEVEL");

              if (updateReceived == true)
              {
                if (RebootCPU() == true)
                {
                  UpdateProgress("Updating topology ...", 50);

                  // A false result here makes Connect return without starting the Connect service.
                  // The sequence reports the resume failure, and finally calls Connect(false)
                  // again, which also fails, and so disconnects.
                  updateTopologySuccesful = UpdateTopology();

                  UpdateProgress("Resuming paused services...", 80);
                  if (Connect(updateTopologySuccesful) == true)
                  {
                    UpdateProgress("Warm restart completed...", 100);

                    // Wait to avoid buffer with previous progress text
                    Thread.Sleep(1000);
                    UpdateProgress("Warm restart completed...", 101);
                      rebootSuccessful = true;
                  }
                  else
                  {
                    UpdateProgress("Failed while resuming online services", 101);
                  }
                }
                else
                {
                  UpdateProgress("Failed while rebooting the device", 101);
                }
              }
              else
              {
                UpdateProgress("Failed while writing MAND_ACCESSLEVEL", 101);
              }
            }
            else
            {
              UpdateProgress("Failed while writing MAND_ACCESSLEVEL", 101);
            }
          } else
        {
          // Check if the service has reached time out
          if (disconnectServiceTimedout == true)
          {
            // Connect again
            Connect(updateTopologySuccesful);
          }
          // If the disconnect wait timed out, a reconnect was tried above. If the Disconnect
          // service was never started because the warm-start attribute is missing, only finally
          // reconnects.
          UpdateProgress("Failed while Pausing Online Services", 101);
        }
      }
      catch (Exception)
      {
        UpdateProgress("Failed while restarting the drive", 101);
      }
      finally
      {
        // When the protocol layer reports a timeout, the connection is simply dropped. Otherwise
        // any failed sequence tries to resume services and drops the connection if that fails.
        // After success nothing more is done.
        if (systemDevice.protocolsManager.IsInTimeout() == true)
          Disconnect();
        else if (rebootSuccessful == false)
        {
          // Connect
            if (Connect(updateTopologySuccesful) == false)
              Disconnect();
        } 
      }

      return rebootSuccessful;
    }
    
    private void UpdateProgress(string progressText, int progressValue)
    {
      if (updateProgressInfoDelegate != null)
      {
        updateProgressInfoDelegate(progressText, progressValue);
      }
    }

    private void ShowProgressDialog()
    {
      kernel.ServicesManager.ExecuteInternalService(_SERVO3_PROGRESS_DIALOG_SERVICE_ID, updateProgressInfoDelegateSubscribed, true);
    }

    /// <summary>
    /// Event handler that will return a delegate that the service can use to call to update the progress of its action
    /// </summary>
    /// <param name="subscribedHandler">The method delegate that can be used to update the progress.</param>
    private void OnUpdateProgressInfoDelegateSuscribed(GuiHelper.UpdateProgressInfoDelegate subscribedHandler)
    {
      updateProgressInfoDelegate = subscribedHandler;
    }

    private bool Disconnect()
    {
      bool result = false;
      // When the warm-start attribute is missing this does nothing and returns false. Otherwise it
      // clears the warm-start flag, closes the connection, resets the synchronized flag to 0, and
      // returns the disconnect result.
      warmStartInProgressAtt = systemDeviceBrick.extraDataParametersManager.GetAttribute(_WARM_START_IN_PROGRESS_ATTRIBUTE_PATH);
      if (warmStartInProgressAtt != null)
      {
        warmStartInProgressAtt.ChangeFrom(this, false);
        result = m_Servo4Modbus.Disconnect(device);
        IAttribute synchronizedAttribute = systemDeviceBrick.extraDataParametersManager.GetAttribute(_SYNCHRONIZED_ATTRIBUTE_PATH);
        if (synchronizedAttribute != null)
        {
          synchronizedAttribute.ChangeFrom(this, 0);
        }
      }
      return result;
    }

    private bool WarmStartDisconnect()
    {
      bool result = false;

      disconnectServiceTimedout = false;
      warmStartInProgressAtt = systemDeviceBrick.extraDataParametersManager.GetAttribute(_WARM_START_IN_PROGRESS_ATTRIBUTE_PATH);
      if (warmStartInProgressAtt != null)
      {
        // The flag is raised before the Disconnect service starts. A false result from that
        // service never sets the event, so it shows up here as a timeout.
        warmStartInProgressAtt.ChangeFrom(this, true);
        kernel.ServicesManager.Start(_DISCONNECT_SERVICE_ID, this);
        if (disconnectFinished.WaitOne(_WAIT_TIME_OUT))
        {
          result = true;
        }
        else
        {
          disconnectServiceTimedout = true;
        }
      }
      return result;
    }

    private bool Connect(bool updateTopologySuccesful)
    {
      bool result = false;

      // warmStartInProgressAtt must already have been read by WarmStartDisconnect or Disconnect.
      // The flag is cleared even when the Connect service is not started.
      warmStartInProgressAtt.ChangeFrom(this, false);
      if (updateTopologySuccesful == true)
      {
        kernel.ServicesManager.Start(_CONNECT_SERVICE_ID, this);
        if (connectFinished.WaitOne(_WAIT_TIME_OUT))
        {
          result = true;
        }
      }
      return result;
    }

    private bool RebootCPU()
    {
      bool succeeded = false;
      bool doWaitForReboot = true;

      // set the timeout to false so that we avoid false communication failure during reboot feedback
      ServoUtils.GetDevice(kernel, "System").protocolsManager.SetTimeoutFlag(false);

      doWaitForReboot &= _mServo4Modbus.DownloadOneParameter(ServoUtils.GetDevice(kernel, "System"), _mConnectionId, "314", 42330L, "MAND_CPURESET");
      if ((doWaitForReboot == true) && (WaitForReboot() == true))
      {
        succeeded = true;
      }

      return succeeded;
    }

    private bool WaitForReboot()
    {
      bool hasReboot = false;
      int nbCyclesWaitAfterReboot = 0;

      // Polls at most 10 times, one second apart, and the first non-null MAND_PRGNR read counts as
      // the drive being back. For example, an answer on the fourth read returns true after three
      // sleeps, and no answer returns false after ten.
      while (nbCyclesWaitAfterReboot < 10)
      {
        // Reset the timeout flag to enable comm 
        ServoUtils.GetDevice(kernel, "System").ProtocolManager.SetTimeoutFlag(false);

        object[] driveType = _mServo4Modbus.GetOneParameter(ServoUtils.GetDevice(kernel, "System"), _mConnectionId, "258", "MAND_PRGNR");
        if (driveType != null)
        {
          hasReboot = true;
          break;
        }

        nbCyclesWaitAfterReboot++;
        Thread.Sleep(1000);
      }

      return (hasReboot);
    }
    protected bool UpdateTopology()
    {
      bool result = false;

      if (!String.IsNullOrEmpty(_mConnectionId))
      {        
        updateTopologyHelper.SetActiveConnection();
        result = updateTopologyHelper.UpdateTopology(UpdateTopologyContext.RESTART_DRIVE);
      }
      return result;
    }

    /// <summary>
    /// Notifies the end of the execution of an asynchronous action launched by the owner.
    /// </summary>
    /// <param name="serviceId">The ID of the service to launch the sequence.</param>
    /// <param name="owner">The owner of the service.</param>
    /// <param name="result">The resulting object of array of the service's execution.</param>
    public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
    {
      // Only a Boolean true first element counts as success. A null, empty or non-Boolean result
      // leaves the event unset, so the waiting method times out.
      if (serviceId == _DISCONNECT_SERVICE_ID)
      {

        if (result != null)
        {
          if (result.Length > 0)
          {
            if (result[0] is Boolean)
            {
              if ((bool)result[0])
              {
                disconnectFinished.Set();
              }
            }
          }
        }
      }
      else if (serviceId == _CONNECT_SERVICE_ID)
      {

        if (result != null)
        {
          if (result.Length > 0)
          {
            if (result[0] is Boolean)
            {
              if ((bool)result[0])
              {
                connectFinished.Set();
              }
            }
          }
        }
        warmStartInProgressAtt.ChangeFrom(this, false);
      }
      else if (serviceId == _SERVO3_PROGRESS_DIALOG_SERVICE_ID)
      {
        if (result != null)
        {
          if (result.Length > 0)
          {
            if (result[0] is Boolean)
            {
              bool OKCancel = (bool)result[0];
            }
          }
        }
      }

    }
  }
}
