/*
 * Empty OK/Cancel dialog for the import function; its setup only sets font scaling, the name and
 * blank property-model bindings.
 */
namespace Servo4Import
{
	public class Servo4ImportFunctionDialog : global::GUILibraryInterfaces.DialogBox.PSDialogBoxStandard
	{
		private System.ComponentModel.IContainer components;

		public Servo4ImportFunctionDialog()
		{
			this.InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( null != this.components ) )
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DialogBoxStyle = global::GUILibraryInterfaces.DialogBox.DialogBoxStyle.OkCancel;
			this.Name = "Servo4ImportFunctionDialog";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.ResumeLayout( false );
		}
	}
}
