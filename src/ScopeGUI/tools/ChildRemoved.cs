namespace ScopeGUI.tools {
    /// <summary>
    /// Raised after a child is removed from a tree element.
    /// </summary>
    public delegate void ChildRemoved(ITreeElement parent, string childId);
}
