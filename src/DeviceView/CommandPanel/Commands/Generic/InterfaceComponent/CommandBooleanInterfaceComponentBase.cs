using System;
using DeviceView.CommandPanel.Commands.Generic.Component;
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
	/// <summary>
	/// Classe de base des gestionnaires de commandes.
    /// Cette classe permet de gérer les composants de commandes qui maintiennent une valeur booléenne dans l'interface.
	/// </summary>
    public class CommandBooleanInterfaceComponentBase : CommandValueInterfaceComponentBase<bool>
	{
        #region Champs

        /// <summary>
        /// When true, the stored attribute holds the opposite of the displayed value; both
        /// conversions below flip it, so a round trip returns the original value.
        /// </summary>
        bool reverseAttributeValue = false;
        /// <summary>
        /// Setting either update flag to false stops the attribute write for that direction only;
        /// the displayed value still changes.
        /// </summary>
        bool updateAttributeOnSetAllowed = true;
        bool updateAttributeOnResetAllowed = true;

        #endregion

        #region Constructeurs

		/// <summary>
		/// Constructeur usuel.
		/// </summary>
		/// <param name="kernel">  référence sur le kernel.</param>
        public CommandBooleanInterfaceComponentBase( IKernel kernel )
            :base( kernel )
        {
        }

        #endregion

        #region Propriétés

		/// <summary>
		/// Indique si la valeur de l'attribut est inversée.
		/// </summary>
		public bool ReverseAttributeValue
		{
			get
			{
				return reverseAttributeValue;
			}
			set
			{
				reverseAttributeValue = value;
			}
		}
        /// <summary>
        /// Indique si l'attribut est modifiable lors de l'affectation à "vrai" par l'utilisateur.
        /// </summary>
        public bool UpdateAttributeOnSetAllowed
        {
            get
            {
                return updateAttributeOnSetAllowed;
            }
            set
            {
                updateAttributeOnSetAllowed = value;
            }
        }
        /// <summary>
        /// Indique si l'attribut est modifiable lors de l'affectation à "faux" par l'utilisateur.
        /// </summary>
        public bool UpdateAttributeOnResetAllowed
        {
            get
            {
                return updateAttributeOnResetAllowed;
            }
            set
            {
                updateAttributeOnResetAllowed = value;
            }
        }

        
        #endregion

        #region Méthodes

		/// <summary>
		/// Indique si deux valeurs sont égales.
		/// </summary>
		/// <param name="value1"> première valeur à tester.</param>
		/// <param name="value2"> deuxième valeur à tester.</param>
		/// <returns> vrai si les deux valeurs sont égales, faux sinon.</returns>
        public override bool ValuesAreEquals(bool value1, bool value2)
		{
			return value1 == value2;
		}
		/// <summary>
		/// Indique si une valeur est supérieure à une autre.
		/// </summary>
		/// <param name="value1"> première valeur à tester.</param>
		/// <param name="value2"> deuxième valeur à tester.</param>
		/// <returns> vrai si <paramref name="value1"/> est supérieure à <paramref name="value2"/>, faux sinon.</returns>
        public override bool ValueIsGreater( bool value1, bool value2)
		{
			// Orders false below true: (true, false) gives true, while equal values give false.
			if( value1 != value2)
			{
				return value1;
			}
			return false;
		}
		/// <summary>
		/// Indique si une valeur est inférieure à une autre.
		/// </summary>
		/// <param name="value1"> première valeur à tester.</param>
		/// <param name="value2"> deuxième valeur à tester.</param>
		/// <returns> vrai si <paramref name="value1"/> est inférieure à <paramref name="value2"/>, faux sinon.</returns>
        public override bool ValueIsLower( bool value1, bool value2)
		{
			// Mirror of ValueIsGreater: true only for (false, true), so exactly one of greater,
			// lower or equal holds for any pair.
			if( value1 != value2)
			{
				return value2;
			}
			return false;
		}
        /// <summary>
        /// Met à jour la valeur de l'attribut du cadre associé au gestionnaire de commande.
        /// </summary>
        /// <param name="sender">objet appelant.</param>
        /// <param name="newValue">nouvelle valeur du composant.</param>
        protected override void UpdateValueAttribute( Object sender, bool newValue)
        {
            // Writes only when the flag for the new value's direction allows it, e.g. a
            // switch-only-on element sets UpdateAttributeOnResetAllowed to false and never clears
            // the attribute.
            if( (UpdateAttributeOnSetAllowed && newValue != false) ||
                (UpdateAttributeOnResetAllowed && newValue == false))
            {
                base.UpdateValueAttribute( sender, newValue);
            }
        }
        /// <summary>
        /// Convertit la valeur de l'attribut associé au gestionnaire de commande en valeur contextuelle.
        /// </summary>
        /// <param name="attributeValue"> référence sur la valeur de l'attribut.</param>
        /// <returns> la valeur de l'attribut contextuel.</returns>
        protected override bool ConvertValueFromAttributeValue( Object attributeValue)
        {
            bool returnValue  = base.ConvertValueFromAttributeValue( attributeValue);

            // The inversion is applied after the base conversion, so it works on the parsed bool
            // and not on the raw attribute object.
            if( reverseAttributeValue == true)
            {
                returnValue = !returnValue;
            }
            return returnValue;
        }
		/// <summary>
		/// Converti une valeur du gestionnaire de commande en valeur pour l'attribut associé.
		/// </summary>
		/// <param name="value">  valeur du gestionnaire de commande à convertir.</param>
		/// <returns> la valeur convertie.</returns>
        protected override object ConvertValueToAttributeValue( bool value)
        {
            // Inverts before the base conversion, matching ConvertValueFromAttributeValue so
            // reading back a written value gives the same bool.
            if( reverseAttributeValue == true)
            {
                value = !value;
            }
            return base.ConvertValueToAttributeValue( value);
        }
        #endregion
	}
}
