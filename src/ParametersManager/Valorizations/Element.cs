/*
 * Base node of the valorization tree: an id fixed at construction, a parent link, and a path
 * rebuilt by UpdatePathes on every read. Tree-wide state such as IsRootUpdated and PMId is read by
 * walking up through the parents.
 */
using System;

namespace ParametersManager.Valorizations
{
    public class Element : IElement
    {
        private IElement parent;
        private bool isRootUpdated = false;
        /// <summary>
        /// Cette propri?t? est officielement usitliser entre 2 tns, cependant si elle est utilis
        /// sur un element, elle sera delegate sur la racine. POur le moment, il n'eiste pas de
        /// methode sur tree element pour retourner la racine.
        /// </summary>
        public bool IsRootUpdated
        {
            get
            {
                // A node with a parent reports the root's flag. The setter writes only this node's
                // own flag, which is read only while the node has no parent.
                if (parent != null)
                {
                    return this.Parent.IsRootUpdated;
                }
                else
                {
                    return isRootUpdated;
                }
            }
            set
            {
                isRootUpdated = value;
            }
        }

        private readonly string id = String.Empty;

        public Element(string myId)
        {
            this.id = myId;
        }

        public string Id
        {
            get
            {
                string result;
                lock (id)
                {
                    result = id;
                }
                return result;
            }
        }

        #region IElement Members

        virtual public IElement GetChild(string childPath)
        {
            return null;
        }

        public string Path
        {
            get
            {
                // Not cached: each read rebuilds the path, so a change of parent shows at once.
                return UpdatePathes();
            }
        }

        public virtual string PMId
        {
            get
            {
                string result;
                lock (this)
                {
                    // Each level delegates to its parent; the setter discards its value.
                    result=parent.PMId;
                }
                return result;
            }
            set { }
        }

        /// <summary>
        /// Returns an empty path by default; Attribute overrides it to build its path from the
        /// parent's.
        /// </summary>
        virtual public string UpdatePathes()
        {
            return String.Empty;
        }

        #endregion

        #region ITreeElement Members

        public IElement Parent
        {
            get
            {
                IElement result;
                lock (this)
                {
                    result= parent;
                }
                return result;
            }
            set
            {
                lock (this)
                {
                    parent = value;
                }
            }
        }
        #endregion
    }
}
