/*
 * Configures and starts a scope acquisition on the drive device by writing a sequence of RAM
 * parameters and downloading each one. The constructor resolves the drive's scope attributes and
 * two system-level attributes once, and only for a non-system owner whose DeviceId is "DEV#Drive".
 * Other owners keep null fields. DoExecute refuses to run while autotuning is in progress and
 * writes the command attribute to 0. It then derives channel addresses, buffer size, time base and
 * trigger settings from the selected scope and display configuration. Finally it writes the
 * command again with the trigger mode and sets the system launcher attribute to 2.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using Servo4Debug;
using Servo4utils;

namespace servo4scope.Services
{
	public class DeviceStartAcquisitionV1 : ArchitectureLayer.Services.SynchronousService
	{
		protected const string SERVICE_ID = "DeviceStartAcquisition";
		protected readonly RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick;
		protected bool bInitialized = false;

		/// <summary>
		/// These attributes are resolved once in the constructor and stay null for non-drive
		/// owners. fScopeLogicalAdrAttr only serves as a loop temporary there.
		/// </summary>
		ParametersManager.Valorizations.Attributes.IAttribute fScopeCommandAttr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeLogicalAdrAttr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeTimeBaseAttr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeTriggerAttr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeTriggerDelayAttr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeTriggerTypeAttr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeTriggerValue1Attr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeNumChannelsAttr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeBufferSizeAttr;
		ParametersManager.Valorizations.Attributes.IAttribute fScopeBufferSizeSettingAttr;


		/// <summary>
		/// Holds exactly four attributes in the order ID_P10_20 to ID_P10_23. Index i in DoExecute
		/// is acquisition slot i.
		/// </summary>
		IList<ParametersManager.Valorizations.Attributes.IAttribute> logicalAdresses = new List<ParametersManager.Valorizations.Attributes.IAttribute>();

		RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes scopeInterfaceAttrs;

		ParametersManager.Valorizations.Attributes.IAttribute autotuningProgressAttr;
		ParametersManager.Valorizations.Attributes.IAttribute startAcquisitionServiceLauncher;

		/// <summary>
		/// Rebuilt on every DoExecute. It holds resolved channel parameters in channel-array order,
		/// skipping empty or unresolved channels.
		/// </summary>
		IList<ParametersManager.Valorizations.Parameters.IParameter> channelPrms = new List<ParametersManager.Valorizations.Parameters.IParameter>();

		Stopwatch stopwatch = new Stopwatch();
		Stopwatch globalStopwatch= new Stopwatch();


		public DeviceStartAcquisitionV1(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
			: base("DeviceStartAcquisition", serviceOwner)
		{
			// deviceBrick is assigned before the early returns, so DoExecute can read DeviceId for
			// every owner.
			this.deviceBrick = serviceOwner;

			if (serviceOwner is RENLAVO.SysDev.Architecture.SystemDeviceBrick)							
				return;
			
			// For any other device the scope attributes stay null. DoExecute relies on its own
			// DeviceId check to avoid dereferencing them.
			if (serviceOwner.DeviceId != "DEV#Drive")
				return;

			fScopeCommandAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_11|ATB#Value") as
					ParametersManager.Valorizations.Attributes.IAttribute;


			//INDIRIZZI LOGICI DEFINITI COME ANCORAGGI
			logicalAdresses.Clear();
			
			string[] strAcqCh = {"ID_P10_20", "ID_P10_21", "ID_P10_22", "ID_P10_23"};

			for (int i = 0; i < 4; i++)
			{
				fScopeLogicalAdrAttr= deviceBrick.ParametersManager.GetElement(
					string.Format("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#{0}|ATB#Value",strAcqCh[i])) as
					ParametersManager.Valorizations.Attributes.IAttribute;
				logicalAdresses.Add(fScopeLogicalAdrAttr);
			}

			fScopeTimeBaseAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_14|ATB#Value") as
				ParametersManager.Valorizations.Attributes.IAttribute;

			fScopeTriggerTypeAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_17|ATB#Value") as
				ParametersManager.Valorizations.Attributes.IAttribute;

			fScopeTriggerDelayAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_18|ATB#Value") as
				ParametersManager.Valorizations.Attributes.IAttribute;

			fScopeTriggerAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_24|ATB#Value") as
				ParametersManager.Valorizations.Attributes.IAttribute;

			fScopeNumChannelsAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_12|ATB#Value") as
				ParametersManager.Valorizations.Attributes.IAttribute;

			fScopeBufferSizeAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_16|ATB#Value") as
				ParametersManager.Valorizations.Attributes.IAttribute;

			fScopeTriggerValue1Attr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_19|ATB#Value") as
				ParametersManager.Valorizations.Attributes.IAttribute;

			// The parent must be a SystemDeviceBrick. Otherwise the as-cast yields null and the
			// next call throws.
			RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDeviceBrick = deviceBrick.ParentDevice as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
			startAcquisitionServiceLauncher = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(
				"MDL#ExtraDataPM|CFG#ScopeServices|ATB#SystemStartAcquisition");

			fScopeBufferSizeSettingAttr = systemDeviceBrick.ExtraDataParametersManager.GetAttribute(
				"MDL#ExtraDataPM|CFG#ScopeConfig|CFG#FastScope|PRM#Sampling|ATB#SelectedNbOfPoints");

			// This may resolve to null, in which case DoExecute skips the autotuning check.
			autotuningProgressAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_34|ATB#Value") as
				ParametersManager.Valorizations.Attributes.IAttribute;

		}

		public RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes ScopeInterfaceAttrs
		{
			get { return scopeInterfaceAttrs; }
		}

		public override bool BeforeExecute()
		{
			return true;
		}

		public override void EndExecute()
		{

		}

		protected override object[] DoExecute(params object[] arguments)
		{
			// Only "0" and "100" let the start proceed. For example, a progress of "45" returns
			// false with the localized message. A missing attribute also lets it proceed.
			if (autotuningProgressAttr != null)
			{
				string autotuningProgress = autotuningProgressAttr.AsString();
				if (autotuningProgress != "0" && autotuningProgress != "100")
				{
					return new object[]{false, Properties.servo4Scope.AUTOTUNING_IN_PROGRESS_SCOPE_NOT_AVAILABLE_Text};
				}
			}

			object[] resultArray;

			// Non-drive owners never resolved autotuningProgressAttr, so the check above is
			// skipped for them and this returns success without writing anything.
			if (deviceBrick.DeviceId != "DEV#Drive")
			{
				return new object[]{true, string.Empty};
			}

			if (!bInitialized)
			{
				// Captured from the first drive call only; later calls ignore their arguments. It
				// must be a ScopeInterfaceAttributes, because the ScopeConfig access below
				// dereferences it.
				scopeInterfaceAttrs = arguments[0] as RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes;
				bInitialized = true;
			}

			// The command is set to 0, the same value the stop service writes, before any
			// configuration is downloaded. The mode is written back only at the end.
			fScopeCommandAttr.ChangeFrom(this, 0);
			resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeCommandAttr.Parent);
			// The download flag is read but does not change the flow. A failed download never
			// stops the sequence here or in the later downloads.
			if (resultArray != null)
			{
				bool result = (bool)resultArray[0];
			}

			channelPrms.Clear();

			string selectedScope = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
			RENLAVO.SysDev.Scope.ScopeInterface.ScopeSubConfigAttributes scopeSubConfig = null;
			// If the selected scope or display name has no entry, channelPrms stays empty and
			// triggersConfig stays null. Every slot then gets 0 and the trigger type is 0.
			bool found = scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScope, out scopeSubConfig);


			RENLAVO.SysDev.Scope.ScopeInterface.ScopeTriggersSubConfigAttributes triggersConfig = null;

			if (found)
			{
				string selectedDisplay = scopeSubConfig.TriggersConfig.SelectedDisplayAttr.AsString();
				found = scopeSubConfig.TriggersConfig.TriggersSubConfigDic.TryGetValue(selectedDisplay, out triggersConfig);
				if (found)
				{
					//Parameters Channels
					//Get channel prms path

					int channelCounter = 0;
					// ChannelsArray must hold at least ten entries. Channels with an empty device
					// name are skipped before any lookup.
					for (int i = 0; i < 10; i++)
					{
						RENLAVO.SysDev.Scope.ScopeInterface.ChannelAttributes ch = scopeSubConfig.ChannelsConfig.ChannelsArray[i];

						string strDeviceId = ch.ParameterDeviceName.AsString();

						if (strDeviceId == string.Empty)
							continue;

						ParametersManager.Valorizations.Parameters.IParameter chPRM = null;

						//PARAMETRI SUL MOTORE
						if (strDeviceId.Equals(deviceBrick.DeviceId))
						{
							chPRM = deviceBrick.ParametersManager.GetElement(
								ch.ParameterPath.AsString()) as ParametersManager.Valorizations.Parameters.IParameter;
						}
						else
						{
							//PARAMETRI SU ALTRI MOTORI
							RENLAVO.SysDev.Architecture.IDeviceBrick otherDevice =
								ServoUtils.GetDevice(this.kernel, strDeviceId);

							if (otherDevice != null)
							{
								chPRM = otherDevice.ParametersManager.GetElement(
									ch.ParameterPath.AsString()) as ParametersManager.Valorizations.Parameters.IParameter;
							}
							else
							{
								DebugOutput.WriteDebug(string.Format("Scope:: Could not get [{0}] for [{1}]",strDeviceId,ch.ParameterPath.AsString()));
							}
						}

						if (chPRM != null)
						{
							// Example: if only channels 0 and 3 resolve, channelPrms becomes [ch0,
							// ch3] and channelCounter logs 0 and then 1.
							channelPrms.Add(chPRM);

							DebugOutput.WriteDebug(string.Format
							                       ("Scope::DeviceStartAquisition 2 - Selected Channels: channel Counter [{0}]- channel number [{1}] - Parameter [{2}]",
							                        channelCounter, i, chPRM.Id));
							channelCounter++;
						}
						else
						{
							DebugOutput.WriteDebug("Scope::Channels: prmPath=" + ch.ParameterPath.AsString() + " does not exists");
						}


					}
				}
			}

			int numChannels = 0;
			// Only the first four resolved parameters are used. With two resolved, slots 0 and 1
			// get their mbAddress values, slots 2 and 3 get 0, and numChannels is 2. More than
			// four are ignored, capping numChannels at 4.
			for (int i = 0; i < 4; i++)
			{
				uint mbAddress = 0;
				if (channelPrms.Count > i)
				{
					// The parameter's "mbAddress" attribute must be a UInt16Attribute; otherwise
					// the as-cast yields null and reading Value throws.
					mbAddress = (channelPrms[i].GetAttribute("mbAddress") as ParametersManager.Valorizations.Attributes.UInt16Attribute).Value;
					numChannels++;
				}
				else
				{
					mbAddress = 0;
				}
				ParametersManager.Valorizations.Attributes.IAttribute logicalAdrAttr = logicalAdresses[i];
				// Every slot is written and downloaded on every call, including zeros, so
				// addresses left from a start with more channels are overwritten.
				logicalAdrAttr.ChangeFrom(this, mbAddress);

				resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter",
				                                                          logicalAdresses[i].Parent);
				if (resultArray != null)
				{
					bool result = (bool)resultArray[0];
				}
			}

			fScopeNumChannelsAttr.ChangeFrom(this, numChannels);
			resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeNumChannelsAttr.Parent);
			if (resultArray != null)
			{
				bool result = (bool)resultArray[0];
			}

			// 200 is used when the system sampling setting did not resolve. Otherwise the unboxing
			// cast requires AsObject to return a boxed double.
			double bufferSize = 200;
			if (fScopeBufferSizeSettingAttr != null)
			{
				bufferSize = (double)(fScopeBufferSizeSettingAttr.AsObject());
			}

			fScopeBufferSizeAttr.ChangeFrom(this, bufferSize);
			resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeBufferSizeAttr.Parent);
			if (resultArray != null)
			{
				bool result = (bool)resultArray[0];
			}

			// The time base is written only when the selected scope lookup succeeded.
			if (scopeSubConfig != null)
			{
				uint selectedRate = (uint)scopeSubConfig.SelectedRateAttr.Value;
				fScopeTimeBaseAttr.ChangeFrom(this, selectedRate);
				resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeTimeBaseAttr.Parent);
				if (resultArray != null)
				{
					bool result = (bool)resultArray[0];
				}
			}

			// These stay 0 when there is no trigger configuration, no condition, the condition is
			// not selected, or the type string is unrecognised. All three are still downloaded
			// below.
			uint triggerType = 0;
			uint triggerValue1 = 0;
			uint triggerPar = 0;

			RENLAVO.SysDev.Scope.ScopeInterface.TriggerConditionAttributes
				triggerCondition = triggersConfig != null ? triggersConfig.ScopeTriggersArray[0].TriggerConditionsArray[0] : null;
			if (triggerCondition != null)
			{
				bool condSelected = triggerCondition.SelectedAttr.Value;
				if (condSelected)
				{
					// Get triggerPar from Parameters path
					string strDeviceId = triggerCondition.ParameterDeviceName.AsString();

					ParametersManager.Valorizations.Parameters.IParameter triggerPRM = null;

					//PARAMETRI SUL MOTORE
					if (strDeviceId.Equals(deviceBrick.DeviceId))
					{
						triggerPRM = deviceBrick.ParametersManager.GetElement(
							triggerCondition.ParameterPath.Value) as ParametersManager.Valorizations.Parameters.IParameter;
					}
					else
					{
						//PARAMETRI SU ALTRI MOTORI
						RENLAVO.SysDev.Architecture.IDeviceBrick otherDevice =
							ServoUtils.GetDevice(this.kernel, strDeviceId);

						if (otherDevice != null)
						{
							triggerPRM = otherDevice.ParametersManager.GetElement(
								triggerCondition.ParameterPath.Value) as ParametersManager.Valorizations.Parameters.IParameter;
						}
						else
						{
							DebugOutput.WriteDebug(string.Format("Scope:: Could not get Trigger [{0}] for [{1}]",strDeviceId, triggerCondition.ParameterPath.AsString()));
						}
					}


					if (triggerPRM != null)
					{
						// If the trigger parameter cannot be resolved, triggerPar stays 0 but the
						// type and value are still taken from the condition.
						triggerPar = (triggerPRM.GetAttribute("mbAddress") as ParametersManager.Valorizations.Attributes.UInt16Attribute).Value;
					}
					else
					{
						DebugOutput.WriteDebug("Scope::Trigger: Parameter" + triggerCondition.ParameterPath.AsString() + " does not exists");
					}

					// BinaryAnd and BinaryOr both map to type 4, but BinaryOr sends value 0. For
					// the window types only the smaller bound is sent: WindowsIn with Value1 30
					// and Value2 10 gives type 5 and value 10. In an unchecked context a negative
					// value wraps in the uint cast, so -1 becomes 4294967295.
					switch (triggerCondition.TypeAttr.Value)
					{
						case "GrowingEdge":
							{
								triggerType = (uint)1;
								triggerValue1 = (uint)Convert.ToInt64(triggerCondition.Value1Attr.Value);
								break;
							}
						case "FallingEdge":
							{
								triggerType = (uint)2;
								triggerValue1 = (uint)Convert.ToInt64(triggerCondition.Value1Attr.Value);
								break;
							}
						case "FallingGrowingEdge":
							{
								triggerType = (uint)3;
								triggerValue1 = (uint)Convert.ToInt64(triggerCondition.Value1Attr.Value);
								break;
							}
						case "BinaryAnd":
							{
								triggerType = (uint)4;
								triggerValue1 = (uint)Convert.ToInt64(triggerCondition.Value1Attr.Value);
								break;
							}
						case "BinaryOr":
							{
								triggerType = (uint)4;
								triggerValue1 = (uint)0;
								break;
							}
						case "WindowsIn":
							{
								Int64 valMin = Convert.ToInt64(triggerCondition.Value1Attr.Value);
								Int64 valMax = Convert.ToInt64(triggerCondition.Value2Attr.Value);
								triggerType = (uint)5;
								triggerValue1 = (uint)Math.Min(valMin, valMax);
								break;
							}
						case "WindowsOut":
							{
								Int64 valMin = Convert.ToInt64(triggerCondition.Value1Attr.Value);
								Int64 valMax = Convert.ToInt64(triggerCondition.Value2Attr.Value);
								triggerType = (uint)6;
								triggerValue1 = (uint)Math.Min(valMin, valMax);
								break;
							}
					}

				}
				else
				{
					triggerType = (uint)0;
				}
			}
			else
			{
				triggerType = (uint)0;
			}

			// Type, value and parameter address are always downloaded, even as 0, so a previous
			// trigger setup is replaced.
			fScopeTriggerTypeAttr.ChangeFrom(this, triggerType);
			resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeTriggerTypeAttr.Parent);
			if (resultArray != null)
			{
				bool result = (bool)resultArray[0];
			}

			fScopeTriggerValue1Attr.ChangeFrom(this, triggerValue1);
			resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeTriggerValue1Attr.Parent);
			if (resultArray != null)
			{
				bool result = (bool)resultArray[0];
			}

			fScopeTriggerAttr.ChangeFrom(this, triggerPar);
			resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeTriggerAttr.Parent);
			if (resultArray != null)
			{
				bool result = (bool)resultArray[0];
			}

			// The delay is read from triggersConfig only when it is present, like the mode below.
			if (triggersConfig != null)
			{
				double triggerDelay = triggersConfig.ScopeTriggersArray[0].SelectedDelayAttr.Value;
				fScopeTriggerDelayAttr.ChangeFrom(this, triggerDelay);
				resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeTriggerDelayAttr.Parent);
				if (resultArray != null)
				{
					bool result = (bool)resultArray[0];
				}
			}

			// "Single" maps to 1 and "Auto" to 2. Any other mode or a missing triggers
			// configuration leaves 0, so the command ends at the same 0 written at the start.
			int triggerMode = 0;
			if (triggersConfig != null)
			{
				switch(triggersConfig.SelectedModeAttr.Value)
				{
					case "Single":
						{
							triggerMode = 1;
							break;
						}
					case "Auto":
						{
							triggerMode = 2;
							break;
						}
				}
			}

			// The command is written after every configuration download, so the device receives
			// the mode only once the other parameters are in place.
			fScopeCommandAttr.ChangeFrom(this, triggerMode);
			resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", fScopeCommandAttr.Parent);
			if (resultArray != null)
			{
				bool result = (bool)resultArray[0];
			}

			// Unlike the drive attributes, this system attribute is only changed and not
			// downloaded.
			startAcquisitionServiceLauncher.ChangeFrom(this , 2);

			// Success is returned whatever the individual downloads reported.
			return new object[]{true, string.Empty};
		}
	}
}
