using System.ComponentModel;

namespace Servo4.OpModes
{
   partial class OpModePanel
   {
      private IContainer components = null;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }

         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.SuspendLayout();
         // 
         // OpModePanel
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Name = "OpModePanel";
         this.PSBackColor.AttributeName = "";
         this.PSBackColor.AttributeType = "";
         this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
         this.PSVisible.AttributeName = "";
         this.PSVisible.AttributeType = "";
         this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
         this.PSWidgetIdentifer.AttributeName = "";
         this.PSWidgetIdentifer.AttributeType = "";
         this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
         this.ResumeLayout(false);

      }
   }
}
