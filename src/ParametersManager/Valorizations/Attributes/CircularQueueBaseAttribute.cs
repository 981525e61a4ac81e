/*
 * Holds default delimiter strings for circular queue values, plus an abstract attribute base that
 * adds a Clear operation taking a sender and a not-found return code for its subclasses.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    public class CircularQueueBaseAttributeConstants
    {
        /// <summary>
        /// These constants are internal, so only this assembly can read these defaults even though
        /// the class is public.
        /// </summary>
        internal const string _CircularQueueAppendFormatDefault = "+";
        internal const string _CircularQueueEndFormatDefault = "}";
        internal const string _CircularQueueItemSeparatorDefault = "§";
        internal const string _CircularQueueStartFormatDefault = "{";
        internal const string _CircularQueueAllocationParametersStartDefault = "[";
        internal const string _CircularQueueAllocationParametersEndDefault = "]";
        internal const string _CircularQueueAllocationParametersItemsSeparatorDefault = ";";
    }

    /// <summary>
    /// Description résumée de CircularQueueBaseAttribute.
    /// </summary>
    public abstract class CircularQueueBaseAttribute
        : Attribute
    {
        #region consts
        /// <summary>
        /// Shared by subclasses as the return value that means an item was not found.
        /// </summary>
        protected const int _ReturnCodeItemNotFound = -1;
        #endregion

        protected CircularQueueBaseAttribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(type, myId, asConstant, initialValue)
        {}

        /// <summary>
        /// Takes the sender, as the valorization methods do, so each implementation can pass it on
        /// to any change notification it raises.
        /// </summary>
        public abstract void Clear(object sender);
    }
}
