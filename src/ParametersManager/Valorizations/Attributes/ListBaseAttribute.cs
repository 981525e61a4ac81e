/*
 * Abstract base for attributes holding a list, with item access, search and removal expressed
 * through strings and positions. Subclasses supply the storage and conversions.
 */
using System.Collections;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    public abstract class ListBaseAttribute : Attribute
    {
        /// <summary>
        /// Sentinel -1 available to subclasses for index lookups that find nothing.
        /// </summary>
        protected const int _ReturnCodeItemNotFound = -1;

        protected ListBaseAttribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(type, myId, asConstant, initialValue)
        {
        }

        public abstract int Count { get; }
        public abstract string GetItemAsString(int position);
        public abstract bool ContainsAsString(string value);
        public abstract int IndexOfAsString(string value);
        public abstract int IndexOfAsString(string value, int startIndex);
        public abstract IList AsList();
        public abstract void RemoveAt(int position);
    }
}
