namespace ScopeGUI
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a node in the Device/DeviceParameter Tree.
    /// It hold an ID, a list of ParameterInfo and a list of IDeviceParameter CHILDREN.
    /// </summary>
    public class DeviceParameter : IDeviceParameter
    {
        #region Fields
        /// <summary>
        /// Encapsulates a Device/DeviceParameter node information.
        /// </summary>
        private readonly List<ParameterInfo> element;

        /// <summary>
        /// Store this DeviceParameter children.
        /// </summary>
        protected Dictionary<string, IDeviceParameter> childs;

        /// <summary>
        /// Store the parent of this IDeviceParameter.
        /// </summary>
        protected IDeviceParameter parent;

        /// <summary>
        /// Used to Identify each DeviceParameter.
        /// </summary>
        protected string id;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceParameter"/> class.
        /// Used to initilize an instance of DeviceParameter with ID and a list of ParameterInfo.
        /// </summary>
        /// <param name="theId">The Id.</param>
        /// <param name="theObject">The ParameterInfo List.</param>
        public DeviceParameter(string theId, List<ParameterInfo> theObject)
        {
            // The list is kept by reference, not copied, so later changes by the caller show
            // through Element.
            this.element = theObject;
            this.id = theId;
            this.parent = null;
            // A new node has no parent and no children; AddChild is the only place that sets
            // Parent.
            this.childs = new Dictionary<string, IDeviceParameter>();
        }

        #region Properties

        /// <summary>
        /// Gives access to the list of ParameterInfo.
        /// </summary>
        public List<ParameterInfo> Element
        {
            get { return this.element; }
        }
        
        /// <summary>
        /// Gives access to the id.
        /// </summary>
        public string Id
        {
            get { return this.id; }
        }

        /// <summary>
        /// Gives access to this IDeviceParameter parent.
        /// </summary>
        public IDeviceParameter Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Gives access to this IDeviceParameter child.
        /// </summary>
        /// <param name="theId">The id.</param>
        /// <returns>Return the IDeviceParameter instance. Null if the ID is not found in the childs dictionary.</returns>
        public IDeviceParameter GetChild(string theId)
        {
            // An unknown id gives null instead of the KeyNotFoundException the indexer would
            // throw.
            if (this.childs.ContainsKey(theId))
            {
                return this.childs[theId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gives access to this IDeviceParameter childs.
        /// </summary>
        /// <returns>Return this DeviceParameter childs data.</returns>
        public Dictionary<string, IDeviceParameter> GetChilds()
        {
            // The live dictionary is returned, so callers that add or remove here skip the Parent
            // bookkeeping of AddChild.
            return this.childs;
        }

        /// <summary>
        /// Set this IDeviceParameter childs.
        /// </summary>
        /// <param name="theObject">The IDeviceParameter child to add to this DeviceParameter.</param>
        /// <returns>Return true if the theObject has been added, else false.</returns>
        public bool AddChild(IDeviceParameter theObject)
        {
            // Ids must be unique among siblings; a duplicate is refused and its Parent is left
            // untouched.
            string id = theObject.Id;
            if (!this.childs.ContainsKey(id))
            {
                // Parent is set only once the id is known to be free, so a refused child keeps its
                // old parent.
                theObject.Parent = this;
                this.childs.Add(id, theObject);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Remove this IDeviceParameter child.
        /// </summary>
        /// <param name="theId">The id.</param>
        /// <returns>true if the item is successfully removed;  otherwise, false. This method also returns
        /// false if key was not found in the DeviceParameter childs dictionary.</returns>
        public bool RemoveChild(string theId)
        {
            // Removing does not clear the child's Parent, so a removed node still points back
            // here.
            return this.childs.Remove(theId);
        }

        /// <summary>
        /// Removes all child.
        /// </summary>
        public void RemoveAllChild()
        {
            // Each child is cleared depth first before this level is cleared, so no grandchild
            // stays reachable through a detached child.
            foreach (IDeviceParameter child in this.childs.Values)
            {
                if (child.GetChilds().Count > 0)
                {
                    // delete this child children
                    child.RemoveAllChild();
                    // Repeats the clear already done inside RemoveAllChild, so it has no further
                    // effect on a DeviceParameter child.
                    child.GetChilds().Clear();
                }
            }

            // Delete all child of this element
            this.childs.Clear();
        }
        #endregion
    }
}
