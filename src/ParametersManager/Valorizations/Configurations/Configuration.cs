using System;
using System.Collections.Generic;
using ParametersManager.Descriptors;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Configurations {
    /// <summary>
    /// Description d'une configuration
    /// </summary>
    /// <remarks>
    /// Les attributs des configurations viennent soit des descripteurs soit d'attributs ajoutés.
    /// De plus il est possible d'ajouter des attributs allant dans Attribut.Attributs.ExtendedAttributes,
    /// ils n'intéressent que le programme client
    /// </remarks>
    internal sealed class Configuration : AttributeSet, IConfiguration, IElement, IPersistent {
        /// <summary>
        /// Constructeur
        /// </summary>
        public Configuration(string myId, IConfigurationDescriptor myDescriptor) : base(myId, myDescriptor) {
            // Root and persistence flags and the persistent attribute names are copied from the
            // descriptor once, at construction; later changes to the descriptor are not seen here.
            IsRoot = myDescriptor.IsRoot;
            isPersistent = myDescriptor.IsPersistent;
            persistentAttributes = myDescriptor.GetPersistentParameterAttributes();
        }

        #region IConfiguration Membres
        /// <exclude/>
        public bool IsRoot { get; private set; }

        /// <summary>
        /// Returns a snapshot list built under the lock on the dictionary, so callers can enumerate
        /// it while parameters are being added.
        /// </summary>
        public IList<IParameter> GetParameters() {
            IList<IParameter> returned;
            lock (Parameters) {
                returned = new List<IParameter>(Parameters.Count);

                foreach (Parameter myParameter in Parameters.Values) {
                    returned.Add(myParameter);
                }
            }

            return returned;
        }

        /// <summary>
        /// Returns a snapshot of the sub-configurations, taken under the same kind of lock as
        /// GetParameters.
        /// </summary>
        public IList<IConfiguration> GetSubConfigurations() {
            IList<IConfiguration> returned;
            lock (SubConfigurations) {
                returned = new List<IConfiguration>(SubConfigurations.Count);

                foreach (Configuration myOption in SubConfigurations.Values) {
                    returned.Add(myOption);
                }
            }

            return returned;
        }

        /// <summary>
        /// A null id returns null instead of reaching the dictionary lookup; an unknown id also
        /// returns null.
        /// </summary>
        public IParameter GetParameter(string parameterId) {
            IParameter returnValue = null;
            if (parameterId != null) {
                bool parameterExists = Parameters.ContainsKey(parameterId);

                if (parameterExists) {
                    returnValue = Parameters[parameterId];
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Same rule as GetParameter: a null or unknown id yields null, never an exception.
        /// </summary>
        public IConfiguration GetSubConfiguration(string configurationId) {
            IConfiguration configuration = null;
            if (configurationId != null) {
                bool subConfigurationEsists = SubConfigurations.ContainsKey(configurationId);

                if (subConfigurationEsists) {
                    configuration = SubConfigurations[configurationId];
                }
            }

            return configuration;
        }

        public IConfigurationDescriptor GetDescriptor() {
            return null;
        }
        #endregion
        #region IElement Membres

        /// <summary>
        /// Resolves a path one node at a time: the first node's type picks the collection, its id
        /// picks the element, and the rest of the path is handed to that element's own GetChild.
        /// </summary>
        public override IElement GetChild(string childPath) {
            IElement returnedValue = null;

            string firstNodePath = ElementPath._GetFirstNode(childPath);
            string firstNodeType = ElementPath._GetFirstElementType(firstNodePath);
            string firstNodeId = ElementPath._GetFirstElementId(firstNodePath);

            // Only the CFG, PRM and ATB node types are recognised; any other type leaves the
            // result null.
            switch (firstNodeType) {
                case "CFG":
                    if (SubConfigurations.ContainsKey(firstNodeId)) {
                        returnedValue = SubConfigurations[firstNodeId];
                    }
                    break;
                case "PRM":
                    if (Parameters.ContainsKey(firstNodeId)) {
                        returnedValue = Parameters[firstNodeId];
                    }
                    break;
                case "ATB":
                    bool attributeExists = false;

                    // Attributes from the descriptors are searched first, so a linked attribute
                    // with the same id is shadowed by a descriptor attribute.
                    if (MyAttributes != null) {
                        attributeExists = MyAttributes.ContainsKey(firstNodeId);
                    }

                    if (attributeExists) {
                        returnedValue = MyAttributes[firstNodeId];
                    } else if (linkedAttributes != null) {
                        attributeExists = LinkedAttributes.ContainsKey(firstNodeId);

                        if (attributeExists) {
                            returnedValue = LinkedAttributes[firstNodeId];
                        }
                    }
                    break;
            }

            // The remaining path is resolved only when the first node was found, so a missing node
            // anywhere along the path ends with null.
            if (returnedValue != null) {
                //on enlève le premier noeud pour la suite de la construction du chemin
                childPath = ElementPath._RemoveFirstNode(childPath);
                bool pathNotEmpty = !String.IsNullOrEmpty(childPath);

                // An empty remainder means the first node was the target, so the element is
                // returned as is.
                if (pathNotEmpty) {
                    returnedValue = returnedValue.GetChild(childPath);
                }
            }

            return returnedValue; //retourne null si aucun resultat
        }
        /// <exclude/>
        public void AddParameter(Parameter parameter) {
            // A null parameter is ignored, and a duplicate id keeps the first one; Parent is set
            // only on the parameter that is actually stored.
            if (parameter != null) {
                bool parameterAlreadyExist = Parameters.ContainsKey(parameter.Id);
                if (!parameterAlreadyExist) {
                    Parameters.Add(parameter);
                    parameter.Parent = this;
                }
            }
        }

        /// <exclude/>
        public void AddSubConfiguration(Configuration subConfiguration) {
            // Duplicates are ignored, and Parent is set only when the sub-configuration is
            // actually added.
            if (subConfiguration != null) {
                bool subConfigurationAlreadyExist = SubConfigurations.ContainsKey(subConfiguration);
                if (!subConfigurationAlreadyExist) {
                    SubConfigurations.Add(subConfiguration);
                    subConfiguration.Parent = this;
                }
            }
        }

        /// <exclude/>
        public override string UpdatePathes() {
            // Parent must already be set through AddSubConfiguration or elsewhere, since its path
            // is read here.
            return ElementPath._CreatePath(Parent.Path, "CFG", Id);
        }
        #endregion

        #region Gestion des attributs de configuration AUTRES que ceux des descripteurs

        private Dictionary<string, IExtendedAttribute> LinkedAttributes {
            get { return linkedAttributes; }
            set { linkedAttributes = value; }
        }

        /// <summary>
        /// Returns a new dictionary, so callers can add to it without changing the stored
        /// attributes; it is null when there are neither descriptor nor linked attributes.
        /// </summary>
        public override Dictionary<string, IExtendedAttribute> GetAttributes() {
            Dictionary<string, IExtendedAttribute> attributesCopy = null;

            //recupère les proprietes faisant parties des descripteurs 
            Dictionary<string, IExtendedAttribute> internalAttributes = base.GetAttributes();

            //copie les attributs afin d'être en mesure d'en rajouter
            if (internalAttributes != null) {
                attributesCopy = new Dictionary<string, IExtendedAttribute>(internalAttributes);
            }

            //ajoute les attributs non contenus dans les descripteurs ajoutés par les fonctions extérieures
            if (linkedAttributes != null) {
                lock (linkedAttributes) {
                    //initialisation de la collection si elle ne l'est pas déjà
                    if (internalAttributes == null) {
                        attributesCopy = new Dictionary<string, IExtendedAttribute>();
                    }

                    //ajout des attributs crées par rattachements successifs
                    foreach (var keyValuePair in linkedAttributes) {
                        // A descriptor attribute with the same id takes precedence over a linked
                        // attribute.
                        if (!attributesCopy.ContainsKey(keyValuePair.Key)) {
                            attributesCopy.Add(keyValuePair.Key, keyValuePair.Value);
                        }
                    }
                }
            }

            return attributesCopy;
        }

        /// <summary>
        /// A descriptor attribute takes precedence, and the linked attributes are searched only
        /// when none is found.
        /// </summary>
        public override IExtendedAttribute GetAttribute(string attributeId) {
            //récupère la liste des attributs de la configuration provenant des descripteurs
            IExtendedAttribute returnedAttribute = base.GetAttribute(attributeId);

            //si on n'a toujours pas trouvé de resultat
            if (returnedAttribute == null) {
                //on va chercher maintenant dans les attributs extérieurs rattachés à la configuration
                if (linkedAttributes != null) {
                    //verification de la presence d'une propriété portant l'id donné
                    bool propertyNotExist = !LinkedAttributes.ContainsKey(attributeId);

                    //si il y a une property portant l'id donné
                    if (!propertyNotExist) {
                        returnedAttribute = LinkedAttributes[attributeId];
                    }
                }
            }

            return returnedAttribute;
        }

        /// <summary>
        /// The collection is created on first use; a localId that is already present keeps its
        /// first attribute and the new one is silently dropped.
        /// </summary>
        public void AddAttribute(string localId, Attributes.Attribute attribute) {
            //pas encore d'attributs rajoutés de cette manière?
            if (linkedAttributes == null) {
                //création de la collection les contenant
                linkedAttributes = new Dictionary<string, IExtendedAttribute>();
            }

            //si la configuration ne connait pas déjà une attribut portant le localId fourni
            if (!LinkedAttributes.ContainsKey(localId)) {
                //on rajoute l'attribut aux attributs de la configuration
                LinkedAttributes.Add(localId, attribute);
            }
        }
        #endregion
        #region attrlist

        private Dictionary<string, IExtendedAttribute> linkedAttributes;

        private ElementDictionary<Parameter> parameters = new ElementDictionary<Parameter>();

        private ElementDictionary<Configuration> subConfigurations = new ElementDictionary<Configuration>();

        private ElementDictionary<Parameter> Parameters {
            get { return parameters; }
            set { parameters = value; }
        }

        private ElementDictionary<Configuration> SubConfigurations {
            get { return subConfigurations; }
            set { subConfigurations = value; }
        }

        #endregion

        #region IPersistent Members

        public string[] PersistentParameterAttributes {
            get { return persistentAttributes; }
        }

        public bool IsPersistent {
            get { return isPersistent; }
        }

        #endregion
        #region fields

        public bool isPersistent;
        private readonly string[] persistentAttributes;
        #endregion
    }
}
