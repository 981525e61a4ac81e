/*
 * Delegate type mapping a relative bitmap path string to a string path.
 */
namespace ExtGUILibrary.Common
{
	public delegate string KernelGetFullAbsoluteBitmapsPath(string bitmapRelativePath);
}
