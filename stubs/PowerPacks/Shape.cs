// Stands in for the VisualBasic PowerPacks Shape (not served by NuGet): a named figure that its ShapeContainer paints.
using System.Drawing;

namespace Microsoft.VisualBasic.PowerPacks
{
    public abstract class Shape
    {
        public string Name { get; set; }

        /// <summary>Draws the shape, in the container's coordinates, with the given pen.</summary>
        internal abstract void Draw(Graphics graphics, Pen pen);
    }
}
