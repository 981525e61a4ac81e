using System.Collections.Generic;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls;
using Servo4GraphicControls.Base;

namespace Servo4Monitoring
{
	/// <summary>
	/// The drive's panel of the IO tab (SafetyIOPanel loads it as "SafetyIODrivePanel"): one
	/// DigitalIOWidget per parameter of the drive's group of that name whose state is a boolean, one
	/// AnalogIOWidget per other parameter of the group, showing its state. A force that a widget asks
	/// for is written to the drive, at the parameter's address: bit 0 forces the IO, bit 1 holds
	/// the forced value; 0 releases it.
	/// </summary>
	public class SafetyIODrivePanel : GenericSketchViewPanel
	{
		private const string IO_GROUP = "SafetyIODrivePanel";
		private const string DOWNLOAD_PARAMETER_SERVICE_ID = "DownloadParameter";

		private readonly List<BaseControl> widgets = new List<BaseControl>();
		private readonly FlowLayoutPanel widgetsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

		public SafetyIODrivePanel()
		{
			Controls.Add(widgetsPanel);
		}

		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			base.SetPropertyValue(propertyName, propertyValue);
			if (propertyName == "UI_OWNER_ID_NAME_PROPERTY" && Drive != null && widgets.Count == 0)
			{
				IModel model = Drive.ParametersManager.GetModel("DeviceParameters");
				IGroup group = model != null ? model.GetGroup(IO_GROUP) : null;
				if (group != null)
				{
					foreach (IParameter parameter in group.GetParameters())
					{
						if (parameter.GetAttribute("State") is BooleanAttribute)
							AddWidget(parameter);
						else
							AddAnalogWidget(parameter);
					}
				}
			}
		}

		public override void DestroyLayout()
		{
			foreach (BaseControl widget in widgets)
			{
				widget.Destroy();
			}
			base.DestroyLayout();
		}

		private void AddWidget(IParameter parameter)
		{
			DigitalIOWidget widget = new DigitalIOWidget
			{
				UnforcedValueAttribute = "ATB#State",
				ForceableAttribute = "ATB#Forceable",
				ForceActiveAttribute = "ATB#Forced",
				ForcedValueAttribute = "ATB#ForcedValue",
				ShortLabelAttribute = "ATB#ShortLabel",
				LongLabelAttribute = "ATB#LongLabel",
				ControlActive = true,
				ForceParameter = parameter
			};
			widget.InitializeFromParameter(parameter);
			widget.ForceRequired += (sender, forcedValue, controlIsActive) => Force(sender.ForceParameter, true, forcedValue);
			widget.UnforceRequired += (sender, unforcedValue, controlIsActive) => Force(sender.ForceParameter, false, unforcedValue);
			widgets.Add(widget);
			widgetsPanel.Controls.Add(widget);
		}

		private void AddAnalogWidget(IParameter parameter)
		{
			AnalogIOWidget widget = new AnalogIOWidget
			{
				UnforcedValueAttribute = "ATB#State",
				ShortLabelAttribute = "ATB#ShortLabel",
				LongLabelAttribute = "ATB#LongLabel"
			};
			widget.InitializeFromParameter(parameter);
			// The drive's force word holds a bit: an analog IO is shown, not forced.
			widget.Forceable = false;
			widgets.Add(widget);
			widgetsPanel.Controls.Add(widget);
		}

		/// <summary>
		/// Writes the force to the drive; the widget shows it once the drive took it.
		/// </summary>
		private void Force(IParameter parameter, bool forced, bool value)
		{
			int forceWord = forced ? (value ? 3 : 1) : 0;
			object[] result = Drive.ExecuteSynchronousDeviceService(DOWNLOAD_PARAMETER_SERVICE_ID, parameter, forceWord);
			if (result != null && result.Length > 0 && true.Equals(result[0]))
			{
				parameter.GetAttribute("ForcedValue").ChangeFrom(this, forced && value);
				parameter.GetAttribute("Forced").ChangeFrom(this, forced);
			}
		}
	}
}
