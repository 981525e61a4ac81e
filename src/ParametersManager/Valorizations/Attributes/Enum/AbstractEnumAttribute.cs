using System;
using ParametersManager.Descriptors.DataTypes;
using System.Collections.Generic;

namespace ParametersManager.Valorizations.Attributes.Enum
{
    /// <summary>
    /// Non-generic base for enumerated attributes, so callers can list values and map codes to
    /// labels without knowing the base type.
    /// </summary>
    public abstract class AbstractEnumAttribute
        : Attribute, IEnumerableAttribute
    {
        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myDataType">Le type de la valeur.</param>
        /// <param name="myId">L'identifier de la valeur.</param>
        /// <param name="asConstant">Une valeur indiquant si la valeur doit être traitée comme une constante (donc non modifiable) ou non.</param>
        /// <param name="myInitialValue">La valeur initiale de l'élement.</param>
        public AbstractEnumAttribute(IDataType myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {}

        /// <summary>
        /// Renvoie la liste des valeurs possibles de cet attribut.
        /// </summary>
        /// <returns>La liste des valeurs possibles de cet attribut.</returns>
        public abstract IEnumerable<string> GetPossibleDisplayedValues();

        public abstract string GetDisplayedValueFromCode(string code);

        public abstract string GetCodeValueFromDisplayedValue(string displayedValue);
    }
}
