namespace ParametersManager.Descriptors.DataTypes
{
    using System;
    using Valorizations.Attributes;
    using Valorizations.Attributes.Ranges;

    /// <summary>
    /// Constante pour le type Liste d'UInt16.
    /// </summary>
    public class ListOfUInt16TypeConstants
    {
        /// <summary>
        /// Id du type de liste utilisant des UInt16.
        /// </summary>
        public const string _ListTypeId = "List<UInt16>";

        /// <summary>
        /// Range des valeurs pour le type List<UInt16>.
        /// </summary>
        public static readonly string _ListRange = UInt16TypeConstants._Range;

        /// <summary>
        /// Default range for this data type.
        /// </summary>
        public static readonly ParametersManager.Valorizations.Attributes.Ranges.Range _ListDefaultRange = UInt16TypeConstants._DefaultRange;
    }

    /// <summary>
    /// Classe spécialisant DataType pour le type Liste d'UInt16.
    /// </summary>
    public sealed class ListOfUInt16Type : GenericListType
    {
        /// <summary>
        /// Initializes a new instance of the Liste d'UInt16 class without defined range.
        /// </summary>
        public ListOfUInt16Type()
            : base(ListOfUInt16TypeConstants._ListTypeId, String.Empty, ListOfUInt16TypeConstants._ListRange) { }

        /// <summary>
        /// Range du type de donnée.
        /// </summary>
        public override string GetRange()
        {
            return ListOfUInt16TypeConstants._ListRange;
        }

        /// <summary>
        /// Default range for this data type (based on data type constructor).
        /// </summary>
        public override ParametersManager.Valorizations.Attributes.Ranges.Range GetDefaultRange()
        {
            return ListOfUInt16TypeConstants._ListDefaultRange;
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
            return new ListOfUInt16Attribute(this, attributeId, asConstant, initialValue);
        }

        /// <summary>
        /// Indicates the ability of the type to accept the input value .
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <returns>True when the value is accepted to set the attribut value.</returns>
        public override bool CanParse(string value)
        {
            // List syntax is validated by the attribute class so the type and the attribute accept
            // the same text.
            return ListOfUInt16Attribute._CanParse(value);
        }

        /// <summary>
        /// Créer une plage de valeurs spécialisée pour ce type de donnée.
        /// </summary>
        /// <param name="minValue">Borne minimale de la plage.</param>
        /// <param name="maxValue">Borne maximale de la plage.</param>
        /// <returns>La plage de valeurs créée.</returns>
        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            // Ranges apply to individual elements, so a UInt16 range is built and not a list
            // range.
            return new UInt16Range((System.IComparable)minValue, (System.IComparable)maxValue);
        }
        
        /// <summary>
        /// Converti la valeur en entrée type UInt16.
        /// </summary>
        /// <param name="valueToParse">Valeur à convertir.</param>
        public override Object ParseStringValue(String valueToParse)
        {
            ushort parsedResult;

            // On failure the result is 0, as the parse outcome is not checked.
            bool parsedOk = UInt16.TryParse(valueToParse, out parsedResult);

            return parsedResult;
        }
    }
}
