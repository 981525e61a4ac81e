/*
 * Mixed attribute fixed to Int32 values. It adds no behaviour of its own and only forwards its
 * data type, id, constant flag and initial text to MixedAttribute<Int32>.
 */
using System;

using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    public sealed class Int32MixedAttribute : MixedAttribute<Int32>
    {
        public Int32MixedAttribute(MixedType<Int32> myDataType, String myId, Boolean asConstant, string myInitialValue) 
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }
}
