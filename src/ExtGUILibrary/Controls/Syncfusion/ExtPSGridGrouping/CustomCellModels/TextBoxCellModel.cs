/*
 * A grid text box cell model that differs from its base only in the renderer it builds: each cell
 * of this type is drawn and edited by a TextBoxCellRenderer bound to this model.
 */
using System;
using Syncfusion.Windows.Forms.Grid;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    [Serializable]
    internal sealed class TextBoxCellModel : GridTextBoxCellModel
    {
        #region Constructors
        /// <summary>
        /// Deserialization constructor; it passes the stored state to the base model.
        /// </summary>
        public TextBoxCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public TextBoxCellModel(GridModel grid)
            : base(grid)
        {
        }
        #endregion

        #region CreateRenderer
        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new TextBoxCellRenderer(control, this);
        }
        #endregion
    }
}
