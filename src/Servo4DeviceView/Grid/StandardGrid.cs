/*
 * Builds the designer layout on construction and hands the base panel the designer-created
 * Servo4Grid through the GridPanel override.
 */
using System.Windows.Forms;
using GUILibraryInterfaces;
using static GUILibraryInterfaces.Common.PropertyModel;
using Servo4DeviceView.Grid;

namespace Servo4DeviceView.Grid
{
    internal partial class StandardGrid
    {
        /// <summary>
        /// Default contructor
        /// </summary>
        public StandardGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the main grid panel
        /// </summary>
        protected override Servo4Grid GridPanel
        {
            get
            {
                // This field is assigned only in InitializeComponent, which the constructor calls
                // first.
                return gridPanelInitialWizard;
            }
        }
    }
}
