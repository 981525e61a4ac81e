using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;

namespace GUILibraryInterfaces.DialogBox
{
	partial class PSDialogBoxStandard
	{
		private System.ComponentModel.IContainer components;
		private CommandBar commandBar;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSDialogBoxStandard));
			this.commandBar = new CommandBar();
			this.SuspendLayout();
			// 
			// commandBar
			// 
			this.commandBar.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.OkCancelHelp;
			resources.ApplyResources(this.commandBar, "commandBar");
			this.commandBar.Name = "commandBar";
			// 
			// PSDialogBoxStandard
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.commandBar);
			this.Name = "PSDialogBoxStandard";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
	}
}
