using System;

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;


namespace RENLAVO.SysDev.System
{
  /// <summary>
  /// GetDtmTag give access to service that return DTM Tag
  /// </summary>
  [DefaultServiceAttribute(true)]
  class GetDtmTag : SynchronousService
  {
    private SystemDeviceBrick systemDevice;
    /// <summary>
    /// This is the path of the DTM tag attribute in the extra data parameters manager.
    /// </summary>
    private string DTM_TAG = "MDL#Environment|CFG#ProjectInformation|ATB#DtmTag";

    /// <summary>
    /// Constructor for GetDtmTag
    /// </summary>
    /// <param name="serviceOwner">The owner of the service</param>    
    public GetDtmTag(IServiceOwner serviceOwner)
      : base("GetDtmTag", serviceOwner)
    {
      systemDevice = serviceOwner as SystemDeviceBrick;
    }

    /// <summary>
    /// Concret synchronous service core
    /// </summary>
    /// <param name="arguments">The arguments of the service</param>
    /// <returns>Out arguments of the service</returns>
    protected override object[] DoExecute(params object[] arguments)
    {
      // If the attribute is missing, the result is an empty string and never null.
      string result=string.Empty;
      ParametersManager.Valorizations.Attributes.IAttribute attr = systemDevice.extraDataParametersManager.GetAttribute(DTM_TAG);
      if (attr != null)
      {
        result=attr.AsString();
      }
      
      // The output always holds exactly one element, the tag text.
      object[] outArgs = new object[1];
      outArgs[0]=result;
      return outArgs;
      
    }
  }
}
