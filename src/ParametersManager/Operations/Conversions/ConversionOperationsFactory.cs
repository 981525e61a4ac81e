/*
 * On construction, registers one instance each of the conversion operations to boolean, to string,
 * to the signed and unsigned 16- and 32-bit integers, to the string and integer list forms, and to
 * the 16- and 32-bit register types.
 */
namespace ParametersManager.Operations.Conversions
{
    using FromEnum;

    internal sealed class ConversionOperationsFactory : OperationFactory
    {
        public ConversionOperationsFactory()
        {
            this.AddSignatures(new ConvertToBoolean());
            this.AddSignatures(new ConvertToString());
            this.AddSignatures(new ConvertToInt16());
            this.AddSignatures(new ConvertToUInt16());
            this.AddSignatures(new ConvertToInt32());
            this.AddSignatures(new ConvertToUInt32());
            this.AddSignatures(new ConvertToStringList());
            this.AddSignatures(new ConvertToInt16List());
            this.AddSignatures(new ConvertToInt32List());
            this.AddSignatures(new ConvertToUInt16List());
            this.AddSignatures(new ConvertToUInt32List());
            this.AddSignatures(new ConvertToRegisterUInt16());
            this.AddSignatures(new ConvertToRegisterUInt32());
        }
    }
}
