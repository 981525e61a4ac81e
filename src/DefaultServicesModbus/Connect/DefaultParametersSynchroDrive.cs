namespace DefaultServicesModbus.Connect
{
  using RENLAVO.SysDev.Architecture;
  using RENLAVO.DefaultServicesModbus.Common;

  /// <summary>
  /// Default implementation of a service that try to synchronize a ModbusSL drive.
  /// </summary>
  [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
  public class DefaultParametersSynchroDrive : DefaultGroupSynchro
  {
    
    #region Private and protected members

    /// <summary>
    /// The group to synchronize.
    /// </summary>
    const string TO_SYNCHRONIZE_GROUP = "ModbusSL_ParametersSynchro";
    
    const string PARAMETERS_SYNCHRO_SERVICE_ID = "ParametersSynchro";
    
    /// <summary>
    /// The name of the group searched in every model of every sub-device.
    /// </summary>
    protected override string GetGroupToUpdate()
    {
    	return TO_SYNCHRONIZE_GROUP;
    }
    
    #endregion
    
    #region Constructors
    
    /// <summary>
    /// Create a new instance of DefaultParametersSynchroDrive.
    /// </summary>
    /// <param name="serviceOwner">The system in which the service sample is declared.</param>
    public DefaultParametersSynchroDrive(IDeviceBrick serviceOwner) : base(PARAMETERS_SYNCHRO_SERVICE_ID, serviceOwner)
    {
    }
        
    #endregion
  }
}
