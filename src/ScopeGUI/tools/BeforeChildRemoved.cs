namespace ScopeGUI.tools {
    /// <summary>
    /// Raised before a child is removed from a tree element.
    /// </summary>
    public delegate void BeforeChildRemoved(ITreeElement parent, ITreeElement child);
}
