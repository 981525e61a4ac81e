namespace ScopeGUI.tools {
    /// <summary>
    /// Raised after a child is added to a tree element.
    /// </summary>
    public delegate void ChildAdded(ITreeElement parent, string childId);
}
