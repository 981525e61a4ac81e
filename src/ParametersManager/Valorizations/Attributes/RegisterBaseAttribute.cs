using System;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Attribute whose value is itself exposed as another attribute through Value.
    /// </summary>
    public abstract class RegisterBaseAttribute : Attribute
    {
        public abstract IAttribute Value { get; set; }

        /// <summary>
        /// The value as the register's editor edits it; its displayed value by default.
        /// </summary>
        public virtual string AsEditedValue()
        {
            return AsDisplayedValue();
        }

        protected RegisterBaseAttribute(IDataType myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }

}
