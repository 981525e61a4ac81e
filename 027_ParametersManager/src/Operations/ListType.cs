namespace ParametersManager.Operations
{
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations.Attributes;

    internal sealed class ListType : GenericListType
    {
        private ListType()
            : base("GenericList")
        {
        }

        /// <summary>
        /// Single shared instance; the private constructor prevents others.
        /// </summary>
        internal static readonly ListType _ListType = new ListType();
    }
}
