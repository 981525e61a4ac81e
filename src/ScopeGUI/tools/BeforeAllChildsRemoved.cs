namespace ScopeGUI.tools {
    /// <summary>
    /// Raised before all the children of a tree element are removed.
    /// </summary>
    public delegate void BeforeAllChildsRemoved(ITreeElement parent);
}
