/*
 * Fixes the enumeration attribute to ushort values, converting incoming objects with
 * invariant-culture parsing before the code lookup.
 */
using System;
using System.Linq;
using ParametersManager.Descriptors.DataTypes;
using System.Globalization;

namespace ParametersManager.Valorizations.Attributes.Enum
{
    public sealed class UInt16EnumAttribute
        : EnumAttribute<ushort>
    {
        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myDataType">Le type de donnée original de l'attribut à créer.</param>
        public UInt16EnumAttribute(IDataType myDataType, string myId, bool asConstant, string myInitialValue)
                : base(myDataType, myId, asConstant, myInitialValue)
        {}

        #region Convert from object to string ...

        protected override ushort ConvertFromObject(object value)
        {
            // Convert.ToUInt32 throws for input outside the uint range, such as -1, and for
            // strings that are not numbers.
            return (ushort)Convert.ToUInt32(value, CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
