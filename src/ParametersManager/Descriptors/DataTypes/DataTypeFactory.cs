using System;


namespace ParametersManager.Descriptors.DataTypes
{
    /// <summary>
    /// Abstract base class of all the factories of data types.
    /// </summary>
    public abstract class DataTypeFactory : Identifiable, IDataTypeFactory
    {
        /// <summary>
        /// Gets an instance of a concrete data type from its identifier.
        /// </summary>
        /// <param name="dataTypeId">Identifier of the data type.</param>
        /// <returns>An instance of a concrete data type.</returns>
        public abstract IDataType InstantiateDataType(string dataTypeId);

        /// <summary>
        /// Data Type factories are initialized with an Unique Identifier.
        /// </summary>
        /// <param name="myId">Factory identifier.</param>
        protected DataTypeFactory(string myId) :
            base(myId)
        {
        }
    }
}
