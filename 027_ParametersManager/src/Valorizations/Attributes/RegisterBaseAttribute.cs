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

        protected RegisterBaseAttribute(IDataType myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }

}
