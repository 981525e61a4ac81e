namespace ScopeGUI.tools {
    /// <summary>
    /// Raised after all the children of a tree element are removed.
    /// </summary>
    public delegate void AllChildsRemoved(ITreeElement parent);
}
