/*
 * Builds the data type named "Type". Each InstantiateDataType call creates a fresh TypeType and
 * hands it the DataTypeFactoriesManager that the factory received at construction.
 */
namespace ParametersManager.Descriptors.DataTypes
{
    using System;

    public class TypeDataTypeFactoryConstants
    {
        public const string _TypeType = "Type";
    }

    internal sealed class TypeDataTypeFactory : DataTypeFactory
    {
        private readonly DataTypeFactoriesManager dataTypeFactoriesManager;

        public TypeDataTypeFactory(DataTypeFactoriesManager dataTypeFactoriesManager)
            : base(TypeDataTypeFactoryConstants._TypeType)
        {
            lock (this)
            {
                this.dataTypeFactoriesManager = dataTypeFactoriesManager;
            }
        }

        public override IDataType InstantiateDataType(string dataTypeId)
        {
            lock (this)
            {
                // The requested dataTypeId is not read; every instance takes the fixed id "Type".
                TypeType dataType = new TypeType(TypeDataTypeFactoryConstants._TypeType);

                dataType.DataTypeFactoriesManager = this.dataTypeFactoriesManager;

                return dataType;
            }
        }
        /// <summary>
        /// A shared instance built outside any factory call, so this line gives it no
        /// DataTypeFactoriesManager.
        /// </summary>
        internal static TypeType _TypeDataType = new TypeType(TypeDataTypeFactoryConstants._TypeType);
    }
}
