using System;

using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// Tells the handlers which state of a cell changes (selected, edited, read-only), its new
    /// value and the edited attribute; a handler of the "before" event can cancel the change.
    /// </summary>
    public sealed class StateTransitionEventArgs : EventArgs
    {
        public StateTransitionEventArgs(CellStates cellState, bool stateValue, CellStates cellCurrentState, IExtendedAttribute attribute)
        {
            CellState = cellState;
            StateValue = stateValue;
            CellCurrentState = cellCurrentState;
            Attribute = attribute;
        }

        /// <summary>
        /// The state that changes
        /// </summary>
        public CellStates CellState { get; private set; }

        /// <summary>
        /// True when the cell enters the state, false when it leaves it
        /// </summary>
        public bool StateValue { get; private set; }

        /// <summary>
        /// All the states of the cell: the old ones before the transition, the new ones after
        /// </summary>
        public CellStates CellCurrentState { get; private set; }

        /// <summary>
        /// Edit attribute of the cell
        /// </summary>
        public IExtendedAttribute Attribute { get; private set; }

        public bool Cancel { get; set; }
    }
}
