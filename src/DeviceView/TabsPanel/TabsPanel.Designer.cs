using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.BaseClassContainer;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using DeviceViewSynchronizationStatusPanel;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        private System.ComponentModel.IContainer components;
        private TabControl tabControl;
        private SynchronizationStatusPanel synchronizationStatusPanel1;
        private TableLayoutPanelAdv tableLayoutPanel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanelAdv();
            this.tabControl = new TabControl();
            this.synchronizationStatusPanel1 = new SynchronizationStatusPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.tabControl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.synchronizationStatusPanel1, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(835, 500);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // tabControl
            // 
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.ItemSize = new Size(0, 28);
            this.tabControl.Location = new Point(3, 29);
            this.tabControl.MinimumSize = new Size(200, 100);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(829, 468);
            this.tabControl.SizeMode = TabSizeMode.Fixed;
            this.tabControl.TabIndex = 0;
            // 
            // synchronizationStatusPanel1
            // 
            this.synchronizationStatusPanel1.AutoSize = true;
            this.synchronizationStatusPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.synchronizationStatusPanel1.BackColor = SystemColors.Control;
            this.synchronizationStatusPanel1.CanBeClosed = true;
            this.synchronizationStatusPanel1.DisplayWarningBeforeClosing = false;
            this.synchronizationStatusPanel1.Dock = DockStyle.Fill;
            this.synchronizationStatusPanel1.Location = new Point(3, 0);
            this.synchronizationStatusPanel1.Margin = new Padding(3, 0, 6, 0);
            this.synchronizationStatusPanel1.MinimumSize = new Size(0, 28);
            this.synchronizationStatusPanel1.Name = "synchronizationStatusPanel1";
            this.synchronizationStatusPanel1.PanelContainerOwner = null;
            this.synchronizationStatusPanel1.PropertyObjectType = null;
            this.synchronizationStatusPanel1.PSBackColor.AttributeName = "";
            this.synchronizationStatusPanel1.PSBackColor.AttributeType = "";
            this.synchronizationStatusPanel1.PSBackColor.Operation = default(OperationValue);
            this.synchronizationStatusPanel1.PSVisible.AttributeName = "";
            this.synchronizationStatusPanel1.PSVisible.AttributeType = "";
            this.synchronizationStatusPanel1.PSVisible.Operation = default(OperationValue);
            this.synchronizationStatusPanel1.PSWidgetIdentifer.AttributeName = "";
            this.synchronizationStatusPanel1.PSWidgetIdentifer.AttributeType = "";
            this.synchronizationStatusPanel1.PSWidgetIdentifer.Operation = default(OperationValue);
            this.synchronizationStatusPanel1.Size = new Size(826, 28);
            this.synchronizationStatusPanel1.TabIndex = 1;
            // 
            // TabsPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimumSize = new Size(300, 100);
            this.Name = "TabsPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.Size = new Size(835, 500);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
