namespace DefaultServicesModbus.Connect
{
  using RENLAVO.SysDev.Architecture;

  /// <summary>
  /// Default implementation of a service that try to synchronize a ModbusSL drive.
  /// </summary>
  [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
  public class DefaultStatesSynchroDrive : DefaultGroupSynchro
  {
    
    #region Private and protected members

    /// <summary>
    /// The group to synchronize.
    /// </summary>
		const string TO_SYNCHRONIZE_GROUP = "ModbusSL_StatesSynchro";
		
		const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";
		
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
    /// Create a new instance of DefaultStatesSynchroDrive.
    /// </summary>
    /// <param name="serviceOwner">The system in which the service sample is declared.</param>
    public DefaultStatesSynchroDrive(IDeviceBrick serviceOwner) : base(STATES_SYNCHRO_SERVICE_ID, serviceOwner)
    {
    }
        
    #endregion
  }
}
