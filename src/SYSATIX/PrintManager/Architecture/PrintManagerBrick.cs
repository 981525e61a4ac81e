/*
 * Hosts the print manager inside the architecture layer. Loading builds a Manager, exposes it as
 * the provided print port, and creates the HasPrintableData and GetDataToPrint services around its
 * shared PrintableDataSetContextManager, along with the SelectPrintableData service. OnLoadContext
 * validates the brick's context XML against two schemas and records the absolute path of the GUI
 * views file. Initializing depends on both: when that path exists and the optional GUI port is
 * connected, it loads the views and gives the screen the same context manager the services use. It
 * then passes the user functions provider to SelectPrintableData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace SYSATIX.PrintManager.Architecture
{
  public class PrintManagerBrick : ArchitectureLayer.Architecture.Brick
  {
    #region Brick file definition Constants

    /// <summary>
    /// Both schema paths are relative. OnLoadContext resolves them through
    /// Kernel.GetFullAbsoluteDataPath with a null owner, while the GUI file paths are resolved with
    /// this brick as owner.
    /// </summary>
    private const string _ContextXmlValidationBaseSchemaName = @".\data\Schemas\CommonFmk\ArchitectureLayer\modules.context.xsd";
    private const string _ContextXmlValidationSchemaName = @".\data\Schemas\CommonFmk\CommonDomain\PrintManager\CD.PrintManager.context.xsd";

    private const string _PrintManagerPortName = "PrintManager";
    private const string _GuiManagerPortId = "GUIManagerPort";

    [ProvidedService]
    private const string _ContextXmlFileUserInterfacesFilesNodeName = "UserInterfacesFiles";
    private const string _ContextXmlFileUserInterferfacesGUIModuleNode = "GUIModuleFiles";
    private const string _ContextXmlFileUserInterferfacesFileViewsAttributeName = "xmlOfViews";
    #endregion

    #region Error messages

    protected const string _FunctionNameOnLoadContext = "OnLoadContext";
    protected const string _ErrorMsgNotAValidBrickContext = "{0}-{1} : the context for this brick is not valid.";

    #endregion

    #region File configuration vars

    /// <summary>
    /// Filled by OnLoadContext and read by Initializing. Keys are attribute names returned by
    /// Utilities._GetXmlNodeAttributesValues, so the only key ever added is xmlOfViews, mapped to
    /// an absolute path built from the first GUIModuleFiles value.
    /// </summary>
    private readonly Dictionary<string, string> userInterfacesFiles = new Dictionary<string, string>();
    
    #endregion

    #region Fields

    private Manager printManager;
   
    [ProvidedPort(_PrintManagerPortName)]
    public IPrintManagerPort printManagerPort;
    [ConsumedPort(_GuiManagerPortId, InitializationRequired.Optional)]
    public GUIManager.Architecture.IGUIManagerPort guiManagerPort;

    [ProvidedService]
    private Services.HasPrintableDataService hasPrintableDataService;
    [ProvidedService]
    private Services.GetDataToPrintService getDataToPrintService;

    [ProvidedService]
    private Services.SelectPrintableData selectPrintableData;

    #endregion

    protected override void Loading(System.Xml.XmlDocument architectureElementConfiguration)
    {
      // The manager must exist first, because the port field and both data services take its
      // MyPrintableDataSetContextManager. All of them therefore work on one shared context
      // manager.
      this.printManager = new Manager(this, this.Kernel);
      this.printManagerPort = this.printManager;

      this.hasPrintableDataService = new Services.HasPrintableDataService(this.printManager.MyPrintableDataSetContextManager, this);
      this.getDataToPrintService = new Services.GetDataToPrintService(this.printManager.MyPrintableDataSetContextManager, this);

      this.selectPrintableData = new Services.SelectPrintableData(this);
    }

    private RENLAVO.FM.Architecture.FunctionsManagerBrick functionManager;
    
    /// <summary>
    /// Screens are loaded only if the context listed interface files. guiManagerPort is optional,
    /// so screens are loaded only when it is connected.
    /// </summary>
    protected override void Initializing()
    {
      if (this.userInterfacesFiles.Count > 0 && this.guiManagerPort != null)
      {
        string xmlGuiManagerBufferLoading = null;
        if (this.kernel != null)
        {
          // With no kernel, the buffer stays null and is still passed to LoadGraphicalViews.
          xmlGuiManagerBufferLoading = this.kernel.FilesManager.BuildStringReader(this.userInterfacesFiles[_ContextXmlFileUserInterferfacesFileViewsAttributeName]);
        }

        GUIManager.Architecture.OwnerUI owner = new GUIManager.Architecture.OwnerUI(this, this.id);
        this.guiManagerPort.LoadGraphicalViews(owner, xmlGuiManagerBufferLoading);

        // The screen named PrintManagerScreen receives the same context manager instance that the
        // services hold, so registrations and activations made through either side are seen by
        // both.
        this.guiManagerPort.SetFunctionalProperty(owner, "PrintManagerScreen", "PrintableDataSetContextManager", this.printManager.MyPrintableDataSetContextManager);
        
      }
      
      // The functions brick is looked up once and cached in the field. Its id is the kernel's
      // domain id followed by a fixed suffix.
      if (this.functionManager == null)
      {
        this.functionManager = this.kernel.ElementsProvider.GetElement<RENLAVO.FM.Architecture.FunctionsManagerBrick>(this.kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions");
      }
      
      this.selectPrintableData.SeFunctionsManager(this.functionManager.functionsProvider);
      
    }
    
    protected override void LoadingData(XmlElement dataElement)
    {
    }

    protected override void Releasing()
    {
      this.getDataToPrintService = null;
      this.hasPrintableDataService = null;
      this.printManagerPort = null;
      this.printManager = null;
    }
    protected override void Saving(System.Xml.XmlElement savedDataElement)
    {
    }

    protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
    {
    }
    protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
    {
    }

    protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
    {
    }

    protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
    {
    }
    protected override void RemoteDomainRemoved(string removedRemoteDomainId)
    {
    }

    public override void BeforeRelease()
    {
    }
    public override void Start()
    {
    }
    public override void Stop()
    {
    }

    #region OnLoadContext

    protected override void OnLoadContext(XmlElement elementContext)
    {
      string[] schemaUrlList = new string[]
      {
        base.Kernel.GetFullAbsoluteDataPath(null, _ContextXmlValidationBaseSchemaName),
        base.Kernel.GetFullAbsoluteDataPath(null, _ContextXmlValidationSchemaName)
      };

      global::Tools.Xml.ValidationEventHandlerState validationEventHandlerState = new global::Tools.Xml.ValidationEventHandlerState();
      validationEventHandlerState.UserMessage = String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgNotAValidBrickContext, GetType().FullName, _FunctionNameOnLoadContext);

      global::Tools.Xml.ValidationEventHandlerState validationState = validationEventHandlerState;

      // Reading to the end makes schema validation cover the whole context element. Problems are
      // reported through validationState's handler, whose UserMessage names this type and
      // OnLoadContext.
      XmlReader contextBufferReader = global::Tools.Xml.Reading.CreateXmlReader(elementContext.OuterXml, true, true, validationState.ValidationEventHandler, schemaUrlList);
      bool readSucceeded = contextBufferReader.Read();
      while (readSucceeded) 
      {
        readSucceeded = contextBufferReader.Read();
      }

      // les GUI
      XmlNode filesServicesNode = elementContext.SelectSingleNode(_ContextXmlFileUserInterfacesFilesNodeName);
      if (filesServicesNode.HasChildNodes)
      {
        IDictionary<string, IList<string>> attributesValues = Utilities._GetXmlNodeAttributesValues(filesServicesNode, _ContextXmlFileUserInterferfacesGUIModuleNode, new string[] { _ContextXmlFileUserInterferfacesFileViewsAttributeName });
        foreach (KeyValuePair<string, IList<string>> attributeValuePair in attributesValues)
        {
          // Only the first entry of the xmlOfViews list is used, which is the attribute of the
          // first GUIModuleFiles element. It is made absolute with this brick as owner.
          // Dictionary.Add throws if the key is already present.
          string xmlEntryFullPath = this.kernel.GetFullAbsoluteDataPath(this, attributeValuePair.Value[0]);
          this.userInterfacesFiles.Add(attributeValuePair.Key, xmlEntryFullPath);
        }
      }
    }
    
    #endregion
  }
}
