/*
 * Applies macro configurations to a device's "DeviceParameters" model by reading a hierarchy XML
 * file against an XSD. DoExecute checks and unpacks three arguments, gets the model from the
 * device's parameters manager, opens the reader and passes it to a MacroConfigurationsXmlLoader.
 * That loader reads each Group node's label, selected flag and groupId. For a selected group found
 * in the model, it copies attributes across the group's numbered parameters or between two
 * configurations, then writes each numbered trigger's value. Nested Group nodes get their own
 * loader through a registered provider, and all loaders share one context holding the model and a
 * single copier.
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

namespace DeviceDomain.MacroConfigurationsDefaultServices.Services
{
    [DefaultService(true)]
    public class ApplyMacroConfigurationsOfflineService : SynchronousService
    {
        #region Fields

        #region Service Constants

        /// <summary>
        /// Matches the string ApplyMacroConfigurationsService passes to ExecuteInternalService for
        /// the offline step.
        /// </summary>
        public const string _ServiceId = "ApplyMacroConfigurationsOfflineService";

        #endregion

        #region Parameters Manager Constants

        /// <summary>
        /// Name of the parameters manager model in which every read group is looked up and written.
        /// </summary>
        private const string _MacroConfigurationsModelIdParametersManagerName = "DeviceParameters";
        private const string _MacroConfigurationsXmlNodeName = "Group";
        private const string _MacroConfigurationsLabelXmlAttributeName = "label";
        private const string _MacroConfigurationsSelectedXmlAttributeName = "selected";
        private const string _MacroConfigurationsIdXmlAttributeName = "groupId";

        /// <summary>
        /// Group attributes whose string values are element paths, resolved through the model's
        /// GetChild, for the configuration-to-configuration fallback.
        /// </summary>
        private const string _MacroConfigurationsSourceConfigurationParametersManagerId = "MacroConfiguration_SourceConfiguration";
        private const string _MacroConfigurationsTargetConfigurationParametersManagerId = "MacroConfiguration_TargetConfiguration";
        /// <summary>
        /// Group attributes whose string values name the attribute to copy from and the attribute
        /// to copy into.
        /// </summary>
        private const string _MacroConfigurationsSourceAttributeIdParametersManagerId = "MacroConfiguration_SourceAttribute";
        private const string _MacroConfigurationsTargetAttributeIdParametersManagerId = "MacroConfiguration_TargetAttribute";

        private const string _MacroConfigurationsCurrentVersion = "1.0.0.0";

        /// <summary>
        /// Attribute on each trigger parameter that receives the trigger's value.
        /// </summary>
        private const string _MacroConfigurationsTriggerTargetAttribute = "Value";

        #endregion

        #region Loading Constants

        /// <summary>
        /// Relative path to the XSD used when reading the hierarchy file; DoExecute turns it into
        /// an absolute data path.
        /// </summary>
        private const string _MacroConfigurationsXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.SGH.xsd";

        #endregion

        #endregion

        #region Constructors

        public ApplyMacroConfigurationsOfflineService(IArchitectureElement serviceOwner)
            : base(_ServiceId, serviceOwner)
        {
        }

        #endregion

        #region Private Classes

        #region MacroConfigurationsXmlReaderContext

        /// <summary>
        /// Shared state for one read. Every loader created for a nested Group node gets this same
        /// instance, so the model and the single copier are common to all levels.
        /// </summary>
        private class MacroConfigurationsXmlReaderContext
        {
            private readonly Version version;
            private readonly IModel parametersManagerModel;
            /// <summary>
            /// One copier for the whole read; each group calls Reset before setting its own
            /// attribute mapping.
            /// </summary>
            private readonly ParametersManagerElementCopier modelCopier = new ParametersManagerElementCopier();

            public MacroConfigurationsXmlReaderContext(Version myXmlVersion, IModel myModel)
            {
                version = myXmlVersion;
                parametersManagerModel = myModel;
            }

            public Version XmlVersion
            {
                get { return version; }
            }

            public ParametersManagerElementCopier MyModelCopier
            {
                get { return modelCopier; }
            }

            public IModel MyParametersManagerModel
            {
                get { return parametersManagerModel; }
            }

            /// <summary>
            /// Resolves a path string through the model's GetChild; callers cast the result and
            /// treat anything that is not an IConfiguration as absent.
            /// </summary>
            public IElement GetElement(string elementPath)
            {
                return parametersManagerModel.GetChild(elementPath);
            }
        }

        #endregion

        #region BaseXmlLoader

        /// <summary>
        /// Reads the label and selected attributes of a Group node and exposes them to the derived
        /// loader.
        /// </summary>
        private class BaseXmlLoader : CustomNodeContextualReader<MacroConfigurationsXmlReaderContext>
        {
            private const string _NodeLabelAttributeName = "label";
            private const string _NodeSelectedAttributeName = "selected";

            private string myLabel;
            private bool isSelected;

            public BaseXmlLoader(string myNodeName, MacroConfigurationsXmlReaderContext myContext)
                : base(myNodeName, myContext)
            {
            }

            protected string MyLabel
            {
                get { return myLabel; }
            }

            protected bool IsSelected
            {
                get { return isSelected; }
            }

            protected override void ReadRoot()
            {
                myLabel = GetAttributeValue(_NodeLabelAttributeName);

                // Only a non-empty selected attribute updates isSelected. bool.TryParse accepts
                // "true" or "false" in any case and writes false for anything else, so "yes" gives
                // false.
                string selectedAttribute = GetAttributeValue(_NodeSelectedAttributeName);
                bool emptySelectedAttribute = string.IsNullOrEmpty(selectedAttribute);

                if (!emptySelectedAttribute)
                    bool.TryParse(selectedAttribute, out isSelected);
            }
        }

        #endregion

        #region MacroConfigurationsXmlLoader

        /// <summary>
        /// Loader for one Group node: ReadRoot applies that group's macro configuration to the
        /// model, and child Group nodes are handled by the registered provider.
        /// </summary>
        private class MacroConfigurationsXmlLoader : BaseXmlLoader
        {
            public const string _NodeName = "Group";
            private const string _NodeMacroConfigurationsIdAttributeName = "groupId";

            protected const string _ValidVersionNumber = "1.0.0.0";

            // Macro Configurations Constants
            protected const string macroConfigurationParameterIdFormat = "Parameter {0}";
            /// <summary>
            /// The same format is used for the trigger parameter id and for the group attribute
            /// holding its value, so index 2 looks up parameter "Trigger 2" and group attribute
            /// "Trigger 2".
            /// </summary>
            protected const string _MacroConfigurationTriggerIdFormat = "Trigger {0}";
            protected const string _MacroConfigurationTriggerValueFormat = "Trigger {0}";

            #region Error Messages

            private const string _ErrorMsgCanNotFindMacroConfigurationsGroup = "{0}-{1} : can not find the macro configurations group \"{2}\".";

            private const string _ErrorMsgCanNotFindMacroConfigurationElement = "{0}-{1} : can not find the macro configuration parameter or configuration to copy.";

            protected const string _ErrorMsgVersionValidityError = "{0}-{1} : This printable datas model version is not managed : \"{2}\".";

            private const string _ErrorMsgCanNotFindTriggerValueElement = "{0}-{1} : can not find the value attribute or trigger \"{2}\".";

            private const string _ErrorMsgCanNoTFindTriggerTargetElement = "{0}-{1} : can not find the trigger \"{2}\" target attribute \"{3}\" for the group \"{4}\".";

            #endregion

            #region #### Providers ####

            #region MacroConfigurationsXmlLoaderProvider

            /// <summary>
            /// Creates a MacroConfigurationsXmlLoader for each nested Group node, passing the same
            /// context so that all levels work on one model and one copier.
            /// </summary>
            public class MacroConfigurationsXmlLoaderProvider : ContextualDynamicReaderProviderBase<MacroConfigurationsXmlReaderContext>
            {

                public MacroConfigurationsXmlLoaderProvider(MacroConfigurationsXmlReaderContext loadingContext)
                    : base(loadingContext)
                {
                    AllowPersistentReader = true;
                }

                protected override CustomNodeReader CreateReader()
                {
                    return new MacroConfigurationsXmlLoader(ReaderContext);
                }
            }

            #endregion

            #endregion

            private readonly MacroConfigurationsXmlLoaderProvider macroConfigurationsXmlLoaderProvider;

            public MacroConfigurationsXmlLoader(MacroConfigurationsXmlReaderContext myContext)
                : base(_NodeName, myContext)
            {
                // HasChilds together with the registered provider lets nested Group nodes be read;
                // the provider checks the node name, so only Group children get a loader.
                HasChilds = true;

                macroConfigurationsXmlLoaderProvider = new MacroConfigurationsXmlLoaderProvider(myContext);
                macroConfigurationsXmlLoaderProvider.NodeName = _NodeName;
                macroConfigurationsXmlLoaderProvider.MustCheckNodeName = true;

                RegisterChildReader(macroConfigurationsXmlLoaderProvider);
            }

            protected override void ReadRoot()
            {
                base.ReadRoot();

                string macroConfigurationsId = GetAttributeValue(_NodeMacroConfigurationsIdAttributeName);

                // The group is looked up by the node's groupId attribute. If the model has no such
                // group, nothing is applied for this node.
                IGroup macroConfigurationGroup =  Context.MyParametersManagerModel.GetGroup(macroConfigurationsId);

                // Nothing is applied unless the node is selected and its groupId names a group in
                // the model. A group that exists but is not selected is skipped entirely, triggers
                // included.
                if (IsSelected && macroConfigurationGroup != null)
                {
                    IAttribute sourceAttribute = macroConfigurationGroup.GetAttribute(_MacroConfigurationsSourceAttributeIdParametersManagerId);
                    IAttribute targetAttribute = macroConfigurationGroup.GetAttribute(_MacroConfigurationsTargetAttributeIdParametersManagerId);

                    // Copying needs both the source and target attribute ids. If either attribute
                    // is missing or empty, copying is skipped, but the trigger loop below still
                    // runs.
                    if (sourceAttribute != null && targetAttribute != null)
                    {
                        string sourceAttributeId = sourceAttribute.AsString();
                        string targetAttributeId = targetAttribute.AsString();

                        bool emptySourceAttributeId = string.IsNullOrEmpty(sourceAttributeId);
                        bool emptyTargetAttributeId = string.IsNullOrEmpty(targetAttributeId);

                        if (emptySourceAttributeId == false && emptyTargetAttributeId == false)
                        {
                            // Reset comes before adding the mapping so that the shared copier
                            // holds only this group's source-to-target pair.
                            Context.MyModelCopier.Reset();
                            Context.MyModelCopier.AddAttributeToCopy(sourceAttributeId, targetAttributeId);

                            // Parameters are numbered from 1 and read until the first missing
                            // index: "Parameter 1", "Parameter 2" and so on are copied, and if
                            // "Parameter 3" is absent, "Parameter 4" is never reached.
                            int parameterIndex = 1;

                            IParameter macroConfigurationParameter = macroConfigurationGroup.GetParameter(string.Format(CultureInfo.InvariantCulture, macroConfigurationParameterIdFormat, parameterIndex));

                            if (macroConfigurationParameter != null)
                            {
                                do
                                {
                                    // The same parameter is passed as both source and destination,
                                    // so the mapping is applied within that one parameter.
                                    Context.MyModelCopier.CopyParameter(macroConfigurationParameter, macroConfigurationParameter);

                                    parameterIndex++;

                                    macroConfigurationParameter = macroConfigurationGroup.GetParameter(string.Format(CultureInfo.InvariantCulture, macroConfigurationParameterIdFormat, parameterIndex));

                                } while (macroConfigurationParameter != null);
                            }
                            else
                            {
                                // Fallback used only when the group has no "Parameter 1". The two
                                // attributes hold paths to configurations in the model, and the
                                // mapping is applied from one configuration to the other. A
                                // missing attribute, an unresolved path or an element that is not
                                // a configuration skips the copy.
                                IAttribute sourceConfigurationParametersManagerAttribute = macroConfigurationGroup.GetAttribute(_MacroConfigurationsSourceConfigurationParametersManagerId);
                                IAttribute targetConfigurationParametersManagerAttribute = macroConfigurationGroup.GetAttribute(_MacroConfigurationsTargetConfigurationParametersManagerId);

                                if (sourceConfigurationParametersManagerAttribute != null && targetConfigurationParametersManagerAttribute != null)
                                {
                                    IConfiguration sourceConfigurationParametersManagerConfiguration = Context.GetElement(sourceConfigurationParametersManagerAttribute.AsString()) as IConfiguration;
                                    IConfiguration targetConfigurationParametersManagerConfiguration = Context.GetElement(targetConfigurationParametersManagerAttribute.AsString()) as IConfiguration;

                                    if (sourceConfigurationParametersManagerConfiguration != null && targetConfigurationParametersManagerConfiguration != null)
                                    {
                                        Context.MyModelCopier.CopyConfiguration(sourceConfigurationParametersManagerConfiguration, targetConfigurationParametersManagerConfiguration);
                                    }
                                }
                            }
                        }
                    }

                    // Triggers run for every selected group found in the model, whether or not a
                    // copy happened. Like parameters, they are read from index 1 until the first
                    // missing "Trigger n" parameter.
                    int triggerIndex = 1;
                    string triggerId = string.Format(CultureInfo.InvariantCulture, _MacroConfigurationTriggerIdFormat, triggerIndex);

                    IParameter macroConfigurationtrigger = macroConfigurationGroup.GetParameter(triggerId);

                    while (macroConfigurationtrigger != null)
                    {
                        IAttribute triggerValueAttribute = macroConfigurationGroup.GetAttribute(string.Format(CultureInfo.InvariantCulture, _MacroConfigurationTriggerValueFormat, triggerIndex));

                        // A trigger with no value attribute in the group, or with no Value
                        // attribute of its own, is skipped, and the loop moves on to the next
                        // index.
                        if (triggerValueAttribute != null)
                        {
                            string triggerValue = triggerValueAttribute.AsString();

                            IAttribute triggerTargetAttribute = macroConfigurationtrigger.GetAttribute(_MacroConfigurationsTriggerTargetAttribute);

                            if (triggerTargetAttribute != null)
                            {
                                // The group's stored string is written through ChangeFromString,
                                // with the loader itself passed as the first argument.
                                triggerTargetAttribute.ChangeFromString(this, triggerValue);
                            }
                        }

                        triggerIndex++;
                        triggerId = string.Format(CultureInfo.InvariantCulture, _MacroConfigurationTriggerIdFormat, triggerIndex);

                        macroConfigurationtrigger = macroConfigurationGroup.GetParameter(triggerId);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Enums

        /// <summary>
        /// Positions of the three DoExecute arguments. DoExecute indexes the argument array with
        /// these values, so their order must match the order the caller uses.
        /// </summary>
        public enum ServiceArg
        {
            Device,
            Hierarchy,
            Version,
        }

        #endregion

        #region SynchronousService Members

        #region Constants

        private const string _FunctionNameDoExecute = "DoExecute";

        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";

        #endregion

        /// <summary>
        /// Needs exactly three arguments: an IDeviceBrick, the hierarchy string given to the XML
        /// reader, and a Version. A wrong count throws InvalidOperationException, and a wrong type
        /// fails at the cast. Returns null whether or not anything was applied.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            const int argumentsCount = 3;

            if (arguments.Length != argumentsCount)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadArgumentsCountForFunction, Id, _FunctionNameDoExecute, arguments.Length, argumentsCount));
            }

            IDeviceBrick device = (IDeviceBrick)arguments[(int)ServiceArg.Device];
            string hierarchy = (string)arguments[(int)ServiceArg.Hierarchy];
            Version version = (Version)arguments[(int)ServiceArg.Version];

            // A device without a parameters manager, or without the DeviceParameters model, is
            // left untouched, and the call still returns null.
            IParametersManagerPort parametersManagerPort = device.ParametersManager;

            if (parametersManagerPort != null)
            {
                IModel model =  parametersManagerPort.GetModel(_MacroConfigurationsModelIdParametersManagerName);

                if (model != null)
                {
                    // The XSD path is resolved to an absolute data path before the reader is
                    // created over the hierarchy.
                    XmlReader reader = Tools.Xml.Reading.CreateXmlReader(kernel.FilesManager, hierarchy, false, false, true, kernel.GetFullAbsoluteDataPath(null, _MacroConfigurationsXsdPath));

                    // Moves the reader onto its first node before the loader takes it.
                    reader.Read();

                    // The model stored here is the one every group lookup, copy and trigger write
                    // uses.
                    MacroConfigurationsXmlReaderContext macroConfigurationsXmlReaderContext = new MacroConfigurationsXmlReaderContext(version, model);
                    MacroConfigurationsXmlLoader macroConfigurationsXmlLoader = new MacroConfigurationsXmlLoader(macroConfigurationsXmlReaderContext);

                    macroConfigurationsXmlLoader.Read(reader);
                }
            }

            return null;
        }

        #endregion
    }
}
