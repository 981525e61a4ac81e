using System;
using System.Globalization;


using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// implémentation par défaut du pattern de composant portant une
    /// valeur de type bool exprimée en Yes/No.
    /// </summary>
    public class EnumYesNoDataComponentDefault : BoolDataComponentDefault
    {
        private const string _FunctionNameConvertValueFromAttributeValue =
            "ConvertValueFromAttributeValue";

        private const string _ErrorMsgCanNotEvaluateAttributeValue =
            "{0}-{1} : can not evaluate the \"{2}\" attribute value \"{3}\" to the type \"Enum Yes/No\".";
        private const string _YesValue = "YES";
        private const string _NoValue  = "NO";
		
        public EnumYesNoDataComponentDefault(IKernel kernel) : base(kernel)
		{}
        #region Redéfinition des méthodes non implémentées (abstraites).
        /// <summary>
        /// Convertit une chaine de caractères en valeur.
        /// </summary>
        /// <param name="valueString">chaine de caractères à convertir.</param>
        /// <returns>
        /// Valeur convertie.
        /// </returns>
        public override bool ConvertValueFromString(string valueString)
        {
            bool outputValue = false;
            if ((null != valueString && 0 < valueString.Length))
            {
                // Comparison is case-insensitive via ToUpper, so "yes" and "Yes" give true; every
                // other text, including "NO", gives false.
                if (valueString.ToUpper().Equals(_YesValue))
                {
                    outputValue = true;
                }
            }
            return outputValue;
        }
        #endregion
        #region Conversions valeurs/attributs
        /// <summary>
        /// Convertit la valeur d'attribut passée en argument en valeur du composant.
        /// </summary>
        /// <param name="attributeValue">valeur d'attribut à convertir.</param>
        /// <returns>
        /// Valeur convertie de la valeur fournie.
        /// </returns>
        protected override bool ConvertValueFromAttributeValue(object attributeValue)
        {
            bool outputValue = false;
            try
            {
                // The unbox requires the boxed value to be exactly a UInt32; any other type, an
                // int included, raises InvalidCastException.
                uint attributeValueUint = (UInt32)attributeValue;
                // Only 1 means yes; 0 and every other number mean no.
                if (1 == attributeValueUint)
                {
                    outputValue = true;
                }
                // Inversion happens inside the try, so a failed cast returns false with no
                // inversion.
                if (this.ReverseAttributeValue)
                {
                    outputValue = !outputValue;
                }
            }
            catch(InvalidCastException)
            {
                // The formatted message is built but not used, so a failed conversion only results
                // in false.
                string.Format(CultureInfo.InvariantCulture,
                    _ErrorMsgCanNotEvaluateAttributeValue,
                    this.GetType().FullName,
                    _FunctionNameConvertValueFromAttributeValue,
                    this.ValueAttributeFullPath, attributeValue);
            }
            return outputValue;
        }
        /// <summary>
        /// Converti la valeur passée en argument en valeur d'attribut déterminée par le format.
        /// </summary>
        /// <param name="value">valeur à convertir.</param>
        /// <returns>
        /// Valeur convertie de la valeur fournie.
        /// </returns>
        protected override object ConvertValueToAttributeValue(bool value)
        {
            // Writes the strings "YES" or "NO" rather than the number read by
            // ConvertValueFromAttributeValue; the inversion is applied first, so with
            // reverseAttributeValue a true value writes "NO".
            string outputValue = _NoValue;
            if (this.ReverseAttributeValue)
            {
                value = !value;
            }
            if (true == value)
            {
                outputValue = _YesValue;
            }
            return outputValue;
        }
        #endregion
    }
}
