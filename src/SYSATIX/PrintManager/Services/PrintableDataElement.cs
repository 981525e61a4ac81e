/*
 * Models a node in a tree of printable data whose selection state spreads in both directions.
 * Selecting or deselecting a node pushes that state to all of its children, while a parent becomes
 * selected as soon as one child is selected and deselected once none is. Each node belongs to a
 * PrintableDataSet whose MyDataToPrintManager resolves titles and loses the ids of PrintableData
 * nodes when a subtree is removed or replaced. Subclasses can hook ReactToSelectedStateChange, and
 * listeners receive selectedStateChangedEvent after each actual state change.
 */
using System;
using System.Collections.Generic;

namespace SYSATIX.PrintManager.Services
{
    public class PrintableDataElement
    {
        public delegate void SelectedStateChangedHandler(PrintableDataElement changedElement, bool isSelected);
        /// <summary>
        /// Raised only when isSelected actually changes, always after ReactToSelectedStateChange
        /// and with the new value.
        /// </summary>
        public event SelectedStateChangedHandler selectedStateChangedEvent;


        protected const String _FunctionNamePrintableDataElement = "PrintableDataElement";
        protected const String _FunctionNameAddChild = "AddChild";
        protected const String _FunctionNameInsertChild = "InsertChild";
        protected const String _FunctionNameReplaceChild = "ReplaceChild";
        protected const String _FunctionNameRemoveChild = "RemoveChild";
        protected const String _FunctionNameElementSelectedStateChanged = "ElementSelectedStateChanged";

        protected const String _ParameterNameMyId = "myId";
        protected const String _ParameterNameMyTitleId = "myTitleId";
        protected const String _ParameterNameMyOwner = "myOwner";
        protected const String _ParameterNameChild = "child";
        protected const String _ParameterNameOldChild = "oldChild";
        protected const String _ParameterNameNewChild = "newChild";
        protected const String _ParameterNameIndex = "index";

        protected const String _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const String _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";
        protected const String _ErrorMsgChildAlreadyRegistered = "{0}-{1} : this child is already registered : \"{2}\".";
        protected const String _ErrorMsgChildDoesNotExists = "{0}-{1} : this child doesn't exists : \"{2}\".";
        protected const String _ErrorMsgCanBeCalledFromThisOrParentOrChild = "{0}-{1} : this method can only be called from the object itself or its parent or its childs.";
        protected const string _ErrorMsgParameterHasAnInvalidValue = "{0}-{1} : this parameter has an invalid value : \"{2}\" = \"{3}\".";

        private readonly String id;
        public String Id { get { return id; } }

        private readonly String titleId;
        /// <summary>
        /// Each read asks the owner's data-to-print manager, so the title is resolved at call time
        /// rather than stored, and an element with a null owner cannot supply one.
        /// </summary>
        public String Title { get { return owner.MyDataToPrintManager.GetDataToPrintTitle(titleId); } }

        private readonly PrintableDataSet owner;
        public PrintableDataSet Owner { get { return owner; } }

        private PrintableDataElement parent;
        public PrintableDataElement Parent { get { return parent; } }

        private Boolean isEnabled;
        public Boolean IsEnabled { get { return isEnabled; } set { isEnabled = value; } }

        private readonly List<PrintableDataElement> childs = new List<PrintableDataElement>();
        /// <summary>
        /// Returns a read-only view of the list, so callers cannot add or remove children through
        /// it but still see later changes made by AddChild, RemoveChild and the others.
        /// </summary>
        public IList<PrintableDataElement> Childs { get { return childs.AsReadOnly(); } }

        /// <summary>
        /// Tracks which direct children are currently selected; its count decides whether this node
        /// itself counts as selected.
        /// </summary>
        private readonly List<PrintableDataElement> selectedChilds = new List<PrintableDataElement>();

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            // Every assignment goes through ElementSelectedStateChanged as a change made by this
            // node, so the parent and the children are updated; assigning the current value still
            // pushes it down to all children.
            set
            {
                ElementSelectedStateChanged(this, value);
            }
        }

        protected virtual void ReactToSelectedStateChange(PrintableDataElement changeSourceElement)
        {
            // don't do anything
        }

        public PrintableDataElement(String myId, String myTitleId, PrintableDataSet myOwner)
        {
            id = myId;
            titleId = myTitleId;
            owner = myOwner;
        }

        /// <summary>
        /// After linking the child, it is handled as a child report, so this node follows the
        /// child's state. Example: a selected node with no selected children gains an unselected
        /// child, the selected-children count is 0, and the node becomes deselected.
        /// </summary>
        public void AddChild(PrintableDataElement child)
        {
            Boolean childAlreadyExists = childs.Contains(child);

            if (childAlreadyExists == false)
            {
                childs.Add(child);
                child.parent = this;
                ElementSelectedStateChanged(child, child.IsSelected);
            }
        }

        /// <summary>
        /// An index outside the list makes Insert throw before the parent is set or any state
        /// changes.
        /// </summary>
        public void InsertChild(PrintableDataElement child, int index)
        {
            Boolean childAlreadyExists = childs.Contains(child);

            if (childAlreadyExists == false)
            {
                childs.Insert(index, child);
                child.parent = this;
                ElementSelectedStateChanged(child, child.IsSelected);
            }
        }

        /// <summary>
        /// Removes the element's own id if it is PrintableData, then walks the children. A
        /// PrintableData child has its id removed and its own children are not visited; any other
        /// child that has children is handled recursively.
        /// </summary>
        private void RemovePrintableDataIds(PrintableDataElement printableDataElement)
        {
            if (printableDataElement is PrintableData && printableDataElement.owner != null)
            {
                printableDataElement.owner.MyDataToPrintManager.RemoveDataToPrintId(printableDataElement.id);
            }

            foreach (PrintableDataElement childToFullyRemove in printableDataElement.childs)
            {
                if (childToFullyRemove is PrintableData)
                {
                    if (childToFullyRemove.owner != null)
                    {
                        childToFullyRemove.owner.MyDataToPrintManager.RemoveDataToPrintId(childToFullyRemove.id);
                    }
                    continue;
                }

                if (childToFullyRemove.childs.Count > 0)
                {
                    RemovePrintableDataIds(childToFullyRemove);
                }
            }
        }

        /// <summary>
        /// If oldChild is not found, nothing happens and newChild is ignored.
        /// </summary>
        public void ReplaceChild(PrintableDataElement oldChild, PrintableDataElement newChild)
        {
            int index = childs.IndexOf(oldChild);
            if (index >= 0)
            {
                // The old child is deselected while its parent is still set, so its report reaches
                // this node and drops it from selectedChilds; clearing the parent first would
                // leave a stale entry.
                oldChild.ElementSelectedStateChanged(this, false);
                oldChild.parent = null;
                RemovePrintableDataIds(oldChild);
                
                childs[index] = newChild;
                newChild.parent = this;
                ElementSelectedStateChanged(newChild, newChild.IsSelected);
            }
        }

        /// <summary>
        /// Uses the same order as ReplaceChild: deselect while still linked, unlink, remove the
        /// data ids, then drop it from the list.
        /// </summary>
        public void RemoveChild(PrintableDataElement child)
        {
            Boolean childExists = childs.Contains(child);
            if (childExists == true)
            {
                child.ElementSelectedStateChanged(this, false);
                child.parent = null;
                RemovePrintableDataIds(child);
                childs.Remove(child);
            }
        }

        private void NotifySelectedStateChange()
        {
            if (selectedStateChangedEvent != null)
            {
                selectedStateChangedEvent(this, isSelected);
            }
        }

        /// <summary>
        /// The field is set first so that the subclass hook and the event handlers both read the
        /// new value.
        /// </summary>
        private void ChangeSelectedState(bool selectedState, PrintableDataElement changeSourceElement)
        {
            isSelected = selectedState;
            ReactToSelectedStateChange(changeSourceElement);
            NotifySelectedStateChange();
        }

        /// <summary>
        /// A change made by this node or pushed down by the parent updates this node, tells the
        /// parent, and then pushes the state down to every child. A report from a child only
        /// updates selectedChilds and this node's own state. Reports from any other element are
        /// ignored.
        /// </summary>
        private void ElementSelectedStateChanged(PrintableDataElement changedElement, bool selectedState)
        {
            Boolean isMine = changedElement == this;
            Boolean isParent = changedElement == parent;

            if (isMine == true || isParent == true)
            {
                if (selectedState != isSelected)
                {
                    ChangeSelectedState(selectedState, changedElement);
                    if (parent != null)
                    {
                        // The parent receives this node as a child report, which updates its
                        // selectedChilds and may change its own state in turn.
                        parent.ElementSelectedStateChanged(this, isSelected);
                    }
                }

                int childCount = childs.Count;

                for (int childIndex = 0; childIndex < childCount; childIndex++)
                {
                    // The push happens even when this node's state did not change, so the children
                    // are brought in line with selectedState every time.
                    childs[childIndex].ElementSelectedStateChanged(this, selectedState);
                }
            }
            else
            {
                Boolean isChild = childs.Contains(changedElement);
                if (isChild == true)
                {
                    Boolean childIsSelected = selectedChilds.Contains(changedElement);

                    if (selectedState == true)
                    {
                        if (childIsSelected == false)
                        {
                            selectedChilds.Add(changedElement);
                        }
                    }
                    else
                    {
                        if (childIsSelected == true)
                        {
                            selectedChilds.Remove(changedElement);
                        }
                    }

                    // Example: parent P has selected children A and B. Deselecting A leaves [B],
                    // so P stays selected; deselecting B then leaves an empty list, so P turns
                    // unselected and reports upward.
                    if (selectedChilds.Count == 0)
                    {
                        if (isSelected == true)
                        {
                            ChangeSelectedState(false, changedElement);
                            if (parent != null)
                            {
                                parent.ElementSelectedStateChanged(this, isSelected);
                            }
                        }
                    }
                    else
                    {
                        if (isSelected == false)
                        {
                            ChangeSelectedState(true, changedElement);
                            if (parent != null)
                            {
                                parent.ElementSelectedStateChanged(this, isSelected);
                            }
                        }
                    }
                }
            }
        }
    }
}
