using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
    /// <summary>
    /// Event arguments containing node area which its value or style is changed
    /// </summary>
    internal sealed class AreaChangedEventArgs : EventArgs
    {
        #region Constructor
        /// <summary>
        /// Carries the area itself, so handlers can tell which of a node's areas changed.
        /// </summary>
        public AreaChangedEventArgs(NodeArea area)
        {
            Area = area;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The NodeArea, of a node, that its value or style has changed
        /// </summary>
        public NodeArea Area { get; private set; }
        #endregion
    }
}
