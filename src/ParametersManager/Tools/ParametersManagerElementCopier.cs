namespace ParametersManager.Tools
{
    using System.Collections.Generic;
    using Valorizations.Attributes;
    using Valorizations.Configurations;
    using Valorizations.Parameters;
    using Valorizations.Groups;

    /// <summary>
    /// Copies attribute values from one parameter or configuration to another, following a
    /// source-to-target attribute id map and optionally skipping every parameter of one group.
    /// State persists between calls until Reset.
    /// </summary>
    public class ParametersManagerElementCopier
    {
        #region Constantes

        /// <summary>
        /// Chaine permettant de créer le message d'erreur indiquant que l'attribut recherché n'a pas pu être trouvé dans le paramètre.
        /// 0 : Nom de la classe
        /// 1 : Nom de la fonction demandée
        /// 2 : Id de l'attribut recherché
        /// 3 : Id du paramètre  
        /// </summary>
        private const string _ErrorMsgCantFindParameterAttribute = "{0}-{1} : the attribute \"{2}\" can't be found in parameter \"{3}\".";

        /// <summary>
        /// Nom de la fonction de copie des paramètres.
        /// </summary>
        private const string _FunctionNameCopyParameter = "CopyParameter";

        #endregion

        #region Fields

        /// <summary>
        /// When set, parameters of this group are left untouched by CopyConfiguration; null means
        /// nothing is excluded.
        /// </summary>
        public IGroup groupToExclude;

        /// <summary>
        /// Maps a source attribute id to a target attribute id. Keys are unique, so one source
        /// attribute feeds at most one target.
        /// </summary>
        private readonly Dictionary<string, string> attributesToCopy = new Dictionary<string, string>();

        #endregion


        #region Lifecycle

        /// <summary>
        /// Clears the attribute map and the excluded group so the copier can be reused for an
        /// unrelated copy.
        /// </summary>
        public void Reset()
        {
            this.attributesToCopy.Clear();
            this.groupToExclude = null;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the same source id is mapped twice.
        /// </summary>
        public void AddAttributeToCopy(string sourceAttributeId, string targetAttributeId)
        {
            this.attributesToCopy.Add(sourceAttributeId, targetAttributeId);
        }

        /// <summary>
        /// Sets the specified property value.
        /// </summary>
        /// <param name="sourceProperty">The property source whom the value will be copied.</param>
        /// <param name="targetProperty">The property target.</param>
        private void CopyProperty(IAttribute sourceProperty, IAttribute targetProperty)
        {
            // Values travel as strings, so the target type must be able to parse the source's text
            // form.
            targetProperty.ChangeFromString(this, sourceProperty.AsString());
        }


        /// <summary>
        /// Sets the specified property value.
        /// </summary>
        /// <param name="sourceAttribute">The property source whom the value will be copied.</param>
        /// <param name="targetAttribute">The property target.</param>
        private void CopyAttribute(IExtendedAttribute sourceAttribute, IExtendedAttribute targetAttribute)
        {
            // The copier passes itself as the first argument of ChangeFromString.
            targetAttribute.ChangeFromString(this, sourceAttribute.AsString());
        }

        /// <summary>
        /// With an empty map nothing is copied. Each mapped id is looked up on both parameters and
        /// passed on without a null check.
        /// </summary>
        public void CopyParameter(IParameter sourceParameter, IParameter targetParameter)
        {
            IExtendedAttribute sourceAttribute, targetAttribute;

            //Copying the mapped attributes of one parameter to another.
            int nbCopies = this.attributesToCopy.Count;
            if (nbCopies > 0)
            {
                foreach (KeyValuePair<string, string> attributeIds in this.attributesToCopy)
                {
                    sourceAttribute = sourceParameter.GetAttribute(attributeIds.Key);
                    targetAttribute = targetParameter.GetAttribute(attributeIds.Value);

                    this.CopyAttribute(sourceAttribute, targetAttribute);
                }
            }
        }

        public void CopyConfiguration(IConfiguration sourceConfiguration, IConfiguration targetConfiguration)
        {
            #region Variables

            // on crée un dictionnaire à partir de la collection des paramètres, ainsi si dans les groupes ou sections il y a des paramètres qui ne sont pas présent dans la configuration, on n'ajoutera pas le paramètre au dictionnaire.
            IList<IParameter> sourceparameters = sourceConfiguration.GetParameters();
            // Keyed by parameter id, so two source parameters sharing an id make Add throw.
            IDictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();
            foreach( IParameter parameter in sourceparameters) {
                parameters.Add(parameter.Id, parameter);
            }

            IList<IParameter> groupParameters;

            #endregion

            #region ExceptedGroup

            //Exclusion du groupe exclu
            if (this.groupToExclude != null)
            {
                groupParameters = this.groupToExclude.GetParameters();
                foreach (IParameter parameter in groupParameters)
                {
                    // Remove on an id not in the dictionary returns false, so group parameters
                    // absent from the source configuration are ignored.
                    parameters.Remove(parameter.Id);
                }
            }

            #endregion ExceptedGroup

            #region Parameter

            IParameter parameterSource, parameterTarget;

            foreach (KeyValuePair<string, IParameter> parameterEntry in parameters)
            {
                parameterSource = parameterEntry.Value;
                parameterTarget = targetConfiguration.GetParameter(parameterSource.Id);
                // Source parameters with no counterpart in the target configuration are skipped
                // silently.
                if (parameterTarget != null)
                {
                    this.CopyParameter(parameterSource, parameterTarget);
                }
            }

            #endregion
        }


        #endregion
    }
}
