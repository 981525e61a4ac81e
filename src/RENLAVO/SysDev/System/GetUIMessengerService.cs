using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
  /// <summary>
  /// GetUIMessengerService give access to the business UI messaging of the system device.
  /// </summary>
  [DefaultServiceAttribute(true)]
  class GetUIMessengerService : InputService
  {
    SystemDeviceBrick systemDevice;

    /// <summary>
    /// Constructor for GetUIMessengerService
    /// </summary>
    /// <param name="serviceOwner">The owner of the service</param>    
    public GetUIMessengerService(DeviceBrick serviceOwner)
      : base("GetUIMessenger", serviceOwner)
    {
      // This is a direct cast, so an owner that is not a SystemDeviceBrick makes construction
      // throw InvalidCastException.
      systemDevice = (SystemDeviceBrick)serviceOwner;
    }

    ///<summary>
    ///Request the protected decoding of arguments
    ///</summary>
    ///<param name="parameters">The parameters of the request</param>
    ///<returns>The decoded parameters, for the implementation of the service</returns>
    protected override object[] DecodeParameters(object[] parameters)
    {
      return parameters;
    }

    ///<summary>
    ///Request the protected execution of code, perfoming the service
    ///</summary>
    ///<param name="parameters">The parameters of the request</param>
    ///<returns>The results, in the format of the interface</returns>
    protected override object[] ExecuteService(object[] parameters)
    {
      IDataManager dataManager = kernel.ServicesManager;
      object[] outArgs;

      // The messenger is requested only when the GUI manager exists, so devices without a GUI
      // return a failure flag instead of throwing.
      if (systemDevice.guiManager != null && systemDevice.guiManager.GetBusinessUiMessaging() != null)
      {
        // On success the output is the flag true followed by the messaging object.
        outArgs = new object[]
        {
          true,
          systemDevice.guiManager.GetBusinessUiMessaging(),
        };
      }
      else
      {
        // On failure the output holds only the false flag, so callers must check it before reading
        // a second element.
        outArgs = new object[]
        {
          false
        };
      }
      return outArgs;
    }

    ///<summary>
    ///Request the protected encoding of results
    ///</summary>
    ///<param name="parameters">The results, coded in the specific format of the implementation</param>
    ///<returns>The result encoded in the format of the interface</returns>
    protected override object[] EncodeResult(object[] parameters)
    {
      return parameters;
    }

  }
}
