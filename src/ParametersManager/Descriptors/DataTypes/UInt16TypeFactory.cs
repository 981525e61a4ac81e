/*
 * Serves one UInt16Type instance, created once when the class loads and shared through
 * _UInt16Type, as this static factory's data type.
 */
namespace ParametersManager.Descriptors.DataTypes
{
    internal sealed class UInt16TypeFactory : StaticDataTypeFactory
    {
        #region Constantes

        internal static readonly UInt16Type _UInt16Type = new UInt16Type();

        #endregion Constantes

        #region Lifecycle

        public UInt16TypeFactory()
            : base(_UInt16Type)
        {
        }
        #endregion
    }
}
