using System; 
using System.Collections.Generic; 

namespace GroupHierarchyTools.Tools 
{
    /// <summary> 
    /// this class is the base implementation for hierarchy node data. 
    /// </summary> 
    public class HierarchyNodeDataBase : IHierarchyNodeData 
    {
        #region constants 
        /// <summary> name of the function used for selected state change. </summary> 
        protected const string _FunctionNameSelectedStateChanged = "SelectedStateChanged";

        /// <summary> name of the function name used for child add. </summary> 
        protected const string _FunctionNameAddChild = "AddChild"; 
        /// <summary> name of the function name used for child remove. </summary> 
        protected const string _FunctionNameRemoveChild = "RemoveChild"; 

        /// <summary>
        /// Parameter name and message formats for argument errors; nothing shown here uses them.
        /// </summary>
        protected const string _ParameterNameChild = "child"; 

        protected const string _ErrorMsgCanBeCalledFromThisOrParentOrChild = "{0}-{1} : this method can only be " + 
            "called from the object itself or its parent or its childs."; 

        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\"."; 
        protected const string _ErrorMsgChildAlreadyRegistered = "{0}-{1} : this child is already registered : " + 
            "\"{2}\"."; 

        protected const string _ErrorMsgChildDoesNotExists = "{0}-{1} : this child doesn't exists : \"{2}\".";

        #endregion constants 

        #region delegate type 
        /// <summary>
        /// this delegate is used to do notification when selected state change on a node.
        /// </summary> 
        public delegate void SelectedStateChangedHandler(IHierarchyNodeData changedElement, bool isSelected); 
        #endregion delegate type 

        #region Attributes 
        /// <summary> the type of the node. </summary> 
        private readonly HierarchyNodeType nodeType;

        /// <summary> the label for label id to display. </summary> 
        private string label; 

        /// <summary> indicate if the node is selected or not. </summary> 
        private bool isSelected; 

        /// <summary> the parent of the node. </summary> 
        private IHierarchyNodeData parent; 

        /// <summary> the childs. </summary> 
        private readonly List<IHierarchyNodeData> childs = new List<IHierarchyNodeData>(); 

        /// <summary> the selected childs. </summary> 
        private readonly List<IHierarchyNodeData> selectedChilds = new List<IHierarchyNodeData>(); 

        /// <summary> event notified when a selected state change on the node. </summary> 
        public event SelectedStateChangedHandler selectedStateChangedEvent; 
        #endregion Attributes 

        #region constructors 
        /// <summary> 
        /// class constructor. 
        /// </summary> 
        /// <param name="myNodeType"> type of the node. </param> 
        public HierarchyNodeDataBase(HierarchyNodeType myNodeType) {
            // The type is fixed at construction; the XML writer switches on it to choose the
            // element.
            nodeType = myNodeType;
        }
        #endregion constructors 

        #region properties 

        /// <summary> 
        /// this property set / get the label of the node. 
        /// </summary> 
        public string MyLabel { 
            get { return label; } 
            set { label = value; } 
        }

        /// <summary> 
        /// this property set / get the isSelected of the node. 
        /// </summary> 
        public bool IsSelected { 
            get { return isSelected; } 
            // Setting goes through the propagation logic instead of assigning the field, so
            // parents, children and listeners stay consistent.
            set { SelectedStateChanged(this, value); } 
        }
        
        /// <summary> 
        /// this property gives type of the hierarchy node. 
        /// </summary> 
        public HierarchyNodeType NodeType { 
            get { return nodeType; } 
        }
        
        /// <summary> 
        /// this property set / get the parent of the node. 
        /// </summary> 
        public IHierarchyNodeData Parent { 
            get { return parent; } 
            set { parent = value; } 
        }
        
        /// <summary> 
        /// this property gives read only access to the childs. 
        /// </summary> 
        public IList<IHierarchyNodeData> Childs { 
            get { return childs; } 
        }
        #endregion properties 

        #region methods 
        /// <summary> 
        /// this method add the child child to the childs. 
        /// </summary> 
        /// <param name="child"> the child to add. </param> 
        public void AddChild(IHierarchyNodeData child) {
            // A duplicate add is silently ignored.
            bool childAlreadyRegistered = Childs.Contains(child);
            if (!childAlreadyRegistered) {
                Childs.Add(child);
                // The parent must be set before the selection call below, because that call
                // accepts a notification only from the node itself, its parent or a registered
                // child.
                child.Parent = this;

                // Runs before selection is propagated, so a subclass can attach its tree node
                // before check states are synchronised.
                ChildAdded(child);

                // child can be notified through a call to the parent 
                SelectedStateChanged((HierarchyNodeDataBase)child, child.IsSelected);
            }
        }

        /// <summary>
        /// this method is called when a new child is added.
        /// </summary>
        /// <param name="child">the new added child.</param>
        protected virtual void ChildAdded(IHierarchyNodeData child) {
        }
        
        /// <summary> 
        /// this method remove a childs. 
        /// </summary> 
        /// <param name="child"> the child to remove. </param> 
        public void RemoveChild(IHierarchyNodeData child) {
            bool childAlreadyRegistered = Childs.Contains(child);
            if (childAlreadyRegistered) {
                // Unselecting first takes the child out of selectedChilds, so a parent whose last
                // selected child is removed becomes unselected. This also unselects the child and
                // all its descendants.
                SelectedStateChanged((HierarchyNodeDataBase)child, false);
                ChildRemoved(child);
                child.Parent = null;
                // The parent link is cleared before the list removal, while the child is still
                // registered.
                Childs.Remove(child);
            }
        }

        /// <summary>
        /// this method is called when a child is removed.
        /// </summary>
        /// <param name="child">the child removed.</param>
        protected virtual void ChildRemoved(IHierarchyNodeData child) {
        }
        
        /// <summary> 
        /// this method remove all childs. 
        /// </summary> 
        public void RemoveChilds() {
            // RemoveChild shrinks the list, so the first item is removed repeatedly instead of
            // indexing forward.
            while (Childs.Count > 0) {
                RemoveChild(Childs[0]);
            }
        }

        /// <summary> 
        /// this method notify the object of a selected state change. 
        /// </summary> 
        private void NotifySelectedStateChanged() {
            // Raised only after the field is updated, so handlers see the new state.
            if (selectedStateChangedEvent != null) {
                selectedStateChangedEvent(this, isSelected);
            }
        }

        /// <summary>
        /// this method is called when the selected state change for a node. 
        /// may be redefined in inherited class if it has an UI representation. 
        /// </summary>
        /// <param name="changeSourceElement">the node for which selected state has changed.</param>
        protected virtual void SelectedStateChanged(IHierarchyNodeData changeSourceElement) {
        }

        /// <summary>
        /// Order: store the state, let a subclass sync its UI, then raise the event.
        /// </summary>
        private void ChangeSelectedState(bool selectedState, IHierarchyNodeData changeSourceElement) {
            isSelected = selectedState;
            SelectedStateChanged(changeSourceElement);
            NotifySelectedStateChanged();
        }
        
        /// <summary> 
        /// this methode is used in order to notify a node that one of its childs is selected. 
        /// </summary> 
        /// <param name="changedNode"> the concerned node. </param> 
        /// <param name="selectedState"> the selected state. </param> 
        private void SelectedStateChanged(HierarchyNodeDataBase changedNode, bool selectedState) {
            // Core propagation. A change from this node or its parent moves down to every child; a
            // change from a child updates selectedChilds and may flip this node, which is then
            // reported up. A parent is selected exactly while at least one child is selected.
            if (changedNode == Parent || changedNode == this) {
                // parent change
                if (selectedState != IsSelected) {
                    // Only an actual change goes up to the parent, which stops the up-and-down
                    // recursion when states already agree.
                    ChangeSelectedState(selectedState, changedNode);
                    if (Parent != null && Parent is HierarchyNodeDataBase) {
                        ((HierarchyNodeDataBase)Parent).SelectedStateChanged(this, IsSelected);
                    }
                }

                // notify childs
                int childrenCount = childs.Count;
                // Children are notified even when this node's state did not change, so a
                // re-applied state still reaches a subtree that disagreed.
                for (int iChild = 0; iChild < childrenCount; iChild++) {
                    if (childs[iChild] is HierarchyNodeDataBase) {
                        ((HierarchyNodeDataBase)childs[iChild]).SelectedStateChanged(this, selectedState);
                    }
                }
            } else if (childs.Contains(changedNode)) {
                // child change
                bool childAlreadySelected = selectedChilds.Contains(changedNode);
                // selectedChilds holds each child at most once; adding or removing twice has no
                // effect.
                if (selectedState) {
                    if (!childAlreadySelected) {
                        selectedChilds.Add(changedNode);
                    }
                } else {
                    if (childAlreadySelected) {
                        selectedChilds.Remove(changedNode);
                    }
                }

                // Example: with two selected children, unselecting one leaves a count of 1 and the
                // parent stays selected; unselecting the second makes the count 0 and unselects
                // the parent.
                if (selectedChilds.Count == 0
                    && IsSelected) {
                    // no more selected child
                    ChangeSelectedState(false, changedNode);
                    if (Parent != null && Parent is HierarchyNodeDataBase) {
                        ((HierarchyNodeDataBase)Parent).SelectedStateChanged(this, IsSelected);
                    }
                } else if (selectedChilds.Count > 0
                    && !IsSelected) {
                    // at least one child selected
                    ChangeSelectedState(true, changedNode);
                    // The parent is told with this node as source, so it takes the child branch
                    // and recounts.
                    if (Parent != null && Parent is HierarchyNodeDataBase) {
                        ((HierarchyNodeDataBase)Parent).SelectedStateChanged(this, IsSelected);
                    }
                }
            }
        }
        #endregion methods 
    }
}
