namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using System.Collections;
    using ParametersManager.Descriptors.DataTypes;

    /// <summary>
    /// Class qui gère l'attribut de type registre UInt16.
    /// </summary>
    public sealed class RegisterUInt16Attribute : RegisterTemplateAttribute<UInt16>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterUInt16Attribute"/> class.
        /// </summary>
        /// <param name="type">Type de donnée de l'attribut, ici Flag.</param>
        /// <param name="myId">Id de l'attribut.</param>
        /// <param name="asConstant">L'attribut est-il réglable ?</param>
        /// <param name="initialValue">Valeur initiale de l'attribut.</param>
        public RegisterUInt16Attribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(type, myId, asConstant, initialValue, UInt16TypeFactory._UInt16Type)
        {
        }

        /// <summary>
        /// Convertie la valeur du champ de type UInt16 en tableau de byte.
        /// </summary>
        /// <returns>Tableau de byte de la valeur du champ.</returns>
        protected override byte[] GetInternalValueInByteArray()
        {
            // The as cast yields null when Value is not a UInt16Attribute, and the next line then
            // throws.
            UInt16Attribute tmpAttribute = this.Value as UInt16Attribute;

            // BitConverter uses the machine byte order, little-endian on usual Windows hardware:
            // 0x1234 gives { 0x34, 0x12 }.
            return BitConverter.GetBytes(tmpAttribute.Value);
        }

        /// <summary>
        /// Converti le BitArray en n-uplet spécialisé.
        /// </summary>
        /// <param name="bitArray">BitArray contenant la valeur à convertir.</param>
        /// <returns>Le n-uplet converti.</returns>
        protected override object ConvertBitArrayToBaseTypeValue(BitArray bitArray)
        {
            // Two bytes hold 16 bits; BitArray.CopyTo throws when the array holds more bits than
            // fit.
            byte[] tmpByteArray = new byte[2];
            bitArray.CopyTo(tmpByteArray, 0);

            // Bit 0 of the array becomes the lowest bit of the result, so bits 0 and 2 set give 5.
            return BitConverter.ToUInt16(tmpByteArray, 0);
        }

        /// <summary>
        /// Convertie la valeur du Field en tableau de byte.
        /// </summary>
        /// <param name="field">Field dont la valeur est à convertir.</param>
        /// <returns>Tableau de byte de la valeur du champ.</returns>
        protected override byte[] GetFiedlValueInByteArray(FieldAttribute field)
        {
            UInt16Attribute tmpAttribute = field._value as UInt16Attribute;

            return BitConverter.GetBytes(tmpAttribute.Value);
        }

        /// <summary>
        /// Convertie la valeur interne en tableau de Byte.
        /// </summary>
        /// <returns>Tableau de Byte résultant de la convertion.</returns>
        public override byte[] AsBytes()
        {
            // The boxed value must be exactly a UInt16; unboxing to another type throws.
            return BitConverter.GetBytes((UInt16)this.InternalValue.AsObject());
        }
    }
}
