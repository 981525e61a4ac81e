/*
 * Builds a Windows Forms panel with a segment display, a plain panel and a picture box, and sets
 * the display's look and bindings before adding all three.
 */
using GUILibrary.Controls.Monitoring;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy;
using static GUILibraryInterfaces.Common.PropertyModel;

namespace GeneratedPanels
{
   /// <summary>
   /// Panel showing one bound servo value on an eleven-digit seven-segment display; values start
   /// with Get bindings and no attribute names.
   /// </summary>
   public class Servo3DigitalDisplay : PanelContainer
   {
      /// <summary>
      /// Starts with the fixed text "456F" and the unit caption "Unit".
      /// </summary>
      private PSDigitalDisplay psDigitalDisplay1;
      private System.Windows.Forms.Panel panel1; 
      private System.Windows.Forms.PictureBox pictureBox1;

      public Servo3DigitalDisplay()
      {
          // All three child fields stay null until this call returns.
          InitializeComponent();
      }


      /// <summary>
      /// ApplyResources runs before Controls.Add, so resource layout is set before the children
      /// join the panel.
      /// </summary>
      private void InitializeComponent()
      {
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Servo3DigitalDisplay));
          this.psDigitalDisplay1 = new GUILibrary.Controls.Monitoring.PSDigitalDisplay();
          this.panel1 = new System.Windows.Forms.Panel();
          this.pictureBox1 = new System.Windows.Forms.PictureBox();
          this.SuspendLayout();
          // 
          // psDigitalDisplay1
          // 
          this.psDigitalDisplay1.BackColor = System.Drawing.Color.Maroon;
          this.psDigitalDisplay1.BottomZoneHeight = 20;
          this.psDigitalDisplay1.CaptionUnit = "Unit";
          this.psDigitalDisplay1.Cursor = System.Windows.Forms.Cursors.Arrow;
          resources.ApplyResources(this.psDigitalDisplay1, "psDigitalDisplay1");
          this.psDigitalDisplay1.InterZoneWidth = 3;
          this.psDigitalDisplay1.Name = "psDigitalDisplay1";
          this.psDigitalDisplay1.NbDigit = ((byte)(11));
          this.psDigitalDisplay1.PropertyObjectType = null;
          this.psDigitalDisplay1.PSUnitCaption.AttributeName = null;
          this.psDigitalDisplay1.PSUnitCaption.AttributeType = null;
          this.psDigitalDisplay1.PSUnitCaption.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Get;
          this.psDigitalDisplay1.PSValue.AttributeName = null;
          this.psDigitalDisplay1.PSValue.AttributeType = null;
          this.psDigitalDisplay1.PSValue.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Get;
          this.psDigitalDisplay1.SegmentColor = System.Drawing.Color.Red;
          this.psDigitalDisplay1.SegmentDrawMode = GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy.DrawDigitMode.Seven;
          this.psDigitalDisplay1.SegmentInactiveAlpha = 30;
          this.psDigitalDisplay1.SegmentSpaceWidth = 2;
          this.psDigitalDisplay1.SegmentThickness = 3;
          this.psDigitalDisplay1.TopZoneHeight = 20;
          this.psDigitalDisplay1.Value = "456F";
          // 
          // panel1
          // 
          resources.ApplyResources(this.panel1, "panel1");
          this.panel1.Name = "panel1";
          // 
          // pictureBox1
          // 
          resources.ApplyResources(this.pictureBox1, "pictureBox1");
          this.pictureBox1.Name = "pictureBox1";
          this.pictureBox1.TabStop = false;
          // 
          // Servo3DigitalDisplay
          // 
          resources.ApplyResources(this, "$this");
          this.Controls.Add(this.psDigitalDisplay1);
          this.Controls.Add(this.panel1);
          this.Controls.Add(this.pictureBox1);
          this.Name = "Servo3DigitalDisplay";
          this.PSBackColor.AttributeName = null;
          this.PSBackColor.AttributeType = null;
          this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Get;
          this.PSVisible.AttributeName = null;
          this.PSVisible.AttributeType = null;
          this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Get;
          this.PSWidgetIdentifer.AttributeName = null;
          this.PSWidgetIdentifer.AttributeType = null;
          this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Get;
          this.ResumeLayout(false);
      }
   }
}
