/*
 * Provides a TableLayoutPanel that turns on double buffering as soon as it is constructed, so its
 * whole area repaints from an off-screen buffer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// TableLayoutPanel with a DoubleBufferedPropertyto remove flickering
    /// </summary>
    [ToolboxItem(false),
    Category("Background"),
    DefaultEvent("PaintEvent"),
    Description("Double buffered TableLayoutPanel")] 
    public class DBTableLayout : TableLayoutPanel
    {
        public DBTableLayout()
        {
            DoubleBuffered = true;
		}
    }
}
