/*
 * Specializes the easy auto-tune panel for the machine-cycle mode. It reads the mode id from the
 * machine-cycle configuration section and, before a run, downloads the drive's tuning-effort
 * parameter. All other behavior is inherited.
 */
using System.Windows.Forms;

using static Linker.Linker;
using ParametersManager.Valorizations.Attributes;
using GUILibraryInterfaces.LinkerWidgetToPM;

using Servo4CommandServices;

namespace Servo4.OpModes.AutoTune
{
	public class AutoTuneMachineCyclePanel : AutoTuneEasyPanel
	{
		protected const string HDTUNEEFFORT_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P2_31|ATB#Value";
		public const string ATMODEID_PATH = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningMachineCycle|PRM#ID_ATUNE|ATB#AtModeId";

		/// <summary>
		/// Makes the inherited valueATMODE, and so OnStart, use the machine-cycle section's
		/// AtModeId.
		/// </summary>
		protected override string vATMODEID_PATH { get { return ATMODEID_PATH; } }

		readonly string[] autoAdaptativeConfigurationAttributePaths = new string[]
					{
						HDTUNEEFFORT_PATH
					};

		public AutoTuneMachineCyclePanel() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Replaces the base PreCondition without calling it, so the HD tuning intensity is not
		/// reset to 0 here. Each resolvable path is downloaded synchronously, and unresolved ones
		/// are skipped.
		/// </summary>
		protected override void PreCondition()
		{
			foreach (string strAttrPath in autoAdaptativeConfigurationAttributePaths)
			{
				IAttribute autoAdaptativeAttribute = commandManager.Drive.parametersManager.GetAttribute(strAttrPath);
				if (autoAdaptativeAttribute != null)
					commandManager.DownloadParameterSynchronously(autoAdaptativeAttribute);
			}
		}

		//--- Generic Panel methods
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion

		private System.ComponentModel.IContainer components;
	}
}
