using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Servo4DeviceView
{
    public partial class Servo4DeviceView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>

        private void InitializeComponent()
        {
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.tabsPanelContainer = new GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer();
			this.identificationPanelContainer = new GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer();
			this.toolbarsPanelContainer = new GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer();
			this.commandPanelContainer = new GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer();
			this.statusBarPanelContainer = new GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer();
			this.topologyPanelContainer = new GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer();
			this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 1;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.Controls.Add(this.tabsPanelContainer, 0, 2);
			this.mainLayout.Controls.Add(this.identificationPanelContainer, 0, 1);
			this.mainLayout.Controls.Add(this.toolbarsPanelContainer, 0, 0);
			this.mainLayout.Controls.Add(this.commandPanelContainer, 0, 4);
			this.mainLayout.Controls.Add(this.statusBarPanelContainer, 0, 5);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 6;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 108F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 108F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.mainLayout.Size = new System.Drawing.Size(554, 470);
			this.mainLayout.TabIndex = 0;
            // 
            // tabsPanelContainer
            // 
			this.tabsPanelContainer.AutoScroll = true;
            this.tabsPanelContainer.CanBeClosed = true;
            this.tabsPanelContainer.DisplayWarningBeforeClosing = false;
            this.tabsPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabsPanelContainer.Location = new System.Drawing.Point(0, 136);
            this.tabsPanelContainer.Margin = new System.Windows.Forms.Padding(0);
			this.tabsPanelContainer.Name = "tabsPanelContainer";
			this.tabsPanelContainer.PanelContainerOwner = null;
			this.tabsPanelContainer.PropertyObjectType = null;
			this.tabsPanelContainer.PSBackColor.AttributeName = "";
			this.tabsPanelContainer.PSBackColor.AttributeType = "";
			this.tabsPanelContainer.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.tabsPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.TabsPanel";
			this.tabsPanelContainer.PSVisible.AttributeName = "";
			this.tabsPanelContainer.PSVisible.AttributeType = "";
			this.tabsPanelContainer.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.tabsPanelContainer.PSWidgetIdentifer.AttributeName = "";
			this.tabsPanelContainer.PSWidgetIdentifer.AttributeType = "";
			this.tabsPanelContainer.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.tabsPanelContainer.Size = new System.Drawing.Size(554, 193);
			this.tabsPanelContainer.TabIndex = 0;
            this.tabsPanelContainer.UIOwnerName = null;
			this.tabsPanelContainer.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.tabsPanelContainer_ControlAdded);
            // 
            // identificationPanelContainer
            // 
            this.identificationPanelContainer.CanBeClosed = true;
            this.identificationPanelContainer.DisplayWarningBeforeClosing = false;
            this.identificationPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.identificationPanelContainer.Location = new System.Drawing.Point(0, 28);
            this.identificationPanelContainer.Margin = new System.Windows.Forms.Padding(0);
			this.identificationPanelContainer.Name = "identificationPanelContainer";
			this.identificationPanelContainer.PanelContainerOwner = null;
			this.identificationPanelContainer.PropertyObjectType = null;
			this.identificationPanelContainer.PSBackColor.AttributeName = "";
			this.identificationPanelContainer.PSBackColor.AttributeType = "";
			this.identificationPanelContainer.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.identificationPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.IdentificationPanel";
			this.identificationPanelContainer.PSVisible.AttributeName = "";
			this.identificationPanelContainer.PSVisible.AttributeType = "";
			this.identificationPanelContainer.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.identificationPanelContainer.PSWidgetIdentifer.AttributeName = "";
			this.identificationPanelContainer.PSWidgetIdentifer.AttributeType = "";
			this.identificationPanelContainer.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.identificationPanelContainer.Size = new System.Drawing.Size(554, 108);
			this.identificationPanelContainer.TabIndex = 1;
            this.identificationPanelContainer.UIOwnerName = null;
            // 
            // toolbarsPanelContainer
            // 
            this.toolbarsPanelContainer.CanBeClosed = true;
            this.toolbarsPanelContainer.DisplayWarningBeforeClosing = false;
            this.toolbarsPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolbarsPanelContainer.Location = new System.Drawing.Point(0, 0);
            this.toolbarsPanelContainer.Margin = new System.Windows.Forms.Padding(0);
			this.toolbarsPanelContainer.Name = "toolbarsPanelContainer";
			this.toolbarsPanelContainer.PanelContainerOwner = null;
			this.toolbarsPanelContainer.PropertyObjectType = null;
			this.toolbarsPanelContainer.PSBackColor.AttributeName = "";
			this.toolbarsPanelContainer.PSBackColor.AttributeType = "";
			this.toolbarsPanelContainer.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.toolbarsPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.ToolBarsPanel";
			this.toolbarsPanelContainer.PSVisible.AttributeName = "";
			this.toolbarsPanelContainer.PSVisible.AttributeType = "";
			this.toolbarsPanelContainer.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.toolbarsPanelContainer.PSWidgetIdentifer.AttributeName = "";
			this.toolbarsPanelContainer.PSWidgetIdentifer.AttributeType = "";
			this.toolbarsPanelContainer.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.toolbarsPanelContainer.Size = new System.Drawing.Size(554, 28);
			this.toolbarsPanelContainer.TabIndex = 2;
            this.toolbarsPanelContainer.UIOwnerName = null;
			// 
			// commandPanelContainer
			// 
			this.commandPanelContainer.CanBeClosed = true;
			this.commandPanelContainer.DisplayWarningBeforeClosing = false;
			this.commandPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commandPanelContainer.Location = new System.Drawing.Point(0, 337);
			this.commandPanelContainer.Margin = new System.Windows.Forms.Padding(0);
			this.commandPanelContainer.Name = "commandPanelContainer";
			this.commandPanelContainer.PanelContainerOwner = null;
			this.commandPanelContainer.PropertyObjectType = null;
			this.commandPanelContainer.PSBackColor.AttributeName = "";
			this.commandPanelContainer.PSBackColor.AttributeType = "";
			this.commandPanelContainer.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.commandPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.CommandPanel";
			this.commandPanelContainer.PSVisible.AttributeName = "";
			this.commandPanelContainer.PSVisible.AttributeType = "";
			this.commandPanelContainer.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.commandPanelContainer.PSWidgetIdentifer.AttributeName = "";
			this.commandPanelContainer.PSWidgetIdentifer.AttributeType = "";
			this.commandPanelContainer.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.commandPanelContainer.Size = new System.Drawing.Size(554, 108);
			this.commandPanelContainer.TabIndex = 3;
			this.commandPanelContainer.UIOwnerName = null;
			// 
			// statusBarPanelContainer
			// 
			this.statusBarPanelContainer.CanBeClosed = true;
			this.statusBarPanelContainer.DisplayWarningBeforeClosing = false;
			this.statusBarPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusBarPanelContainer.Location = new System.Drawing.Point(0, 445);
			this.statusBarPanelContainer.Margin = new System.Windows.Forms.Padding(0);
			this.statusBarPanelContainer.Name = "statusBarPanelContainer";
			this.statusBarPanelContainer.PanelContainerOwner = null;
			this.statusBarPanelContainer.PropertyObjectType = null;
			this.statusBarPanelContainer.PSBackColor.AttributeName = "";
			this.statusBarPanelContainer.PSBackColor.AttributeType = "";
			this.statusBarPanelContainer.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.statusBarPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.StatusBarPanel";
			this.statusBarPanelContainer.PSVisible.AttributeName = "";
			this.statusBarPanelContainer.PSVisible.AttributeType = "";
			this.statusBarPanelContainer.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.statusBarPanelContainer.PSWidgetIdentifer.AttributeName = "";
			this.statusBarPanelContainer.PSWidgetIdentifer.AttributeType = "";
			this.statusBarPanelContainer.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.statusBarPanelContainer.Size = new System.Drawing.Size(554, 25);
			this.statusBarPanelContainer.TabIndex = 4;
			this.statusBarPanelContainer.UIOwnerName = null;
            // 
            // topologyPanelContainer
            // 
            this.topologyPanelContainer.CanBeClosed = true;
            this.topologyPanelContainer.DisplayWarningBeforeClosing = false;
            this.topologyPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.topologyPanelContainer.Location = new System.Drawing.Point(0, 0);
            this.topologyPanelContainer.Margin = new System.Windows.Forms.Padding(0);
			this.topologyPanelContainer.Name = "topologyPanelContainer";
			this.topologyPanelContainer.PanelContainerOwner = null;
			this.topologyPanelContainer.PropertyObjectType = null;
			this.topologyPanelContainer.PSBackColor.AttributeName = "";
			this.topologyPanelContainer.PSBackColor.AttributeType = "";
			this.topologyPanelContainer.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.topologyPanelContainer.PSReferencedPanelId.identifierPanel = "CreateTopologyDialog";
			this.topologyPanelContainer.PSVisible.AttributeName = "";
			this.topologyPanelContainer.PSVisible.AttributeType = "";
			this.topologyPanelContainer.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.topologyPanelContainer.PSWidgetIdentifer.AttributeName = "";
			this.topologyPanelContainer.PSWidgetIdentifer.AttributeType = "";
			this.topologyPanelContainer.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
            this.topologyPanelContainer.Size = new System.Drawing.Size(554, 470);
            this.topologyPanelContainer.TabIndex = 1;
            this.topologyPanelContainer.UIOwnerName = null;
			this.topologyPanelContainer.VisibleChanged += new System.EventHandler(this.topologyPanelContainer_VisibleChanged);
            // Servo4DeviceView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.topologyPanelContainer);
			this.Controls.Add(this.mainLayout);
			this.DoubleBuffered = true;
			this.Name = "Servo4DeviceView";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
			this.Size = new System.Drawing.Size(554, 470);
			this.mainLayout.ResumeLayout(false);
			this.ResumeLayout(false);
        }

        private void InitializeComponent2()
        {
            this.SuspendLayout();
            // 
            // DeviceViewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(1024, 660);
            this.MinimumSize = new System.Drawing.Size(1024, 660);
            this.Name = "DeviceViewPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Unknown;
            this.Size = new System.Drawing.Size(1024, 660);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer tabsPanelContainer;
        private GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer identificationPanelContainer;
        private GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer toolbarsPanelContainer;
        private GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer commandPanelContainer;
        private GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer statusBarPanelContainer;
        private GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer topologyPanelContainer;
	}
}
