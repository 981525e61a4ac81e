/*
 * Holds an active image, an inactive image and a parent DataTable, fixed at construction and
 * exposed through read-only properties.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
    public sealed class FilterHeaderSetting
    {
        /// <summary>
        /// Because this is a public const, its text is copied into every assembly compiled against
        /// it, so changing it means rebuilding those assemblies.
        /// </summary>
        public const string _ALL_VALUE = "<...>";

        private DataTable m_parentDataTable;
        private Image m_imgActive;
        private Image m_imgInactive;

        /// <summary>
        /// References are stored as given, and null is accepted for any argument.
        /// </summary>
        public FilterHeaderSetting(Image imgActive, Image imgInactive, DataTable parentDataTable)
        {
            this.m_imgActive = imgActive;
            this.m_imgInactive = imgInactive;
            this.m_parentDataTable = parentDataTable;
        }


        public Image ActiveImage
        {
            get
            {
                return m_imgActive;
            }
        }

        public Image InactiveImage
        {
            get
            {
                return m_imgInactive;
            }
        }

        public DataTable ParentDataTable
        {
            get
            {
                return m_parentDataTable;
            }
        }
    }
}
