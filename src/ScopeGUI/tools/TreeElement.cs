/*
 * A tree node that holds one payload object with its id and keeps its children in a dictionary
 * keyed by id. Adding and removing children raises paired before and after events around each
 * dictionary change, and adding also sets the child's parent link. Clearing works recursively
 * through descendants that have children of their own.
 */
using System.Collections.Generic;

namespace ScopeGUI.tools {
    public class TreeElement : ITreeElement {
        protected Dictionary<string, ITreeElement> childs;
        protected object element;
        protected ITreeElement parent;
        /// <summary>
        /// Set only through SetElement; the Element setter leaves it unchanged.
        /// </summary>
        protected string id;
        
        public event BeforeChildAdded OnBeforeChildAdded;
        public event BeforeChildRemoved OnBeforeChildRemoved;
        public event BeforeAllChildsRemoved OnBeforeAllChildsRemoved;
        public event ChildAdded OnChildAdded;
        public event ChildRemoved OnChildRemoved;
        public event AllChildsRemoved OnAllChildsRemoved;

        public TreeElement() {
            childs = new Dictionary<string, ITreeElement>();
        }

        #region GetSet

        public string Id {
            get { return id; }
        }

        public ITreeElement Parent {
            get { return parent; }

            set { parent = value; }
        }

        public object Element {
            get { return element; }

            set { element = value; }
        }

        public void SetElement(string elementId, object elementObj) {
            element = elementObj;
            id = elementId;
        }
        
        #endregion

        public ITreeElement GetChild(string elementId) {
            ITreeElement child = null;

            // An unknown id returns null rather than throwing.
            if (childs.ContainsKey(elementId)) {
                child = childs[elementId];
            }

            return child;
        }

        public IDictionary<string, ITreeElement> GetChilds()
        {
            // Returns the live dictionary, so changes made through it raise none of the events.
            return childs;
        }

        public bool AddChild(string elementId, ITreeElement treeElement) {
            bool rtn = false;

            // A duplicate id returns false and leaves both the tree and the offered element
            // untouched, including its parent.
            if (!childs.ContainsKey(elementId)) {
                // The parent link is set before the before-add event, so handlers already see the
                // child attached to this node.
                treeElement.Parent = this;

                if (OnBeforeChildAdded != null) {
                    OnBeforeChildAdded(this, treeElement);
                }

                childs.Add(elementId, treeElement);
                rtn = true;

                if (OnChildAdded != null) {
                    // The after-add event gets the id, not the element.
                    OnChildAdded(this, elementId);
                }
            }

            return rtn;
        }

        public bool RemoveChild(string elementId) {
            bool rtn = false;

            if (childs.ContainsKey(elementId)) {
                if (OnBeforeChildRemoved != null) {
                    ITreeElement child = childs[elementId];
                    // The before-remove event gets the child itself while it is still in the
                    // dictionary; the after-remove event only gets its id.
                    OnBeforeChildRemoved(this, child);
                }
                
                rtn = childs.Remove(elementId);

                if (OnChildRemoved != null) {
                    OnChildRemoved(this, elementId);
                }
            }

            return rtn;
        }

        public void RemoveAllChilds() {
            if (OnBeforeAllChildsRemoved != null) {
                OnBeforeAllChildsRemoved(this);
            }

            // Children with their own children are cleared recursively, which raises their
            // all-removed events. Leaf children raise nothing, and no per-child removal events
            // fire.
            foreach (ITreeElement child in childs.Values) {
                if (child.GetChilds().Count > 0) {
                    child.RemoveAllChilds();
                    child.GetChilds().Clear();
                }
            }

            childs.Clear();

            if (OnAllChildsRemoved != null) {
                OnAllChildsRemoved(this);
            }
        }
    }
}
