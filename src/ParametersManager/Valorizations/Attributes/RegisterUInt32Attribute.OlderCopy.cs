namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using System.Collections;
    using ParametersManager.Descriptors.DataTypes;

    /// <summary>
    /// Class qui gère l'attribut de type registre UInt32.
    /// </summary>
    public sealed class RegisterUInt32Attribute : RegisterTemplateAttribute<UInt32>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterUInt32Attribute"/> class.
        /// </summary>
        /// <param name="type">Type de donnée de l'attribut, ici Flag.</param>
        /// <param name="myId">Id de l'attribut.</param>
        /// <param name="asConstant">L'attribut est-il réglable ?</param>
        /// <param name="initialValue">Valeur initiale de l'attribut.</param>
        public RegisterUInt32Attribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(type, myId, asConstant, initialValue, UInt32TypeFactory._UInt32Type)
        {
        }

        /// <summary>
        /// Convertit la valeur de la propriété en tableau de byte.
        /// </summary>
        /// <returns>Tableau de byte résultant.</returns>
        protected override byte[] GetInternalValueInByteArray()
        {
            // A direct cast, so a wrong Value type throws InvalidCastException here.
            UInt32Attribute tmpAttribute = (UInt32Attribute)this.Value;

            // Four bytes in machine order: 1 gives { 1, 0, 0, 0 } on little-endian hardware.
            return BitConverter.GetBytes(tmpAttribute.Value);
        }

        /// <summary>
        /// Converti le BitArray en n-uplet spécialisé.
        /// </summary>
        /// <param name="bitArray">BitArray contenant la valeur à convertir.</param>
        /// <returns>Le n-uplet converti.</returns>
        protected override object ConvertBitArrayToBaseTypeValue(BitArray bitArray)
        {
            // Four bytes hold up to 32 bits; a longer BitArray makes CopyTo throw.
            byte[] tmpByteArray = new byte[4];
            bitArray.CopyTo(tmpByteArray, 0);

            return BitConverter.ToUInt32(tmpByteArray, 0);
        }

        /// <summary>
        /// Convert in byte array value contained by a field.
        /// </summary>
        /// <param name="field">Field to convert.</param>
        /// <returns>Array of bytes resulting.</returns>
        protected override byte[] GetFiedlValueInByteArray(FieldAttribute field)
        {
            UInt32Attribute tmpAttribute = (UInt32Attribute)field._value;

            return BitConverter.GetBytes(tmpAttribute.Value);
        }

        /// <summary>
        /// Convertie le flag en tableau de byte.
        /// </summary>
        /// <returns>Tableau de byte convertit.</returns>
        public override byte[] AsBytes()
        {
            // The boxed value must be exactly a UInt32 for unboxing to work.
            return BitConverter.GetBytes((UInt32)this.InternalValue.AsObject());
        }
    }
}
