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

        /// <summary>
        /// This type only stands for any type of its family in operation signatures: it parses no
        /// value and creates no attribute.
        /// </summary>
        public override bool CanParse(string value)
        {
            return false;
        }

        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            throw new System.NotSupportedException();
        }
    }
}
