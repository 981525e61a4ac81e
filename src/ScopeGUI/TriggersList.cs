namespace ScopeGUI
{
    /// <summary>
    /// The list of the active trigger that a trigger parameter belongs to; the value is the index
    /// in TriggerList: 0 holds the normal or start conditions, 1 the stop conditions.
    /// </summary>
    public enum TriggersList
    {
        TriggersList = 0,
        SelectedStart = 0,
        SelectedStop = 1
    }
}
