using System.Collections.Generic;

namespace ScopeGUI.tools {
    /// <summary>
    /// A node of a tree whose children are keyed by id, with events on each change of its children.
    /// </summary>
    public interface ITreeElement {
        event BeforeChildAdded OnBeforeChildAdded;
        event BeforeChildRemoved OnBeforeChildRemoved;
        event BeforeAllChildsRemoved OnBeforeAllChildsRemoved;
        event ChildAdded OnChildAdded;
        event ChildRemoved OnChildRemoved;
        event AllChildsRemoved OnAllChildsRemoved;

        string Id { get; }

        ITreeElement Parent { get; set; }

        object Element { get; set; }

        void SetElement(string elementId, object elementObj);

        ITreeElement GetChild(string elementId);

        IDictionary<string, ITreeElement> GetChilds();

        bool AddChild(string elementId, ITreeElement treeElement);

        bool RemoveChild(string elementId);

        void RemoveAllChilds();
    }
}
