using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.FM.Architecture;
using static GUILibraryInterfaces.Common.PropertyModel;

namespace DeviceView.ControlPanel.BaseZone
{
	//
	// Summary:
	//     To manage Display SafetyDialogBox
	internal class DisplaySafetyDialogBox
	{
		//
		// Summary:
		//     To manage Display SafetyDialogBox
		private const string _FirstActivationDangerScreenGuiId = "DeviceView.CommandPanel.FirstActivationDangerScreen";

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		protected const string _LocalForcingWarningScreenPanelId = "DeviceView.CommandPanel.LocalForcingWarningScreen";

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		protected const string _LocalStopWarningScreenPanelId = "DeviceView.CommandPanel.LocalStopWarningScreen";

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		private const string _ErrorMsgCanNotGetAFunctionsManagerBrick = "{0}-{1} : can not get a functions manager brick";

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		private const string _FunctionNameDisplayModalDialogBox = "DisplayModalDialogBox";

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		private bool activationhasBeenRequested = false;

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		public bool DisplayLocalForcingScreen(IKernel kernel)
		{
			// Returns true whatever the dialog returned; DisplayLocalStopScreen does the same.
			DisplayModalDialogBox("DeviceView.CommandPanel.LocalForcingWarningScreen", kernel);
			return true;
		}

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		public bool DisplayLocalStopScreen(IKernel kernel)
		{
			DisplayModalDialogBox("DeviceView.CommandPanel.LocalStopWarningScreen", kernel);
			return true;
		}

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		public bool DisplayDangerScreen(IKernel kernel)
		{
			// The first-activation screen is shown at most once per instance, and only a dialog
			// result of 1 sets the flag. Any other result returns false and shows the screen again
			// on the next call.
			bool result = true;
			if (!activationhasBeenRequested)
			{
				result = DisplayFirstActivationDangerScreen(kernel);
				if (result)
				{
					activationhasBeenRequested = true;
				}
			}
			return result;
		}

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		private bool DisplayFirstActivationDangerScreen(IKernel kernel)
		{
			bool result = false;
			// A 0 returned because no functions manager brick exists also counts as declined.
			if (DisplayModalDialogBoxNoBorder("DeviceView.CommandPanel.FirstActivationDangerScreen", kernel) == 1)
			{
				result = true;
			}
			return result;
		}

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		public int DisplayModalDialogBox(string panelId, IKernel kernel)
		{
			return DisplayModalDialogBox(panelId, kernel, null);
		}

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		public int DisplayModalDialogBoxNoBorder(string panelId, IKernel kernel)
		{
			return DisplayModalDialogBoxNoBorder(panelId, kernel, null);
		}

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		public int DisplayModalDialogBox(string panelId, IKernel kernel, object[] userData)
		{
			int result = 0;
			IList<FunctionsManagerBrick> elements = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
			// Returns 0 when no FunctionsManagerBrick is registered; with several, only the first
			// is used. The result is read as an int from the first returned element.
			if (elements.Count > 0)
			{
				FunctionsManagerBrick functionsManagerBrick = elements[0];
				object[] dialogResults = functionsManagerBrick.DisplayComplexDialogBox(panelId, userData);
				result = (int)dialogResults[0];
			}
			return result;
		}

		//
		// Summary:
		//     To manage Display SafetyDialogBox
		public int DisplayModalDialogBoxNoBorder(string panelId, IKernel kernel, object[] userData)
		{
			int result = 0;
			IList<FunctionsManagerBrick> elements = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
			// Same rules as DisplayModalDialogBox, using the borderless dialog.
			if (elements.Count > 0)
			{
				FunctionsManagerBrick functionsManagerBrick = elements[0];
				object[] dialogResults = functionsManagerBrick.DisplayComplexDialogBoxNoBorder(panelId, userData);
				result = (int)dialogResults[0];
			}
			return result;
		}
	}
}
