namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// The kernel functions whose launch the states allow or refuse.
	/// ArchiLayer_Initialize is the zero value: the UP state allows only it.
	/// </summary>
	public enum Functions
	{
		ArchiLayer_Initialize,
		ArchiLayer_GetInformationProvider,
		ArchiLayer_GetServiceProvider,
		ArchiLayer_GetDataToSave,
		SaveData = ArchiLayer_GetDataToSave,
		ArchiLayer_PrepareToRelease,
		ArchiLayer_UpdateDynamicModules,
		ArchiLayer_SetDataToLoad,
		IInternalServicesProvider_ExecuteInternalService,
		IInternalServicesProvider_GetGraphicalServiceScreen,
		IServicesManager_StartDomainAction
	}
}
