// Stands in for Syncfusion's GridCellModelBase: a named kind of cell that makes one renderer per grid control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Syncfusion.Windows.Forms.Grid
{
    [Serializable]
    public abstract class GridCellModelBase
    {
        [NonSerialized]
        private Dictionary<GridControlBase, GridCellRendererBase> renderers;
        [NonSerialized]
        private readonly GridModel grid;

        protected GridCellModelBase(GridModel grid)
        {
            this.grid = grid;
        }

        protected GridCellModelBase(SerializationInfo info, StreamingContext context)
        {
        }

        public GridModel Grid
        {
            get { return grid; }
        }

        /// <summary>The size of one cell button; its width is the width the buttons take from the cell.</summary>
        public Size ButtonBarSize { get; set; } = new Size(16, 16);

        public abstract GridCellRendererBase CreateRenderer(GridControlBase control);

        internal GridCellRendererBase GetRenderer(GridControlBase control)
        {
            if (renderers == null)
                renderers = new Dictionary<GridControlBase, GridCellRendererBase>();
            GridCellRendererBase renderer;
            if (!renderers.TryGetValue(control, out renderer))
            {
                renderer = CreateRenderer(control);
                renderers.Add(control, renderer);
            }
            return renderer;
        }
    }
}
