namespace ParametersManager.Operations
{
    using global::FilesManager.Utilities;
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
    }
}
