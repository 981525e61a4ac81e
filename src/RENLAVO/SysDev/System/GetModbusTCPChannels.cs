using System.IO;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
  /// <summary>
  /// Service provider GetModbusTCPChannels
  /// </summary>
  public class GetModbusTCPChannels : SynchronousService
  {
    #region Constante

    private const string SERVICE_ID = "GetModbusTCPChannels";

    #endregion Constante

    #region Variables privees

    /// <summary>
    /// The DeviceBrick owner of the service
    /// </summary>
    private readonly SystemDeviceBrick systemDevice;
    #endregion Variables privees

    /// <summary>
    /// Constructor for GetModbusTCPChannels
    /// </summary>
    /// <param name="serviceOwner">The owner of the service</param> 
    public GetModbusTCPChannels(IServiceOwner serviceOwner)
      : base(SERVICE_ID, serviceOwner)
    {
      // An owner of another type leaves systemDevice null, and the service then returns a null
      // result instead of failing.
      if (serviceOwner is SystemDeviceBrick)
      {
        systemDevice = (SystemDeviceBrick)serviceOwner;
      }
    }

    /// <summary>
    /// Concret synchronous service core
    /// Read the XML file ModbusTCPChannels containing a list of ModbusTCP channel defined by their IP address and service TCP port
    /// </summary>
    /// <param name="arguments">The arguments of the service</param>
    /// <returns>Out arguments of the service</returns>
    protected override object[] DoExecute(params object[] arguments)
    {
      object[] outArgs = new object[1];
      if (systemDevice == null)
      {
        return outArgs;
      }
      // The path is resolved against the application bin folder, not the current working
      // directory.
      string strName = systemDevice.Kernel.GetFullAbsoluteBinPath("./protocols/ModbusTCPChannels.xml");
      string strContent = null;
      // A missing file gives null content, so callers must handle the null case. Read errors on an
      // existing file are not caught.
      if (File.Exists(strName))
      {
        strContent = File.ReadAllText(strName);

      }
      outArgs[0] = strContent;
      return outArgs;
    }
  }
}
