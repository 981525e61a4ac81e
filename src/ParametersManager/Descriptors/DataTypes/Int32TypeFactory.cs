/*
 * Registers the single shared Int32Type instance, which other code also reads through _Int32Type.
 */
namespace ParametersManager.Descriptors.DataTypes
{
    internal sealed class Int32TypeFactory : StaticDataTypeFactory
    {
        public Int32TypeFactory()
            : base(_Int32Type)
        {
        }

        internal static readonly Int32Type _Int32Type = new Int32Type();
    }
}
