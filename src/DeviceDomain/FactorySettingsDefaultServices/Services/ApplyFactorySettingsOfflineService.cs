/*
 * Applies the factory settings described in an XML text to a device's parameter model. DoExecute
 * takes the device, a hierarchy name and a version from its argument array, fetches the device's
 * "DeviceParameters" model and builds an XmlReader over the named text with the schema path given
 * by the constants. A FactorySettingsXmlLoader then reads the Group elements, and nested Group
 * elements are read by further loaders created through a child reader provider. All of these
 * loaders share one FactorySettingsXmlReaderContext holding the model, the version and a single
 * element copier. For each selected Group whose groupId names a group in the model, the loader
 * copies parameters or a configuration and then writes trigger values.
 */
using System;
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonTools.IO;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Tools.Xml;

namespace DeviceDomain.FactorySettingsDefaultServices.Services
{
    /// <summary>
    /// Permet de léguer les paramètres d'usine à un équipement, de manière à pouvoir assurer une gestion identique
    /// et centralisée du positionnement de ces paramètres quelque soit le mode de connexion à l'équipement.
    /// </summary>
    [DefaultService(true)]
    public class ApplyFactorySettingsOfflineService : SynchronousService
    {
        #region Enum

        /// <summary>
        /// The enum values are used as indexes into the arguments array of DoExecute, so callers
        /// must pass the device, the hierarchy name and the version in this order.
        /// </summary>
        public enum ServiceArg
        {
            Device, //Current device
            Hierarchy, //Path to the factory setting group from the root of the parameters manager
            Version //Model version
        }

        #endregion

        #region Private members

        /// <summary>
        /// Passed to the base constructor as the service id; ApplyFactorySettingsService requests
        /// this service by the same string.
        /// </summary>
        public const String _ServiceId = "ApplyFactorySettingsOfflineService";
        /// <summary>
        /// Name of the model fetched from the device's parameters manager; every group, parameter
        /// and configuration lookup below runs inside that model.
        /// </summary>
        private const String _FactorySettingsModelIdParametersManagerName = "DeviceParameters";
        private const String _FactorySettingsXmlNodeName = "Group";
        private const String _FactorySettingsLabelXmlAttributeName = "label";
        private const String _FactorySettingsSelectedXmlAttributeName = "selected";
        private const String _FactorySettingsIdXmlAttributeName = "groupId";
        private const String _FactorySettingsSourceConfigurationParametersManagerId = "FactorySetting_SourceConfiguration";
        private const String _FactorySettingsTargetConfigurationParametersManagerId = "FactorySetting_TargetConfiguration";
        private const String _FactorySettingsSourceAttributeIdParametersManagerId = "FactorySetting_SourceAttribute";
        private const String _FactorySettingsTargetAttributeIdParametersManagerId = "FactorySetting_TargetAttribute";
        private const String _FactorySettingsExcludeGroupIdParametersManagerId = "FactorySettingExclusionGroups";
        private const String _FactorySettingsExcludeAttributeIdParametersManagerId = "FactorySetting_ExclusionGroup";
        private const String _FactorySettingsCurrentVersion = "1.0.0.0";
        /// <summary>
        /// Relative path that DoExecute turns into a full path with kernel.GetFullAbsoluteDataPath
        /// before handing it to the XML reader factory.
        /// </summary>
        private const String _FactorySettingsXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.SGH.xsd";
        // Nom des fonctions.
        private const String _FunctionNameDoExecute = "DoExecute";

        // Messages d'erreur.
        private const String _ErrorMsgBadArgumentsCountForFunction = @"{0}-{1} : Bad arguments count : found {2} and should be {3}.";

        #endregion

        #region Construction d'un "DefaultFactorySettingsService"

        /// <summary>
        /// Permet de léguer les paramètres d'usine à un équipement, de manière à pouvoir assurer une gestion identique
        /// et centralisée du positionnement de ces paramètres quelque soit le mode de connexion à l'équipement.
        /// </summary>
        public ApplyFactorySettingsOfflineService(IArchitectureElement serviceOwner)
            : base(_ServiceId, serviceOwner)
        {

        }

        #endregion


        #region Service dependent part

        /// <summary>
        /// Execute le service.
        /// </summary>
        /// <param name="arguments">Liste des éléments permettant de configurer le service en fonction de ses arguments.</param>
        /// <returns>Rien.</returns>
        protected override Object[] DoExecute(params Object[] arguments)
        {
            // Each argument is cast by its enum position. Fewer than three arguments raises
            // IndexOutOfRangeException, and a value of the wrong type raises InvalidCastException.
            IDeviceBrick myDevice = (IDeviceBrick)arguments[(Int32)ServiceArg.Device];
            // The Hierarchy slot is taken as the file name that the XML reader is built on.
            String myFilename = (String)arguments[(Int32)ServiceArg.Hierarchy];
            Version myVersion = (Version)arguments[(Int32)ServiceArg.Version];
            IParametersManagerPort myParametersManager = myDevice.ParametersManager;
            // With no parameters manager or no model, nothing is read and the method still returns
            // null, so the caller gets no sign that nothing was applied.
            if (myParametersManager != null)
            {
                IModel myModel = myParametersManager.GetModel(_FactorySettingsModelIdParametersManagerName);
                if (myModel != null)
                {
                    IFilesManager myFilesManager = kernel.FilesManager;
                    // The reader is built on the hierarchy text with the schema path resolved against
                    // the data directory, so it is read against the DD.SysDev.SGH schema.
                    XmlReader myXmlReader = Reading.CreateXmlReader(myFilesManager, myFilename, false, false, true, kernel.GetFullAbsoluteDataPath(null, _FactorySettingsXsdPath));
                    // Moves the reader onto its first node before the reader is handed to the
                    // loader.
                    myXmlReader.Read();
                    // A single context is created per execution and passed to the root loader,
                    // which hands it on to the loaders created for nested Group elements.
                    FactorySettingsXmlReaderContext myReaderContext = new FactorySettingsXmlReaderContext(myVersion, myModel);
                    FactorySettingsXmlLoader myXmlLoader = new FactorySettingsXmlLoader(myReaderContext);
                    myXmlLoader.Read(myXmlReader);
                }
            }
            // Returns null whether or not any setting was applied.
            return null;
        }

        #endregion

        #region Private classes

        /// <summary>
        /// Shared state for every loader of one execution: the model to look elements up in, the
        /// version passed to the service, and one copier used by all groups.
        /// </summary>
        private class FactorySettingsXmlReaderContext
        {
            #region Private members

            private Version version;
            /// <summary>
            /// Created once per context, so every Group node reuses the same copier;
            /// FactorySettingsXmlLoader.ReadRoot therefore calls Reset before configuring it for a
            /// group.
            /// </summary>
            private readonly ParametersManagerElementCopier modelCopier = new ParametersManagerElementCopier();
            private readonly IModel parametersManagerModel;

            #endregion

            #region Construction d'un FactorySettingsXmlReaderContext

            /// <summary>
            /// Construit un FactorySettingsXmlReaderContext.
            /// </summary>
            public FactorySettingsXmlReaderContext(Version myXmlVersion, IModel myModel)
            {
                version = myXmlVersion;
                parametersManagerModel = myModel;
            }

            #endregion


            #region Public properties

            /// <summary>
            /// Accède à la propriété XmlVersion.
            /// </summary>
            public Version XmlVersion
            {
                get
                {
                    return version;
                }
            }

            /// <summary>
            /// Accède à la propriété MyModelCopier.
            /// </summary>
            public ParametersManagerElementCopier MyModelCopier
            {
                get
                {
                    return modelCopier;
                }
            }

            /// <summary>
            /// Accède à la propriété MyParametersManagerModel.
            /// </summary>
            public IModel MyParametersManagerModel
            {
                get
                {
                    return parametersManagerModel;
                }
            }

            #endregion

            #region Public methods

            /// <summary>
            /// Récupère un élément identifié par son chemin.
            /// </summary>

            public IElement GetElement(String elementPath)
            {
                // Resolves a path inside the model. ReadRoot uses it to turn the string values of
                // the configuration source and target attributes into elements.
                return this.parametersManagerModel.GetChild(elementPath);
            }

            #endregion
        }
        /// <summary>
        /// Un "BaseXmlLoader" permet de charger les données de bases d'un groupe de réglages à savoir : le nom du groupe, un booléen
        /// indiquant si le groupe est actif et l'identifiant du groupe réglages.
        /// </summary>
        private class BaseXmlLoader : CustomNodeContextualReader<FactorySettingsXmlReaderContext>
        {
            #region Private constants

            private const String _NodeLabelAttributeName = "label";
            private const String _NodeSelectedAttributeName = "selected";

            #endregion

            #region Private members

            /// <summary>
            /// Set from the "label" attribute on each ReadRoot call.
            /// </summary>
            private String myLabel;
            /// <summary>
            /// Stays false unless the "selected" attribute holds a value that Boolean.TryParse
            /// accepts as true.
            /// </summary>
            private Boolean isSelected;

            #endregion

            #region Construction d'un "BaseXmlLoader"

            /// <summary>
            /// Construit un "BaseXmlLoader".
            /// </summary>
            public BaseXmlLoader(String myNodeName, FactorySettingsXmlReaderContext myContext)
                : base(myNodeName, myContext)
            {
            }

            #endregion


            #region Protected properties

            protected String MyLabel
            {
                get
                {
                    return myLabel;
                }
            }

            protected Boolean IsSelected
            {
                get
                {
                    return isSelected;
                }
            }

            #endregion

            #region Base class overrides

            /// <summary>
            /// Réalise la lecture d'un noeud XML "Root".
            /// </summary>
            protected override void ReadRoot()
            {
                myLabel = GetAttributeValue(_NodeLabelAttributeName);
                // The "selected" value is parsed only when present and non-empty. Boolean.TryParse
                // accepts "true" or "false" in any case, so "True" selects the group. A value such
                // as "1" fails the parse, and TryParse then writes false.
                String myXmlAttributeValue = GetAttributeValue(_NodeSelectedAttributeName);
                Boolean myAttributeIsValueless = String.IsNullOrEmpty(myXmlAttributeValue);
                if (!myAttributeIsValueless)
                    Boolean.TryParse(myXmlAttributeValue, out this.isSelected);
            }

            #endregion
        }

        /// <summary>
        /// Un "FactorySettingsXmlLoader" permet de charger les réglages d'usine issus d'un fichier XML.
        /// </summary>
        private class FactorySettingsXmlLoader : BaseXmlLoader
        {
            #region Public constants

            /// <summary>
            /// Hides the inherited member of the same name. This value is passed both to the base
            /// constructor and to the child provider, so the root node and the nested nodes are all
            /// matched as "Group".
            /// </summary>
            public new const String _NodeName = "Group";

            #endregion

            #region Private constants

            private const String _NodeFactorySettingsIdAttributeName = "groupId";
            /// <summary>
            /// Child reader provider registered in the constructor; it creates the loaders for
            /// nested Group elements.
            /// </summary>
            private readonly FactorySettingsXmlLoaderProvider factorySettingsXmlLoaderProvider;
            protected const String _ValidVersionNumber = "1.0.0.0";
            protected const String _FactorySettingParameterIdFormat = "Parameter {0}";
            protected const String _FactorySettingTriggerIdFormat = "Trigger {0}";
            protected const String _FactorySettingTriggerValueFormat = "Trigger {0}";
            private const String _FactorySettingsTriggerTargetAttribute = "Value";
            private const String _ErrorMsgCanNotFindFactorySettingsGroup = @"{0}-{1} : can not find the factory settings group ""{2}"".";
            private const String _ErrorMsgCanNotFindFactorySettingElement = @"{0}-{1} : can not find the factory setting parameter or configuration to copy.";
            protected const String _ErrorMsgVersionValidityError = @"{0}-{1} : This printable datas model version is not managed : ""{2}"".";
            private const String _ErrorMsgCanNotFindTriggerValueElement = @"{0}-{1} : can not find the value attribute or trigger ""{2}"".";
            private const String _ErrorMsgCanNoTFindTriggerTargetElement = @"{0}-{1} : can not find the trigger ""{2}"" target attribute ""{3}"" for the group ""{4}"".";
            #endregion

            #region Construction d'un FactorySettingsXmlLoader

            /// <summary>
            /// Construit un FactorySettingsXmlLoader.
            /// </summary>
            public FactorySettingsXmlLoader(FactorySettingsXmlReaderContext myContext)
                : base(_NodeName, myContext)
            {
                this.HasChilds = true;

                // The provider checks node names against "Group" and creates its readers through
                // CreateReader, so nested Group elements are read by new FactorySettingsXmlLoader
                // instances that share this loader's context.
                this.factorySettingsXmlLoaderProvider = new FactorySettingsXmlLoaderProvider(myContext);
                factorySettingsXmlLoaderProvider.NodeName = _NodeName;
                factorySettingsXmlLoaderProvider.MustCheckNodeName = true;
                this.RegisterChildReader(factorySettingsXmlLoaderProvider);
            }

            #endregion


            #region Base class overrides

            /// <summary>
            /// Réalise la lecture d'un noeud XML "Root".
            /// </summary>
            protected override void ReadRoot()
            {
                // Must run first, because the IsSelected check below depends on the "selected"
                // attribute that the base class parses.
                base.ReadRoot();

                String myFactorySettingsId = GetAttributeValue(_NodeFactorySettingsIdAttributeName);
                IGroup myFactorySettingsGroup = this.Context.MyParametersManagerModel.GetGroup(myFactorySettingsId);
                // A group that is not selected, or whose groupId matches no group in the model, is
                // left unchanged, including its triggers.
                if (this.IsSelected && myFactorySettingsGroup != null)
                {
                    IAttribute mySourceAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsSourceAttributeIdParametersManagerId);
                    IAttribute myTargetAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsTargetAttributeIdParametersManagerId);
                    // Reset is called before this group's exclusion group and attribute pair are
                    // set, because the copier is shared through the context with every other Group
                    // node.
                    Context.MyModelCopier.Reset();
                    IAttribute myExcludeAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsExcludeAttributeIdParametersManagerId);
                    if (myExcludeAttribute != null)
                    {
                        // The attribute value names a subgroup of the
                        // "FactorySettingExclusionGroups" group. groupToExclude is assigned only
                        // when both that group and the subgroup exist.
                        string myExcludeGroup = myExcludeAttribute.AsString();

                        IGroup myGroup = this.Context.MyParametersManagerModel.GetGroup(_FactorySettingsExcludeGroupIdParametersManagerId);
                        if (myGroup != null)
                        {
                            IGroup myGroupToExclude = myGroup.GetSubgroup(myExcludeGroup);
                            if (myGroupToExclude != null)
                                Context.MyModelCopier.groupToExclude = myGroupToExclude;
                        }
                    }
                    // Both the source and the target attribute must exist and hold non-empty ids;
                    // otherwise no parameter or configuration copy takes place, but the trigger
                    // loop below still runs.
                    if (mySourceAttribute != null && myTargetAttribute != null)
                    {
                        String mySourceAttributeId = mySourceAttribute.AsString();
                        String myTargetAttributeId = myTargetAttribute.AsString();
                        bool mySourceAttributeExists = !String.IsNullOrEmpty(mySourceAttributeId);
                        bool myTargetAttributeExists = !String.IsNullOrEmpty(myTargetAttributeId);
                        if (mySourceAttributeExists && myTargetAttributeExists)
                        {
                            Context.MyModelCopier.AddAttributeToCopy(mySourceAttributeId, myTargetAttributeId);

                            // Parameters are probed as "Parameter 1", "Parameter 2", and so on,
                            // and the probing stops at the first missing index. If groups hold
                            // "Parameter 1", "Parameter 2" and "Parameter 4", only the first two
                            // are copied.
                            int myParameterIndex = 1;
                            IParameter myParameter = myFactorySettingsGroup.GetParameter(String.Format(CultureInfo.InvariantCulture, _FactorySettingParameterIdFormat, myParameterIndex));
                            if (myParameter != null)
                            {
                                while (myParameter != null)
                                {
                                    // Each parameter is passed as both the source and the target
                                    // of the copy, after the source and target attribute pair was
                                    // registered on the copier.
                                    Context.MyModelCopier.CopyParameter(myParameter, myParameter);
                                    myParameterIndex++;
                                    myParameter = myFactorySettingsGroup.GetParameter(String.Format(CultureInfo.InvariantCulture, _FactorySettingParameterIdFormat, myParameterIndex));
                                }
                            }
                            else
                            {
                                // Configuration copying is tried only when no "Parameter 1"
                                // exists. The source and target paths come from the group's
                                // configuration attributes.
                                IAttribute myConfigurationSourceAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsSourceConfigurationParametersManagerId);
                                IAttribute myConfigurationTargetAttribute = myFactorySettingsGroup.GetAttribute(_FactorySettingsTargetConfigurationParametersManagerId);
                                if (myConfigurationSourceAttribute != null && myConfigurationTargetAttribute != null)
                                {
                                    // The "as" cast yields null when the path resolves to an
                                    // element that is not a configuration; in that case, or when
                                    // either path resolves to nothing, no copy is made.
                                    IConfiguration mySourceConfiguration = this.Context.GetElement(myConfigurationSourceAttribute.AsString()) as IConfiguration;
                                    IConfiguration myTargetConfiguration = this.Context.GetElement(myConfigurationTargetAttribute.AsString()) as IConfiguration;
                                    if (mySourceConfiguration != null && myTargetConfiguration != null)
                                    {
                                        Context.MyModelCopier.CopyConfiguration(mySourceConfiguration, myTargetConfiguration);
                                    }
                                }
                            }
                        }
                    }
                    // Triggers are probed as "Trigger 1", "Trigger 2", and so on until the first
                    // missing parameter. The value for trigger n is read from the group attribute
                    // with the same "Trigger n" name, because the id and value formats are
                    // identical.
                    int myTriggerIndex = 1;
                    String currentTriggerLabel = String.Format(CultureInfo.InvariantCulture, _FactorySettingTriggerIdFormat, myTriggerIndex);
                    IParameter myTrigger = myFactorySettingsGroup.GetParameter(currentTriggerLabel);
                    while (myTrigger != null)
                    {
                        IAttribute myTriggerValueAttribute = myFactorySettingsGroup.GetAttribute(String.Format(CultureInfo.InvariantCulture, _FactorySettingTriggerValueFormat, myTriggerIndex));
                        // A trigger with no value attribute on the group, or with no "Value"
                        // attribute of its own, is skipped, but probing continues. For example, if
                        // "Trigger 2" lacks its value attribute, "Trigger 1" and "Trigger 3" are
                        // still written.
                        if (myTriggerValueAttribute != null)
                        {
                            String myTriggerValue = myTriggerValueAttribute.AsString();
                            IAttribute myTriggerTargetAttribute = myTrigger.GetAttribute(_FactorySettingsTriggerTargetAttribute);
                            if (myTriggerTargetAttribute != null)
                            {
                                // Writes the value as text into the trigger's "Value" attribute,
                                // passing this loader as the first argument.
                                myTriggerTargetAttribute.ChangeFromString(this, myTriggerValue);
                            }
                        }
                        myTriggerIndex++;
                        currentTriggerLabel = String.Format(CultureInfo.InvariantCulture, _FactorySettingTriggerIdFormat, myTriggerIndex);
                        myTrigger = myFactorySettingsGroup.GetParameter(currentTriggerLabel);
                    }
                }
            }

            #endregion

            #region Inner Class FactorySettingsXmlLoaderProvider

            /// <summary>
            /// Factory through which nested Group elements get their own FactorySettingsXmlLoader,
            /// built over the same context so that they share the model and the copier.
            /// </summary>
            public class FactorySettingsXmlLoaderProvider : ContextualDynamicReaderProviderBase<FactorySettingsXmlReaderContext>
            {
                #region Construction d'un "FactorySettingsXmlLoaderProvider"

                /// <summary>
                /// Construit un "FactorySettingsXmlLoaderProvider".
                /// </summary>
                public FactorySettingsXmlLoaderProvider(FactorySettingsXmlReaderContext loadingContext)
                    : base(loadingContext)
                {
                    this.AllowPersistentReader = true;
                }

                #endregion

                #region Base class overrides

                /// <summary>
                /// Crée un nouveau noeud.
                /// </summary>
                protected override CustomNodeReader CreateReader()
                {
                    return new FactorySettingsXmlLoader(this.ReaderContext);
                }

                #endregion
            }

            #endregion
        }
        #endregion
    }
}
