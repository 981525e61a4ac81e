/*
 * Keeps a registry of printable data sets for one context and builds it from XML. Model files
 * describe each set's tree of groups, data items and filters; a hierarchy file links sets as
 * parents and children; restriction files switch whole sets or single elements off. Every
 * registered set lives in one dictionary keyed by id, and sets with no parent are also kept in a
 * root dictionary that the parent helpers keep in step. Restriction properties are merged into a
 * stored table and applied to existing sets and to each model registered later. GetDataToPrint
 * joins the output of the enabled root sets, adds a stylesheet and wraps it all in one return
 * element.
 */
namespace SYSATIX.PrintManager.Services
{
    using ArchitectureLayer.Architecture;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using global::Tools.Xml;

    public class PrintableDataSetContext
    {
        #region CONSTANTS ................................................................................................................................................

        /// <summary>
        /// Starting capacity of the builder that gathers the root sets' output in GetDataToPrint.
        /// It only sizes the first allocation and does not limit the result.
        /// </summary>
        private const int _DatasToPrintStringDefaultLength = 4096;

        /// <summary>
        /// Schema path, relative to the kernel data folder, used to validate model files.
        /// GetFullAbsoluteDataPath turns it into an absolute path before it reaches the reader
        /// settings.
        /// </summary>
        private const string _ModelDefinitionXmlValidationSchemaName =
            @".\data\Schemas\CommonFmk\CommonDomain\PrintManager\SYSATIX.PrintManager.ModelSchema.xsd";

        /// <summary>
        /// Schema for the hierarchy file that SetPrintableDataModelHierarchy reads.
        /// </summary>
        private const string _ModelsHierarchyXmlValidationSchemaName =
            @".\data\Schemas\CommonFmk\CommonDomain\PrintManager\SYSATIX.PrintManager.ModelsHierarchySchema.xsd";

        /// <summary>
        /// Schema for the restriction files that the AddPrintableDataModelProperties methods read;
        /// those files carry the PrintableDatasModelsRestriction root.
        /// </summary>
        private const string _ModelsPropertiesXmlValidationSchemaName =
            @".\data\Schemas\CommonFmk\CommonDomain\PrintManager\SYSATIX.PrintManager.ModelsRestrictionSchema.xsd";

        /// <summary>
        /// Name of the element that GetDataToPrint wraps around the copied xsl:stylesheet node.
        /// </summary>
        public const string _GetDataToPrintReturnXmlDataToPrintElementName = "DataToPrint";

        /// <summary>
        /// Outer wrapper of the GetDataToPrint result. {0} receives the joined set output followed
        /// by the wrapped stylesheet, e.g.
        /// "&lt;GetDatasToPrintRet&gt;&lt;a/&gt;&lt;DataToPrint&gt;...&lt;/DataToPrint&gt;&lt;/GetDatasToPrintRet&gt;".
        /// </summary>
        private const string _GetDataToPrintReturnXmlFormat = "<GetDatasToPrintRet>{0}</GetDatasToPrintRet>";

        private const string _GetDataToPrintReturnXmlValidationSchemaName =
            @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\GetDataToPrintRet.xsd";
        /// <summary>
        /// Stylesheet file, relative to the data folder, whose xsl:stylesheet element
        /// GetDataToPrint copies into the result.
        /// </summary>
        private const string _GetDataToPrintDtmStyleForCompleteDocument =
            @".\data\Xsl\DTMStyleForCompleteDocument.xsl";

        #endregion

        #region ATTRIBUTES ...............................................................................................................................................

        /// <summary>
        /// Function and parameter names used to fill the message formats below. In the shown calls,
        /// {0} is the type's full name, {1} one of these function names and {2} the file path or
        /// buffer being loaded.
        /// </summary>
        protected const string _FunctionNamePrintableDataSetContext = "PrintableDataSetContext";
        protected const string _FunctionNameRegisterPrintableDataModelFromFile = "RegisterPrintableDataModelFromFile";
        protected const string _FunctionNameRegisterPrintableDataModelFromBuffer = "RegisterPrintableDataModelFromBuffer";
        protected const string _FunctionNameRegisterPrintableDataModel = "RegisterPrintableDataModel";
        protected const string _FunctionNameUnregisterPrintableDataModel = "UnregisterPrintableDataModel";
        protected const string _FunctionNameHasPrintableDataModel = "HasPrintableDataModel";
        protected const string _FunctionNameSetPrintableDataModelHierarchy = "SetPrintableDataModelHierarchy";
        protected const string _FunctionNameAddPrintableDataModelPropertiesFromFile = "AddPrintableDataModelPropertiesFromFile";
        protected const string _FunctionNameAddPrintableDataModelPropertiesFromBuffer = "AddPrintableDataModelPropertiesFromBuffer";
        protected const string _FunctionNameAddPrintableDataModelProperties = "AddPrintableDataModelProperties";
        protected const string _FunctionNameSetPrintableDataSetParent = "SetPrintableDataSetParent";
        protected const string _FunctionNameInitializePrintableDataSet = "InitializePrintableDataSet";
        protected const string _FunctionNameAddPrintableDataSet = "AddPrintableDataSet";
        protected const string _FunctionNameRemovePrintableDataSet = "RemovePrintableDataSet";

        protected const string _ParameterNameMyOwner = "myOwner";
        protected const string _ParameterNameMyKernel = "myKernel";
        protected const string _ParameterNameModelId = "modelId";
        protected const string _ParameterNameOwner = "owner";
        protected const string _ParameterNameDescriptionFilePath = "descriptionFilePath";
        protected const string _ParameterNameChild = "child";
        protected const string _ParameterNamePrintableDataSet = "printableDataSet";

        /// <summary>
        /// Message formats passed to String.Format with the invariant culture. The loading methods
        /// put the formatted text into ValidationEventHandlerState.UserMessage.
        /// </summary>
        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgCanNotRegisterPrintableDataModelXmlDescription = "{0}-{1} : can't register the printable data model xml description : \"{2}\".";
        protected const string _ErrorMsgPrintableDataSetIdAlreadyRegistered = "{0}-{1} : a printable data set with this id is already registered : \"{2}\".";
        protected const string _ErrorMsgCanNotUnregisterUnregisteredPrintableDataSet = "{0}-{1} : can't unregister this not registered printable data set : \"{2}\".";
        protected const string _ErrorMsgUnknownPrintableDataSet = "{0}-{1} : this printable data set is unknown: \"{2}\".";
        protected const string _ErrorMsgPrintableDataSetNotRegistered = "{0}-{1} : this printable data set is not registered : \"{2}\".";
        protected const string _ErrorMsgErrorWhileLoadingModelFile = "{0}-{1} : an error appears while loading this model file : \"{2}\".";
        protected const string _ErrorMsgErrorWhileLoadingHierarchy = "{0}-{1} : an error appears while loading hierarchy.";
        protected const string _ErrorMsgErrorWhileLoadingHierarchyFile = "{0}-{1} : an error appears while loading this hierarchy file : \"{2}\".";
        protected const string _ErrorMsgErrorWhileLoadingPropertiesFile = "{0}-{1} : an error appears while loading this properties file : \"{2}\".";
        protected const string _ErrorMsgErrorWhileLoadingProperties = "{0}-{1} : an error appears while loading properties.";

        #endregion

        #region PROPERTIES ...............................................................................................................................................

        /// <summary>
        /// Kernel that resolves data-folder paths and supplies the FilesManager that builds XML
        /// readers; every file and buffer loader relies on it.
        /// </summary>
        private readonly IKernel kernel;
        /// <summary>
        /// Owner element. The moduleId overload of RegisterPrintableDataModelFromBuffer only does
        /// work when this is a PrintManagerBrick.
        /// </summary>
        private readonly IArchitectureElement owner;
        /// <summary>
        /// Identifier of this context, only exposed through ContextId.
        /// </summary>
        private readonly string contextId;

        /// <summary>
        /// Returns a new List copied from the root dictionary, so callers can change the list
        /// without touching the registry. The sets inside it are still the live instances.
        /// </summary>
        public IList<PrintableDataSet> RootPrintableDataSetList
        {
            get
            {
                return new List<PrintableDataSet>(rootPrintableDataSets.Values);
            }
        }

        public string ContextId
        {
            get { return contextId; }
        }

        #endregion

        #region MEMBERS ..................................................................................................................................................

        /// <summary>
        /// Sets without a parent, keyed by id. AddPrintableDataSet, SetPrintableDataSetParent and
        /// ResetPrintableDataSetParent keep this rule: a registered set is in here exactly when its
        /// Parent is null.
        /// </summary>
        private readonly Dictionary<string, PrintableDataSet> rootPrintableDataSets = new Dictionary<string, PrintableDataSet>();
        /// <summary>
        /// All registered sets keyed by id, roots and children alike. This is the dictionary that
        /// GetPrintableDataSet and HasPrintableDataModel consult.
        /// </summary>
        private readonly Dictionary<string, PrintableDataSet> printableDataSets = new Dictionary<string, PrintableDataSet>();
        /// <summary>
        /// Restriction properties merged from every restriction file loaded so far. They are kept
        /// so that models registered later still receive them in RegisterPrintableDataModel.
        /// </summary>
        private readonly PrintableDataSetsProperties printableDataSetsProperties = new PrintableDataSetsProperties();

        #endregion
        
        #region FUNCTIONS ................................................................................................................................................

        /// <summary>
        /// Only stores its arguments; nothing is loaded until one of the register, hierarchy or
        /// properties methods is called.
        /// </summary>
        public PrintableDataSetContext(string myContextId, IArchitectureElement myOwner, IKernel myKernel)
        {
            contextId = myContextId;
            owner = myOwner;
            kernel = myKernel;
        }

        /// <summary>
        /// Newly created sets start enabled; restriction properties applied afterwards may switch
        /// them off.
        /// </summary>
        private void InitializePrintableDataSet(PrintableDataSet printableDataSet)
        {
            printableDataSet.IsEnabled = true;
        }

        /// <summary>
        /// Dictionary.Add throws on an id that is already present, so callers check with
        /// GetPrintableDataSet or ContainsKey first. A set with no parent also goes into the roots,
        /// which keeps the root rule true.
        /// </summary>
        private void AddPrintableDataSet(PrintableDataSet printableDataSet)
        {
            printableDataSets.Add(printableDataSet.Id, printableDataSet);

            if (printableDataSet.Parent == null)
            {
                rootPrintableDataSets.Add(printableDataSet.Id, printableDataSet);
            }
        }

        /// <summary>
        /// Removes the set from both dictionaries; Dictionary.Remove ignores a missing id.
        /// Unregister detaches the set from its parent first, which is why a root entry can exist
        /// here.
        /// </summary>
        private void RemovePrintableDataSet(PrintableDataSet printableDataSet)
        {
            if (rootPrintableDataSets.ContainsKey(printableDataSet.Id))
            {
                rootPrintableDataSets.Remove(printableDataSet.Id);
            }

            printableDataSets.Remove(printableDataSet.Id);
        }

        /// <summary>
        /// Builds a validating reader for the model file through the FilesManager, with the model
        /// schema added, and hands it to RegisterPrintableDataModel. The validation state collects
        /// schema errors raised while the reader advances.
        /// </summary>
        public void RegisterPrintableDataModelFromFile(string modelId, IDataToPrintProvider myOwner, string descriptionFilePath)
        {
            XmlReader xmlReader = null;

            try
            {
                ValidationEventHandlerState validationState = new ValidationEventHandlerState()
                { UserMessage = string.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingModelFile, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromFile, descriptionFilePath) };
                string[] addXmlValidationSchemaAbsolutePathNames = new string[] { kernel.GetFullAbsoluteDataPath(null, _ModelDefinitionXmlValidationSchemaName) };
                
                // search for the xml reader settings as they are configured in the FilesManager (like namespace url and validate settings)
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings() { IgnoreComments = true, IgnoreWhitespace = true };
                // The FilesManager returns the settings to use, built from the ones passed in, the
                // handler and the extra schema; the returned object replaces the local one.
                xmlReaderSettings = kernel.FilesManager.BuildXmlReaderSettings(xmlReaderSettings, validationState.ValidationEventHandler, addXmlValidationSchemaAbsolutePathNames);
                xmlReader = kernel.FilesManager.BuildXmlReader(descriptionFilePath, xmlReaderSettings);

                RegisterPrintableDataModel(modelId, myOwner, xmlReader, validationState);
            }
            finally
            {
                // The reader is closed even when reading throws, so the file is not left open.
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Same as the file variant, but the XML text itself is parsed through
        /// Reading.CreateXmlReader. Here {2} of the user message receives the whole buffer text
        /// rather than a path.
        /// </summary>
        public void RegisterPrintableDataModelFromBuffer(string modelId, IDataToPrintProvider myOwner, string descriptionFileBuffer)
        {
            ValidationEventHandlerState validationState = new ValidationEventHandlerState()
            { UserMessage = string.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingModelFile, GetType().FullName, _FunctionNameRegisterPrintableDataModelFromBuffer, descriptionFileBuffer) };
            string[] addXmlValidationSchemaAbsolutePathNames = new string[] { kernel.GetFullAbsoluteDataPath(null, _ModelDefinitionXmlValidationSchemaName) };
            XmlReader xmlReader = Reading.CreateXmlReader(descriptionFileBuffer, true, true,
                                                           validationState.ValidationEventHandler,
                                                           addXmlValidationSchemaAbsolutePathNames);

            RegisterPrintableDataModel(modelId, myOwner, xmlReader, validationState);
        }

        /// <summary>
        /// Needs the owner to be a PrintManagerBrick. Its CheckAndUpdateModuleId gets the module
        /// id, the file path, the model schema path and a failure message. It returns a reader and,
        /// through newFilePath, the path of any file it created.
        /// </summary>
        public void RegisterPrintableDataModelFromBuffer(string moduleId, string modelId, IDataToPrintProvider myOwner, string descriptionFileBufferFilePath)
        {
            string schemeFilePath = kernel.GetFullAbsoluteDataPath(null, _ModelDefinitionXmlValidationSchemaName);
            string failureMessage = string.Format("Model file {0} is not valid against the schema {1}", descriptionFileBufferFilePath, schemeFilePath);
            string newFilePath = null;

            // The owner type is tested with as; any other owner skips everything below without an
            // error.
            PrintManager.Architecture.PrintManagerBrick printManagerBrick = owner as PrintManager.Architecture.PrintManagerBrick;
            if (printManagerBrick != null)
            {
                XmlReader xmlReader = null;
                try
                {
                    xmlReader = printManagerBrick.CheckAndUpdateModuleId(moduleId, descriptionFileBufferFilePath, schemeFilePath, failureMessage, out newFilePath);

                    // No validation state is passed, so RegisterPrintableDataModel treats the
                    // model as valid and any schema check rests with the brick.
                    RegisterPrintableDataModel(modelId, myOwner, xmlReader);
                }
                finally
                {
                    // The reader is closed before the created file is deleted, so any handle the
                    // reader holds on that file is released first.
                    if (xmlReader != null)
                    {
                        xmlReader.Close();
                    }

                    // Set only when CheckAndUpdateModuleId produced a file. That file is removed
                    // from isolated storage whatever the outcome of the registration.
                    if (newFilePath != null)
                    {
                        printManagerBrick.DeleteIsolatedStorageFile(newFilePath);
                    }
                }
            }
        }

        /// <summary>
        /// Overload with no validation state; the model then always counts as valid.
        /// </summary>
        protected void RegisterPrintableDataModel(string modelId, IDataToPrintProvider theOwner, XmlReader xmlReader)
        {
            RegisterPrintableDataModel(modelId, theOwner, xmlReader, null);
        }

        /// <summary>
        /// Moves the reader to the first PrintableDatasModel element and does nothing if there is
        /// none. ModelXmlLoader builds or updates the set, stored restriction properties are
        /// applied, and only then is validity checked. Validity must wait because schema errors are
        /// reported while the reader walks the element. A valid set whose id is new is added.
        /// </summary>
        protected void RegisterPrintableDataModel(string modelId, IDataToPrintProvider theOwner, XmlReader xmlReader, ValidationEventHandlerState xmlValidationState)
        {
            if (xmlReader.ReadToFollowing(ModelXmlLoader._NodeName))
            {
                ModelXmlLoader modelXmlLoader = new ModelXmlLoader(modelId, this, theOwner);
                // Read returns the object from ModelXmlLoader.EndRead. If the id was already
                // registered, for example created by the hierarchy file, StartRead reused that
                // instance. This is then the same object, now holding the new root group.
                PrintableDataSet printableDataSet = (PrintableDataSet)modelXmlLoader.Read(xmlReader);
                // Applies properties stored from earlier restriction files, so a model registered
                // after such a file still gets its disabled flags.
                printableDataSetsProperties.ApplyTo(printableDataSet);
                bool isValid = true;
                if (xmlValidationState != null)
                {
                    isValid = xmlValidationState.IsValid;
                }

                if (isValid)
                {
                    // When StartRead found the set by modelId it is already in the dictionary, so
                    // it is not added again; AddPrintableDataSet would throw on the duplicate key.
                    bool alreadyRegistered = printableDataSets.ContainsKey(printableDataSet.Id);

                    if (!alreadyRegistered)
                    {
                        AddPrintableDataSet(printableDataSet);
                    }
                }
            }
        }

        /// <summary>
        /// Unknown ids are ignored. A set placed by the hierarchy file stays registered and only
        /// loses its model root group, so the hierarchy links remain. Any other set is detached
        /// from its parent and its children become roots. It is then removed from both
        /// dictionaries.
        /// </summary>
        public void UnregisterPrintableDataModel(string modelId)
        {
            PrintableDataSet printableDataSet = GetPrintableDataSet(modelId);
            if (printableDataSet != null)
            {
                if (printableDataSet.InHierarchy)
                {
                    printableDataSet.RegisteredRootPrintableDataGroup = null;
                }
                else
                {
                    // Detaching first puts the set into the root dictionary, and
                    // RemovePrintableDataSet then takes it out of both.
                    ResetPrintableDataSetParent(printableDataSet);

                    IList<PrintableDataSet> childs = printableDataSet.Childs;
                    for (int i = 0, iMax = childs.Count; i < iMax; i++)
                    {
                        // Each child loses its parent, which adds it to the roots, so
                        // GetDataToPrint still iterates it afterwards.
                        ResetPrintableDataSetParent(childs[i]);
                    }

                    RemovePrintableDataSet(printableDataSet);
                }
            }
        }

        /// <summary>
        /// True for any registered id, including sets created only by the hierarchy file with no
        /// model loaded yet.
        /// </summary>
        public Boolean HasPrintableDataModel(string modelId)
        {
            Boolean found = false;

            PrintableDataSet printableDataSet = GetPrintableDataSet(modelId);
            if (printableDataSet != null)
            {
                found = true;
            }

            return found;
        }

        /// <summary>
        /// Builds a reader for the hierarchy file with the hierarchy schema and passes it on. The
        /// previous hierarchy is discarded before the new one is read.
        /// </summary>
        public void SetPrintableDataModelHierarchy(string descriptionFilePath)
        {
            XmlReader xmlReader = null;
            try
            {
                ValidationEventHandlerState validationState = new ValidationEventHandlerState()
                { UserMessage = string.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingHierarchyFile, GetType().FullName, _FunctionNameSetPrintableDataModelHierarchy, descriptionFilePath) };
                string[] addXmlValidationSchemaAbsolutePathNames = new string[] { kernel.GetFullAbsoluteDataPath(null, _ModelsHierarchyXmlValidationSchemaName) };

                XmlReaderSettings xmlReaderSettings = null;
                if (kernel != null)
                {
                    // search for the xml reader settings as they are configured in the FilesManager (like namespace url and validate settings)
                    xmlReaderSettings = kernel.FilesManager.BuildXmlReaderSettings(addXmlValidationSchemaAbsolutePathNames[0], validationState.ValidationEventHandler);
                    xmlReader = kernel.FilesManager.BuildXmlReader(descriptionFilePath, xmlReaderSettings);
                }
                // The reader built above is closed in the finally block whatever happens during
                // the load.
                SetPrintableDataModelHierarchy(xmlReader, validationState);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Overload with no validation state.
        /// </summary>
        protected void SetPrintableDataModelHierarchy(XmlReader xmlReader)
        {
            SetPrintableDataModelHierarchy(xmlReader, null);
        }

        /// <summary>
        /// Every existing link is undone first, so the file replaces the old hierarchy rather than
        /// adding to it. If no PrintableDatasModelsHierarchy element is found, all sets are left as
        /// unlinked roots.
        /// </summary>
        protected void SetPrintableDataModelHierarchy(XmlReader xmlReader, ValidationEventHandlerState xmlValidationState)
        {
            ResetPrintableDataModelHierarchy();

            if (xmlReader.ReadToFollowing(HierarchyXmlLoader._NodeName))
            {
                // A new loader for each call; it changes this context's dictionaries through the
                // nested helper methods.
                HierarchyXmlLoader hierarchyXmlLoader = new HierarchyXmlLoader(this);
                hierarchyXmlLoader.Read(xmlReader);
            }
        }

        /// <summary>
        /// Detaches every set from its parent, which makes each one a root, and clears InHierarchy.
        /// Only the root dictionary changes while printableDataSets is enumerated, so the
        /// enumeration stays valid.
        /// </summary>
        protected void ResetPrintableDataModelHierarchy()
        {
            foreach (PrintableDataSet printableDataSet in printableDataSets.Values)
            {
                ResetPrintableDataSetParent(printableDataSet);
                printableDataSet.InHierarchy = false;
            }
        }

        /// <summary>
        /// Same pattern as RegisterPrintableDataModelFromFile, with the restriction schema, ending
        /// in AddPrintableDataModelProperties.
        /// </summary>
        public void AddPrintableDataModelPropertiesFromFile(string descriptionFilePath)
        {
            XmlReader xmlReader = null;

            try
            {
                ValidationEventHandlerState validationState = new ValidationEventHandlerState()
                { UserMessage = string.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingPropertiesFile, GetType().FullName, _FunctionNameAddPrintableDataModelPropertiesFromFile, descriptionFilePath) };
                string[] addXmlValidationSchemaAbsolutePathNames = new string[] { kernel.GetFullAbsoluteDataPath(null, _ModelsPropertiesXmlValidationSchemaName) };
                
                // search for the xml reader settings as they are configured in the FilesManager (like namespace url and validate settings)
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings() { IgnoreComments = true, IgnoreWhitespace = true };
                xmlReaderSettings = kernel.FilesManager.BuildXmlReaderSettings(xmlReaderSettings, validationState.ValidationEventHandler, addXmlValidationSchemaAbsolutePathNames);
                xmlReader = kernel.FilesManager.BuildXmlReader(descriptionFilePath, xmlReaderSettings);

                AddPrintableDataModelProperties(xmlReader, validationState);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Buffer variant; {2} of the user message receives the whole buffer text.
        /// </summary>
        public void AddPrintableDataModelPropertiesFromBuffer(string descriptionBuffer)
        {
            ValidationEventHandlerState validationState = new ValidationEventHandlerState()
            { UserMessage = string.Format(CultureInfo.InvariantCulture, _ErrorMsgErrorWhileLoadingPropertiesFile, GetType().FullName, _FunctionNameAddPrintableDataModelPropertiesFromBuffer, descriptionBuffer) };
            string[] addXmlValidationSchemaAbsolutePathNames = new string[] { kernel.GetFullAbsoluteDataPath(null, _ModelsPropertiesXmlValidationSchemaName) };
            XmlReader xmlReader = Reading.CreateXmlReader(descriptionBuffer, true, true,
                                                           validationState.ValidationEventHandler,
                                                           addXmlValidationSchemaAbsolutePathNames);

            AddPrintableDataModelProperties(xmlReader, validationState);
        }

        /// <summary>
        /// Reads one PrintableDatasModelsRestriction element into a fresh properties table and
        /// applies it to every set registered now. It then merges the table into the stored one for
        /// models registered later. Nothing happens if the element is missing.
        /// </summary>
        protected void AddPrintableDataModelProperties(XmlReader xmlReader, ValidationEventHandlerState xmlValidationState)
        {
            if (xmlReader.ReadToFollowing(PropertiesXmlLoader._NodeName))
            {
                // A new loader per read, so no table is carried over from a previous file.
                PropertiesXmlLoader propertiesXmlLoader = new PropertiesXmlLoader();
                PrintableDataSetsProperties newProperties = (PrintableDataSetsProperties)propertiesXmlLoader.Read(xmlReader);

                // Entries are matched by set id. Ids that are not registered yet are skipped here
                // and take effect through the stored table when the model is registered.
                newProperties.ApplyTo(printableDataSets);

                // A later file overrides IsEnabled of an earlier entry for the same id. Example:
                // file 1 has DisabledModel for "A", so A is disabled. File 2 has
                // DisabledModelElements for "A" with element "x". After merging, A is enabled
                // again and "x" is disabled.
                printableDataSetsProperties.UpdateFrom(newProperties);
            }
        }

        /// <summary>
        /// Does nothing when the parent is unchanged. Otherwise the child is detached from its
        /// current parent, which makes it a root. When a new parent is given, the child is attached
        /// and removed from the roots. Example: C under P1 moved to P2 ends as P2's child, in
        /// neither P1 nor the roots; with a null parent, C ends as a root.
        /// </summary>
        protected void SetPrintableDataSetParent(PrintableDataSet child, PrintableDataSet parent)
        {
            PrintableDataSet currentParent = child.Parent;
            if (currentParent != parent)
            {
                ResetPrintableDataSetParent(child);

                if (parent != null)
                {
                    parent.AddChild(child);
                    rootPrintableDataSets.Remove(child.Id);
                }
            }
        }

        /// <summary>
        /// Only acts when the child has a parent. Dictionary.Add throws if the id is already a
        /// root, so this depends on the rule that a set with a parent is never in the root
        /// dictionary.
        /// </summary>
        protected void ResetPrintableDataSetParent(PrintableDataSet child)
        {
            PrintableDataSet currentParent = child.Parent;
            if (currentParent != null)
            {
                currentParent.RemoveChild(child);
                rootPrintableDataSets.Add(child.Id, child);
            }
        }

        /// <summary>
        /// Returns null for an unknown id; a null id makes TryGetValue throw ArgumentNullException.
        /// </summary>
        protected PrintableDataSet GetPrintableDataSet(string id)
        {
            PrintableDataSet result;
            printableDataSets.TryGetValue(id, out result);
            return result;
        }

        /// <summary>
        /// Joins the output of each enabled root set, skipping null or empty output. It then
        /// appends the stylesheet's xsl:stylesheet element inside a DataToPrint element and wraps
        /// everything in GetDatasToPrintRet. Child sets are not asked directly here. The stylesheet
        /// reader is closed in finally.
        /// </summary>
        public string GetDataToPrint()
        {
            string result;

            XmlReader dataToPrintReader = null;
            try
            {
                StringBuilder datasToPrintStringBufferUtility = new StringBuilder(_DatasToPrintStringDefaultLength);
                // Output order follows the enumeration order of the root dictionary.
                foreach (PrintableDataSet printableDataSet in rootPrintableDataSets.Values)
                {
                    if (printableDataSet.IsEnabled)
                    {
                        string printableDataSetDataToPrint = printableDataSet.GetDataToPrint();
                        if (!string.IsNullOrEmpty(printableDataSetDataToPrint))
                        {
                            datasToPrintStringBufferUtility.Append(printableDataSetDataToPrint);
                        }
                    }
                }

                {
                    StringBuilder writerStringBuilder = new StringBuilder();
                    using (StringWriter writer = new StringWriter(writerStringBuilder))
                    {
                        using (XmlTextWriter utilityXmlWriter = new XmlTextWriter(writer))
                        {
                            // The reader is also kept in dataToPrintReader so the finally block
                            // closes it even if writing fails.
                            XmlReader utilityXmlReader = dataToPrintReader = Reading.CreateXmlReaderFromFile(kernel.FilesManager, kernel.GetFullAbsoluteDataPath(null, _GetDataToPrintDtmStyleForCompleteDocument), true, false);
                            // ReadToFollowing matches the qualified name, so the stylesheet must
                            // use the xsl prefix. If the element is not found, nothing is appended
                            // and the result holds only the sets' output.
                            if (utilityXmlReader.ReadToFollowing("xsl:stylesheet"))
                            {
                                utilityXmlWriter.WriteStartElement(_GetDataToPrintReturnXmlDataToPrintElementName);
                                // WriteNode copies the whole stylesheet element with its subtree;
                                // false means default attributes from a schema or DTD are not
                                // added.
                                utilityXmlWriter.WriteNode(utilityXmlReader, false);
                                utilityXmlWriter.WriteEndElement();
                                // Appended after the sets' output, so the stylesheet always comes
                                // last inside the wrapper.
                                datasToPrintStringBufferUtility.Append(writerStringBuilder.ToString());
                            }
                        }
                    }
                }

                // The builder goes in as a format argument, not as part of the format string.
                // Braces inside the XML text therefore do not disturb String.Format.
                result = string.Format(CultureInfo.InvariantCulture, _GetDataToPrintReturnXmlFormat, datasToPrintStringBufferUtility);
            }

            finally
            {
                if (dataToPrintReader != null)
                {
                    dataToPrintReader.Close();
                }
            }

            return result;
        }

        #endregion

        #region NESTED CLASSES ...........................................................................................................................................

        /// <summary>
        /// Restriction table keyed by set id. UpdateFrom merges another table into this one, and
        /// the two ApplyTo overloads push entries onto registered sets.
        /// </summary>
        private class PrintableDataSetsProperties : Dictionary<string, PrintableDataSetProperties>
        {
            /// <summary>
            /// New ids are added by reference. For known ids the existing entry merges itself,
            /// overwriting IsEnabled and merging element entries.
            /// </summary>
            public void UpdateFrom(PrintableDataSetsProperties newSetsProperties)
            {
                foreach (KeyValuePair<string, PrintableDataSetProperties> newSetProperties in newSetsProperties)
                {
                    if (!ContainsKey(newSetProperties.Key))
                    {
                        Add(newSetProperties.Key, newSetProperties.Value);
                    }
                    else
                    {
                        this[newSetProperties.Key].UpdateFrom(newSetProperties.Value);
                    }
                }
            }

            /// <summary>
            /// Used after a restriction file is loaded. It walks the table, not the registry, and
            /// skips ids that have no registered set.
            /// </summary>
            public void ApplyTo(IDictionary<string, PrintableDataSet> printableDataSets)
            {
                foreach (KeyValuePair<string, PrintableDataSetProperties> properties in this)
                {
                    PrintableDataSet printableDataSet;
                    if (printableDataSets.TryGetValue(properties.Key, out printableDataSet))
                    {
                        properties.Value.ApplyTo(printableDataSet);
                    }
                }
            }

            /// <summary>
            /// Used when one model is registered: applies the entry for its id, if there is one.
            /// </summary>
            public void ApplyTo(PrintableDataSet printableDataSet)
            {
                PrintableDataSetProperties properties;
                if (TryGetValue(printableDataSet.Id, out properties))
                {
                    properties.ApplyTo(printableDataSet);
                }
            }
        }

        /// <summary>
        /// Restriction for one set: its own enabled flag plus per-element entries keyed by element
        /// id.
        /// </summary>
        private class PrintableDataSetProperties : Dictionary<string, PrintableDataElementProperties>
        {
            private readonly string printableDataSetId;
            private bool isEnabled;

            public PrintableDataSetProperties(string myPrintableDataSetId)
            {
                printableDataSetId = myPrintableDataSetId;
            }

            public string PrintableDataSetId
            {
                get { return printableDataSetId; }
            }

            public bool IsEnabled
            {
                get
                {
                    return isEnabled;
                }

                set
                {
                    isEnabled = value;
                }
            }

            /// <summary>
            /// The incoming flag always wins, even when it re-enables a set an earlier file
            /// disabled. Element entries are added or merged by id.
            /// </summary>
            public void UpdateFrom(PrintableDataSetProperties newSetProperties)
            {
                IsEnabled = newSetProperties.IsEnabled;

                foreach (KeyValuePair<string, PrintableDataElementProperties> newPrintableDataElementProperties in newSetProperties)
                {
                    if (!ContainsKey(newPrintableDataElementProperties.Key))
                    {
                        Add(newPrintableDataElementProperties.Key, newPrintableDataElementProperties.Value);
                    }
                    else
                    {
                        this[newPrintableDataElementProperties.Key].UpdateFrom(newPrintableDataElementProperties.Value);
                    }
                }
            }

            /// <summary>
            /// Sets the set's enabled flag, writing it only when it differs, then walks the
            /// registered root group tree and applies element entries. A set with no registered
            /// root group only gets its flag, such as one known only from the hierarchy.
            /// </summary>
            public void ApplyTo(PrintableDataSet printableDataSet)
            {
                if (printableDataSet.IsEnabled != isEnabled)
                {
                    printableDataSet.IsEnabled = isEnabled;
                }

                PrintableDataElement printableDataElement = printableDataSet.RegisteredRootPrintableDataGroup;
                if (printableDataElement != null)
                {
                    ApplyTo(printableDataElement);
                }
            }

            /// <summary>
            /// Depth-first over the element tree. Each element whose id has an entry gets that
            /// flag, and all children are visited whether or not the element matched. An id that
            /// appears at several depths is affected at each of them.
            /// </summary>
            private void ApplyTo(PrintableDataElement printableDataElement)
            {
                PrintableDataElementProperties properties;
                if (TryGetValue(printableDataElement.Id, out properties))
                {
                    properties.ApplyTo(printableDataElement);
                }

                IList<PrintableDataElement> childs = printableDataElement.Childs;
                int childsCount = childs.Count;
                for (int i = 0; i < childsCount; i++)
                {
                    ApplyTo(childs[i]);
                }
            }
        }

        /// <summary>
        /// Enabled flag for one element, stored under its element id in the owning set entry.
        /// </summary>
        private class PrintableDataElementProperties
        {
            protected const string _FunctionNameUpdateFrom = "UpdateFrom";

            protected const string _ErrorMsgBadPrintableDataElementIdForUpdate = "{0}-{1} : can not update this printable data element properties (id = \"{2}\") from another printable data element (id = \"{3}\").";

            private readonly string printableDataElementId;
            private bool isEnabled;

            public PrintableDataElementProperties(string myPrintableDataId)
            {
                printableDataElementId = myPrintableDataId;
            }

            public string PrintableDataElementId
            {
                get
                {
                    return printableDataElementId;
                }
            }

            public bool IsEnabled
            {
                get
                {
                    return isEnabled;
                }

                set
                {
                    isEnabled = value;
                }
            }

            /// <summary>
            /// Copies only the flag; the dictionary key under which both entries sit already ties
            /// them to the same element id.
            /// </summary>
            public void UpdateFrom(PrintableDataElementProperties newPrintableDataElementProperties)
            {
                isEnabled = newPrintableDataElementProperties.isEnabled;
            }

            /// <summary>
            /// Writes IsEnabled only when the value differs.
            /// </summary>
            public void ApplyTo(PrintableDataElement printableDataElement)
            {
                if (printableDataElement.IsEnabled != isEnabled)
                {
                    printableDataElement.IsEnabled = isEnabled;
                }
            }
        }

        /// <summary>
        /// Shared state for one model read. The model loader and every group, data and filter
        /// loader get the same instance, so they all attach new elements to the set and the
        /// data-to-print manager chosen in ModelXmlLoader.
        /// </summary>
        private class ModelXmlLoaderContext
        {
            private PrintableDataSetContext printableDataSetContext;
            private PrintableDataSet printableDataSet;
            private Version version;
            private DataToPrintManager dataToPrintManager;

            public Version ModelVersion
            {
                get
                {
                    return version;
                }

                set
                {
                    version = value;
                }
            }

            public DataToPrintManager MyDataToPrintManager
            {
                get
                {
                    return dataToPrintManager;
                }

                set
                {
                    dataToPrintManager = value;
                }
            }

            public PrintableDataSetContext MyPrintableDataSetContext
            {
                get
                {
                    return printableDataSetContext;
                }

                set
                {
                    printableDataSetContext = value;
                }
            }

            public PrintableDataSet MyPrintableDataSet
            {
                get
                {
                    return printableDataSet;
                }

                set
                {
                    printableDataSet = value;
                }
            }
        }

        /// <summary>
        /// Reads a PrintableDatasModel element. StartRead picks or creates the set and ReadRoot
        /// stores the version. ChildEndRead keeps the root group read, and a later group replaces
        /// an earlier one. EndRead installs the group and returns the set.
        /// </summary>
        private class ModelXmlLoader : CustomNodeReader
        {
            public const string _NodeName = "PrintableDatasModel";
            private const string _NodeVersionAttributeName = "version";
            private const string _ValidVersionNumber = "1.0.0.0";
            private const string _FunctionNameModelXmlLoader = "ModelXmlLoader";
            private const string _ParameterNameMyPrintableDataSetContext = "myPrintableDataSetContext";
            private const string _ParameterNameMyDataToPrintProvider = "myDataToPrintProvider";
            private const string _ErrorMsgVersionValidityError = "{0}-{1} : This printable datas model version is not managed : \"{2}\".";
            private const string _ErrorMsgRootGroupAlreadySet = "{0}-{1} : This printable datas set has already a root printable data group.";

            private readonly string modelId;
            private readonly ModelXmlLoaderContext context = new ModelXmlLoaderContext();

            private PrintableDataSet printableDataSet;
            private PrintableDataGroup rootPrintableDataGroup;

            /// <summary>
            /// One DataToPrintManager is made per model read and shared through the context with
            /// every PrintableData built below. Only PrintableDatasGroup children are accepted at
            /// this level.
            /// </summary>
            public ModelXmlLoader(string myId, PrintableDataSetContext myPrintableDataSetContext, IDataToPrintProvider myDataToPrintProvider) : base(_NodeName)
            {
                modelId = myId;
                context.MyPrintableDataSetContext = myPrintableDataSetContext;
                context.MyDataToPrintManager = new DataToPrintManager(myDataToPrintProvider);

                HasChilds = true;

                StaticReaderProvider dataGroupReaderProvider = new StaticReaderProvider(new PrintableDataGroupXmlLoader(context))
                { NodeName = PrintableDataGroupXmlLoader._NodeName, MustCheckNodeName = true };
                RegisterChildReader(dataGroupReaderProvider);
            }

            /// <summary>
            /// Reuses an already registered set, such as one created by the hierarchy file, so its
            /// hierarchy links survive loading the model. A new set is created and enabled but not
            /// registered here; RegisterPrintableDataModel does that.
            /// </summary>
            protected override void StartRead()
            {
                printableDataSet = context.MyPrintableDataSetContext.GetPrintableDataSet(modelId);

                if (printableDataSet == null)
                {
                    printableDataSet = new PrintableDataSet(modelId);
                    context.MyPrintableDataSetContext.InitializePrintableDataSet(printableDataSet);
                }

                // The model's manager replaces any manager a reused set had, so the set and its
                // PrintableData items share one manager.
                printableDataSet.MyDataToPrintManager = context.MyDataToPrintManager;
                context.MyPrintableDataSet = printableDataSet;
            }

            protected override void ReadRoot()
            {
                context.ModelVersion = new Version(GetAttributeValue(_NodeVersionAttributeName));
            }

            /// <summary>
            /// Replaces any previous root group of a reused set. If no group child was read, the
            /// field is still null and null is installed.
            /// </summary>
            protected override object EndRead()
            {
                printableDataSet.RegisteredRootPrintableDataGroup = rootPrintableDataGroup;

                return printableDataSet;
            }

            protected override void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
            {
                // The group loader returns the finished group from its EndRead.
                rootPrintableDataGroup = (PrintableDataGroup)childEndReadData;
            }
        }

        /// <summary>
        /// Reads a PrintableDatasGroup element. ReadRoot builds the group from its attributes, and
        /// ChildEndRead adds each nested group or PrintableData child to it.
        /// </summary>
        private class PrintableDataGroupXmlLoader : CustomNodeContextualReader<ModelXmlLoaderContext>
        {
            public const string _NodeName = "PrintableDatasGroup";
            private const string _NodeTitleIdAttributeName = "titleId";
            private const string _NodeIdAttributeName = "id";

            private PrintableDataGroup printableDataGroup;

            private readonly PrintableDataGroupXmlLoaderProvider printableDataGroupXmlLoaderProvider;
            private readonly StaticReaderProvider printableDataXmlReaderProvider;

            public PrintableDataGroupXmlLoader(ModelXmlLoaderContext myContext) : base(_NodeName, myContext)
            {
                HasChilds = true;

                // Each nested group needs a fresh loader, because this loader keeps the group
                // being built in a field. A shared instance would overwrite the outer group while
                // it reads an inner one.
                printableDataGroupXmlLoaderProvider = new PrintableDataGroupXmlLoaderProvider(myContext);
                printableDataGroupXmlLoaderProvider.NodeName = _NodeName;
                printableDataGroupXmlLoaderProvider.MustCheckNodeName = true;
                RegisterChildReader(printableDataGroupXmlLoaderProvider);

                // PrintableDataXmlLoader registers no PrintableData child reader, so one instance
                // can serve each sibling in turn.
                printableDataXmlReaderProvider = new StaticReaderProvider(new PrintableDataXmlLoader(myContext)) { NodeName = PrintableDataXmlLoader._NodeName, MustCheckNodeName = true };
                RegisterChildReader(printableDataXmlReaderProvider);
            }

            protected override void ReadRoot()
            {
                string printableDataGroupTitleId = GetAttributeValue(_NodeTitleIdAttributeName);
                string printableDataGroupId = GetAttributeValue(_NodeIdAttributeName);
                // The group is tied to the set currently being read, taken from the shared
                // context.
                printableDataGroup = new PrintableDataGroup(printableDataGroupId, printableDataGroupTitleId, Context.MyPrintableDataSet);
                printableDataGroup.IsEnabled = true;
            }

            protected override object EndRead()
            {
                return printableDataGroup;
            }

            protected override void ChildEndRead(IReaderProvider loaderProvider, object childEndReadData)
            {
                // Both group and data children arrive here, and the cast requires each to be a
                // PrintableDataElement.
                printableDataGroup.AddChild((PrintableDataElement)childEndReadData);
            }

            /// <summary>
            /// Provider that builds a new loader for each nested group; ReleaseReader drops the
            /// reference once the loader is done.
            /// </summary>
            private class PrintableDataGroupXmlLoaderProvider : ContextualReaderProviderBase<ModelXmlLoaderContext>
            {
                private PrintableDataGroupXmlLoader loader;

                public PrintableDataGroupXmlLoaderProvider(ModelXmlLoaderContext loadingContext) : base(loadingContext)
                {
                }

                public override CustomNodeReader GetReader()
                {
                    loader = new PrintableDataGroupXmlLoader(ReaderContext);
                    return loader;
                }

                public override void ReleaseReader()
                {
                    loader = null;
                }
            }
        }

        /// <summary>
        /// Reads one PrintableData element and its PrintFilterData children into a PrintableData
        /// bound to the current set and the shared manager.
        /// </summary>
        private class PrintableDataXmlLoader : CustomNodeContextualReader<ModelXmlLoaderContext>
        {
            public const string _NodeName = "PrintableData";
            private const string _NodeTitleIdAttributeName = "titleId";
            private const string _NodeIdAttributeName = "id";
            private const string _NodeProviderIdAttributeName = "providerId";
            private const string _NodeDataSourceIdAttributeName = "dataSourceId";
            private const string _NodeRepresentationIdAttributeName = "representationId";
            private const string _NodeDefaultSelectedAttributeName = "defaultSelected";

            private PrintableData printableData;

            public PrintableDataXmlLoader(ModelXmlLoaderContext myContext) : base(_NodeName, myContext)
            {
                StaticReaderProvider filterDataSetProvider = new StaticReaderProvider(new PrintableDataFilterDataXmlLoader(myContext))
                { NodeName = PrintableDataFilterDataXmlLoader._NodeName, MustCheckNodeName = true };
                RegisterChildReader(filterDataSetProvider);
            }

            protected override void ReadRoot()
            {
                string printableDataTitleId = GetAttributeValue(_NodeTitleIdAttributeName);
                string printableDataId = GetAttributeValue(_NodeIdAttributeName);
                string providerId = GetAttributeValue(_NodeProviderIdAttributeName);
                string dataSourceId = GetAttributeValue(_NodeDataSourceIdAttributeName);
                string representationId = GetAttributeValue(_NodeRepresentationIdAttributeName);
                string defaultSelected = GetAttributeValue(_NodeDefaultSelectedAttributeName);

                printableData = new PrintableData(printableDataId, providerId, printableDataTitleId,
                                                   dataSourceId, representationId,
                                                   Context.MyPrintableDataSet, Context.MyDataToPrintManager);
                printableData.IsEnabled = true;
                // Only an explicit attribute changes IsSelected. Boolean.Parse accepts "true" or
                // "false" in any letter case and throws FormatException for anything else.
                if (defaultSelected != null)
                {
                    printableData.IsSelected = Boolean.Parse(defaultSelected);
                }
            }

            protected override void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
            {
                // Each filter child is appended in the order it is read.
                printableData.AddFilterDataset((FilterDataSet)childEndReadData);
            }

            protected override object EndRead()
            {
                return printableData;
            }
        }

        /// <summary>
        /// Reads a PrintFilterData element into a FilterDataSet built from its filterAttribute and
        /// filterValue attributes.
        /// </summary>
        private class PrintableDataFilterDataXmlLoader : CustomNodeContextualReader<ModelXmlLoaderContext>
        {
            public const string _NodeName = "PrintFilterData";
            private const string _NodeFilterAttribute = "filterAttribute";
            private const string _NodeFilterValue = "filterValue";

            private FilterDataSet filterData;

            public PrintableDataFilterDataXmlLoader(ModelXmlLoaderContext myContext) : base(_NodeName, myContext)
            {
            }

            protected override void ReadRoot()
            {
                string filterAttribute = GetAttributeValue(_NodeFilterAttribute);
                string filterValue = GetAttributeValue(_NodeFilterValue);

                filterData = new FilterDataSet(filterAttribute, filterValue);
            }

            protected override object EndRead()
            {
                return filterData;
            }
        }

        /// <summary>
        /// State shared by the hierarchy loaders: the registry being linked and the file's version.
        /// </summary>
        private class HierarchyXmlLoaderContext
        {
            private readonly PrintableDataSetContext printableDataSetContext;
            private Version version;

            public HierarchyXmlLoaderContext(PrintableDataSetContext myPrintableDataSetContext)
            {
                printableDataSetContext = myPrintableDataSetContext;
            }

            public Version ModelVersion
            {
                get
                {
                    return version;
                }

                set
                {
                    version = value;
                }
            }

            public PrintableDataSetContext MyPrintableDataSetContext
            {
                get { return printableDataSetContext; }
            }
        }

        /// <summary>
        /// Reads the PrintableDatasModelsHierarchy root and stores its version in the context. Each
        /// top-level Model child is read by one shared HierarchyModelXmlLoader, used for one
        /// sibling at a time.
        /// </summary>
        private class HierarchyXmlLoader : CustomNodeReader
        {
            public const string _NodeName = "PrintableDatasModelsHierarchy";
            private const string _NodeVersionAttributeName = "version";
            private const string _ValidVersionNumber = "1.0.0.0";
            private const string _FunctionNameHierarchyXmlLoader = "HierarchyXmlLoader";
            private const string _ParameterNameMyPrintableDataSetContext = "myPrintableDataSetContext";
            private const string _ErrorMsgVersionValidityError = "{0}-{1} : This printable datas model hierarchy version is not managed : \"{2}\".";

            private readonly HierarchyXmlLoaderContext context;
            private readonly HierarchyModelXmlLoader modelXmlLoader;

            public HierarchyXmlLoader(PrintableDataSetContext myPrintableDataSetContext) : base(_NodeName)
            {
                HasChilds = true;
                context = new HierarchyXmlLoaderContext(myPrintableDataSetContext);
                // One loader instance for all top-level Model siblings; nested ones get their own
                // through ModelXmlLoaderProvider.
                modelXmlLoader = new HierarchyModelXmlLoader(context);
                StaticReaderProvider modelXmlLoaderProvider = new StaticReaderProvider(modelXmlLoader)
                { NodeName = HierarchyModelXmlLoader._NodeName, MustCheckNodeName = true };
                RegisterChildReader(modelXmlLoaderProvider);
            }

            /// <summary>
            /// Parsed with System.Version, so a missing or malformed version attribute throws.
            /// </summary>
            protected override void ReadRoot()
            {
                context.ModelVersion = new Version(GetAttributeValue(_NodeVersionAttributeName));
            }
        }

        /// <summary>
        /// Reads a Model element of the hierarchy. It finds or creates the set, gives it a default
        /// root group and marks it as in the hierarchy. Each nested Model is then linked to it as a
        /// child.
        /// </summary>
        private class HierarchyModelXmlLoader : CustomNodeContextualReader<HierarchyXmlLoaderContext>
        {
            public const string _NodeName = "Model";
            private const string _NodeIdAttributeName = "id";
            private const string _NodeTitleIdAttributeName = "titleId";

            private readonly ModelXmlLoaderProvider modelXmlLoaderProvider;
            private PrintableDataSet model;

            public HierarchyModelXmlLoader(HierarchyXmlLoaderContext myContext) : base(_NodeName, myContext)
            {
                HasChilds = true;
                modelXmlLoaderProvider = new ModelXmlLoaderProvider(myContext);
                modelXmlLoaderProvider.NodeName = _NodeName;
                modelXmlLoaderProvider.MustCheckNodeName = true;
                RegisterChildReader(modelXmlLoaderProvider);
            }

            /// <summary>
            /// A missing titleId becomes the empty string, so the default group always gets a
            /// non-null title.
            /// </summary>
            protected override void ReadRoot()
            {
                string dataSetId = GetAttributeValue(_NodeIdAttributeName);
                string dataSetTitleId = GetAttributeValue(_NodeTitleIdAttributeName);
                if (dataSetTitleId == null)
                {
                    dataSetTitleId = String.Empty;
                }

                // A set not yet registered is created, enabled and registered at once. A later
                // model file for the same id then reuses it in ModelXmlLoader.StartRead.
                model = Context.MyPrintableDataSetContext.GetPrintableDataSet(dataSetId);
                if (model == null)
                {
                    model = new PrintableDataSet(dataSetId);
                    Context.MyPrintableDataSetContext.InitializePrintableDataSet(model);
                    Context.MyPrintableDataSetContext.AddPrintableDataSet(model);
                }

                // The default group reuses the set id as its own id.
                PrintableDataGroup rootPrintableDataGroup = new PrintableDataGroup(dataSetId, dataSetTitleId, model);
                rootPrintableDataGroup.IsEnabled = true;

                model.DefaultRootPrintableDataGroup = rootPrintableDataGroup;
                // InHierarchy makes UnregisterPrintableDataModel keep the set and only drop its
                // model group.
                model.InHierarchy = true;
            }

            protected override object EndRead()
            {
                return model;
            }

            /// <summary>
            /// Each nested Model returns its set from EndRead, and here it becomes a child of this
            /// model, which removes it from the roots. Example: Model A containing Model B leaves A
            /// as a root and B as A's child.
            /// </summary>
            protected override void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
            {
                Context.MyPrintableDataSetContext.SetPrintableDataSetParent((PrintableDataSet)childEndReadData, model);
            }

            /// <summary>
            /// Provider giving a new loader to each nested Model, because each loader keeps its own
            /// model field while its children are read.
            /// </summary>
            private class ModelXmlLoaderProvider : ContextualReaderProviderBase<HierarchyXmlLoaderContext>
            {
                private HierarchyModelXmlLoader loader;

                public ModelXmlLoaderProvider(HierarchyXmlLoaderContext loadingContext) : base(loadingContext)
                {
                }

                public override CustomNodeReader GetReader()
                {
                    loader = new HierarchyModelXmlLoader(ReaderContext);
                    return loader;
                }

                public override void ReleaseReader()
                {
                    loader = null;
                }
            }
        }

        /// <summary>
        /// Holds only the restriction file's version for the properties loaders.
        /// </summary>
        private class PropertiesXmlLoaderContext
        {
            private Version version;

            public Version ModelVersion
            {
                get
                {
                    return version;
                }

                set
                {
                    version = value;
                }
            }
        }

        /// <summary>
        /// Reads a PrintableDatasModelsRestriction root into a new PrintableDataSetsProperties
        /// table. Each DisabledModel or DisabledModelElements child yields one set entry keyed by
        /// model id.
        /// </summary>
        private class PropertiesXmlLoader : CustomNodeReader
        {
            public const string _NodeName = "PrintableDatasModelsRestriction";
            private const string _NodeVersionAttributeName = "version";
            private const string _ValidVersionNumber = "1.0.0.0";
            private const string _ErrorMsgVersionValidityError = "{0}-{1} : This printable datas model properties version is not managed : \"{2}\".";

            private readonly PropertiesXmlLoaderContext context = new PropertiesXmlLoaderContext();
            private PrintableDataSetsProperties printableDataSetsProperties;

            public PropertiesXmlLoader() : base(_NodeName)
            {
                // Two child kinds are registered; each yields a PrintableDataSetProperties that
                // ChildEndRead files under its model id.
                HasChilds = true;

                StaticReaderProvider propertiesModelXmlLoaderProvider = new StaticReaderProvider(new PropertiesModelXmlLoader(context))
                { NodeName = PropertiesModelXmlLoader._NodeName, MustCheckNodeName = true };
                RegisterChildReader(propertiesModelXmlLoaderProvider);

                StaticReaderProvider propertiesModelElementsXmlLoaderProvider = new StaticReaderProvider(new PropertiesModelElementsXmlLoader(context))
                { NodeName = PropertiesModelElementsXmlLoader._NodeName, MustCheckNodeName = true };
                RegisterChildReader(propertiesModelElementsXmlLoaderProvider);
            }

            /// <summary>
            /// A fresh table for each read, so entries from an earlier read are not carried over.
            /// </summary>
            protected override void StartRead()
            {
                printableDataSetsProperties = new PrintableDataSetsProperties();
            }

            protected override void ReadRoot()
            {
                context.ModelVersion = new Version(GetAttributeValue(_NodeVersionAttributeName));
            }

            protected override object EndRead()
            {
                return printableDataSetsProperties;
            }

            /// <summary>
            /// Dictionary.Add throws when the same model id appears twice in one file, for example
            /// in both a DisabledModel and a DisabledModelElements element.
            /// </summary>
            protected override void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
            {
                PrintableDataSetProperties printableDataSetProperties = (PrintableDataSetProperties)childEndReadData;
                this.printableDataSetsProperties.Add(printableDataSetProperties.PrintableDataSetId, printableDataSetProperties);
            }
        }

        /// <summary>
        /// A DisabledModel element disables the whole set and carries no element entries.
        /// </summary>
        private class PropertiesModelXmlLoader : CustomNodeContextualReader<PropertiesXmlLoaderContext>
        {
            public const string _NodeName = "DisabledModel";
            private const string _NodeModelIdAttributeName = "modelId";

            private PrintableDataSetProperties printableDataSetProperties;

            public PropertiesModelXmlLoader(PropertiesXmlLoaderContext myContext) : base(_NodeName, myContext)
            {
            }

            protected override void ReadRoot()
            {
                string printableDataSetId = GetAttributeValue(_NodeModelIdAttributeName);

                printableDataSetProperties = new PrintableDataSetProperties(printableDataSetId);
                printableDataSetProperties.IsEnabled = false;
            }

            protected override object EndRead()
            {
                return printableDataSetProperties;
            }
        }

        /// <summary>
        /// A DisabledModelElements element keeps the set enabled and disables each listed element.
        /// Example: modelId "A" with elementId "x" and "y" gives entry A, enabled, with x and y
        /// disabled.
        /// </summary>
        private class PropertiesModelElementsXmlLoader : CustomNodeContextualReader<PropertiesXmlLoaderContext>
        {
            public const string _NodeName = "DisabledModelElements";
            private const string _NodeModelIdAttributeName = "modelId";

            private PrintableDataSetProperties printableDataSetProperties;

            public PropertiesModelElementsXmlLoader(PropertiesXmlLoaderContext myContext) : base(_NodeName, myContext)
            {
                HasChilds = true;

                StaticReaderProvider propertiesModelElementXmlLoaderProvider = new StaticReaderProvider(new PropertiesModelElementXmlLoader(myContext))
                { NodeName = PropertiesModelElementXmlLoader._NodeName, MustCheckNodeName = true };
                RegisterChildReader(propertiesModelElementXmlLoaderProvider);
            }

            protected override void ReadRoot()
            {
                string printableDataSetId = GetAttributeValue(_NodeModelIdAttributeName);

                printableDataSetProperties = new PrintableDataSetProperties(printableDataSetId);
                printableDataSetProperties.IsEnabled = true;
            }

            /// <summary>
            /// Each child returns a plain element id. A repeated id within one element makes
            /// Dictionary.Add throw.
            /// </summary>
            protected override void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
            {
                string printableDataElementProperties = (string)childEndReadData;
                PrintableDataElementProperties printDataElementProperties = new PrintableDataElementProperties(printableDataElementProperties);
                printDataElementProperties.IsEnabled = false;
                printableDataSetProperties.Add(printableDataElementProperties, printDataElementProperties);
            }

            protected override object EndRead()
            {
                return printableDataSetProperties;
            }
        }

        /// <summary>
        /// Returns the elementId attribute of a DisabledElement element as a plain string.
        /// </summary>
        private class PropertiesModelElementXmlLoader : CustomNodeContextualReader<PropertiesXmlLoaderContext>
        {
            public const string _NodeName = "DisabledElement";
            private const string _NodeElementIdAttributeName = "elementId";

            private string printableDataElementId;

            public PropertiesModelElementXmlLoader(PropertiesXmlLoaderContext myContext) : base(_NodeName, myContext)
            {
            }

            protected override void ReadRoot()
            {
                printableDataElementId = GetAttributeValue(_NodeElementIdAttributeName);
            }

            protected override object EndRead()
            {
                return printableDataElementId;
            }
        }

        #endregion
    }
}
