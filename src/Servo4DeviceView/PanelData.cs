/*
 * Holds a panel container, fixed at construction, together with a height value that callers set
 * and read.
 */
using ExtGUILibrary.Panels;
using GUILibraryInterfaces;
using GUILibraryInterfaces.BaseClassContainer;
using Servo4DeviceView.Grid;
using Servo4Debug;
using Servo4GraphicControls;
using Servo4utils;
using Syncfusion.Windows.Forms.Tools;

namespace Servo4DeviceView
{
    internal class PanelData
    {
        private readonly PanelContainer relatedPanel;

        public PanelData(PanelContainer relatedPanel)
        {
            this.relatedPanel = relatedPanel;
        }

        /// <summary>
        /// Nothing here reads or writes it; its meaning comes from the callers.
        /// </summary>
        public float BackupHeight { get; set; }

        public PanelContainer RelatedPanel => this.relatedPanel;
    }
}
