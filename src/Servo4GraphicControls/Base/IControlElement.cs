/*
 * Declares a control element with a settable parent panel and an initialization call.
 */
using GUILibraryInterfaces.FunctionalPanel;

namespace Servo4GraphicControls.Base
{
	internal interface IControlElement
	{
		FunctionalPanel ParentPanel { get; set; }
		void InitializeControl();
	}
}
