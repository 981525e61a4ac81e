/*
 * Gives the StaticDataTypeFactory base one shared Int16Type, created once when the class is first
 * used.
 */
namespace ParametersManager.Descriptors.DataTypes
{
    internal sealed class Int16TypeFactory : StaticDataTypeFactory
    {
        internal static readonly Int16Type _Int16Type = new Int16Type();

        public Int16TypeFactory()
            : base(_Int16Type)
        {
        }
    }
}
