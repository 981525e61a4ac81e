namespace ParametersManager.Operations
{
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations.Attributes;

    internal class RegisterType : GenericRegisterType
    {
        private RegisterType()
            : base("GenericRegister")
        {
        }

        /// <summary>
        /// Single shared instance used as the argument type of register signatures.
        /// </summary>
        internal static readonly RegisterType _RegisterType = new RegisterType();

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
