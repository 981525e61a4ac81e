/*
 * Registers a custom cell model named "Servo4Register" on the grid when constructed. Answers two
 * capability queries, expand/collapse and search, from the inner grid's flags. Every other
 * property lookup goes to the base panel.
 */
using System.Windows.Forms;
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;
using ParametersManager.Valorizations.Attributes;
using System.ComponentModel;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.Common;
using static GUILibraryInterfaces.Common.PropertyModel;
using ExtGUILibrary.Panels;

namespace Servo4DeviceView.Grid
{
    class Servo4Grid : GridPanel
    {
         public Servo4Grid() : base()
        {
            this.Grid.RegisterCustomCellModel("Servo4Register", typeof(RegisterCustomCellModel));
        }
        
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // psGrid1
            // 
            this.psGrid1.PSText.AttributeName = "";
            this.psGrid1.PSText.AttributeType = "";
            this.psGrid1.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.PSNone;
            this.psGrid1.Size = new System.Drawing.Size(1732, 837);
            // 
            // Servo4Grid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "Servo4Grid";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.PSNone;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.PSNone;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.PSNone;
            this.Size = new System.Drawing.Size(1732, 837);
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).EndInit();
            this.ResumeLayout(false);

        }

        public override object GetPropertyValue(string propertyName)
        {
            // The base lookup runs for every name, including the two handled below. For those two,
            // its result is thrown away and replaced by the inner grid's flag.
            object result = base.GetPropertyValue(propertyName);
            switch (propertyName)
            {
                case "EXPAND_SUPPORTED":
                    result = psGrid1.CanExpandAndCollapse;
                    break;
                case "SEARCH_SUPPORTED":
                    result = psGrid1.CanSearch;
                    break;
            }
            return result;
        }
    }
}
