namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations.Attributes.Primitives;
    using ParametersManager.Valorizations.Attributes.Ranges;

    // Not a specialized type of ListAttribute because ListAttribute<UInt16> is not comparable
    // with UInt16Attribute in assignment of field.

    /// <summary>
    /// Cette classe représente le type UInt16.
    /// </summary>
    public sealed class ListOfUInt16Attribute : ListAttribute<IUInt16Attribute>
    {
        /// <summary>
        /// Build a List of UInt16 attribute.
        /// </summary>
        /// <param name="myDataType">Description of the data type of the attribut.</param>
        /// <param name="myId">Unique id in the parameter.</param>
        /// <param name="asConstant">Can't be modified when true.</param>
        /// <param name="initialValue">Initial value of the attribut.</param>
        public ListOfUInt16Attribute(IDataType myDataType, string myId, bool asConstant, string initialValue)
            : base(
            myDataType,
            new UInt16ElementMethods(UInt16TypeFactory._UInt16Type,
                (UInt16Range)((GenericListType)myDataType).GetInternalDataType()),
            myId,
            asConstant)
        {
            // A value that cannot be parsed is dropped, leaving rawValue at whatever the base
            // constructor set.
            if (ListAttribute<IUInt16Attribute>._CanParse(initialValue))
            {
                this.rawValue = initialValue;
            }
        }
    }
}
