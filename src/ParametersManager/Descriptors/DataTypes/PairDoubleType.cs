namespace ParametersManager.Descriptors.DataTypes
{
    using System;
    using System.Globalization;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Ranges;

    /// <summary>
    /// Constantes pour le type PairDouble.
    /// </summary>
    public class PairDoubleTypeConstants
    {
        /// <summary>
        /// Définition du nom associé au type PairDouble.
        /// </summary>
        public const string _Name = "PairDouble";

        /// <summary>
        /// Définition de la range associée au type Pair<double>.
        /// </summary>
        public static readonly string _DoubleRange = String.Concat(
              "+(",
                 "[",
                 String.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MinValue), // Don't put Double.MinValue.ToString("G17") or Double.MinValue.ToString()
                 ";",
                 String.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MaxValue),
                 "]",
                 ";",
                 "[",
                 String.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MinValue), // Don't put Double.MinValue.ToString("G17") or Double.MinValue.ToString()
                 ";",
                 String.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MaxValue),
                 "]",
              ")");
    }
    
    /// <summary>
    /// Cette classe représente le type PairDouble.
    /// </summary>
    public sealed class PairDoubleType : DataType
    {
        /// <summary>
        /// Initializes a new instance of the PairDouble class without defined range.
        /// </summary>
        public PairDoubleType() : base(PairDoubleTypeConstants._Name, "(0;0)", PairDoubleTypeConstants._DoubleRange)
        {
        }

        /// <summary>
        /// Range du type de donnée.
        /// </summary>
        public override string GetRange()
        {
            return PairDoubleTypeConstants._DoubleRange;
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
            return new PairDoubleAttribute(this, attributeId, asConstant, initialValue);
        }

        /// <summary>
        /// Indique si la casse de la valeur passée en paramètre correspond à un double pour ce type.
        /// </summary>
        /// <param name="value">Valeur à tester.</param>
        /// <returns>Vrai si la valeur correspond au type PairDouble.</returns>
        public override bool CanParse(string value)
        {
            // Accepts any text, so bad pair values are not rejected at this stage.
            return true;
        }
    }
}
