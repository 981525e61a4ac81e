/*
 * Holds a bool component value and uses five flags to decide whether the value is inverted when
 * mirrored to its attribute, whether the attribute is written when the value turns true or false,
 * and whether the value-changed service runs in each case. The constructor builds a reader tree
 * under the root configuration node: a BehaviourData node with AttributeData and ServiceData
 * children. When those children are read, they call the two Load methods, which set the flags from
 * XML attributes. The conversion overrides apply the inversion the same way in both directions.
 * The update and service overrides pass control to the base only when the flag for the current
 * value allows it. By default there is no inversion and every update and service is enabled, so a
 * configuration only has to name the flags it changes.
 */
using System.Xml;

using Tools.Xml;


using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// implémentation par défaut du pattern de composant portant une
    /// valeur de type bool.
    /// </summary>
    public class BoolDataComponentDefault : ValueDataComponentBase<bool>
    {
        protected const string _FunctionNameConvertValueFromString =
            "ConvertValueFromString";
        private const string _FunctionNameLoadBehaviourDataAttributeDataConfiguration =
            "LoadBehaviourDataAttributeDataConfiguration";
        private const string _FunctionNameLoadBehaviourDataServiceDataConfiguration =
            "LoadBehaviourDataServiceDataConfiguration";
 
        protected const string _ErrorMsgCanNotConvertValueToType =
            "{0}-{1} : can not convert the value \"{2}\" to the type \"{3}\".";

        /// <summary>
        /// The constructor gives this name to the root reader's node, so this component's
        /// configuration is read from an element with this name.
        /// </summary>
        private const string _RootXmlNodeName =
            "BoolDataComponentBaseConfiguration";

        /// <summary>
        /// The BehaviourData element holds an AttributeData child and a ServiceData child; the two
        /// Load methods read the attribute names declared below from those children.
        /// </summary>
        private const string _BehaviourDataXmlNodeName =
            "BehaviourData";
        private const string _BehaviourDataAttributeDataXmlNodeName =
            "AttributeData";
        private const string _BehaviourDataAttributeDataReverseAttributeValueXmlAttributeName =
            "reverseAttributeValue";
        private const string _BehaviourDataAttributeDataUpdateAttributeOnSetXmlAttributeName =
            "updateAttributeOnSet";
        private const string _BehaviourDataAttributeDataUpdateAttributeOnResetXmlAttributeName =
            "updateAttributeOnReset";
        private const string _BehaviourDataServiceDataXmlNodeName =
            "ServiceData";
        private const string _BehaviourDataServiceDataUseValueChangedServiceOnSetXmlAttributeName =
            "useValueChangedServiceOnSet";
        private const string _BehaviourDataServiceDataUseValueChangedServiceOnResetXmlAttributeName =
            "useValueChangedServiceOnReset";

        // ces valeurs sont destinées à être positionnées depuis le fichier de configuration
        // du composant.
        private bool reverseAttributeValue = false;
        /// <summary>
        /// The four gate flags default to true, so without configuration every set and every reset
        /// updates the attribute and launches the value-changed service.
        /// </summary>
        private bool updateAttributeOnSetAllowed = true;
        private bool updateAttributeOnResetAllowed = true;
        private bool useValueChangedServiceOnSetAllowed = true;
        private bool useValueChangedServiceOnResetAllowed = true;

        #region CustomXmlReader specifications
        /// <summary>
        /// Each reader is paired with a provider that the constructor builds, and it is the
        /// provider that gets registered with a parent reader.
        /// </summary>
        private readonly CustomNodeReader behaviourDataXmlReader =
            new CustomNodeReader(_BehaviourDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider;
        private readonly CustomNodeReader behaviourDataAttributeDataXmlReader =
            new CustomNodeReader(_BehaviourDataAttributeDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataAttributeDataXmlReaderProvider;
        private readonly CustomNodeReader behaviourDataServiceDataXmlReader =
            new CustomNodeReader(_BehaviourDataServiceDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataServiceDataXmlReaderProvider;
        #endregion
		
        /// <summary>
        /// The order of steps matters. The providers must exist before RegisterChildReader receives
        /// them, and the leaf handlers are attached before the tree is registered. Registering the
        /// leaf providers on BehaviourData, then BehaviourData's provider on the root, gives the
        /// nesting root, then BehaviourData, then AttributeData and ServiceData.
        /// </summary>
        public BoolDataComponentDefault(IKernel kernel) : base(kernel)
		{
			behaviourDataXmlReaderProvider =
				new CustomNodeReader.StaticReaderProviderFromName(
				    BehaviourDataXmlReader,
					_BehaviourDataXmlNodeName
				);

			behaviourDataAttributeDataXmlReaderProvider =
				new CustomNodeReader.StaticReaderProviderFromName(
				    BehaviourDataAttributeDataXmlReader,
					_BehaviourDataAttributeDataXmlNodeName
				);

			behaviourDataServiceDataXmlReaderProvider =
				new CustomNodeReader.StaticReaderProviderFromName(
				    BehaviourDataServiceDataXmlReader,
					_BehaviourDataServiceDataXmlNodeName
				);

			#region Initialisation délégués
			// Only the two leaf readers get handlers; the BehaviourData reader sets no flag itself
			// and only acts as the parent of both.
			behaviourDataAttributeDataXmlReader.RootRead += LoadBehaviourDataAttributeDataConfiguration;
			behaviourDataServiceDataXmlReader.RootRead += LoadBehaviourDataServiceDataConfiguration;
			#endregion

			#region Initialisation CustomXmlReader
			// Sets the root provider's node name so that this component's own configuration
			// element name is matched.
			RootXmlReaderProvider.NodeName = _RootXmlNodeName;
			BehaviourDataXmlReader.RegisterChildReader(behaviourDataAttributeDataXmlReaderProvider);
			BehaviourDataXmlReader.RegisterChildReader(behaviourDataServiceDataXmlReaderProvider);
			RootXmlReader.RegisterChildReader(BehaviourDataXmlReaderProvider);

			#endregion
		}

		/// <summary>
		/// Detaches the two handlers that the constructor attached to the leaf readers' RootRead
		/// events.
		/// </summary>
		~BoolDataComponentDefault()
		{
			#region Libération délégués.
			behaviourDataAttributeDataXmlReader.RootRead -= LoadBehaviourDataAttributeDataConfiguration;
			behaviourDataServiceDataXmlReader.RootRead -= LoadBehaviourDataServiceDataConfiguration;
			#endregion
		}
        #region Paramètres de comportement
        // paramètres de 'comportement' du composant.
        public bool ReverseAttributeValue
        {
            // Read by both conversion overrides, so changing it alters how existing attribute
            // values are interpreted from then on.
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
        /// When false, a new value of true never reaches the base attribute update; see
        /// UpdateAttributeFromValue.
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
        /// When false, a new value of false never reaches the base attribute update.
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
        /// <summary>
        /// When false, LaunchValueChangedService skips the base call while the current value is
        /// true.
        /// </summary>
        public bool UseValueChangedServiceOnSetAllowed
        {
            get
            {
                return useValueChangedServiceOnSetAllowed;
            }
            set
            {
                useValueChangedServiceOnSetAllowed = value;
            }
        }
        /// <summary>
        /// When false, LaunchValueChangedService skips the base call while the current value is
        /// false.
        /// </summary>
        public bool UseValueChangedServiceOnResetAllowed
        {
            get
            {
                return useValueChangedServiceOnResetAllowed;
            }
            set
            {
                useValueChangedServiceOnResetAllowed = value;
            }
        }
        #endregion
        #region Redéfinition des méthodes non implémentées (abstraites).
        /// <summary>
        /// Détermine si les deux valeurs sont égales.
        /// </summary>
        /// <param name="value1">première valeur à comparer.</param>
        /// <param name="value2">deuxième valeur à comparer.</param>
        /// <returns>
        /// true si les valeurs sont égales, false dans le cas contraire.
        /// </returns>
        public override bool ValuesAreEquals(bool value1, bool value2)
        {
            return value1 == value2;
        }
        /// <summary>
        /// Convertit une chaine de caractères en valeur.
		/// Format valide pour valueString : True.
		/// true : forcera l'utilisation de la valeur true après conversion.
		/// false : forcera l'utilisation de la valeur false après conversion.
        /// </summary>
        /// <param name="valueString">chaine de caractères à convertir.</param>
        /// <returns>
        /// Valeur convertie.
        /// </returns>
        public override bool ConvertValueFromString(string valueString)
        {
            // Starting at false means null, empty or unparsable text yields false. For example,
            // "yes" or "1" fails bool.TryParse and gives false, while "TRUE" gives true because
            // the parse ignores case.
            bool outputValue = false;
            if ((null != valueString && 0 < valueString.Length))
            {
                // The result of TryParse can be ignored because TryParse also sets the out value
                // to false when it fails.
                bool.TryParse(valueString, out outputValue);
            }
            return outputValue;
        }
        #endregion
        #region Spécialisation traitement des opérations de modification de la valeur.
        /// <summary>
        /// Met à jour la valeur de l'attribut associé au fonctionnement du composant.
        /// </summary>
        /// <param name="sender">Objet déclencheur de la modification signalée.</param>
        /// <param name="newValue">Nouvelle valeur appliquée.</param>
        /// <remarks>Méthode associée au délégué InternalValueOperationEventHandler.</remarks>
        protected override void UpdateAttributeFromValue(object sender, bool newValue)
        {
            // The flag is chosen by the direction of the new value. For example, with
            // UpdateAttributeOnSetAllowed false and newValue true, neither clause holds, so the
            // attribute is left unchanged; a reset to false is still written if
            // UpdateAttributeOnResetAllowed is true.
            if ((this.UpdateAttributeOnSetAllowed && newValue != false) ||
                (this.UpdateAttributeOnResetAllowed && newValue == false))
            {
                base.UpdateAttributeFromValue(sender, newValue);
            }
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
            // The base conversion runs first and the inversion is applied to its result. This
            // mirrors ConvertValueToAttributeValue, so a value that is written and then read back
            // comes back unchanged.
            bool outputValue = base.ConvertValueFromAttributeValue(attributeValue);
            if (reverseAttributeValue)
            {
                outputValue = !outputValue;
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
            // The inversion happens before the base conversion, so with ReverseAttributeValue
            // true, a component value of true is written as the attribute form of false.
            if (reverseAttributeValue)
            {
                value = !value;
            }
            return base.ConvertValueToAttributeValue(value);
        }
        #endregion
        #region Déclenchement de fonctions
        /// <summary>
        /// Déclenche la fonction relative à la modification de valeur du composant.
        /// </summary>
        protected override void LaunchValueChangedService()
        {
            // The gate tests the value returned by GetValue at launch time, so the service is
            // filtered by the component's current state, not by any value passed in.
            bool currentValue = this.GetValue();
            if ((this.UseValueChangedServiceOnSetAllowed && currentValue != false) ||
                (this.UseValueChangedServiceOnResetAllowed && currentValue == false))
            {
                base.LaunchValueChangedService();
            }
            
        }
        #endregion
        #region Gestion de XmlReaders
        public virtual void LoadBehaviourDataAttributeDataConfiguration(XmlReader configurationReader)
        {
            // Each of the three attributes is optional. A missing or empty attribute, or text that
            // bool.TryParse rejects, leaves the flag as it was, so defaults or earlier settings
            // survive.
            string readerAttributeValue =
                configurationReader[_BehaviourDataAttributeDataReverseAttributeValueXmlAttributeName];
            if(!string.IsNullOrEmpty(readerAttributeValue))
            {
                bool readerValue;
                if(bool.TryParse(readerAttributeValue, out readerValue))
                {
                    this.ReverseAttributeValue = readerValue;
                }
            }
            readerAttributeValue =
                configurationReader[_BehaviourDataAttributeDataUpdateAttributeOnSetXmlAttributeName];
            if(!string.IsNullOrEmpty(readerAttributeValue))
            {
                bool readerValue;
                if(bool.TryParse(readerAttributeValue, out readerValue))
                {
                    this.UpdateAttributeOnSetAllowed = readerValue;
                }
            }
            readerAttributeValue =
                configurationReader[_BehaviourDataAttributeDataUpdateAttributeOnResetXmlAttributeName];
            if(!string.IsNullOrEmpty(readerAttributeValue))
            {
                bool readerValue;
                if(bool.TryParse(readerAttributeValue, out readerValue))
                {
                    this.UpdateAttributeOnResetAllowed = readerValue;
                }
            }
        }
        public virtual void LoadBehaviourDataServiceDataConfiguration(XmlReader configurationReader)
        {
            // Uses the same optional handling as the attribute loader: only a parsable value
            // overrides a service flag.
            string readerAttributeValue =
                configurationReader[_BehaviourDataServiceDataUseValueChangedServiceOnSetXmlAttributeName];
            if(!string.IsNullOrEmpty(readerAttributeValue))
            {
                bool readerValue;
                if(bool.TryParse(readerAttributeValue, out readerValue))
                {
                    this.UseValueChangedServiceOnSetAllowed = readerValue;
                }
            }
            readerAttributeValue =
                configurationReader[_BehaviourDataServiceDataUseValueChangedServiceOnResetXmlAttributeName];
            if(!string.IsNullOrEmpty(readerAttributeValue))
            {
                bool readerValue;
                if(bool.TryParse(readerAttributeValue, out readerValue))
                {
                    this.UseValueChangedServiceOnResetAllowed = readerValue;
                }
            }
        }
        /// <summary>
        /// The constructor goes through this getter and BehaviourDataXmlReaderProvider when it
        /// wires the reader tree.
        /// </summary>
        public CustomNodeReader BehaviourDataXmlReader
		{ get { return behaviourDataXmlReader; } }

        public CustomNodeReader.StaticReaderProviderFromName BehaviourDataXmlReaderProvider
		{ get { return behaviourDataXmlReaderProvider; } }

        public CustomNodeReader BehaviourDataAttributeDataXmlReader
		{ get { return behaviourDataAttributeDataXmlReader; } }

        public CustomNodeReader.StaticReaderProviderFromName BehaviourDataAttributeDataXmlReaderProvider
		{ get { return behaviourDataAttributeDataXmlReaderProvider; } }

        public CustomNodeReader BehaviourDataServiceDataXmlReader
		{ get { return behaviourDataServiceDataXmlReader; } }

        public CustomNodeReader.StaticReaderProviderFromName BehaviourDataServiceDataXmlReaderProvider
		{ get { return behaviourDataServiceDataXmlReaderProvider; } }
        #endregion
    }
}
