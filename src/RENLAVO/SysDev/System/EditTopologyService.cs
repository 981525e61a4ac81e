using RENLAVO.SysDev.Architecture ;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Service used to call topology device dialog box.
	/// </summary>
	public class EditTopologyService : Device.FunctionService
	{
		public const string _FunctionModelId = "EditTopologyDialog" ;
		public const string _ServiceId		 = "EditTopologyDialogService";
		//_____________																			   
		// REFERENCES
		protected readonly SystemDeviceBrick		systemDeviceBrick;

		/// <summary>
		/// Constructeur.
		/// </summary>
		public EditTopologyService(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner) : base(_FunctionModelId, _ServiceId, serviceOwner)
		{
			this.systemDeviceBrick = (SystemDeviceBrick)serviceOwner;
		}

		/// <summary>
		/// Execute the function.
		/// </summary>
		protected override bool ExecuteFunction()
		{
			// The function model id also names the dialog to open.
			systemDeviceBrick.functionManager.DisplayComplexDialogBox(_FunctionModelId);
			return true;
		}
	}
}
