/*
 * String aliases Text, so both share the underlying value zero.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
	internal enum eAreaType
	{
		Text,
		Bitmap,
		String = Text
	}
}
