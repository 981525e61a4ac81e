/*
 * Specializes the easy auto-tune panel for comfort tuning. It points the inherited mode lookup at
 * the comfort configuration's AtModeId. Before a run, it downloads a set of drive tuning and
 * motion-smoothing parameters one at a time. Start, stop and progress handling are all inherited
 * unchanged.
 */
using System.Windows.Forms;

using static Linker.Linker;
using ParametersManager.Valorizations.Attributes;
using GUILibraryInterfaces.LinkerWidgetToPM;

using Servo4CommandServices;

namespace Servo4.OpModes.AutoTune
{
	public class AutoTuneComfortPanel : AutoTuneEasyPanel
	{
		protected const string HDTUNECYCLE_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_20|ATB#Value";
		protected const string HDTUNEDIST_PTPOS_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_26|ATB#Value";
		protected const string HDTUNEDIST_PTNEG_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_27|ATB#Value";
		protected const string HDTUNEVCRUISE_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_29|ATB#Value";
		protected const string HDTUNEACC_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_31|ATB#Value";
		protected const string HDTUNESTIFF_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_23|ATB#Value";
		protected const string MOVESMOOTHAVG_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P8_32|ATB#Value";
		protected const string MOVESMOOTHLPFHZ_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P8_33|ATB#Value";
		protected const string MOVESMOOTHMODE_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P8_34|ATB#Value";

		public const string COMFORT_ATUNE_CFG_PATH = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningComfort";
		public const string ATMODEID_PATH = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningComfort|PRM#ID_ATUNE|ATB#AtModeId";

		/// <summary>
		/// Overriding the virtual path makes the inherited valueATMODE, and therefore OnStart, read
		/// the mode id from the comfort configuration section instead of the easy one.
		/// </summary>
		protected override string vATMODEID_PATH { get { return ATMODEID_PATH; } }

		/// <summary>
		/// Parameters sent by PreCondition, in this order. HDTUNEIGRAV_PATH is inherited from the
		/// base class, so its current value is downloaded as it stands; it is not first reset to 0
		/// as the base PreCondition does.
		/// </summary>
		readonly string[] ComfortConfigurationAttributePaths = new string[]
					{
						HDTUNECYCLE_PATH,
						HDTUNEDIST_PTPOS_PATH,
						HDTUNEDIST_PTNEG_PATH,
						HDTUNEVCRUISE_PATH,
						HDTUNEACC_PATH,
						HDTUNEIGRAV_PATH,
						HDTUNESTIFF_PATH,
						MOVESMOOTHAVG_PATH,
						MOVESMOOTHLPFHZ_PATH,
						MOVESMOOTHMODE_PATH
					};

		public AutoTuneComfortPanel() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Replaces the base PreCondition without calling it. Each path that resolves to an
		/// attribute is downloaded synchronously before the next one, and paths that resolve to
		/// null are skipped without any error.
		/// </summary>
		protected override void PreCondition()
		{
			foreach (string strAttrPath in ComfortConfigurationAttributePaths)
			{
				IAttribute comfortTuningAttribute = commandManager.Drive.parametersManager.GetAttribute(strAttrPath);
				if (comfortTuningAttribute != null)
					commandManager.DownloadParameterSynchronously(comfortTuningAttribute);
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
