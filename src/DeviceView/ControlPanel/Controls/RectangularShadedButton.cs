using System;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using static GUILibraryInterfaces.Common.PropertyModel;
using Syncfusion.Windows.Forms;

namespace DeviceView.ControlPanel.Controls
{
	//
	// Summary:
	//     To manage custom button RectangularShadedButton
	public class RectangularShadedButton : ButtonAdv
	{
		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		private bool clickEventTriggered = false;

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		private bool wasPressed = false;

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		public RectangularShadedButton()
		{
			// Brings the border in line with the Pressed flag the button starts with.
			UpdateAppearance();
			ButtonChanged += ButtonChangedHandler;
		}

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		~RectangularShadedButton()
		{
			ButtonChanged -= ButtonChangedHandler;
		}

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		private void SetSunkenAppearance()
		{
			// Pressed and Enabled are always kept opposite: sunken means Pressed set and Enabled
			// cleared; the raised look is the reverse.
			base.State |= ButtonAdvState.Pressed;
			base.State &= ~ButtonAdvState.Enabled;
			base.BorderStyleAdv = ButtonAdvBorderStyle.FixedSingleSunken;
		}

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		private void SetOutAppearance()
		{
			base.State &= ~ButtonAdvState.Pressed;
			base.State |= ButtonAdvState.Enabled;
			base.BorderStyleAdv = ButtonAdvBorderStyle.FixedSingle;
		}

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		protected void UpdateAppearance()
		{
			if ((base.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed)
			{
				SetSunkenAppearance();
			}
			else
			{
				SetOutAppearance();
			}
		}

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		private void ButtonChangedHandler(object sender, EventArgs eventArguments)
		{
			// The sender is always this button, so every change of State, made in code or by the
			// mouse, brings the look back in line with the Pressed flag.
			UpdateAppearance();
		}

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		protected override void OnMouseDown(MouseEventArgs eventArguments)
		{
			// Captured before the base handler so the pre-press look can be restored if no click
			// follows. The opposite look is shown while the mouse is held down.
			wasPressed = ((base.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);
			base.OnMouseDown(eventArguments);
			if (wasPressed)
			{
				SetOutAppearance();
			}
			else
			{
				SetSunkenAppearance();
			}
			clickEventTriggered = false;
		}

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		protected override void OnMouseClick(MouseEventArgs eventArguments)
		{
			base.OnMouseClick(eventArguments);
			clickEventTriggered = true;
		}

		//
		// Summary:
		//     To manage custom button RectangularShadedButton
		protected override void OnMouseUp(MouseEventArgs eventArguments)
		{
			base.OnMouseUp(eventArguments);
			// If a click came with this release, the look follows the State left by the base
			// handlers. Without one, the look from before the mouse went down is restored.
			if (clickEventTriggered)
			{
				bool pressed = (base.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed;
				if (pressed)
				{
					SetSunkenAppearance();
				}
				else
				{
					SetOutAppearance();
				}
			}
			else
			{
				if (wasPressed)
				{
					SetSunkenAppearance();
				}
				else
				{
					SetOutAppearance();
				}
			}
			clickEventTriggered = false;
		}
	}
}
