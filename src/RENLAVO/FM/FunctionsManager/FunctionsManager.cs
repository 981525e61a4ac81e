namespace RENLAVO.FM.FunctionsManager
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Globalization;
    using System.Resources;
    using System.Xml;
    using System.Text;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Services;
    using DependenciesEngine;
    using RENLAVO.FM.Architecture;
    using RENLAVO.FM.Information;
    using GUIManager.Architecture;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Model;

    /// <summary>
    /// Functional port exposing the functions registry. Initialize must run before any other
    /// member, because almost every method dereferences the collaborators and attributes it stores.
    /// </summary>
    internal class FunctionsManager : FunctionalPort, IFunctionsProvider, IAsynchronousServiceLauncher
    {
        /// <summary>
        /// Passed once to Initialize, which copies every field. The two attribute paths are
        /// resolved there at once through parametersManager, so the attributes they name must
        /// already exist in it.
        /// </summary>
        public struct InitializationDatas
        {
            public IKernel kernel;                                  // IKernel interface                
            public string brickFullId;                              // my brick full id
            public IParametersManagerPort parametersManager;               // IParametersManagerPort interface
            public IDependenciesEngine dependenciesEngine;          // Dependencies Engine interface
            public IGUIManagerPort guiManager;                      // IGUIManagerPort interface
            /// <summary>
            /// Model id that Initialize and GetFunctionsList skip when they collect function
            /// models, so its configurations are never registered or listed.
            /// </summary>
            public string functionsManagerDatasModelId;             // the functions functionsManager datas model id
            public string userProfilAttributePath;                  // user profile attribute path
            public string operationPhaseAttributePath;              // operation phase attribute path
            public IServicesManager servicesManager;                       // IServicesManager interface
        }

        #region Constants

        /// <summary>
        /// XML names written in the functions list. GetDialogBoxFunctions uses these same strings,
        /// so its hand-written entries have the same shape as the ones the GFL describers produce.
        /// </summary>
        private const string _XmlFunctionsListFunctionDefaultId = "defaultFunctionId";
        private const string _XmlFunctionTypeUser = "Function";
        private const string _XmlFunctionLabelName = "label";
        private const string _XmlFunctionNameName = "name";
        private const string _XmlFunctionHelpName = "help";
        private const string _XmlFunctionFunctionIdName = "functionId";
        private const string _XmlFunctionStatusName = "Status";
        private const string _XmlFunctionStatusCheckedName = "checked";
        private const string _XmlFunctionStatusEnabledName = "enabled";
        private const string _XmlFunctionStatusHiddenName = "hidden";
        private const string _XmlFunctionStatusSeparatorName = "separator";

        /// <summary>
        /// Parameters-manager paths are chains of TYPE#id nodes joined by '|'. These four tags are
        /// the TYPE parts, for example MDL#Tools|CFG#Open|PRM#Status|ATB#enabled.
        /// </summary>
        private const string _PMPathNodeSeparator = "|";
        private const string _PMPathTypeSeparator = "#";
        private const string _PMPathModelElement = "MDL";
        private const string _PMPathConfigurationElement = "CFG";
        private const string _PMPathParameterElement = "PRM";
        private const string _PMPathAttributeElement = "ATB";

        /// <summary>
        /// Configuration attribute holding the function type. Only StandardFunction and Function
        /// make a configuration a function, and each GFL describer accepts exactly one value of it.
        /// </summary>
        private const string _PMFunctionTypeAttributeId = "RENLAVO.FM.Type";
        private const string _PMFunctionTypeAttributePmPath = "ATB#RENLAVO.FM.Type";
        private const string _PMFunctionLabelId = "labelId";
        private const string _PMFunctionNameId = "nameId";
        private const string _PMFunctionHelpId = "helpId";
        private const string _PMFunctionHasGUIId = "hasGUI";
        private const string _PMFunctionPrintableId = "printable";
        private const string _PMFunctionResizableId = "resizable";
        private const string _PMFunctionIconId = "Icon";
        private const string _PMFunctionIconPathId = "path";
        private const string _PMFunctionStatusId = "Status";
        private const string _PMFunctionStatusCheckedId = "checked";
        private const string _PMFunctionStatusEnabledId = "enabled";
        private const string _PMFunctionStatusHiddenId = "hidden";
        private const string _PMFunctionStatusSeparatorId = "separator";
        private const string _PMFunctionApplicationId = "ApplicationId";
        private const string _PMFunctionApplicationIdId = "applicationId";

        /// <summary>
        /// InitializeFunctionsModel and GetModelFunctionsList accept a model only when it has at
        /// most two root configurations and the first root has exactly one sub configuration. That
        /// single configuration is the root of the functions tree. A first root with two sub
        /// configurations, for example, makes the whole model be ignored.
        /// </summary>
        private const int _PMFunctionsModelRootConfigurationsCount = 2;
        private const int _PMFunctionsModelRootFunctionsCount = 1;

        /// <summary>
        /// Starting capacity of the StringBuilders used while building the list; a longer list only
        /// makes the builder grow.
        /// </summary>
        private const int _FunctionsListStringMinimumCapacity = 512;

        /// <summary>
        /// The leading space lets the results be concatenated directly after a tag name:
        /// ("label","Open") gives ' label="Open"'.
        /// </summary>
        private const string _XmlAttributeFormat = " {0}=\"{1}\"";
        /// <summary>
        /// Reply and event payloads. Each {0} is filled with string.Format, and the values are
        /// inserted without XML escaping.
        /// </summary>
        private const string _GetFunctionServiceReturnFormat = "<GetServiceIdRet serviceId=\"{0}\"/>";
        private const string _RequestFunctionExecutionReturnFormat = "<InvokeFunctionRequestRet started=\"{0}\"/>";
        private const string _FunctionFinishedArgs = "<FunctionFinishedArgs functionId=\"{0}\" success=\"{1}\"/>";
        private const string _FunctionsListChangedArgs = "<FunctionsListChangedArgs/>";
        /// <summary>
        /// {0} receives a result of _FormatXmlAttribute, which is either empty or ' name="value"'
        /// with its leading space already included.
        /// </summary>
        private const string _GFLRootStartArg = "<ProvidedFunctions{0}>";
        private const string _GFLRootEndArg = "</ProvidedFunctions>";
        /// <summary>
        /// The three slots take the formatted label, name and help attributes of the header group
        /// that GetFunctionsList writes around every model.
        /// </summary>
        private const string _GFLRootFunctionsGroupStartArg = "<Functions{0}{1}{2}>";
        private const string _GFLRootFunctionsGroupEndArg = "</Functions>";

        /// <summary>
        /// Type attribute values. The two function types are listed in functionTypes, and the two
        /// group types are matched only by the group describers.
        /// </summary>
        private const string _FunctionTypeStandard = "StandardFunction";
        private const string _FunctionTypeUser = "Function";
        private const string _FunctionTypeStandardGroup = "StandardFunctionsGroup";
        private const string _FunctionTypeUserGroup = "FunctionsGroup";

        private const string TOOLBAR_PANEL_ID = "DeviceView.ToolBarsPanel";
        private const string KERNEL_MODEL_ID = "SystemFunctions";

        #endregion

        /// <summary>
        /// Configuration id to record for one model. It holds every configuration visited by the
        /// tree walk, groups included.
        /// </summary>
        private class FunctionsModelDatas : Dictionary<string, FunctionDatas> { }

        /// <summary>
        /// Model id to that model's configuration table. GetFunctionDatas looks up both levels, so
        /// a record can only be found through its own model.
        /// </summary>
        private class FunctionsModels : Dictionary<string, FunctionsModelDatas> { }

        /// <summary>
        /// Integer id to record, for functions only. The hosts address functions by these ids in
        /// RequestFunctionExecution and GetFunctionService.
        /// </summary>
        private class FunctionsDTMIds : Dictionary<int, FunctionDatas> { }

        /// <summary>
        /// Configuration id to record for functions across all models. Because the key has no model
        /// part, a second model declaring a function with the same configuration id makes
        /// Dictionary.Add throw during its walk.
        /// </summary>
        private class FunctionsIds : Dictionary<string, FunctionDatas> { }

        /// <summary>
        /// Service id to function record. SetFunctionService adds a service id only while it is
        /// free, so the first function bound to a service keeps it.
        /// </summary>
        private class FunctionsServiceIds : Dictionary<string, FunctionDatas> { }

        /// <summary>
        /// Translates the dotted paths callers pass, such as Status.enabled, into paths relative to
        /// a function configuration, such as PRM#Status|ATB#enabled. Callers then prefix the path
        /// with the function's full path.
        /// </summary>
        private class FunctionPathToPmPathConverter
        {
            private Dictionary<string, string> _Translations;
            
            private const string _FunctionFmPathSeparator = ".";
           
            private const string _FunctionIconFmPath = "Icon";
            private const string _FunctionIconPathFmPath = "Icon.path";

            private const string _FunctionStatusFmPath = "Status";
            private const string _FunctionStatusCheckedFmPath = "Status.checked";
            private const string _FunctionStatusEnabledFmPath = "Status.enabled";
            private const string _FunctionStatusHiddenFmPath = "Status.hidden";
            private const string _FunctionStatusSeparatorFmPath = "Status.separator";

            /// <summary>
            /// Fills the table of accepted keys. The two attribute keys are the bare ids labelId
            /// and helpId, while icon and status keys use the dotted form.
            /// </summary>
            private void _InitializeFunctionPathToPmPathConverter()
            {
                _Translations = new Dictionary<string, string>();

                // Translations for the attributes.
                _Translations.Add(_PMFunctionHelpId, _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId);
                _Translations.Add(_PMFunctionLabelId, _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId);

                // Translations for the Icon parameter.
                _Translations.Add(_FunctionIconPathFmPath, _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionIconId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionIconPathId);

                // Translations for the Status parameter.
                _Translations.Add(_FunctionStatusCheckedFmPath, _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusCheckedId);
                _Translations.Add(_FunctionStatusEnabledFmPath, _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusEnabledId);
                _Translations.Add(_FunctionStatusHiddenFmPath, _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusHiddenId);
                _Translations.Add(_FunctionStatusSeparatorFmPath, _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusSeparatorId);
            }

            // Get the Pm path from the Fm path.
            public string GetPmPathFromFmPath(string fmPath)
            {
                // Keys missing from the table give the empty string, which the attribute read and
                // write methods treat as nothing to do. For example 'Status.enabled' gives
                // 'PRM#Status|ATB#enabled', but 'Status' alone gives ''.
                string result = string.Empty;

                // The table is built on the first lookup, not in the constructor.
                if (_Translations == null)
                {
                    _InitializeFunctionPathToPmPathConverter();
                }

                // Keys compare as exact strings, so 'status.enabled' in a different case is not
                // found.
                if (_Translations.ContainsKey(fmPath))
                {
                    result = _Translations[fmPath];
                }

                return result;
            }

            
        }

        /// <summary>
        /// Carries the value being searched for, so that Matches can be passed to Array.Exists as a
        /// Predicate&lt;string&gt;. A single instance is shared, and valueToFind is overwritten
        /// before each search.
        /// </summary>
        private class StringArrayFindPredicate
        {
            public string valueToFind;

            /// <summary>
            /// Ordinal string equality; a null valueToFind matches only a null array entry.
            /// </summary>
            public bool Matches(string arrayValue)
            {
                bool result = false;

                if (arrayValue == valueToFind)
                {
                    result = true;
                }

                return result;
            }
        }

        /*****************************************************************************
         * 
         *                      GFLContext class
         *                      
         *                      FMGFLContext class
         * 
         * 
         ****************************************************************************/
        
        private abstract class GFLData
        {
            /// <summary>
            /// Lets attribute describers ask for a function's integer id without holding the
            /// manager's tables. FMGFLContext is the implementation used for the list.
            /// </summary>
            public abstract class Context
            {
                public abstract int GetFunctionDTMId(string functionModelId);
            }

            // The PM element associated to this GFL element.
            private IElement pMElement;

            // The name of this GFL element in the function list.
            private string xmlName;

            /// <summary>
            /// Reset to true at the start of every GetElementXml and cleared only when something is
            /// actually written. Parents read it to decide whether to include a child's XML.
            /// </summary>
            private bool isEmpty = true;

            // The current element XML is under construction.
            // Elements dependent on this type of element can write directly in this string
            // after the start of the XML element (start tag).
            private StringBuilder elementXml = new StringBuilder(_FunctionsListStringMinimumCapacity);

            // Contraints to validate this element type.
            //
            // The name of the validation PM element
            // (for example function, function group label, function group name, ...);
            // It can be null (no constraint).
            private string validatorPMElementName;
            //
            // The path of the validation PM sub element.
            // It can be null (no constraint).
            // For example, PRM#Status|ATB#RENLAVO.FM.Type
            private string validatorPMSubElementPath;
            //
            // The value of the validation PM sub element (for example, StandardFunction);
            // It can be null (no constraint).
            private string validatorPMSubElementValue;

            // The current global functions context.
            private readonly Context myContext;

            public GFLData(Context context)
            {
                myContext = context;
            }

            public Context MyContext
            {
                get
                {
                    return myContext;
                }
            }

            /// <summary>
            /// Truncates the existing builder instead of replacing it. Describers are reused for
            /// sibling configurations, so each element must start from an empty buffer.
            /// </summary>
            protected void ClearElementXml()
            {
                elementXml.Length = 0;
            }

            protected string XmlName
            {
                get
                {
                    return xmlName;
                }
                set
                {
                    xmlName = value;
                }
            }

            /// <summary>
            /// The setter exists so EndElementXml can swap the whole buffer for a self-closing tag
            /// when nothing was written.
            /// </summary>
            protected StringBuilder ElementXml
            {
                get
                {
                    return elementXml;
                }
                set
                {
                    elementXml = value;
                }
            }

            /// <summary>
            /// Set by the parent before each GetElementXml call. One describer instance serves many
            /// configurations in turn, so this changes from one call to the next.
            /// </summary>
            public IElement PMElement
            {
                get
                {
                    return pMElement;
                }
                set
                {
                    pMElement = value;
                }
            }

            public bool IsEmpty
            {
                get
                {
                    return isEmpty;
                }
            }

            protected void SetEmpty(bool empty)
            {
                isEmpty = empty;
            }

            /// <summary>
            /// A null validator property means no constraint. Subclasses set these in their
            /// constructors to choose which configurations they render.
            /// </summary>
            public string ValidatorPMElementName
            {
                get
                {
                    return validatorPMElementName;
                }
                set
                {
                    validatorPMElementName = value;
                }
            }

            public string ValidatorPMSubElementPath
            {
                get
                {
                    return validatorPMSubElementPath;
                }
                set
                {
                    validatorPMSubElementPath = value;
                }
            }

            public string ValidatorPMSubElementValue
            {
                get
                {
                    return validatorPMSubElementValue;
                }
                set
                {
                    validatorPMSubElementValue = value;
                }
            }

            // Is this GFL element able to manage the current PM element.
            // The constraints are checked, if all is correct, true is returned.
            protected virtual bool CanManage()
            {
                // Returns false when no element is set. The name check passes when no name is
                // required or the element's id equals it. The sub-element check passes when no
                // path is required, or when the child at the path exists and, if a value is
                // required, its string value equals it. For example, with path ATB#RENLAVO.FM.Type
                // and value Function, a configuration whose type reads Function is accepted, and
                // one reading FunctionsGroup or lacking the attribute is refused.
                bool result = false;
                if (pMElement != null)
                {
                    bool constraint1 = false;
                    bool constraint2 = false;

                    // Isn't the element give a convenient id ?
                    if (validatorPMElementName != null)
                    {
                        constraint1 = validatorPMElementName.Equals(pMElement.Id);
                    }
                    else
                    {
                        constraint1 = true;
                    }

                    // Isn't the element give a convenient status/type ?
                    if (validatorPMSubElementPath != null)
                    {
                        // A missing child leaves constraint2 false, so the element is refused even
                        // when no value is required.
                        IElement validationSubElement = pMElement.GetChild(validatorPMSubElementPath);
                        if (validationSubElement != null)
                        {
                            if (validatorPMSubElementValue != null)
                            {
                                // When a value is required, the child at the path must be an
                                // attribute, because it is cast to one here.
                                string foundSubElementValue = ((ParametersManager.Valorizations.Attributes.IAttribute)validationSubElement).AsString();
                                constraint2 = validatorPMSubElementValue.Equals(foundSubElementValue);
                            }
                            else
                            {
                                constraint2 = true;
                            }
                        }
                    }
                    else
                    {
                        constraint2 = true;
                    }

                    result = constraint1 && constraint2;
                }

                return result;
            }

            // Get the current element XML.
            // Return null if the current PM element doesn't match with this element type.
            public virtual string GetElementXml()
            {
                // A null result means this describer does not handle the element, and
                // GFLSubFunctions relies on that to try the next describer. A non-null result can
                // still be an empty element, so callers also check IsEmpty.
                string result = null;

                // Reset before the checks, so a refused element also reads as empty and no earlier
                // result leaks through.
                SetEmpty(true);

                if (CanManage())
                {
                    ClearElementXml();
                    FillElementXml();
                    result = ElementXml.ToString();
                }

                return result;
            }

            // Fill the ElementXml with this element XML description.
            protected abstract string FillElementXml();

        }

        // The current GFL element is an Attribute.
        //
        // The element XML description syntax is 'xmlName="attributeValue"'.
        private abstract class GFLAttribute : GFLData
        {
            /// <summary>
            /// Internal so that GFLFunctionIcon can find the '="' that follows the path attribute
            /// name and insert the bin path there.
            /// </summary>
            internal const string _AttributeValueXmlStart = "=\"";
            protected const string _AttributeValueXmlEnd = "\"";

            public GFLAttribute(Context context) : base(context) { }
        }

        // The PM element attribute value is written in the functions list.
        private class GFLStandardAttribute : GFLAttribute
        {
            // PM path for the Att#pmHelpId.
            public readonly string pMPath;

            /// <summary>
            /// Kept so that FillElementXml can read the manager's disable and suspension flags at
            /// the moment the list is written.
            /// </summary>
            private FunctionsManager funcManager;

            //Construct a description to create the XML code ' helpId="DFNAME_GFL_FILMS_IEC_SIMGEN_GENERATORS_GEN_01"' from:
            // 1) The PM element DFNAME_GFL_FILMS_IEC_SIMGEN_GENERATORS_GEN_01 (an instance of the reference model DFNAME_GFL_FILMS_IEC_SIMGEN_GENERATORS).
            // 2) The attribute XML name : "helpId"
            // 3) The relative path of the target attribute : "ATB#pmHelpId"
            public GFLStandardAttribute(FunctionsManager functionsManager, Context context, string myXmlName, string myPMPath) : base(context)
            {
                // The attribute's own path doubles as its validator, so the attribute is written
                // only when the element has a child at that path. Any value is accepted, because
                // no validator value is set.
                funcManager = functionsManager;
                XmlName = myXmlName;
                pMPath = myPMPath;
                ValidatorPMSubElementPath = myPMPath;
            }

            protected override string FillElementXml()
            {
                IAttribute attribute = (IAttribute)PMElement.GetChild(pMPath);
                if (attribute != null)
                {
                    string attributeValue = attribute.AsString();
                    // Boolean values are lowercased, so True is written as true.
                    if (attribute is ParametersManager.Valorizations.Attributes.BooleanAttribute)
                    {
                        attributeValue = attributeValue.ToLower();
                        // Only an attribute written under the name enabled is affected. While all
                        // functions are prohibited or the manager is suspended, it is written as
                        // false, and the stored attribute keeps its value. For example, a
                        // Status.enabled holding True is listed as enabled="false" during
                        // suspension.
                        if (XmlName == _XmlFunctionStatusEnabledName)
                        {
                            if (funcManager.AreAllFunctionsDisable || funcManager.isInSuspendedFunctionsMode)
                            {
                                attributeValue = "false";
                            }
                        }
                    }
                    // The value is escaped, so quotes and angle brackets in labels cannot break
                    // the attribute: a"b is written as a&quot;b.
                    ElementXml.Append(XmlName + _AttributeValueXmlStart + System.Security.SecurityElement.Escape(attributeValue) + _AttributeValueXmlEnd);
                    SetEmpty(false);
                }

                return ElementXml.ToString();
            }
        }

        /// <summary>
        /// Writes functionId with the integer id the manager assigned to the configuration. It sets
        /// no validators, so CanManage accepts any element that is set, and an id is written for
        /// every function.
        /// </summary>
        private class GFLDTMIdAttribute : GFLAttribute
        {
            public const string _MyXmlName = _XmlFunctionFunctionIdName;

            public GFLDTMIdAttribute(Context context) : base(context)
            {
                XmlName = _MyXmlName;
            }

            protected override string FillElementXml()
            {
                string functionModelId = PMElement.Id;
                // Resolved through the context's model. For example, a configuration Open
                // registered with id 3 gives functionId="3", and an unregistered id makes the
                // context throw.
                int functionDTMId = MyContext.GetFunctionDTMId(functionModelId);
                ElementXml.Append(XmlName + _AttributeValueXmlStart + functionDTMId + _AttributeValueXmlEnd);
                SetEmpty(false);

                return ElementXml.ToString();
            }
        }

        // The current GFL element is a simple Element (do to contain another element)
        //
        // The element XML description syntax is '<xmlName />'.
        private class GFLElement : GFLData
        {
            /// <summary>
            /// Fragments for a closing tag '&lt;/name&gt;' and a self-closing tag '&lt;name/&gt;'.
            /// StartElementXml closes the start tag with _ElementXmlEndEnd.
            /// </summary>
            public const string _ElementXmlEndStart   = "</";
            public const string _ElementXmlEndEnd     = ">";

            public const string _ElementXmlStartStart = "<";
            public const string _ElementXmlStartEnd   = "/>";

            /// <summary>
            /// The order in which attributes and child providers are added is the order they appear
            /// in the output.
            /// </summary>
            private readonly IList<GFLAttribute> attributeDescriptions = new List<GFLAttribute>();
            private readonly IList<SubElementProvider> subElementProviders = new List<SubElementProvider>();

            /// <summary>
            /// Hands out a child describer. Release is called after each use, and both
            /// implementations keep their instance afterwards.
            /// </summary>
            protected abstract class SubElementProvider
            {
                public abstract GFLElement Get();
                public abstract void Release();
            }

            /// <summary>
            /// Builds its describer once, when the provider is constructed. It is used for children
            /// whose constructors do not lead back to the parent type.
            /// </summary>
            protected class StaticSubElementProvider<subElementType> : SubElementProvider where subElementType : GFLElement
            {
                public delegate T1 ConstructorDelegate<out T1>();

                private readonly subElementType subElement;

                public StaticSubElementProvider(ConstructorDelegate<subElementType> constructor)
                {
                    subElement = constructor();
                }

                public override GFLElement Get()
                {
                    return subElement;
                }

                public override void Release()
                {

                }
            }

            /// <summary>
            /// Builds its describer on the first Get and caches it. Group describers use this for
            /// nested groups, because a group eagerly builds its sub-functions describer, which in
            /// turn lists groups. Building those nested groups eagerly as well would recurse
            /// without end.
            /// </summary>
            protected class DynamicSubElementProvider<subElementType> : SubElementProvider where subElementType : GFLElement
            {
                public delegate T1 ConstructorDelegate<out T1>();

                private ConstructorDelegate<subElementType> constructor;
                private subElementType subElement = null;

                public DynamicSubElementProvider(ConstructorDelegate<subElementType> myConstructor)
                {
                    constructor = myConstructor;
                }

                public override GFLElement Get()
                {
                    if (subElement == null)
                    {
                        subElement = constructor();
                    }
                    return subElement;
                }

                public override void Release()
                {

                }
            }

            public GFLElement(Context context) : base(context) { }

            protected void AddSubElementProvider(SubElementProvider subElementProvider)
            {
                subElementProviders.Add(subElementProvider);
            }

            protected SubElementProvider GetSubElementProvider(int index)
            {
                return subElementProviders[index];
            }

            protected int GetSubElementsCount()
            {
                return subElementProviders.Count;
            }

            protected void AddAttributeDescription(GFLAttribute attributeDescription)
            {
                attributeDescriptions.Add(attributeDescription);
            }

            // Start the current element XML by 'xmlName' and all its XmlAttributes.
            // The element is not closed.
            protected virtual void StartElementXml()
            {
                // Writes '<name' followed by each attribute describer's output, evaluated against
                // this element, and leaves the tag open. Only non-empty attributes are written,
                // each after a space, and any written attribute marks the element non-empty. For
                // example, label and name present with help missing gives '<Function label="Open"
                // name="open">'.
                StringBuilder attributesXml = new StringBuilder(_FunctionsListStringMinimumCapacity);
                int count = attributeDescriptions.Count;
                for (int i = 0; i < count; i++)
                {
                    GFLAttribute attributeElement = attributeDescriptions[i];
                    // Attribute describers are shared across calls, so each must be pointed at the
                    // current element before it runs.
                    attributeElement.PMElement = PMElement;

                    string attributeXml = attributeElement.GetElementXml();

                    // Not empty ?
                    if (!attributeElement.IsEmpty)
                    {
                        attributesXml.Append(" " + attributeXml);
                        SetEmpty(false);
                    }
                }
                // The start tag is always appended, even when no attribute was written.
                // EndElementXml discards it if the element stays empty.
                string startXmlItemMin = _ElementXmlStartStart + XmlName + attributesXml + _ElementXmlEndEnd;
                ElementXml.Append(startXmlItemMin);
            }

            // End the element XML by '</xmlName>', or replace it by '<xmlName/>' if the element is empty.
            protected virtual void EndElementXml()
            {
                // Appends '</name>' when anything was written. Otherwise it replaces the whole
                // buffer with '<name/>', discarding the open start tag. Parents still skip that
                // result, because IsEmpty remains true.
                if (!IsEmpty)
                {
                    string xmlGroupEnd = _ElementXmlEndStart + XmlName + _ElementXmlEndEnd;
                    ElementXml.Append(xmlGroupEnd);
                }
                else
                {
                    string xmlItemSuffix = _ElementXmlStartStart + XmlName + _ElementXmlStartEnd;
                    ElementXml = new StringBuilder(xmlItemSuffix);
                }
            }

            // Fill the ElementXml with this element XML description.
            protected override string FillElementXml()
            {
                // Output order is the start tag, then each child in provider order rendered
                // against the same PM element, then the end tag. For example, a function with an
                // icon and a status gives '<Function ...><Icon path="..."><Status
                // .../></Function>' when every part is filled.
                string result = null;

                StartElementXml();
                int count = subElementProviders.Count;
                for (int i = 0; i < count; i++)
                {
                    SubElementProvider subElementProvider = subElementProviders[i];
                    // Children are rendered into their own buffers, and ToString copies the text.
                    // Reusing a child describer for the next sibling therefore does not change
                    // what was already appended here.
                    GFLElement subElement = subElementProvider.Get();
                    subElement.PMElement = PMElement;
                    string subElementXml = subElement.GetElementXml();
                    if (!subElement.IsEmpty)
                    {
                        ElementXml.Append(subElementXml);
                        SetEmpty(false);
                    }
                    subElementProvider.Release();
                }
                EndElementXml();

                result = ElementXml.ToString();
                return result;
            }
        }

        // The PM element is the UI\Function\pmIcon.
        //
        // Create the Icon element if the PM element UI\Function\pmIcon is filled.
        private class GFLFunctionIcon : GFLElement
        {
            // Element Attribute #pmIcon
            private const string _MyXmlName = _PMFunctionIconId; // "Icon"

            /// <summary>
            /// Validator: the Icon element is written only when the configuration has a PRM#Icon
            /// child.
            /// </summary>
            private const string _MyPMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionIconId; // PRM#Icon

            private const string _PathAttributeXmlName = _PMFunctionIconPathId; // "path"
            private const string _PathAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionIconId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionIconPathId; // PRM#Icon|ATB#path

            private readonly GFLAttribute attributeIconDescription;

            /// <summary>
            /// This class sets up its single path attribute directly and replaces StartElementXml
            /// to write it.
            /// </summary>
            public GFLFunctionIcon(FunctionsManager funcManager, Context context) : base(context)
            {
                XmlName = _MyXmlName;
                ValidatorPMSubElementPath = _MyPMPath;
                attributeIconDescription = new GFLStandardAttribute(funcManager, context, _PathAttributeXmlName, _PathAttributePMPath);
            }

            // Write the beginning of the Icon XML code, 
            // including the absolute bin path of the icon. 
            protected override void StartElementXml()
            {
                // Builds the same start tag as the base class, then inserts the kernel's absolute
                // bin path right after 'path="'. For example, bin path C:\App\bin\ and value
                // icons\open.png give path="C:\App\bin\icons\open.png". No separator is added
                // between the two parts.
                StringBuilder attributesXml = new StringBuilder(_FunctionsListStringMinimumCapacity);
                {                    
                    GFLAttribute attributeElement = attributeIconDescription;
                    attributeElement.PMElement = PMElement;
                    
                    string attributeXml = attributeElement.GetElementXml();
                    
                    // Not empty ?
                    if (!attributeElement.IsEmpty)
                    {
                        attributesXml.Append(" " + attributeXml);
                        SetEmpty(false);
                    }
                }
                string startXmlItemMin = "<" + XmlName + attributesXml + ">";
                // The value was already escaped, so it contains no raw quote and only the
                // attribute's own 'path="' matches.
                startXmlItemMin = startXmlItemMin.Replace(_PathAttributeXmlName + GFLAttribute._AttributeValueXmlStart, _PathAttributeXmlName + GFLAttribute._AttributeValueXmlStart + ((FMGFLContext)MyContext).AbsoluteBinPath);
                ElementXml.Append(startXmlItemMin);
            }
        }

        // The PM element is the UI\pmStatus.
        //
        // Create the  Status element if the PM element UI\pmStatus is filled.
        private class GFLFunctionStatus : GFLElement
        {

            // Element Attribute #pmStatus
            private const string _MyXmlName = _PMFunctionStatusId; // "Status"

            /// <summary>
            /// Validator: the Status element is written only when the configuration has a
            /// PRM#Status child.
            /// </summary>
            private const string _MyPMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId; // PRM#Status

            private const string _CheckedAttributeXmlName = _PMFunctionStatusCheckedId; // "checked"
            private const string _CheckedAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusCheckedId; // PRM#Status|ATB#checked

            private const string _EnabledAttributeXmlName = _PMFunctionStatusEnabledId; // "enabled"
            private const string _EnabledAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusEnabledId; // PRM#Status|ATB#enabled

            private const string _HiddenAttributeXmlName = _PMFunctionStatusHiddenId; // "hidden"
            private const string _HiddenAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusHiddenId; // PRM#Status|ATB#hidden

            private const string _SeparatorAttributeXmlName = _PMFunctionStatusSeparatorId; // "separator"
            private const string _SeparatorAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusSeparatorId; // PRM#Status|ATB#separator

            /// <summary>
            /// The attributes are written in the order checked, enabled, hidden, separator. Each
            /// one that is missing under PRM#Status is left out, and enabled may be forced to false
            /// by GFLStandardAttribute.
            /// </summary>
            public GFLFunctionStatus(FunctionsManager funcManager, Context context) : base(context)
            {
                XmlName = _MyXmlName;
                ValidatorPMSubElementPath = _MyPMPath;

                // Element checked attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _CheckedAttributeXmlName, _CheckedAttributePMPath));

                // Element enabled attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _EnabledAttributeXmlName, _EnabledAttributePMPath));

                // Element hidden attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _HiddenAttributeXmlName, _HiddenAttributePMPath));

                // Element Separator attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _SeparatorAttributeXmlName, _SeparatorAttributePMPath));
            }
        }

        // The PM element is the UI\pmApplicationId
        //
        // Create the ApplicationId element if the PM element UI\pmApplicationId is filled.
        private class GFLFunctionApplicationId : GFLElement
        {
            /// <summary>
            /// Written as '&lt;ApplicationId applicationId="..."/&gt;' when the configuration has a
            /// PRM#ApplicationId child.
            /// </summary>
            private const string _MyXmlName = _PMFunctionApplicationId; // ApplicationId
            private const string _MyPMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionApplicationId; //PRM#ApplicationId
            private const string _ApplicationIdAttributePMPath = _PMPathParameterElement + _PMPathTypeSeparator + _PMFunctionApplicationId 
                                                                 + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionApplicationIdId; //PRM#ApplicationId|ATB#applicationId
            private const string _ApplicationIdAttributeXmlName = _PMFunctionApplicationIdId; // applicationId

            public GFLFunctionApplicationId(FunctionsManager functionManager, Context context) : base(context)
            {
                // Enable to manage the ApplicationId List element
                XmlName = _MyXmlName; // ApplicationId

                // Check if the PM element has a ( PRM#ApplicationId ) relationship
                ValidatorPMSubElementPath = _MyPMPath;

                AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _ApplicationIdAttributeXmlName, _ApplicationIdAttributePMPath));
            }
        }

        // The PM element is the UI\pmLabel\pmName\pmHelp + UI\Function.
        //
        // Create the Function element if the PM element UI is ref\name\Function.
        private class GFLFunctionUser : GFLElement
        {
            /// <summary>
            /// Renders a configuration whose type attribute equals Function as a Function element.
            /// Its attributes are label, name, help, hasGUI, printable, resizable and functionId,
            /// and its children are Icon then Status.
            /// </summary>
            private const string _MyXmlName = _XmlFunctionTypeUser; // "Function"

            private const string _MyValidatorPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionTypeAttributeId; // ATB#RENLAVO.FM.Type
            private const string _MyValidatorValue = _XmlFunctionTypeUser; // Function

            private const string _LabelAttributeXmlName = _XmlFunctionLabelName; // "label"
            private const string _LabelAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId; // ATB#labelId

            private const string _NameAttributeXmlName = _XmlFunctionNameName; // "name"
            private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId; // ATB#nameId

            private const string _HelpAttributeXmlName = _XmlFunctionHelpName; // "help"
            private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId; // ATB#helpId

            private const string _HasGUIAttributeXmlName = _PMFunctionHasGUIId; // "hasGUI"
            private const string _HasGUIAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHasGUIId; // ATB#hasGUI

            private const string _PrintableAttributeXmlName = _PMFunctionPrintableId; // "printable"
            private const string _PrintableAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionPrintableId; // ATB#printable

            private const string _ResizableAttributeXmlName = _PMFunctionResizableId; // "resizable"
            private const string _ResizableAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionResizableId; // ATB#resizable

            /// <summary>
            /// The static providers call their lambdas right away. MyContext is already set at that
            /// point by the base constructor, so the children share this describer's context.
            /// </summary>
            public GFLFunctionUser(FunctionsManager funcManager, Context context) : base(context)
            {
                XmlName = _MyXmlName;
                ValidatorPMSubElementPath = _MyValidatorPath;
                ValidatorPMSubElementValue = _MyValidatorValue;

                // Function icon
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionIcon>(() => new GFLFunctionIcon(funcManager, MyContext)));

                // Function icon status
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStatus>(() => new GFLFunctionStatus(funcManager, MyContext)));

                // Element pmLabel attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _LabelAttributeXmlName, _LabelAttributePMPath));

                // Element pmName attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _NameAttributeXmlName, _NameAttributePMPath));

                // Element pmHelp attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _HelpAttributeXmlName, _HelpAttributePMPath));

                // Element pmHasGUI attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _HasGUIAttributeXmlName, _HasGUIAttributePMPath));

                // Element pmPrintable attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _PrintableAttributeXmlName, _PrintableAttributePMPath));

                // Element pmResizable attribute
                AddAttributeDescription(new GFLStandardAttribute(funcManager, context, _ResizableAttributeXmlName, _ResizableAttributePMPath));

                // Element function ID
                AddAttributeDescription(new GFLDTMIdAttribute(context));

            }
        }

        // The PM element is the UI\pmName\pmHelp + UI\StandardFunction.
        //
        // Create the  StandardFunction element if the PM element UI is ref\name\StandardFunction.
        private class GFLFunctionStandard : GFLElement
        {
            /// <summary>
            /// Renders a configuration typed StandardFunction. It has no label or hasGUI attribute,
            /// and it adds an ApplicationId child after Icon and Status.
            /// </summary>
            private const string _MyXmlName = _FunctionTypeStandard; // "StandardFunction"
            private const string _MyValidatorPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionTypeAttributeId; // ATB#RENLAVO.FM.Type
            private const string _MyValidatorValue = _FunctionTypeStandard; // StandardFunction

            private const string _NameAttributeListName = _XmlFunctionNameName; // "name"

            private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId; // ATB#nameId
            private const string _HelpAttributeListName = _XmlFunctionHelpName; // "help"
            private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId; // ATB#helpId

            private const string _PrintableAttributeListName = _PMFunctionPrintableId; // "printable"
            private const string _PrintableAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionPrintableId; // ATB#printable

            private const string _ResizableAttributeListName = _PMFunctionResizableId; // "resizable"
            private const string _ResizableAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionResizableId; // ATB#resizable

            public GFLFunctionStandard(FunctionsManager functionManager, Context context) : base(context)
            {
                XmlName = _MyXmlName;
                ValidatorPMSubElementPath = _MyValidatorPath;
                ValidatorPMSubElementValue = _MyValidatorValue;

                // Standard Function Icon
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionIcon>(() => new GFLFunctionIcon(functionManager, MyContext)));

                // Standard Function Icon Status
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStatus>(() => new GFLFunctionStatus(functionManager, MyContext)));

                // Element pmApplicationId
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionApplicationId>(() => new GFLFunctionApplicationId(functionManager, MyContext)));

                // Element pmName attribute
                AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _NameAttributeListName, _NameAttributePMPath));

                // Element pmHelp attribute
                AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _HelpAttributeListName, _HelpAttributePMPath));

                // Element pmPrintable attribute
                AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _PrintableAttributeListName, _PrintableAttributePMPath));

                // Element pmResizable attribute
                AddAttributeDescription(new GFLStandardAttribute(functionManager, context, _ResizableAttributeListName, _ResizableAttributePMPath));

                // Element function ID
                AddAttributeDescription(new GFLDTMIdAttribute(context));
            }
        }

        // The PM element is the UI\pmName\pmHelp + UI\StandardsFunction.
        //
        // Create the  StandardsFunction element if the PM element UI is ref\name\StandardFunctionsGroup.
        private class GFLFunctionStandardGroup : GFLElement
        {
            /// <summary>
            /// The element is written as StandardsFunction, but configurations are matched on the
            /// type value StandardFunctionsGroup. It contains ApplicationId, Status and then the
            /// group's sub functions.
            /// </summary>
            private const string _MyXmlName = "StandardsFunction"; // "StandardsFunction"
            private const string _MyValidatorPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionTypeAttributeId; // ATB#RENLAVO.FM.Type
            private const string _MyValidatorValue = _FunctionTypeStandardGroup; // StandardFunctionsGroup

            private const string _NameAttributeListName = _XmlFunctionNameName; // "name"
            private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId; // ATB#nameId

            private const string _HelpAttributeListName = _XmlFunctionHelpName; // "help"
            private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId; // ATB#helpId


            public GFLFunctionStandardGroup(FunctionsManager functionsManager, Context context) : base(context)
            {
                XmlName = _MyXmlName;
                ValidatorPMSubElementPath = _MyValidatorPath;
                ValidatorPMSubElementValue = _MyValidatorValue;

                // Standard Function Group ApplicationId
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionApplicationId>(() => new GFLFunctionApplicationId(functionsManager, MyContext)));

                // Standard Function Status
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStatus>(() => new GFLFunctionStatus(functionsManager, MyContext)));

                // Standard Function Group subFunctions
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStandardGroupSubFunctions>(() => new GFLFunctionStandardGroupSubFunctions(functionsManager, context)));

                // Element pmName attribute
                AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _NameAttributeListName, _NameAttributePMPath));

                // Element pmHelp attribute
                AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _HelpAttributeListName, _HelpAttributePMPath));

            }
        }

        // The PM element is the UI\pmLabel\pmName\pmHelp + UI\FunctionsGroup.
        //
        // Create the  FunctionsGroup element if the PM element UI is ref\name\FunctionsGroup.
        private class GFLFunctionUserGroup : GFLElement
        {
            /// <summary>
            /// Renders a configuration typed FunctionsGroup as a nested Functions element. It
            /// contains Status and then every child configuration that one of the four sub
            /// describers accepts.
            /// </summary>
            private const string _MyXmlName = "Functions"; // "Functions"
            private const string _MyValidatorPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionTypeAttributeId; // ATB#RENLAVO.FM.Type
            private const string _MyValidatorValue = _FunctionTypeUserGroup; // FunctionsGroup

            private const string _LabelAttributeXmlName = _XmlFunctionLabelName; // "label"
            private const string _LabelAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId; // ATB#labelId

            private const string _NameAttributeXmlName = _XmlFunctionNameName; // "name"
            private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId; // ATB#nameId

            private const string _HelpAttributeXmlName = _XmlFunctionHelpName;// "help"
            private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId; // ATB#helpId

            public GFLFunctionUserGroup(FunctionsManager functionsManager, Context context) : base(context)
            {
                XmlName = _MyXmlName;
                ValidatorPMSubElementPath = _MyValidatorPath;
                ValidatorPMSubElementValue = _MyValidatorValue;

                // Function Group Status
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStatus>(() => new GFLFunctionStatus(functionsManager, MyContext)));

                // User Function Group subFunctions
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionUserGroupSubFunctions>(() => new GFLFunctionUserGroupSubFunctions(functionsManager, MyContext)));

                // Element pmLabel attribute
                AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _LabelAttributeXmlName, _LabelAttributePMPath));

                // Element pmName attribute
                AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _NameAttributeXmlName, _NameAttributePMPath));

                // Element pmHelp attribute
                AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _HelpAttributeXmlName, _HelpAttributePMPath));
            }
        }

        // The PM element is the root Configurations#UI\pmLabel\pmName\pmHelp + UI\FunctionsGroup.
        //
        // Create the  FunctionsGroup element if the PM element UI is ref\name\FunctionsGroup.
        private class GFLFunctionUserRootGroup : GFLElement
        {
            /// <summary>
            /// Matches the functions root configuration the same way a user group does, but writes
            /// no tag of its own. The empty Start and End overrides leave only the children's XML,
            /// which GetFunctionsList places inside its own header Functions element.
            /// </summary>
            private const string _MyXmlName = "Functions"; // "Functions"
            private const string _MyValidatorPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionTypeAttributeId; // ATB#RENLAVO.FM.Type
            private const string _MyValidatorValue = _FunctionTypeUserGroup; // FunctionsGroup

            private const string _LabelAttributeXmlName = _XmlFunctionLabelName; // "label"
            private const string _LabelAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionLabelId; // ATB#labelId

            private const string _NameAttributeXmlName = _XmlFunctionNameName; // "name"
            private const string _NameAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionNameId; // ATB#nameId

            private const string _HelpAttributeXmlName = _XmlFunctionHelpName;// "help"
            private const string _HelpAttributePMPath = _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionHelpId; // ATB#helpId

            public GFLFunctionUserRootGroup(FunctionsManager functionsManager, Context context) : base(context)
            {
                XmlName = _MyXmlName;
                ValidatorPMSubElementPath = _MyValidatorPath;
                ValidatorPMSubElementValue = _MyValidatorValue;

                // Element pmLabel attribute
                AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _LabelAttributeXmlName, _LabelAttributePMPath));

                // Element pmName attribute
                AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _NameAttributeXmlName, _NameAttributePMPath));

                // Element pmHelp attribute
                AddAttributeDescription(new GFLStandardAttribute(functionsManager, context, _HelpAttributeXmlName, _HelpAttributePMPath));

                // User Function Group subFunctions
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionUserGroupSubFunctions>(() => new GFLFunctionUserGroupSubFunctions(functionsManager, MyContext)));

            }

            /// <summary>
            /// Intentionally empty. No '&lt;Functions' text is produced for the root.
            /// </summary>
            protected override void StartElementXml()
            {
                
            }

            protected override void EndElementXml()
            {
                
            }
        }

        /// <summary>
        /// Writes no tag of its own. For each sub configuration of the current element, it tries
        /// the providers in order and uses the first describer that does not return null. A
        /// configuration whose type matches no provider is skipped. For example, with the order
        /// User, UserGroup, Standard, StandardGroup, a StandardFunction configuration is refused by
        /// the first two and rendered by the third.
        /// </summary>
        private  class GFLSubFunctions : GFLElement
        {
            public GFLSubFunctions(Context context) : base(context) { }

            protected override void StartElementXml()
            {

            }

            protected override void EndElementXml()
            {

            }

            // Fill the ElementXml with this element sub functions description.
            protected override string FillElementXml()
            {
                // The current PM element must be a configuration, since its sub configurations are
                // what get listed.
                IConfiguration foundConfigurations = (IConfiguration)PMElement;
                IList<IConfiguration> suubconfigurationList = foundConfigurations.GetSubConfigurations();
                int count = suubconfigurationList.Count;
                for (int j = 0; j < count; j++)
                {
                    string subElementXml = null;
                    IConfiguration configuration = suubconfigurationList[j];
                    int subElementsCount = GetSubElementsCount();
                    GFLElement subElement = null;
                    for (int i = 0; i < subElementsCount; i++)
                    {
                        SubElementProvider subElementProvider = GetSubElementProvider(i);
                        subElement = subElementProvider.Get();
                        subElement.PMElement = configuration;
                        subElementXml = subElement.GetElementXml();
                        // The first describer that accepts the configuration wins, and the
                        // remaining providers are not tried for it.
                        if (subElementXml != null)
                        {
                            break;
                        }
                        subElementProvider.Release();
                    }

                    // A configuration that is accepted but yields nothing is dropped, such as a
                    // group with no label, name, help, status or children. Function elements
                    // always carry functionId, so they are never dropped here.
                    if (subElementXml != null)
                    {
                        if (!subElement.IsEmpty)
                        {
                            ElementXml.Append(subElementXml);
                            SetEmpty(false);
                        }
                    }
                }

                return ElementXml.ToString();
            }
        }

        /// <summary>
        /// Inside a standard group only user functions and user groups are rendered. Standard
        /// functions and standard groups nested there match no provider and are skipped.
        /// </summary>
        private class GFLFunctionStandardGroupSubFunctions : GFLSubFunctions
        {
            public GFLFunctionStandardGroupSubFunctions(FunctionsManager funcMng, Context context) : base(context)
            {
                // Standard Function Group SubFunction User
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionUser>(() => new GFLFunctionUser(funcMng, MyContext)));

                // Standard Function Group SubFunction User Group
                AddSubElementProvider(new DynamicSubElementProvider<GFLFunctionUserGroup>(() => new GFLFunctionUserGroup(funcMng, MyContext)));
            }
        }

        /// <summary>
        /// A user group can hold all four kinds. The two group kinds use lazy providers so that
        /// building this describer does not recurse.
        /// </summary>
        private class GFLFunctionUserGroupSubFunctions : GFLSubFunctions
        {
            public GFLFunctionUserGroupSubFunctions(FunctionsManager functionsManager, Context context) : base(context) 
            {
                // Function Group SubFunction User
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionUser>(() => new GFLFunctionUser(functionsManager, MyContext)));

                // Function Group SubFunction User Group
                AddSubElementProvider(new DynamicSubElementProvider<GFLFunctionUserGroup>(() => new GFLFunctionUserGroup(functionsManager, MyContext)));

                // Function Group SubFunction Standard
                AddSubElementProvider(new StaticSubElementProvider<GFLFunctionStandard>(() => new GFLFunctionStandard(functionsManager, MyContext)));

                // Function Group SubFunction Standard Group
                AddSubElementProvider(new DynamicSubElementProvider<GFLFunctionStandardGroup>(() => new GFLFunctionStandardGroup(functionsManager, MyContext)));
            }
        }


        // Specialized GFLContext to manage Functions Manager List Elements.
        private class FMGFLContext : GFLData.Context
        {
            // The Functions Manager.
            readonly FunctionsManager functionsManager;

            // The current functions model id.
            readonly string modelId;

            // The absolute bin path of the icon.
            readonly string absoluteBinPath;

            // Create a context to work on the current functions manager and its current model.
            public FMGFLContext(FunctionsManager myFunctionsManager, string myModelId, IKernel kernel)
            {
                // The model id fixes which table GetFunctionDatas searches, which is why
                // GetModelFunctionsList creates a new context per model.
                functionsManager = myFunctionsManager;
                modelId = myModelId;
                // Read once per context, so each model's list uses a single bin path for all of
                // its icons.
                absoluteBinPath = kernel.GetFullAbsoluteBinPath("");
            }

            // Get  the function datas profile id.
            // Raise an exception if the current model and function model id are not active in the functions manager.
            public override int GetFunctionDTMId(string functionModelId)
            {
                // A found record returns its stored id, which is -1 for group configurations. An
                // unknown configuration id throws, and the exception propagates out of
                // GetFunctionsList.
                int result = _FunctionDTMIdInvalid;

                FunctionDatas functionDatas = functionsManager.GetFunctionDatas(modelId, functionModelId);
                if (functionDatas != null)
                {
                    result = functionDatas.DTMId;
                }
                else
                {
                    throw (new Exception("RENLAVO.FM.FunctionsManager.GetFunctionDTMId Failed " + functionModelId));
                }

                return result;
            }
            public string AbsoluteBinPath
            {
                get
                {
                    return absoluteBinPath;
                }
            }
        }

        /*************************************************************************
         * 
         *                      FunctionDatas class
         *      
         * 
         ************************************************************************/
        private class FunctionDatas
        {
            public class SFunctionStatus : Dictionary<string, object> { }

            #region Properties

            /// <summary>
            /// True only for configurations typed StandardFunction or Function, and for records
            /// built for dialog boxes.
            /// </summary>
            private bool isFunction;
            public bool IsFunction
            {
                get { return isFunction; }
            }

            /// <summary>
            /// The next counter value for functions and -1 for every other configuration.
            /// </summary>
            private int dTMId;
            public int DTMId
            {
                get { return dTMId; }
            }

            private string modelId;
            public string ModelId
            {
                get { return modelId; }
            }

            private string functionModelId;
            public string FunctionModelId
            {
                get { return functionModelId; }
            }

            /// <summary>
            /// For example MDL#Tools|CFG#Open. The attribute read and write methods append a
            /// relative path to it, so it must be a real parameters-manager path for them to find
            /// anything.
            /// </summary>
            private string pMFullPath;
            public string PMFullPath
            {
                get { return pMFullPath; }
            }

            /// <summary>
            /// Null or empty while no service is bound. It is set and cleared by SetFunctionService
            /// and ResetFunctionService.
            /// </summary>
            private string serviceId;
            public string ServiceId
            {
                get { return serviceId; }
                set { serviceId = value; }
            }

            private string labelId;
            public string LabelId
            {
                get { return labelId; }
                set { labelId = value; }
            }

            #endregion Properties

            /// <summary>
            /// Stores the identity of a record. The service binding is added later through the
            /// ServiceId setter.
            /// </summary>
            public FunctionDatas(string myFunctionModelId, string myModelId, bool myIsFunction, string myPMFullPath, int myDtmId)
            {
                functionModelId = myFunctionModelId;
                modelId = myModelId;
                isFunction = myIsFunction;
                pMFullPath = myPMFullPath;
                dTMId = myDtmId;
            }
        }

        #region Private Fields

        // True until the first call of GetFunctionsList, which allows the external notifications.
        bool firstCallOfGetFunctionsList = true;

        /// <summary>
        /// Lock taken by the three Load methods, GetFunctionsList and RegisterDialogBoxFunctions.
        /// </summary>
        private object lockerFunctionsLoading = new object();

        // The IKernel interface of the Kernel layer manager.
        private IKernel kernel;

        // The full identifier of this Brick.
        private string brickFullId;

        // The reference to the ParametersManager interface port.
        private IParametersManagerPort parametersManager;

        // The reference to the DependenciesEngine interface port.
        private IDependenciesEngine dependenciesEngine;

        // The reference to the IGUIManagerPort interface port.
        private IGUIManagerPort guiManager;

        // The functions functionsManager datas model id.
        private string functionsManagerDatasModelId;

        // User profile attribute.
        private IAttribute userProfileAttribute;
        // Operation phase attribute.
        private IAttribute operationPhaseAttribute;

        // Indlcates if functions list change notifications are authorized externally (by the manager of brick who is using the FunctionsManager). 
        // If not they are waiting in the stack.
        private bool notificationsAreExternallyAllowed;

        // True if the notification of the FunctionsListChange has to be sent.
        private bool isNotifyFunctionsListChangeWaiting;

        // Indlcates if functions list change notifications are authorized internally (by the FunctionsManager for its initialization). 
        // If not they are waiting in the stack.
        private bool notificationsAreInternallyAllowed;

        /// <summary>
        /// Four views of the same FunctionDatas objects: per model (groups included), by integer id
        /// and by configuration id (functions only), and by service id (functions with a bound
        /// service). UnloadFunctionsModel removes a model's entries from all four.
        /// </summary>
        private readonly FunctionsModels functionsModels = new FunctionsModels();
        private readonly FunctionsDTMIds functionsDTMIds = new FunctionsDTMIds();
        private readonly FunctionsIds functionsIds = new FunctionsIds();
        private readonly FunctionsServiceIds functionsServiceIds = new FunctionsServiceIds();

        /// <summary>
        /// Stored as the full path of dialog-box records built by RegisterDialogBoxFunctions; it is
        /// not a parameters-manager path.
        /// </summary>
        private const string DialogBoxFunctionTag = "AutoGenerateDialogBoxFunction";
        /// <summary>
        /// Dialog-box names listed by GetDialogBoxFunctions. UnregisterDialogBoxFunctions removes
        /// names from it.
        /// </summary>
        private List<string> dialogBoxList = new List<string>();
        private string dialogBoxModelId = "";

        /// <summary>
        /// Id given to configurations that are not functions.
        /// </summary>
        private const int _FunctionDTMIdInvalid = -1;
        /// <summary>
        /// Starts at 0 and only increases, so ids are never reused, even after
        /// UnloadFunctionsModel.
        /// </summary>
        private int currentNewFunctionDTMid;

        // If true all functions are disable.
        public bool AreAllFunctionsDisable;

        /// <summary>
        /// Type values that make a configuration a function. Any other value, or a missing type
        /// attribute, makes the configuration a container whose children are walked.
        /// </summary>
        private readonly string[] functionTypes = { _FunctionTypeStandard, _FunctionTypeUser };
        /// <summary>
        /// Paths relative to a function configuration. SetStateChangedNotifications subscribes to
        /// each of them that exists, so edits to label, help, icon path or status values raise a
        /// list-change notice.
        /// </summary>
        private readonly string[] pMfunctionModifiableStates = { 
                                                                _PMPathAttributeElement  + _PMPathTypeSeparator + _PMFunctionLabelId,           // _NlsFmLabelPmPath
                                                                _PMPathAttributeElement  + _PMPathTypeSeparator + _PMFunctionHelpId,            // _NlsFmHelpPmPath
                                                                _PMPathAttributeElement  + _PMPathTypeSeparator + _PMFunctionLabelId,           // _NlsFlLabelPmPath Functions\Function\label
                                                                _PMPathAttributeElement  + _PMPathTypeSeparator + _PMFunctionHelpId,            // _NlsFlHelpPmPath Functions\Function\help
                                                                _PMPathParameterElement  + _PMPathTypeSeparator + _PMFunctionIconId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionIconPathId,    // _GflIconPathPmPath
                                                                _PMPathParameterElement  + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusCheckedId,   // _GflStatusCheckedPmPath
                                                                _PMPathParameterElement  + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusEnabledId,   // _GflStatusEnabledPmPath
                                                                _PMPathParameterElement  + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusHiddenId,    // _GflStatusHiddenPmPath
                                                                _PMPathParameterElement  + _PMPathTypeSeparator + _PMFunctionStatusId + _PMPathNodeSeparator + _PMPathAttributeElement + _PMPathTypeSeparator + _PMFunctionStatusSeparatorId // _GflStatusSeparatorPmPath
                                                               };

        private ArchitectureLayer.Services.IServicesManager servicesManager;

        // Indicates that the FunctionManager is on suspend, i.e. : all functions must be consider as "Disable".
        // So when a GetFunctionList is done, every functions are "disable".
        private bool isInSuspendedFunctionsMode;

        /// <summary>
        /// Created once in Initialize, so every subscription uses the same delegate instance, and
        /// it exists before the first model walk subscribes it.
        /// </summary>
        private IAttributeValueChangedHandler attributeValueChangedHandler;
        /// <summary>
        /// Shared instance: CreateFunctionsDatasFromConfiguration sets valueToFind immediately
        /// before each Array.Exists call.
        /// </summary>
        private readonly StringArrayFindPredicate findStringPredicate = new StringArrayFindPredicate();

        private FunctionPathToPmPathConverter converter;

        #endregion

        #region Public Methods

        /// <summary>
        /// Only the path converter is created here. Every other dependency arrives through
        /// Initialize.
        /// </summary>
        public FunctionsManager(IArchitectureElement myPortOwner) : base(myPortOwner)
        {
            converter = new FunctionPathToPmPathConverter();
        }

        /// <summary>
        /// Must be set before DisplayComplexDialogBox or DisplayComplexDialogBoxNoBorder is called,
        /// since both call DisplayBorderStyle on it.
        /// </summary>
        public RENLAVO.FM.Information.PrivateDialogBorderStyleInfo DialogBorderStyleInfo
        {
            get;
            set;
        }

        #endregion
        public void Initialize(InitializationDatas myInitialisationDatas)
        {
            kernel = myInitialisationDatas.kernel;
            brickFullId = myInitialisationDatas.brickFullId;
            parametersManager = myInitialisationDatas.parametersManager;
            dependenciesEngine = myInitialisationDatas.dependenciesEngine;
            guiManager = myInitialisationDatas.guiManager;
            servicesManager = myInitialisationDatas.servicesManager;
            functionsManagerDatasModelId = myInitialisationDatas.functionsManagerDatasModelId;
            // The elements at these paths are cast to attributes, so both paths must name
            // attributes in the parameters manager.
            userProfileAttribute = (IAttribute)parametersManager.GetElement(myInitialisationDatas.userProfilAttributePath);
            operationPhaseAttribute = (IAttribute)parametersManager.GetElement(myInitialisationDatas.operationPhaseAttributePath);
            // Created before the models are walked, because the walk subscribes this handler to
            // watched attributes.
            attributeValueChangedHandler = new IAttributeValueChangedHandler(NotifyAttributeValueChanged);

            // Load functions model
            IList<IModel> foundModels = parametersManager.GetModels();
            for (int i = 0, count = foundModels.Count; i < count; i++)
            {
                IModel selectedModel = foundModels[i];
                string id = selectedModel.Id;
                // Every other model already known to the parameters manager is tried as a
                // functions model. Those failing the shape check are left unregistered without
                // error.
                if (id.Equals(functionsManagerDatasModelId) == false)
                {
                    InitializeFunctionsModel(foundModels[i].Id);
                }
            }

        }

        // Methods to manage the Functions Model (load, change profil).
        #region Functions model management

        public string LoadFunctionsModelFile(string modelId, string functionsFilePath, string dependenciesFilePath)
        {
            // Loads the file through the parameters manager (an empty list when no path is given),
            // loads dependencies when a path is given, then registers modelId and announces the
            // change. modelId must be the id declared in the loaded content, and registering an id
            // that is already present makes functionsModels.Add throw. The return value is modelId
            // unchanged.
            lock (lockerFunctionsLoading)
            {
                // Load model
                string result = modelId;
                IList<string> functionsModelFilesList = new List<string>();
                if (string.IsNullOrEmpty(functionsFilePath) == false)
                {
                    functionsModelFilesList.Add(functionsFilePath);
                }

                // Called even with an empty list; what the parameters manager does then is up to
                // it.
                parametersManager.LoadModelsFromFiles(functionsModelFilesList, null);

                // Load dependencies
                if (dependenciesFilePath != null)
                {
                    dependenciesEngine.LoadDependenciesFile(dependenciesFilePath, true);
                }

                // Registration runs after the dependencies are loaded.
                InitializeFunctionsModel(modelId);

                NotifyFunctionsListChange();

                return result;
            }
        }

        /// <summary>
        /// Same sequence as the file overload, but takes the model content as a buffer. The
        /// dependencies buffer is passed on even when the model buffer is empty.
        /// </summary>
        public string LoadFunctionsModelBuffer(string modelId, string functionsModelBuffer, string dependenciesBuffer)
        {
            lock (lockerFunctionsLoading)
            {
                string result = modelId;

                if (string.IsNullOrEmpty(functionsModelBuffer) == false)
                {
                    parametersManager.LoadModelFromResource(functionsModelBuffer, null);
                }

                // Unlike the file overload, dependencies are loaded without a null check.
                dependenciesEngine.LoadDependencies(dependenciesBuffer, true);
                InitializeFunctionsModel(modelId);

                NotifyFunctionsListChange();

                return result;
            }
        }

        /// <summary>
        /// Variant that loads the model and its dependencies as resources of moduleId, then
        /// registers and announces as the other overloads do.
        /// </summary>
        public string LoadFunctionsModelBuffer(string modelId, string moduleId, string functionsModelFilePath, string dependenciesFilePath)
        {
            lock (lockerFunctionsLoading)
            {
                string result = modelId;

                if (string.IsNullOrEmpty(functionsModelFilePath) == false)
                {
                    parametersManager.LoadModelFromResource(moduleId, functionsModelFilePath, null);
                }

                dependenciesEngine.LoadDependencies(moduleId, dependenciesFilePath, true, null);
                InitializeFunctionsModel(modelId);

                NotifyFunctionsListChange();

                return result;
            }
        }


        // Release a Model defining Functions
        public void UnloadFunctionsModel(string modelId)
        {
            // Removes the model's functions from the integer-id, configuration-id and service
            // tables, drops its table, unloads it from the parameters manager, then announces the
            // change. An unknown model id does nothing.
            if (functionsModels.ContainsKey(modelId))
            {
                FunctionsModelDatas functionsModelDatas = functionsModels[modelId];
                foreach (FunctionDatas functionDatas in functionsModelDatas.Values)
                {
                    if (functionDatas.IsFunction)
                    {
                        // Group records carry -1 and appear in no global table, so only function
                        // records are removed from them.
                        functionsDTMIds.Remove(functionDatas.DTMId);
                        functionsIds.Remove(functionDatas.FunctionModelId);

                        // If there is a service
                        string serviceId = functionDatas.ServiceId;
                        if (string.IsNullOrEmpty(serviceId) == false)
                        {
                            functionsServiceIds.Remove(serviceId);
                        }
                    }
                }

                functionsModels.Remove(modelId);

                parametersManager.UnloadModel(modelId);

                NotifyFunctionsListChange();
            }
        }

        #endregion

        #region User profile properties

        /// <summary>
        /// Writes the profile into the attribute resolved in Initialize, passing this manager as
        /// the source of the change.
        /// </summary>
        public void SetUserProfile(string userProfile)
        {
            userProfileAttribute.ChangeFromString(this, userProfile);
        }

        /// <summary>
        /// Called at the start of GetFunctionsList and RequestFunctionExecution, so the phase
        /// attribute holds the caller's phase before the list is built or the service starts. The
        /// encode methods read it back when opening windows.
        /// </summary>
        private void SetOperationPhase(string operationPhase)
        {
            operationPhaseAttribute.ChangeFromString(this, operationPhase);
        }

        #endregion

        #region Functions properties
        // Each Function in a Functions Model defines a Service id that
        // identify the service which manages the state of the function.
        // So when we execute a function we know how to find the Service that manages the function. 
        // Functions ::=
        //      Function
        //      {
        //          serviceId ::= string
        //      }

        public void RegisterFunctionService(string modelId, string functionModelId, string serviceId)
        {
            // Announces whenever the record exists, even when the binding was not made because the
            // record is a group or the service id is already taken.
            bool result = SetFunctionService(modelId, functionModelId, serviceId);
            if (result)
            {
                NotifyFunctionsListChange();
            }
        }

        /// <summary>
        /// Announces even when the model or function id is unknown.
        /// </summary>
        public void UnregisterFunctionService(string modelId, string functionModelId)
        {
            ResetFunctionService(modelId, functionModelId);

            NotifyFunctionsListChange();
        }

        /// <summary>
        /// Binds serviceId to a function record when the record is a function and the service id is
        /// not yet in use. Returns true whenever the record exists, whether or not it was bound,
        /// and false only for an unknown model or function id. For example, binding S to A and then
        /// S to B leaves S bound to A, and B.ServiceId unchanged.
        /// </summary>
        private bool SetFunctionService(string modelId, string functionModelId, string serviceId)
        {
            bool result = false;

            FunctionDatas functionDatas = GetFunctionDatas(modelId, functionModelId);
            if (functionDatas != null)
            {
                bool isFunction = functionDatas.IsFunction;
                if (isFunction && (functionsServiceIds.ContainsKey(serviceId) == false))
                {
                    functionDatas.ServiceId = serviceId;
                    functionsServiceIds.Add(serviceId, functionDatas);
                }
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Clears a function's service binding in both the record and the service table. Unknown
        /// ids and group records are ignored.
        /// </summary>
        private void ResetFunctionService(string modelId, string functionModelId)
        {
            FunctionDatas functionDatas = GetFunctionDatas(modelId, functionModelId);
            if (functionDatas != null)
            {
                bool isFunction = functionDatas.IsFunction;
                if (isFunction)
                {
                    if (string.IsNullOrEmpty(functionDatas.ServiceId) == false)
                    {
                        functionsServiceIds.Remove(functionDatas.ServiceId);
                        functionsServiceIds.Remove(functionDatas.ServiceId);
                    }
                    functionDatas.ServiceId = string.Empty;
                }
            }
        }

        // Return GetServiceIdRet xml element.

        public string GetFunctionService(int functionDtmId)
        {
            // The indexer throws KeyNotFoundException for an unknown integer id. A function
            // without a service gives '<GetServiceIdRet serviceId=""/>'.
            FunctionDatas functionsDatas = functionsDTMIds[functionDtmId];
            string serviceId = functionsDatas.ServiceId;
            if (string.IsNullOrEmpty(serviceId))
            {
                serviceId = string.Empty;
            }

            return string.Format(CultureInfo.InvariantCulture, _GetFunctionServiceReturnFormat, serviceId);
        }

        #endregion

        #region Functions List Notification

        /// <summary>
        /// Turning notifications on sends any notice held while they were off, provided the
        /// internal flag also allows it.
        /// </summary>
        public void EnableNotifications(bool enabled)
        {
            notificationsAreExternallyAllowed = enabled;
            if (notificationsAreExternallyAllowed)
            {
                NotifyPendingFunctionsListChange();
            }

        }

        /// <summary>
        /// Switching notifications off and then on around the mode change sends only a notice that
        /// was already pending. The suspension is not announced here, unlike RestoreAllFunctions,
        /// and external notifications are left enabled whatever they were before.
        /// </summary>
        public void SuspendAllFunctions()
        {
            EnableNotifications(false);
            isInSuspendedFunctionsMode = true;
            EnableNotifications(true);

        }

        /// <summary>
        /// Leaves suspension mode and always announces the change.
        /// </summary>
        public void RestoreAllFunctions()
        {
            EnableNotifications(false);
            isInSuspendedFunctionsMode = false;
            EnableNotifications(true);

            NotifyFunctionsListChange();
        }

        /// <summary>
        /// Sets the flag that makes every listed enabled attribute read false. Stored statuses are
        /// not changed, and nothing in this class sets the flag back to false.
        /// </summary>
        public void ProhibitAllFunctions()
        {
            AreAllFunctionsDisable = true;

            NotifyFunctionsListChange();
        }

        /// <summary>
        /// Collects the configuration id of every registered function and passes them to
        /// DisableFunctions. Unlike ProhibitAllFunctions, this writes false into each function's
        /// stored Status.enabled.
        /// </summary>
        public void DisableAllFunctions()
        {
            ArrayList functionsNames = new ArrayList();
            foreach (KeyValuePair<string, FunctionDatas> element in functionsIds)
            {
                functionsNames.Add(element.Key);
            }

            // ToArray with the string type builds a real string[], so the 'as' cast succeeds.
            DisableFunctions(functionsNames.ToArray(Type.GetType("System.String")) as string[]);
        }

        #endregion

        #region Manage Functions List Generation

        // Xml Functions List format methods
        private static string _FormatXmlAttribute(string attributeName, string attributeValue)
        {
            return _FormatXmlAttribute(attributeName, attributeValue, false);
        }

        /// <summary>
        /// Gives ' name="value"' when the value is non-empty or the attribute is required, and an
        /// empty string otherwise. For example ("label", "", true) gives ' label=""', and
        /// ("defaultFunctionId", "") gives ''. The value is inserted without escaping.
        /// </summary>
        private static string _FormatXmlAttribute(string attributeName, string attributeValue, bool isRequired)
        {
            string result;
            if (string.IsNullOrEmpty(attributeValue) == false || isRequired)
            {
                result = string.Format(CultureInfo.InvariantCulture, _XmlAttributeFormat, attributeName, attributeValue);
            }
            else
            {
                result = string.Empty;
            }

            return result;
        }
        
        // Get The Function List for the current Functions List model
        private string GetModelFunctionsList(string modelId)
        {
            // Renders one model's functions tree using the same shape check as
            // InitializeFunctionsModel. A model of another shape, or one whose root configuration
            // is not typed FunctionsGroup, adds nothing, because the root describer then returns
            // null and appending null adds no text.
            StringBuilder functionsXml = new StringBuilder(_FunctionsListStringMinimumCapacity);
            IModel model = parametersManager.GetModel(modelId);
            IList<IConfiguration> rootConfigurationsList = model.GetRootConfigurations();
            int count = rootConfigurationsList.Count;
            if (count <= _PMFunctionsModelRootConfigurationsCount)
            {
                IConfiguration rootConfiguration = rootConfigurationsList[0];
                IList<IConfiguration> functionsConfigurationsList = rootConfiguration.GetSubConfigurations();
                count = functionsConfigurationsList.Count;
                if (count == _PMFunctionsModelRootFunctionsCount)
                {
                    // A new context per model, so the functionId lookups search this model's
                    // table.
                    FMGFLContext context = new FMGFLContext(this, modelId, kernel);
                    GFLFunctionUserRootGroup functionsProvider = new GFLFunctionUserRootGroup(this, context);
                    IConfiguration configuration = functionsConfigurationsList[0];
                    functionsProvider.PMElement = configuration;
                    string functionXml = functionsProvider.GetElementXml();
                    functionsXml.Append(functionXml);
                }
            }

            return functionsXml.ToString();
        }

        /// <summary>
        /// Builds the full list under the loading lock. It sets the phase, opens ProvidedFunctions
        /// with no defaultFunctionId and a header Functions element with empty label, name and
        /// help, appends each model's functions with separators between them, appends the
        /// dialog-box functions, and closes both elements. While this runs, list-change notices are
        /// held as pending instead of sent. The first call also turns external notifications on.
        /// </summary>
        public string GetFunctionsList(string operationPhase)
        {
            lock (lockerFunctionsLoading)
            {

                StringBuilder functionsXml = new StringBuilder(_FunctionsListStringMinimumCapacity);

                notificationsAreInternallyAllowed = false;

                SetOperationPhase(operationPhase);

                // Write the functions Xml code
                string functionDefaultIdValue = string.Empty;
                // An empty default id is left out, so this writes '<ProvidedFunctions>'.
                string functionDeclarationXml = string.Format(CultureInfo.InvariantCulture, _GFLRootStartArg, _FormatXmlAttribute(_XmlFunctionsListFunctionDefaultId, functionDefaultIdValue));
                functionsXml.Append(functionDeclarationXml);

                // All functions have a global list header because a first node is required.
                string labelId = string.Empty;
                string nameId = string.Empty;
                string helpId = string.Empty;
                // These three attributes are required, so the header reads '<Functions label=""
                // name="" help="">'.
                functionDeclarationXml = string.Format(CultureInfo.InvariantCulture, _GFLRootFunctionsGroupStartArg, _FormatXmlAttribute(_XmlFunctionLabelName, labelId, true), _FormatXmlAttribute(_XmlFunctionNameName, nameId, true), _FormatXmlAttribute(_XmlFunctionHelpName, helpId, true));
                functionsXml.Append(functionDeclarationXml);

                // Create the Models functions list
                IList<IModel> foundModels = parametersManager.GetModels();
                // Removal is driven from a copy, because removing from the list being enumerated
                // would invalidate its enumerator. Only the first model with that id is removed.
                List<IModel> copyfoundModels = new List<IModel>(foundModels);
                foreach (IModel selectedModel in copyfoundModels)
                {
                    if (selectedModel.Id == "RENLAVO.FM.DatasModel")
                    {
                        foundModels.Remove(selectedModel);
                        break;
                    }
                }
                int count = foundModels.Count;
                // Separators take ids counting down from int.MaxValue, so they stay clear of
                // function ids, which count up from 0. With three models, separators 2147483647
                // and 2147483646 are written before the second and third models. A separator is
                // written even before a model skipped below or contributing no functions.
                int separatorId = int.MaxValue;
                for (int i = 0; i < count; i++)
                {
                    if (i > 0)
                    {
                        string functionSeparator = _FunctionSeparator.Replace(_SeparatorId, separatorId.ToString());
                        functionsXml.Append(functionSeparator);
                        separatorId--;
                    }
                    IModel selectedModel = foundModels[i];
                    // The functions-manager datas model is skipped, though a separator may already
                    // have been written for its position.
                    if (selectedModel.Id.Equals(functionsManagerDatasModelId) == false)
                    {
                        string modelFunctionsList = GetModelFunctionsList(selectedModel.Id);
                        functionsXml.Append(modelFunctionsList);
                    }
                }
                // Dialog-box entries go inside the header group, after every model.
                functionsXml.Append(GetDialogBoxFunctions());
                 

                // Write end of functions list.
                functionDeclarationXml = string.Format(CultureInfo.InvariantCulture, _GFLRootFunctionsGroupEndArg);
                functionsXml.Append(functionDeclarationXml);
                functionDeclarationXml = string.Format(CultureInfo.InvariantCulture, _GFLRootEndArg);
                functionsXml.Append(functionDeclarationXml);

                // Only the first call turns on external notifications. After that, only
                // EnableNotifications and the suspend or restore methods change that flag.
                if (firstCallOfGetFunctionsList)
                {
                    notificationsAreExternallyAllowed = true;
                    firstCallOfGetFunctionsList = false;
                }

                // Notices raised while the list was being built stay pending. They are sent at the
                // next NotifyPendingFunctionsListChange or the next direct notice.
                notificationsAreInternallyAllowed = true;

                return functionsXml.ToString();
            }
        }

        /// <summary>
        /// Writes one Function element per name in dialogBoxList. Each has the dialog title as
        /// label, the name as both name and help, hasGUI true and the integer id of the record
        /// found under that name, plus a Status that is unchecked, enabled, hidden and not a
        /// separator. XmlWriter escapes the attribute values itself.
        /// </summary>
        private string GetDialogBoxFunctions()
        {
            StringBuilder resultBld = new StringBuilder();

            System.Xml.XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Encoding = System.Text.Encoding.UTF8;
            writerSettings.Indent = true;
            writerSettings.OmitXmlDeclaration = true;
            // Fragment conformance lets several top-level Function elements follow one another
            // with no root element.
            writerSettings.ConformanceLevel = ConformanceLevel.Fragment;
            XmlWriter writer = XmlWriter.Create(resultBld, writerSettings);
            foreach (string item in dialogBoxList)
            {

                writer.WriteStartElement(_XmlFunctionTypeUser);

                writer.WriteAttributeString(_XmlFunctionLabelName, guiManager.GetDialogBoxTitle(item));

                writer.WriteAttributeString(_XmlFunctionNameName, item);

                writer.WriteAttributeString(_XmlFunctionHelpName, item);

                writer.WriteAttributeString(_PMFunctionHasGUIId, "true");

                // Looked up by the name itself. A name with no record in functionsIds throws
                // KeyNotFoundException.
                writer.WriteAttributeString(_XmlFunctionFunctionIdName, functionsIds[item].DTMId.ToString());

                writer.WriteStartElement(_XmlFunctionStatusName);

                writer.WriteAttributeString(_XmlFunctionStatusCheckedName, "false");

                writer.WriteAttributeString(_XmlFunctionStatusEnabledName, "true");

                writer.WriteAttributeString(_XmlFunctionStatusHiddenName, "true");

                writer.WriteAttributeString(_XmlFunctionStatusSeparatorName, "false");

                writer.WriteEndElement();

                writer.WriteEndElement();

            }
            writer.Flush();
            return resultBld.ToString();
        }

        /// <summary>
        /// Starts the service bound to the integer id and returns '&lt;InvokeFunctionRequestRet
        /// started="true"/&gt;' or '... started="false"/&gt;'. Unknown ids and functions with no
        /// service give false without touching the phase. A Success result counts as finished at
        /// once and sends FunctionFinished. Any other outcome leaves the end notice to
        /// NotifyAsynchronousServiceExecutionFinished, which finds the function by its service id.
        /// </summary>
        public string RequestFunctionExecution(int functionDtmId, string operationPhase)
        {
            bool result = false;

            bool functionsIdExistsId = functionsDTMIds.ContainsKey(functionDtmId);
            if (functionsIdExistsId)
            {
                // Holds list-change notices raised while the phase changes and the service starts,
                // keeping them pending.
                notificationsAreInternallyAllowed = false;

                FunctionDatas foundFunctionDatas = functionsDTMIds[functionDtmId];
                string serviceId = foundFunctionDatas.ServiceId;

                if (string.IsNullOrEmpty(serviceId) == false)
                {
                    SetOperationPhase(operationPhase);

                    ServiceResult serviceResult;
                    // Passes this manager as launcher, so asynchronous completion comes back
                    // through NotifyAsynchronousServiceExecutionFinished.
                    result = servicesManager.Start(foundFunctionDatas.ServiceId, this, out serviceResult);

                    if (serviceResult == ServiceResult.Success)
                    {
                        NotifyFunctionEnd(foundFunctionDatas, true);
                    }
                }

                notificationsAreInternallyAllowed = true;
            }

            // Bool ToString gives True or False, which is lowercased to match the other payloads.
            return string.Format(_RequestFunctionExecutionReturnFormat, result.ToString().ToLower());
        }

        #endregion

        #region Manage Functions Model Content
        /// <summary>
        /// attributePath uses the dotted form known to the converter, such as Status.enabled or
        /// labelId, and unknown paths are ignored. The model and function ids must name a loaded
        /// record. No notice is sent here. A watched attribute announces through
        /// NotifyAttributeValueChanged instead.
        /// </summary>
        public void ChangeFunctionState(string modelId, string functionModelId, string attributePath, string newState)
        {
            FunctionDatas functionDatas = GetFunctionDatas(modelId, functionModelId);

            ChangeFunctionAttributeValue(functionDatas, attributePath, newState);
        }

        /// <summary>
        /// Returns the attribute value as an object, or null for an unknown path or a missing
        /// attribute. The ids must name a loaded record.
        /// </summary>
        public object GetFunctionState(string modelId, string functionModelId, string attributePath)
        {
            FunctionDatas functionDatas = GetFunctionDatas(modelId, functionModelId);

            return GetFunctionAttributeValue(functionDatas, attributePath);
        }

        private void ChangeFunctionAttributeValue(FunctionDatas functionDatas, string attributePath, string newState)
        {
            // For example, Status.hidden on a record with path MDL#Tools|CFG#Open resolves to
            // MDL#Tools|CFG#Open|PRM#Status|ATB#hidden.
            string pmPath = _ConvertFunctionPathToPMPath(attributePath);

            if (string.IsNullOrEmpty(pmPath) == false)
            {
                string completePath = functionDatas.PMFullPath + _PMPathNodeSeparator + pmPath;

                // The element at the path is used as an attribute, and a missing element is
                // skipped. The string is parsed by the attribute's own ChangeFromString, and this
                // manager is passed as the source.
                IAttribute attribute = (IAttribute)parametersManager.GetElement(completePath);
                if (attribute != null)
                {
                    attribute.ChangeFromString(this, newState);
                }
            }
        }

        /// <summary>
        /// Same path building as ChangeFunctionAttributeValue, but it reads the value through
        /// AsObject.
        /// </summary>
        private object GetFunctionAttributeValue(FunctionDatas functionDatas, string attributePath)
        {
            object result = null;

            string pmPath = _ConvertFunctionPathToPMPath(attributePath);

            if (string.IsNullOrEmpty(pmPath) == false)
            {
                string completePath = functionDatas.PMFullPath + _PMPathNodeSeparator + pmPath;

                IAttribute attribute = (IAttribute)parametersManager.GetElement(completePath);
                if (attribute != null)
                {
                    result = attribute.AsObject();
                }
            }

            return result;
        }

        #endregion

        #region Functions Service Provider Methods

        /// <summary>
        /// Sends FunctionFinished whatever the notification flags are. For example, id 3 and true
        /// give '&lt;FunctionFinishedArgs functionId="3" success="true"/&gt;'.
        /// </summary>
        private void NotifyFunctionEnd(FunctionDatas functionDatas, bool result)
        {
            string message = string.Format(CultureInfo.InvariantCulture, _FunctionFinishedArgs, functionDatas.DTMId, result.ToString().ToLower(CultureInfo.InvariantCulture));
            servicesManager.NotifyEvent("FunctionFinished", message);
        }

        /// <summary>
        /// Sends the notice when both flags are set. Otherwise it marks one notice as pending.
        /// Several blocked notices collapse into a single pending one.
        /// </summary>
        private void NotifyFunctionsListChange()
        {
            if (notificationsAreExternallyAllowed && notificationsAreInternallyAllowed)
            {
                string message = string.Format(CultureInfo.InvariantCulture, _FunctionsListChangedArgs);
                servicesManager.NotifyEvent("FunctionsListChanged", message);
                isNotifyFunctionsListChangeWaiting = false;
            }
            else
            {
                // Remembered here until NotifyPendingFunctionsListChange finds both flags set.
                isNotifyFunctionsListChangeWaiting = true;
            }
        }

        /// <summary>
        /// Sends the single held notice, if any, once both flags allow it. It does nothing when no
        /// notice is pending.
        /// </summary>
        private void NotifyPendingFunctionsListChange()
        {
            if (notificationsAreExternallyAllowed && notificationsAreInternallyAllowed && (isNotifyFunctionsListChangeWaiting == true))
            {
                string message = string.Format(CultureInfo.InvariantCulture, _FunctionsListChangedArgs);
                servicesManager.NotifyEvent("FunctionsListChanged", message);
                isNotifyFunctionsListChangeWaiting = false;
            }
        }

        #endregion

        #region IAsynchronousServiceLauncher methods

        // Called when the corresponding service is finished.
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, params object[] result)
        {
            // Services not bound to a function are ignored. The result values are not read, and
            // success is always reported as true.
            if (functionsServiceIds.ContainsKey(serviceId))
            {
                FunctionDatas functionDatas = functionsServiceIds[serviceId];

                NotifyFunctionEnd(functionDatas, true);
            }
        }

        #endregion

        #region Control state changed methods

        /// <summary>
        /// For each watched relative path present under the configuration, subscribes the shared
        /// handler to the attribute there. It is called for every configuration visited by the
        /// walk, groups included.
        /// </summary>
        private void SetStateChangedNotifications(IConfiguration configuration)
        {
            int count = pMfunctionModifiableStates.Length;
            for (int i = 0; i < count; i++)
            {
                IAttribute attribute = (IAttribute)configuration.GetChild(pMfunctionModifiableStates[i]);
                if (attribute != null)
                {
                    attribute.ValueChanged += attributeValueChangedHandler;
                }
            }
        }

        /// <summary>
        /// Any change to a watched attribute, whatever its value, triggers or queues a list-change
        /// notice.
        /// </summary>
        private void NotifyAttributeValueChanged(object sender, IAttribute attribute)
        {
            IElement parent = attribute.Parent;
            IElement parentParent = parent.Parent;
            NotifyFunctionsListChange();
        }

        #endregion


        #region Create functions datas

        /// <summary>
        /// For each dialog box the GUI manager lists for the owner, unregisters its graphical
        /// service, clears the binding of record DialogBoxFunction_&lt;name&gt; in modelId, and
        /// drops the name from the list. UnregisterFunctionService announces once per dialog box.
        /// </summary>
        public void UnregisterDialogBoxFunctions(string modelId, OwnerUI uiOwner)
        {
            // This local list shadows the field of the same name, which is why the removal below
            // goes through this.dialogBoxList.
            IList<string> dialogBoxList = guiManager.GetDialogBoxList(uiOwner);
            foreach (string dialogBox in dialogBoxList)
            {
                servicesManager.UnregisterGraphicalService(dialogBox);
                UnregisterFunctionService(modelId,FUNCTION_DIALOG_BOX_IDENTIFIER + dialogBox);
                this.dialogBoxList.Remove(dialogBox);
            }
        }

        /// <summary>
        /// Post-increment returns the current value and then advances it, so the first function
        /// gets 0, the next 1, and so on.
        /// </summary>
        private int GetNewFunctionDTMid()
        {
            return currentNewFunctionDTMid++;
        }

        /// <summary>
        /// Depth-first walk. Every configuration gets a record in the model table, keyed by its id.
        /// A function configuration takes the next integer id, enters the global tables, and its
        /// sub configurations are not visited. Any other configuration gets -1 and is walked into.
        /// For example, Root(FunctionsGroup){Open(Function),
        /// Tools(FunctionsGroup){Zoom(StandardFunction)}} with the counter at 0 gives Root -1, Open
        /// 0, Tools -1, Zoom 1.
        /// </summary>
        private void CreateFunctionsDatasFromConfiguration(FunctionsModelDatas functionsModelDatas, string modelId, IConfiguration configuration)
        {
            IList<IConfiguration> subConfigurationsList = configuration.GetSubConfigurations();
            int count = subConfigurationsList.Count;

            // Is the current configuration defines a function ?
            IAttribute typeAttribute = configuration.GetAttribute(_PMFunctionTypeAttributeId);

            bool configurationIsFunction = false;
            if (typeAttribute != null)
            {
                // Compares the type value against StandardFunction and Function through the shared
                // predicate.
                findStringPredicate.valueToFind = typeAttribute.AsString();
                configurationIsFunction = Array.Exists(functionTypes, findStringPredicate.Matches);
            }

            // Create the profile for the function
            string modelFunctionId = configuration.Id;
            // Example: model Tools and configuration Open give MDL#Tools|CFG#Open.
            string pMFullPath = _PMPathModelElement + _PMPathTypeSeparator + modelId + _PMPathNodeSeparator +
                                _PMPathConfigurationElement + _PMPathTypeSeparator + modelFunctionId;
            int functionDTMId;
            if (configurationIsFunction)
            {
                functionDTMId = GetNewFunctionDTMid();
            }
            else
            {
                functionDTMId = _FunctionDTMIdInvalid;
            }

            FunctionDatas functionDatas = new FunctionDatas(modelFunctionId, modelId, configurationIsFunction, pMFullPath, functionDTMId);

            // Added before any service registration below, because SetFunctionService finds the
            // record through this table. A configuration id repeated within the model makes Add
            // throw.
            functionsModelDatas.Add(functionDatas.FunctionModelId, functionDatas);

            if (configurationIsFunction)
            {
                functionsDTMIds.Add(functionDatas.DTMId, functionDatas);
                functionsIds.Add(functionDatas.FunctionModelId, functionDatas);
                 // A function whose configuration id contains the dialog-box prefix is bound to
                 // the service named by removing that prefix. For example,
                 // DialogBoxFunction_Settings is bound to service Settings.
                 if (functionDatas.FunctionModelId.Contains(FUNCTION_DIALOG_BOX_IDENTIFIER))
                {
                    RegisterFunctionService(modelId, functionDatas.FunctionModelId, functionDatas.FunctionModelId.Replace(FUNCTION_DIALOG_BOX_IDENTIFIER, ""));
                }
            }
            else
            {
                // Children are walked only under non-function configurations, in their listed
                // order, which fixes the order of the integer ids.
                for (int i = 0; i < count; i++)
                {
                    IConfiguration subConfiguration = subConfigurationsList[i];
                    CreateFunctionsDatasFromConfiguration(functionsModelDatas, modelId, subConfiguration);
                }
            }

            // Subscribing happens after the children, so it also covers group configurations.
            SetStateChangedNotifications(configuration);
        }

        /// <summary>
        /// Registers a model whose shape passes the check, starting the walk at its single
        /// functions configuration. A model that does not exist or has another shape is ignored
        /// without error.
        /// </summary>
        private void InitializeFunctionsModel(string modelId)
        {
            IModel foundModel = parametersManager.GetModel(modelId);
            if (foundModel != null)
            {
                IList<IConfiguration> rootConfigurationsList = foundModel.GetRootConfigurations();
                int count = rootConfigurationsList.Count;
                if (count <= _PMFunctionsModelRootConfigurationsCount)
                {
                    IConfiguration rootConfiguration = rootConfigurationsList[0];
                    IList<IConfiguration> functionsConfigurationsList = rootConfiguration.GetSubConfigurations();
                    count = functionsConfigurationsList.Count;
                    if (count == _PMFunctionsModelRootFunctionsCount)
                    {
                        IConfiguration configuration = functionsConfigurationsList[0];

                        FunctionsModelDatas functionsModelDatas = new FunctionsModelDatas();
                        // The model table is registered before the walk, so GetFunctionDatas can
                        // already find the model when the walk binds dialog-box services.
                        functionsModels.Add(modelId, functionsModelDatas);
                        CreateFunctionsDatasFromConfiguration(functionsModelDatas, modelId, configuration);
                    }
                }
            }
        }

        #endregion

        #region Enable and disable functions

        // Get FunctionDatas from full qualified name
        private FunctionDatas GetFunctionDatas(string modelId, string functionModelId)
        {
            // Null when either the model or the configuration id is unknown. Group records are
            // returned too.
            FunctionDatas result = null;

            if (functionsModels.ContainsKey(modelId))
            {
                FunctionsModelDatas functionsModelDatas = functionsModels[modelId];
                if (functionsModelDatas.ContainsKey(functionModelId))
                {
                    result = functionsModelDatas[functionModelId];
                }
            }

            return result;
        }

        // Disable a set of functions
        public void DisableFunctions(params string[] functionsNames)
        {
            // Each name is looked up by configuration id across all models, and unknown names are
            // skipped. Each function found has false written into its Status.enabled.
            foreach (string functionName in functionsNames)
            {
                FunctionDatas functionDatas = GetFunctionByName(functionName);

                if (functionDatas != null)
                {
                    ChangeFunctionAttributeValue(functionDatas, "Status.enabled", "false");
                }
            }

            // One announcement after the whole batch. The enable, hide and show methods below send
            // none of their own and depend on the watched-attribute subscription.
            NotifyFunctionsListChange();
        }


        // Enable a set of functions
        public void EnableFunctions(params string[] functionsNames)
        {
            // Writes true into Status.enabled for each name found. The listed value is still false
            // while all functions are prohibited or suspended.
            foreach (string functionName in functionsNames)
            {
                FunctionDatas functionDatas = GetFunctionByName(functionName);

                if (functionDatas != null)
                {
                    ChangeFunctionAttributeValue(functionDatas, "Status.enabled", "true");
                }
            }
        }

        // Hide a set of functions
        public void HideFunctions(string[] functionsNames)
        {
            // Writes true into Status.hidden for each name found. Unknown names are skipped.
            foreach (string functionName in functionsNames)
            {
                FunctionDatas functionDatas = GetFunctionByName(functionName);

                if (functionDatas != null)
                {
                    ChangeFunctionAttributeValue(functionDatas, "Status.hidden", "true");
                }
            }
        }

        // Show a set of functions
        public void ShowFunctions(string[] functionsNames)
        {
            // Writes false into Status.hidden for each name found. Unknown names are skipped.
            foreach (string functionName in functionsNames)
            {
                FunctionDatas functionDatas = GetFunctionByName(functionName);

                if (functionDatas != null)
                {
                    ChangeFunctionAttributeValue(functionDatas, "Status.hidden", "false");
                }
            }
        }

        // Get a function using its name.
        private FunctionDatas GetFunctionByName(string name)
        {
            // Scans every model, so when several models hold the same configuration id, the one
            // enumerated last wins. Group records can match as well.
            FunctionDatas result = null;

            foreach (KeyValuePair<string, FunctionsModelDatas> element in functionsModels)
            {
                if (element.Value.ContainsKey(name))
                {
                    result = element.Value[name];
                }
            }

            return result;
        }

        #endregion

        #region FunctionalPort methods

        protected override void DoRelease()
        {
        }

        // Platform Start State Methods
        public void SetBrickState(bool isStarted)
        {
        }

        #endregion

        /* Help functions to use path in PM, no specific, each brick can implement its own methodes.
         * no ref to brick, use strings with separators
         * no kernel->path->getelement but path<->path like a dictionnary
         */
        #region Path support methods

        private string _ConvertFunctionPathToPMPath(string attributePath)
        {
            // The empty string for unknown paths is passed straight back to the callers, which
            // check for it.
            return converter.GetPmPathFromFmPath(attributePath);
        }

        #endregion

        #region Apis dialog boxes
        private delegate MsgBt InvokeDisplayMessageDialogBox(MsgConf settings, List<string> textLinesList);

        /// <summary>
        /// Encodes the settings and text lines as XML, runs the external service
        /// OpenScreenMessageInModalWindow, and decodes the reply into the button value.
        /// </summary>
        public MsgBt DisplayMessageDialogBox(MsgConf settings, List<string> textLinesList)
        {
            MsgBt result;

            string encoddedParameter = EncodeMessageDialogBoxToPS3Format(settings, textLinesList);
            // The result is taken from the call's return value, and the reply must contain an
            // OpenScreenMessageInModalWindowRet element.
            string encoddedResult = servicesManager.ExecuteExternalService("OpenScreenMessageInModalWindow", encoddedParameter);

            result = DecodeMessageDialogBoxToPS3Format(encoddedResult);

            return result;
        }



        /// <summary>
        /// For each dialog box the GUI manager lists for the owner, tries to bind service
        /// &lt;name&gt; to record DialogBoxFunction_&lt;name&gt; of modelId. The binding takes
        /// effect only when the model walk already created that record, and otherwise
        /// SetFunctionService leaves it unbound.
        /// </summary>
        public void RegisterDialogBoxFunctions(string modelId, OwnerUI uiOwner)
        {
            lock (lockerFunctionsLoading)
            {
                #region Register each DialogBox as a function

                // This local list shadows the dialogBoxList field, which this loop does not
                // change.
                IList<string> dialogBoxList = guiManager.GetDialogBoxList(uiOwner);
                foreach (string dialogBox in dialogBoxList)
                {


                    // The indexer throws KeyNotFoundException when modelId is not a registered
                    // functions model.
                    FunctionsModelDatas functionsModelDatas = functionsModels[modelId];

                    // Create the profile for the function
                    string modelFunctionId = FUNCTION_DIALOG_BOX_IDENTIFIER + dialogBox;
                    FunctionDatas functionDatas = new FunctionDatas(modelFunctionId, modelId, true, DialogBoxFunctionTag, GetNewFunctionDTMid());

                    dialogBoxModelId = uiOwner.UIOwnerId + "Functions"; // The functions model must be the same for all the dialogbox belonging to the same UIOwner

                    // RegisterFunctionService announces a list change for each dialog box whose
                    // record exists.
                    RegisterFunctionService(modelId, FUNCTION_DIALOG_BOX_IDENTIFIER + dialogBox, dialogBox);

                }

                #endregion
            }
        }




        /// <summary>
        /// Placeholder that GetFunctionsList replaces with each separator's count-down id.
        /// </summary>
        private const string _SeparatorId = "{separatorId}";
        /// <summary>
        /// A disabled Function entry with empty texts and separator="true". Its id is replaced with
        /// a count-down value, so it never matches a registered function.
        /// </summary>
        private const string _FunctionSeparator = "<Function label=\"\" name=\"\" help=\"\" functionId=\"{separatorId}\"><Status checked=\"false\" enabled=\"false\" hidden=\"false\" separator=\"true\"/></Function>";

        private const string _ErrorMessageModelIdNotValid                      = " : model id not valid";
        private const string _ErrorMessageModelNotValid                        = " : model not valid";
        private const string _ErrorMessageCanNotFindFunctionTypeAttribute      = " : can not find the function type attribute in the function configuration";
        private const string _ErrorMessageBadFunctionType                      = " : bad function type in the function configuration";
        private const string _ErrorMessageCanNotManageMultiRootConfigurationsModel = " : can not manage multi root configurations model";
        private const string _ErrorMessageCanNotManageMultiRootFunctionsModel  = " : can not manage multi root functions model";
        #endregion

        /// <summary>
        /// Opens a registered dialog box modally with a border. It returns the GUI manager's result
        /// only when the reply reports success. It returns null when the panel is not a dialog box,
        /// has no DialogBoxFunction_ record in functionsIds, or was not confirmed.
        /// </summary>
        public object[] DisplayComplexDialogBox(string panelId, params object[] userData)
        {
            object[] result = null;

            string functionModelId = FUNCTION_DIALOG_BOX_IDENTIFIER + panelId;

            // The panel id is looked up with the dialog-box prefix. For example, panel Settings
            // needs record DialogBoxFunction_Settings.
            if (guiManager.IsDialogBox(panelId) && functionsIds.ContainsKey(functionModelId))
            {
                DialogBorderStyleInfo.DisplayBorderStyle(true);

                // User data is handed to the GUI manager before the window opens, so the dialog
                // has it when it is shown.
                guiManager.SetUserDataToDialogBox(panelId, userData);

                FunctionDatas functionDatas = functionsIds[functionModelId];

                string encoddedParameter = EncodeOpenModalDialogBoxToPS3Format(functionDatas.DTMId);
                string encoddedResult = servicesManager.ExecuteExternalService("OpenScreenInModalWindow", encoddedParameter);
                
                // An empty reply is treated as failure and throws, naming the panel.
                if (string.IsNullOrEmpty(encoddedResult))
                {
                    throw (new Exception("DisplayComplexDialogBox failed : " + panelId));                    
                }
                
                bool uiResult = DecodeOpenModalDialogBoxToPS3Format(encoddedResult);

                

                // The result is fetched only after a successful reply.
                if (uiResult)
                {
                    result = guiManager.GetDialogBoxResult(panelId);
                }
            }

            return result;
        }

        /// <summary>
        /// Same sequence as DisplayComplexDialogBox, except that the border style is switched off
        /// before the window opens.
        /// </summary>
        public object[] DisplayComplexDialogBoxNoBorder(string panelId, params object[] userData)
        {
			object[] result = null;

            string functionModelId = FUNCTION_DIALOG_BOX_IDENTIFIER + panelId;

            if (guiManager.IsDialogBox(panelId) && functionsIds.ContainsKey(functionModelId))
            {
                DialogBorderStyleInfo.DisplayBorderStyle(false);

                guiManager.SetUserDataToDialogBox(panelId, userData);

                FunctionDatas functionDatas = functionsIds[functionModelId];

                string encoddedParameter = EncodeOpenModalDialogBoxToPS3Format(functionDatas.DTMId);
                string encoddedResult = servicesManager.ExecuteExternalService("OpenScreenInModalWindow", encoddedParameter);
                
                if (string.IsNullOrEmpty(encoddedResult))
                {
                    throw (new Exception("DisplayComplexDialogBox failed : " + panelId));                    
                }
                
                bool uiResult = DecodeOpenModalDialogBoxToPS3Format(encoddedResult);

                

                if (uiResult)
                {
                    result = guiManager.GetDialogBoxResult(panelId);
                }
            }

            return result;

           }
        
        #region Safety Popup

        /// <summary>
        /// Displays a Modal Framework Popup that is not resizable. If the user
        /// presses the button associated with the text resource a True value is
        /// returned.
        /// </summary>
        /// <param name="safetyParams">The parameters that contain the message to
        /// be displayed and finally the button text.</param>
        /// <returns> true if button pressed.</returns>
        [Obsolete("Use the method object[] DisplaySafetyPopup(object showBorder, SafetyParams safetyParams)")]
        public object[] DisplaySafetyPopup(SafetyParams safetyParams)
        {
            object[] result = null;

            // Opens the fixed safety panel without a border, with safetyParams as its only user
            // data.
            result = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox",
                                                     new object[] { safetyParams});

            return result;
        }

        /// <summary>
        /// Displays a Modal Framework Popup that is not resizable. If the user
        /// presses the button associated with the text resource a True value is
        /// returned.
        /// </summary>
        /// <param name="safetyMessagesSafetyParameter">The parameters
        /// that contain the message to be displayed and finally the button text.</param>
        /// <param name="ePopupButtonType"></param>
        /// <returns> true if button pressed</returns>
        [Obsolete("Use the method object[] DisplaySafetyPopupParameter(object showBorder, SafetyParams safetyParams, object ePopupButtonType)")]
        public object[] DisplaySafetyPopupParameter(object safetyMessagesSafetyParameter, object ePopupButtonType)
        {
            object[] result = null;

            // The two values are passed to the safety panel as user data, in this order.
            result = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox",
                                                     new object[] { safetyMessagesSafetyParameter, ePopupButtonType});

            return result;
        }

        /// <summary>
        /// Displays a Modal Framework Popup that is not resizable. If the user
        /// presses the button associated with the text resource a True value is
        /// returned.
        /// </summary>
        /// <param name="showBorder"></param>
        /// <param name="safetyParams">The parameters that contain the message to
        /// be displayed and finally the button text.</param>
        /// <returns> true if button pressed.</returns>
        public object[] DisplaySafetyPopup(object showBorder, SafetyParams safetyParams)
        {
            object[] result = null;

            // showBorder is passed on as the first user-data item, and the window itself always
            // opens through the borderless variant.
            result = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox",
                                                     new object[] { showBorder, safetyParams});

            return result;
        }

        /// <summary>
        /// Displays a Modal Framework Popup that is not resizable. If the user
        /// presses the button associated with the text resource a True value is
        /// returned.
        /// </summary>
        /// <param name="showBorder"></param>
        /// <param name="safetyMessagesSafetyParameter">The parameters
        /// that contain the message to be displayed and finally the button text.</param>
        /// <param name="ePopupButtonType"></param>
        /// <returns> true if button pressed</returns>
        public object[] DisplaySafetyPopupParameter(object showBorder, object safetyMessagesSafetyParameter, object ePopupButtonType)
        {
            object[] result = null;

            // The three values reach the safety panel as user data in this order, and the window
            // opens without a border.
            result = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox",
                                                     new object[] { showBorder, safetyMessagesSafetyParameter, ePopupButtonType});

            return result;
        }

        #endregion



        // Xml dialogbox attributes
        public object[] DisplayFileDialogBox(GUILibraryInterfaces.DialogBox.FileDialogSettings fileDialogSettings)
        {
            // The settings supply the panel id and are passed as the only user data. The call
            // returns null when the panel is not registered or the dialog was not confirmed.
            object[] result = null;
            result = DisplayComplexDialogBox(fileDialogSettings.FileDialogId, new object[] { fileDialogSettings });
            return result;
        }


        /// <summary>
        /// Builds the modal request. For example, id 5 and phase Run give
        /// '&lt;OpenScreenInModalWindowArgs functionId="5" operationPhase="Run" /&gt;'.
        /// </summary>
        private string EncodeOpenModalDialogBoxToPS3Format(int functionId)
        {
            XmlDocument doc = new XmlDocument();

            XmlElement rootNode = doc.CreateElement(_inOpenModalFunctionRootNode);

            rootNode.SetAttribute(_inFunctionIDAtt, functionId.ToString());

            // An empty phase is sent as notSupported. The embedded-window request has no such
            // substitution.
            string value = operationPhaseAttribute.AsString();
            if (value == string.Empty)
            {
                value = "notSupported";
            }
            rootNode.SetAttribute(_inOperationPhaseAtt, value);

            doc.AppendChild(rootNode);

            return doc.InnerXml;
        }

        private bool DecodeOpenModalDialogBoxToPS3Format(string encoddedResult)
        {

            // Moves to the first OpenScreenInModalWindowRet element and parses its success
            // attribute, ignoring case, so success="True" gives true. A reply without that element
            // or attribute passes null to bool.Parse, which throws.
            XmlReader myReader = Tools.Xml.Reading.CreateXmlReader(encoddedResult, true, true, true, new string[] { });
            myReader.ReadToFollowing(_outModalDialogBoxRootNode);
            string successValue = myReader.GetAttribute(_successResultAtt);
            return bool.Parse(successValue);
        }

        /// <summary>
        /// Builds '&lt;OpenScreenMessageInModalWindowArgs iconType=".." buttonsList=".."
        /// defaultButton=".." title=".."&gt;&lt;TextLine value=".." /&gt;...&lt;/...&gt;', with one
        /// TextLine per line of text.
        /// </summary>
        private string EncodeMessageDialogBoxToPS3Format(MsgConf settings, List<string> textLinesList)
        {
            XmlDocument doc = new XmlDocument();

            XmlElement rootNode = doc.CreateElement(_inOpenModalMessageArgs);

            // The enum values are written by their first declared name, so values with several
            // names always serialize the same way.
            rootNode.SetAttribute("iconType", FirstName(settings.iconType));

            rootNode.SetAttribute("buttonsList", FirstName(settings.buttonsList));

            rootNode.SetAttribute("defaultButton", FirstName(settings.defaultResultButton));

            rootNode.SetAttribute("title", settings.title);

            // PS 3 Indentation doesn't support to have something like :
            // <TextLine value=""></TextLine>
            // We're forced to manually change the node content to guarantee
            // to have the same indentation in our code.


            if (textLinesList == null || textLinesList.Count == 0)
            {
                // A missing or empty list becomes one empty line, so the root always has a child
                // and is never written as a self-closing element.
                textLinesList = new List<string>() { "" };
            }

            {
                //for each text line : <TextLine value="xxxxxxx" />
                foreach (string textLine in textLinesList)
                {
                    XmlNode textLineNode = doc.CreateElement("TextLine");

                    XmlAttribute attribValue = doc.CreateAttribute("value");

                    attribValue.Value = textLine;

                    textLineNode.Attributes.Append(attribValue);

                    rootNode.AppendChild(textLineNode);
                }
            }

            doc.AppendChild(rootNode);
            return doc.InnerXml;
        }

        /// <summary>
        /// Name under which a value is first declared: the message enums give one value several
        /// names, and ToString could return any of them.
        /// </summary>
        private static string FirstName(Enum value)
        {
            // The public static fields of an enum type are its named values.
            System.Reflection.FieldInfo[] fields = value.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            // Array.Find takes the first matching field in the order GetFields returns them. A
            // value with no matching field leaves Find returning null, and reading .Name then
            // throws NullReferenceException.
            return Array.Find(fields, f => f.GetValue(null).Equals(value)).Name;
        }

        private MsgBt DecodeMessageDialogBoxToPS3Format(string encoddedResult)
        {
            MsgBt msg;

            XmlReader myReader = Tools.Xml.Reading.CreateXmlReader(encoddedResult, true, true, true, new string[] { });

            // The reply must contain an OpenScreenMessageInModalWindowRet element carrying a
            // result attribute.
            myReader.ReadToFollowing(_outOpenModalMessageRet);

            string resultValue = myReader.GetAttribute("result");

            // Every occurrence of 'button' is removed to leave the member name. For example,
            // 'buttonYes' becomes 'Yes'.
            resultValue = resultValue.Replace("button", "");

            string status = myReader.GetAttribute("status");

            // The name is matched case-sensitively, and a name that is not a MsgBt member makes
            // Enum.Parse throw.
            msg = (MsgBt)Enum.Parse(typeof(MsgBt), resultValue);

            return msg;
        }

        #region Execute function methods.
        /// <summary>
        /// Runs a function by configuration id. A graphical service opens in an embedded window and
        /// returns the success flag from the reply. An asynchronous service is started with the
        /// caller's launcher, so the completion notice goes to that caller, not to this manager. An
        /// unknown configuration id returns false.
        /// </summary>
        public bool ExecuteFunctionId(string functionId, IAsynchronousServiceLauncher asynchronousServiceLauncher)
        {
            bool result = false;

            if (functionsIds.ContainsKey(functionId))
            {
                FunctionDatas functionDatas = functionsIds[functionId];
                // Graphical services are checked first, so a service id registered as both kinds
                // opens as a window.
                if (servicesManager.GraphicalServiceRegistered(functionDatas.ServiceId))
                {
                    string encoddedParameter = EncodeOpenEmbeddedWindowToPS3Format(functionDatas.DTMId);
                    string encoddedResult = servicesManager.ExecuteExternalService("OpenScreenInEmbbeddedWindow", encoddedParameter);

                    result = DecodeOpenEmbeddedWindowToPS3Format(encoddedResult);
                }
                else if (servicesManager.AsynchronousServiceRegistered(functionDatas.ServiceId))
                {
                    // The function is only reported as started here, with no FunctionFinished
                    // event from this method.
                    result = servicesManager.Start(functionDatas.ServiceId, asynchronousServiceLauncher);
                }
                else
                {
                    // A known function whose service is registered as neither kind throws, with
                    // the function id inserted into the message.
                    throw (new Exception("Function Unknown : %1".Replace("%1", functionId)));
                }
            }

            return result;
        }

        /// <summary>
        /// Builds '&lt;OpenScreenInEmbbeddedWindowArgs functionId=".." operationPhase=".." /&gt;'
        /// using the current phase attribute.
        /// </summary>
        private string EncodeOpenEmbeddedWindowToPS3Format(int functionId)
        {
            XmlDocument doc = new XmlDocument();

            XmlElement rootNode = doc.CreateElement(_inEmbbeddedWindowRootNode);

            rootNode.SetAttribute(_inFunctionIDAtt, functionId.ToString());

            // Unlike the modal request, an empty phase is sent as operationPhase="".
            rootNode.SetAttribute(_inOperationPhaseAtt, operationPhaseAttribute.AsString());

            doc.AppendChild(rootNode);

            return rootNode.OwnerDocument.InnerXml;

        }

        private bool DecodeOpenEmbeddedWindowToPS3Format(string encoddedResult)
        {
            // Reads the success attribute of the first OpenScreenInEmbbeddedWindowRet element, as
            // DecodeOpenModalDialogBoxToPS3Format does for the modal reply.
            XmlReader myReader = Tools.Xml.Reading.CreateXmlReader(encoddedResult, true, true, true, new string[] { });
            myReader.ReadToFollowing(_outEmbeddedWindowRootNode);
            string successValue = myReader.GetAttribute(_successResultAtt);
            // A reply without the expected element or attribute passes null to bool.Parse, which
            // throws ArgumentNullException.
            return bool.Parse(successValue);
        }

        #endregion

        #region Dialog Box constants, variables and methods

        /// <summary>
        /// Root element names of the requests sent to ExecuteExternalService and of the replies the
        /// decoders look for.
        /// </summary>
        private const string _inEmbbeddedWindowRootNode = "OpenScreenInEmbbeddedWindowArgs";
        private const string _inOpenModalMessageArgs = "OpenScreenMessageInModalWindowArgs";
        private const string _inOpenModalFunctionRootNode = "OpenScreenInModalWindowArgs";
        private const string _inFunctionIDAtt = "functionId";
        private const string _inOperationPhaseAtt = "operationPhase";

        private const string _outOpenModalMessageRet = "OpenScreenMessageInModalWindowRet";
        private const string _outModalDialogBoxRootNode = "OpenScreenInModalWindowRet";
        private const string _outEmbeddedWindowRootNode = "OpenScreenInEmbbeddedWindowRet";

        /// <summary>
        /// Attribute of the reply that holds true or false.
        /// </summary>
        private const string _successResultAtt = "success";

        /// <summary>
        /// Prefix that ties configuration ids to dialog panels. Configuration
        /// DialogBoxFunction_Settings is bound to service Settings, and DisplayComplexDialogBox
        /// looks up panel Settings under that id.
        /// </summary>
        private const string FUNCTION_DIALOG_BOX_IDENTIFIER = "DialogBoxFunction_";
        private const string SERVICE_DIALOG_BOX_IDENTIFIER = "DialogBoxService";
        #endregion
    }
}
