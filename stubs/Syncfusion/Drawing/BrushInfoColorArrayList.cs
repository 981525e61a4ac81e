// Stands in for Syncfusion's BrushInfoColorArrayList: the ordered colours of a gradient BrushInfo.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Syncfusion.Drawing
{
    [Serializable]
    public class BrushInfoColorArrayList : List<Color>
    {
        public BrushInfoColorArrayList(Color[] colors) : base(colors)
        {
        }
    }
}
