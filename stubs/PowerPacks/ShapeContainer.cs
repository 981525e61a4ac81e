// Stands in for the VisualBasic PowerPacks ShapeContainer (not served by NuGet): a control that paints its shapes in its fore colour.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    public class ShapeContainer : Control
    {
        private readonly List<Shape> shapes = new List<Shape>();

        public List<Shape> Shapes
        {
            get { return shapes; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(ForeColor))
            {
                foreach (var shape in shapes)
                {
                    shape.Draw(e.Graphics, pen);
                }
            }
        }
    }
}
