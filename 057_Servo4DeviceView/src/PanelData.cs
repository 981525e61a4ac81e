using DeviceView.TabsPanel.DataGridViewPanel.Servo4;
using DeviceView.TabsPanel.ParametersListPanel.Servo4;
using DeviceViewPanel;
using ExtGUILibrary.Collections;
using ExtGUILibrary.DTO.Events;
using ExtGUILibrary.Panels;
using GUILibraryInterfaces;
using GUILibraryInterfaces.BaseClassContainer;
using Servo4DeviceView.Common.Constants;
using Servo4DeviceView.Common.Serialization;
using Servo4DeviceView.DataStore.Constants;
using Servo4DeviceView.EventHandlers;
using Servo4DeviceView.Events;
using Servo4DeviceView.Exceptions;
using Servo4DeviceView.Grid;
using Servo4DeviceView.Hardware;
using Servo4DeviceView.Services;
using Servo4DeviceView.TabControlView;
using Servo4DeviceView.ToolBar;
using Servo4Debug;
using Servo4GraphicControls;
using Servo4utils;
using Servo4DeviceView.Common.Objects;
using Syncfusion.Windows.Forms.Tools;
using Servo4DeviceView.ToolBar.Buttons;

namespace Servo4DeviceView
{
    /// <summary>
    /// Pairs a panel with a height value so the height can be stored and put back later.
    /// </summary>
    internal class PanelData
    {
        /// <summary>
        /// Fixed at construction; only BackupHeight can change afterwards.
        /// </summary>
        private readonly PanelContainer relatedPanel;

        public PanelData(PanelContainer relatedPanel)
        {
            this.relatedPanel = relatedPanel;
        }

        public float BackupHeight { get; set; }

        public PanelContainer RelatedPanel => this.relatedPanel;
    }
}
