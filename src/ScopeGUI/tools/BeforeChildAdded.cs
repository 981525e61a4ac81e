namespace ScopeGUI.tools {
    /// <summary>
    /// Raised before a child is added to a tree element; the child's parent is already set.
    /// </summary>
    public delegate void BeforeChildAdded(ITreeElement parent, ITreeElement child);
}
