// Stands in for Syncfusion's TreeNodeAdvStyleInfo and StyleNamePair: a named base style of a TreeViewAdv's nodes, kept for the designer.
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvStyleInfo
    {
        public bool EnsureDefaultOptionedChild { get; set; }
    }

    public class StyleNamePair
    {
        public StyleNamePair(string name, TreeNodeAdvStyleInfo style)
        {
            Name = name;
            Style = style;
        }

        public string Name { get; }

        public TreeNodeAdvStyleInfo Style { get; }
    }

    public class StyleNamePairCollection : List<StyleNamePair>
    {
    }
}
