namespace ParametersManager.Descriptors.DataTypes
{
    using System;
    using System.Globalization;
    using Valorizations.Attributes;
    using Valorizations.Attributes.Ranges;

    /// <summary>
    /// Constantes pour le type UInt32.
    /// </summary>
    public class UInt32TypeConstants
    {
        /// <summary>
        /// Définition du nom associé au type UInt32.
        /// </summary>
        public const string _Name = "UInt32";
        
        /// <summary>
        /// Définition de la range associée au type UInt32.
        /// </summary>
        public static readonly string _Range = "+["
                                               + UInt32.MinValue.ToString(CultureInfo.InvariantCulture) + ";"
                                               + UInt32.MaxValue.ToString(CultureInfo.InvariantCulture) + "]";

        /// <summary>
        /// Définition de la range par défaut associée au type UInt32.
        /// </summary>
        public static readonly Range _DefaultRange = new Range(new UInt32Type());
    }

    /// <summary>
    /// Classe spécialisant DataType pour le type UInt32.
    /// </summary>
    public sealed class UInt32Type : DataType
    {
        /// <summary>
        /// Initializes a new instance of the UInt32 class without defined range.
        /// </summary>
        public UInt32Type()
            : base(UInt32TypeConstants._Name, "0", UInt32TypeConstants._Range)
        {
        }

        /// <summary>
        /// Range du type de donnée.
        /// </summary>
        public override string GetRange()
        {
            return UInt32TypeConstants._Range;
        }
        
        public override ParametersManager.Valorizations.Attributes.Ranges.Range GetDefaultRange()
        {
            return UInt32TypeConstants._DefaultRange;
        }

        /// <summary>
        /// Instancie un nouveau Attribut à partir du type de donnée courant.
        /// </summary>
        /// <param name="attributeId">Id du nouvel attribut parent à l'atribut instancié.</param>
        /// <param name="asConstant">Vrai si l'attribut ne peut être modifiée.</param>
        /// <param name="initialValue">Valeur initiale de l'attribut à instancier.</param>
        /// <returns>L'attribut instancié.</returns>
        public override ParametersManager.Valorizations.Attributes.Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            return new UInt32Attribute(this, attributeId, asConstant, initialValue);
        }

        /// <summary>
        /// Indique si la casse de la valeur passée en paramètre correspond à un entier non-signé pour ce type.
        /// </summary>
        /// <param name="value">Valeur à tester.</param>
        /// <returns>Vrai si la valeur convient à la définition du type UInt32.</returns>
        public override bool CanParse(string value)
        {
            uint val;
            // uint.TryParse uses the current culture and rejects null, empty, negative and
            // above-maximum text.
            return uint.TryParse(value, out val);
        }

        /// <summary>
        /// Créer une plage de valeurs spécialisée pour ce type de donnée.
        /// </summary>
        /// <param name="minValue">Borne minimale de la plage.</param>
        /// <param name="maxValue">Borne maximale de la plage.</param>
        /// <returns>La plage de valeurs créée.</returns>
        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            // Both bounds must implement IComparable or the cast throws.
            return new UInt32Range((IComparable)minValue, (IComparable)maxValue);
        }
        
        /// <summary>
        /// Converti la valeur en entrée type UInt32.
        /// </summary>
        /// <param name="valueToParse">Valeur à convertir.</param>
        public override Object ParseStringValue(String valueToParse)
        {
            uint parsedResult;

            // The parse result is ignored: text that fails to parse yields 0 rather than an error,
            // so call CanParse first to tell 0 from bad input.
            bool parsedOk = uint.TryParse(valueToParse, out parsedResult);

            return parsedResult;
        }

    }
}
