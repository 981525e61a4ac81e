using System;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;

namespace RENLAVO.SysDev.Scope.Device
{
	/// <summary>
	/// This service tells whether the selected scope type is supported by the device
	/// </summary>
	[DefaultServiceAttribute(true)]
  public class DeviceConfigureScope: SynchronousService
	{
		protected const string SERVICE_ID = "DeviceConfigureScope";
    private readonly IDeviceBrick deviceBrick;
    private ScopeInterfaceAttributes scopeInterfaceAttrs;
    protected bool
      bInitialized;
    public ScopeInterfaceAttributes ScopeInterfaceAttrs { get { return scopeInterfaceAttrs; } }

    /// <summary>
    /// Constructor for DeviceConfigureScope
    /// </summary>
    /// <param name="serviceOwner">The owner of the service</param>
    public DeviceConfigureScope(IDeviceBrick serviceOwner):
		  base(SERVICE_ID, serviceOwner)
    {
      deviceBrick = serviceOwner;
    }

    /// <summary>
    /// Concret synchronous service core
    /// </summary>
    /// <param name="arguments">The arguments of the service</param>
    /// <returns>Out arguments of the service</returns>
    protected override object[] DoExecute(params object[] arguments)
    {
      // The scope attributes are captured from the first call only; later calls ignore their
      // arguments and keep reading the same object, so its selected scope may change between
      // calls.
      if(!bInitialized)
      {
        this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
        bInitialized = true;
      }
      object[]
        outArgs = null;
      // The result is always a pair of a supported flag and a message; only "SlowScope" is
      // accepted, and the comparison is ordinal and case-sensitive.
      if(scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("SlowScope") == true)
      {
        outArgs = new object[] {true, string.Empty};
      }
      else if(scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("FastScope") == true)
      {
        // FastScope is a known type that this device refuses, so it gets its own message instead
        // of the unknown-type one.
        outArgs = new object[] {false, "Fast Scope Not Supported"};
      }
      else
      {
        string
          errorMessage = "DeviceConfigureScope: Unknown Scope Type";
        outArgs = new object[] {false, errorMessage};
      }
      return outArgs;
    }
  }//End of class DeviceConfigureScope
}//End of namespace RENLAVO.SysDev.Scope.Device
