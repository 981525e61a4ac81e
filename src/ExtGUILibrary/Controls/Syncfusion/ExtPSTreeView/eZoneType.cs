/*
 * Zone kinds numbered 0 to 2: left bitmap, right bitmap, then label.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
	internal enum eZoneType
	{
		LeftBitmap,
		RightBitmap,
		Label
	}
}
