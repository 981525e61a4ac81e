/*
 * Keeps named print contexts and a stack of activated context ids, plus the tree of printable data
 * sets. The manager creates and activates a Default context at construction and creates other
 * contexts on demand when a model is registered under an unknown id. A hierarchy description file,
 * once set, is applied to every existing context and to each one added later. GetDataToPrint
 * always delegates to the context on top of the stack. A PrintableDataSet is a tree node with two
 * root-element slots; whichever slot is current receives the root elements of its child sets, so
 * the element tree mirrors the set tree.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ArchitectureLayer.Architecture;

namespace SYSATIX.PrintManager.Services
{
  #region PrintableDataSetContextManager
  public class PrintableDataSetContextManager
  {
    #region Constants

    /// <summary>
    /// Only the stack's initial capacity; it grows past five as needed.
    /// </summary>
    private const int _ActivatedContextsDefaultSize = 5;

    public const string _GetDataToPrintReturnXmlDataToPrintElementName = "DataToPrint";

    /// <summary>
    /// Returned by GetDataToPrint only when the activation stack is empty.
    /// </summary>
    private const string _GetDataToPrintEmptyReturnXmlFormat = "<GetDatasToPrintRet/>";

    public const string _DefaultContextId = "Default";

    #endregion

    #region Functions Constants

    protected const string _FunctionNamePrintableDataSetContextManager = "PrintableDataSetContextManager";

    protected const string _FunctionNameRegisterPrintableDataModelFromFile = "RegisterPrintableDataModelFromFile";
    protected const string _FunctionNameRegisterPrintableDataModelFromBuffer = "RegisterPrintableDataModelFromBuffer";
    
    protected const string _FunctionNameUnregisterPrintableDataModel = "UnregisterPrintableDataModel";

    protected const string _FunctionNameSetPrintableDataModelHierarchy = "SetPrintableDataModelHierarchy";

    protected const string _FunctionNameAddPrintableDataModelPropertiesFromFile = "AddPrintableDataModelPropertiesFromFile";
    protected const string _FunctionNameAddPrintableDataModelPropertiesFromBuffer = "AddPrintableDataModelPropertiesFromBuffer";
    protected const string _FunctionNameAddPrintableDataModelProperties = "AddPrintableDataModelProperties";

    protected const string _FunctionNameAddPrintableDataSetContext = "AddPrintableDataSetContext";
    protected const string _FunctionNameRemovePrintableDataSetContext = "RemovePrintableDataSetContext";
    
    protected const string _FunctionNameActivatedContext = "ActivatedContext";
    protected const string _FunctionNameActivateContext = "ActivateContext";
    protected const string _FunctionNameRestorePreviousContext = "RestorePreviousContext";

    protected const string _FunctionNameGetDataToPrint = "GetDataToPrint";

    #endregion

    #region Parameters Constants

    protected const string _ParameterNameMyOwner = "myOwner";
    protected const string _ParameterNameMyKernel = "myKernel";

    protected const string _ParameterNameModelId = "modelId";
    protected const string _ParameterNameContextId = "contextId";
    protected const string _ParameterNameOwner = "owner";

    protected const string _ParameterNameDescriptionFilePath = "descriptionFilePath";

    protected const string _ParameterNamePrintableDataSetContext = "printableDataSetContext";

    #endregion

    #region Error Messages

    protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";

    protected const string _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";

    protected const string _ErrorMsgPrintableDataSetIdAlreadyRegistered = "{0}-{1} : a printable data set with this id is already registered : \"{2}\".";

    protected const string _ErrorMsgUnknownPrintableDataSetContext = "{0}-{1} : this printable data set context is unknown: \"{2}\".";

    protected const string _ErrorMsgPrintableDataSetContextAlreadyActive = "{0}-{1} : this printable data set context is already active : \"{2}\".";
    protected const string _ErrorMsgNoMoreActivatedPrintableDataSetContext = "{0}-{1} : there is no more printable data set context to restore.";

    #endregion

    #region Fields

    private readonly IKernel kernel;
    private readonly IArchitectureElement owner;

    /// <summary>
    /// Contexts keyed by ContextId. Ids pushed on activatedContexts are expected to be keys here,
    /// because ActivatedContext looks the top id up with the indexer, which throws for a missing
    /// key.
    /// </summary>
    private readonly Dictionary<string, PrintableDataSetContext> printableDataSetContexts = new Dictionary<string, PrintableDataSetContext>();
    /// <summary>
    /// The top id is the active context. The same id may be pushed several times, since
    /// ActivateContext does not check for it.
    /// </summary>
    private readonly Stack<string> activatedContexts = new Stack<string>(_ActivatedContextsDefaultSize);

    /// <summary>
    /// Stays null until SetPrintableDataModelHierarchy is called. It is kept so that
    /// AddPrintableDataSetContext can apply it to contexts created afterwards.
    /// </summary>
    private string printableDataModelsHierarchyFile = null;

    #endregion

    #region Constructor

    /// <summary>
    /// Adding and activating Default here leaves exactly one id on the stack from the start.
    /// RestorePreviousContext never pops that last entry.
    /// </summary>
    public PrintableDataSetContextManager(IArchitectureElement myOwner, IKernel myKernel)
    {
      this.owner = myOwner;
      this.kernel = myKernel;

      PrintableDataSetContext defaultPrintableDataSetContext = new PrintableDataSetContext(_DefaultContextId, this.owner, this.kernel);
      this.AddPrintableDataSetContext(defaultPrintableDataSetContext);
      this.ActivateContext(_DefaultContextId);
    }

    #endregion
    #region Register Methods

    /// <summary>
    /// Dictionary.Add throws on a duplicate ContextId. The Register methods avoid that by checking
    /// with TryGetValue first. A remembered hierarchy file is applied immediately, so late contexts
    /// match earlier ones.
    /// </summary>
    private void AddPrintableDataSetContext(PrintableDataSetContext printableDataSetContext)
    {
      this.printableDataSetContexts.Add(printableDataSetContext.ContextId, printableDataSetContext);
      if (this.printableDataModelsHierarchyFile != null)
      {
        printableDataSetContext.SetPrintableDataModelHierarchy(this.printableDataModelsHierarchyFile);
      }
    }
    private void RemovePrintableDataSetContext(string contextId)
    {
      this.printableDataSetContexts.Remove(contextId);
    }

    /// <summary>
    /// An unknown contextId creates and stores a new context before the model is registered in it.
    /// A null contextId makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public void RegisterPrintableDataModelFromFile(string modelId, IDataToPrintProvider myOwner, string descriptionFilePath, string contextId)
    {
      PrintableDataSetContext printableDataSetContext;
      bool printableDataSetContextIdAlreadyDefined = this.printableDataSetContexts.TryGetValue(contextId, out printableDataSetContext);
      if (!printableDataSetContextIdAlreadyDefined)
      {
        //on crée le contexte
        printableDataSetContext = new PrintableDataSetContext(contextId, this.owner, this.kernel);
        this.AddPrintableDataSetContext(printableDataSetContext);
      }
      printableDataSetContext.RegisterPrintableDataModelFromFile(modelId, myOwner, descriptionFilePath);
    }
    public void RegisterPrintableDataModelFromBuffer(string modelId, IDataToPrintProvider myOwner, string descriptionFileBuffer, string contextId)
    {
      PrintableDataSetContext printableDataSetContext;
      bool printableDataSetContextIdAlreadyDefined = this.printableDataSetContexts.TryGetValue(contextId, out printableDataSetContext);
      if (!printableDataSetContextIdAlreadyDefined)
      {
        //on crée le contexte
        printableDataSetContext = new PrintableDataSetContext(contextId, this.owner, this.kernel);
        this.AddPrintableDataSetContext(printableDataSetContext);
      }
      printableDataSetContext.RegisterPrintableDataModelFromBuffer(modelId, myOwner, descriptionFileBuffer);
    }
    /// <summary>
    /// Same create-on-demand step as the other overloads; moduleId is passed straight through to
    /// the context.
    /// </summary>
    public void RegisterPrintableDataModelFromBuffer(string moduleId, string modelId, IDataToPrintProvider myOwner, string descriptionFileBufferFilePath, string contextId)
    {
      PrintableDataSetContext printableDataSetContext;
      bool printableDataSetContextIdAlreadyDefined = this.printableDataSetContexts.TryGetValue(contextId, out printableDataSetContext);
      if (!printableDataSetContextIdAlreadyDefined)
      {
        //on crée le contexte
        printableDataSetContext = new PrintableDataSetContext(contextId, this.owner, this.kernel);
        this.AddPrintableDataSetContext(printableDataSetContext);
      }
      printableDataSetContext.RegisterPrintableDataModelFromBuffer(moduleId, modelId, myOwner, descriptionFileBufferFilePath);
    }
    /// <summary>
    /// Removes the model from every context that reports having it. Only context contents change,
    /// not the dictionary, so enumerating Values while doing so is valid.
    /// </summary>
    public void UnregisterPrintableDataModel(string modelId)
    {
      foreach (PrintableDataSetContext printableDataSetContext in this.printableDataSetContexts.Values)
      {
        if (printableDataSetContext.HasPrintableDataModel(modelId))
        {
          this.UnregisterPrintableDataModel(modelId, printableDataSetContext.ContextId);
        }
      }
    }
    /// <summary>
    /// The indexer throws KeyNotFoundException for an unknown contextId; no context is created
    /// here.
    /// </summary>
    public void UnregisterPrintableDataModel(string modelId, string contextId)
    {
      PrintableDataSetContext printableDataSetContext = this.printableDataSetContexts[contextId];
      printableDataSetContext.UnregisterPrintableDataModel(modelId);
    }

    /// <summary>
    /// The path is stored before the loop so that contexts added later also receive it through
    /// AddPrintableDataSetContext.
    /// </summary>
    public void SetPrintableDataModelHierarchy(string descriptionFilePath)
    {
      this.printableDataModelsHierarchyFile = descriptionFilePath;
      foreach (PrintableDataSetContext printableDataSetContext in this.printableDataSetContexts.Values)
      {
        printableDataSetContext.SetPrintableDataModelHierarchy(descriptionFilePath);
      }
    }
    
    /// <summary>
    /// Unlike the hierarchy file, these properties are not stored. A context created later does not
    /// receive them.
    /// </summary>
    public void AddPrintableDataModelPropertiesFromFile(string descriptionFilePath)
    {
      foreach (PrintableDataSetContext printableDataSetContext in this.printableDataSetContexts.Values)
      {
        printableDataSetContext.AddPrintableDataModelPropertiesFromFile(descriptionFilePath);
      }
    }
    public void AddPrintableDataModelPropertiesFromBuffer(string descriptionBuffer)
    {
      foreach (PrintableDataSetContext printableDataSetContext in this.printableDataSetContexts.Values)
      {
        printableDataSetContext.AddPrintableDataModelPropertiesFromBuffer(descriptionBuffer);
      }
    }

    #endregion
    #region Activation Methods

    /// <summary>
    /// Returns null on an empty stack, otherwise the context whose id is on top.
    /// </summary>
    public PrintableDataSetContext ActivatedContext
    {
      get
      {
        PrintableDataSetContext result = null;
        int nbActivatedContexts = this.activatedContexts.Count;
        if (nbActivatedContexts > 0)
        {
          result = this.printableDataSetContexts[this.activatedContexts.Peek()];
        }
        return result;
      }
    }

    /// <summary>
    /// An unknown id is silently ignored. Pushing an id twice needs two RestorePreviousContext
    /// calls to leave it. For example, Default, then A, then A gives the stack A, A, Default, and
    /// one restore still leaves A active.
    /// </summary>
    public void ActivateContext(string contextId)
    {
      bool isContextIdDefined = this.printableDataSetContexts.ContainsKey(contextId);
      if (isContextIdDefined)
      {
        this.activatedContexts.Push(contextId);
      }
    }
    /// <summary>
    /// Pops only while more than one id remains, so the bottom entry, normally Default, can never
    /// be removed. With a count of one, the call does nothing.
    /// </summary>
    public void RestorePreviousContext()
    {
      int nbActivatedContexts = this.activatedContexts.Count;
      if (nbActivatedContexts > 1)
      {
        this.activatedContexts.Pop();
      }
    }

    #endregion

    /// <summary>
    /// Reads the top id again to fetch the same context ActivatedContext returned; the null check
    /// only guards the empty-stack case.
    /// </summary>
    public string GetDataToPrint()
    {
      string result = _GetDataToPrintEmptyReturnXmlFormat;
      PrintableDataSetContext activatedContext = this.ActivatedContext;
      if (activatedContext != null)
      {
        result = this.printableDataSetContexts[this.activatedContexts.Peek()].GetDataToPrint();
      }
      return result;
    }
  }
  #endregion

  #region PrintableDataSet
  /// <summary>
  /// One node of the printable data set tree. It holds up to two root elements, the parallel child
  /// lists with their link flags, and an optional DataToPrintManager that supplies this node's own
  /// print data.
  /// </summary>
  public class PrintableDataSet
  {
    #region RootPrintableDataElementData

    /// <summary>
    /// CustomChildsCount records how many children the root element had when it was assigned.
    /// LinkPrintableDataElementsFromChild uses it as the first insertion index, so inserted child
    /// roots go after them. Because this is a struct stored in an array, readers get copies and
    /// only the setter through the array element updates the slot.
    /// </summary>
    private struct RootPrintableDataElementData
    {
      #region Fields

      private PrintableDataElement rootElement;
      private int customChildsCount;

      #endregion

      #region RootElement

      public PrintableDataElement RootElement
      {
        get { return this.rootElement; }
        set
        {          
          this.rootElement = value;
          if (this.rootElement != null)
          {
            this.customChildsCount = this.rootElement.Childs.Count;
          }
          else
          {
            this.customChildsCount = 0;
          }
        }
      }

      public int CustomChildsCount
      {
        get { return this.customChildsCount; }
      }

      #endregion
    }

    #endregion
    #region RootPrintableDataElementType
    
    /// <summary>
    /// The numeric order is the priority: Registered outranks Default when both slots are filled.
    /// Count sizes the slot array to two.
    /// </summary>
    private enum RootPrintableDataElementType
    {
      Default = 0,
      Registered = Default + 1,
      Count = Registered + 1
    }

    #endregion

    #region ChildData
    
    /// <summary>
    /// PrintableDatasLinked tells whether the child's root element is currently inserted into this
    /// set's current root element.
    /// </summary>
    private class ChildData
    {
      private readonly PrintableDataSet child;
      private bool printableDatasLinked;
      
      public ChildData(PrintableDataSet myChild)
      {
        this.child = myChild;
      }

      public PrintableDataSet Child
      {
        get { return this.child; }
      }
      public bool PrintableDatasLinked
      {
        get { return this.printableDatasLinked; }
        set { this.printableDatasLinked = value; }
      }
    }

    #endregion
    #region ChildMatcher

    /// <summary>
    /// A reusable predicate for List.FindIndex that matches ChildData by the identity of its child
    /// set. Callers set Child just before each search.
    /// </summary>
    private class ChildMatcher
    {
      private PrintableDataSet child;
      public PrintableDataSet Child
      {
        get { return this.child; }
        set { this.child = value; }
      }

      public bool ChildDataMatches(ChildData childData)
      {
        bool result = false;
        if (childData.Child == this.child)
        {
          result = true;
        }
        return result;
      }
    }
    #endregion

    /// <summary>
    /// Subtracted from a count to get the last valid index.
    /// </summary>
    private const int _ListIndexUnitValue = 1;

    #region Constants

    private const int _DatasToPrintBufferDefaultLength = 2048;

    #endregion
    #region Functions Constants

    private const string _FunctionNamePrintableDataSet = "PrintableDataSet";
    private const string _FunctionNameMyDataToPrintManager = "MyDataToPrintManager";

    private const string _FunctionNameSetRootPrintableDataElement = "SetRootPrintableDataElement";

    private const string _FunctionNameAddChild = "AddChild";
    private const string _FunctionNameRemoveChild = "RemoveChild";
    private const string _FunctionNameLinkPrintableDataElementsFromChild = "LinkPrintableDataElementsFromChild";
    private const string _FunctionNameUnlinkPrintableDataElementsFromChild = "UnlinkPrintableDataElementsFromChild";

    #endregion
    #region Parameters Constants

    private const string _ParameterNameMyId = "myId";

    private const string _ParameterNameNewRootType = "newRootType";

    private const string _ParameterNameValue = "value";

    private const string _ParameterNameChild = "child";
    #endregion

    #region Error Messages

    private const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
    private const string _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";

    private const string _ErrorMsgChildAlreadyRegistered = "{0}-{1} : this child is already registered : \"{2}\".";
    private const string _ErrorMsgChildDoesNotExists = "{0}-{1} : this child doesn't exists : \"{2}\".";

    private const string _ErrorMsgNoRootPrintableDataForSet = "{0}-{1} : this printable datas set has no root printable data : \"{2}\".";
    private const string _ErrorMsgPrintableDataAlreadyLinkedForSet = "{0}-{1} : this printable datas for this set are already linked : \"{2}\".";
    private const string _ErrorMsgPrintableDataAlreadyUnlinkedForSet = "{0}-{1} : this printable datas for this set are already unlinked : \"{2}\".";

    private const string _ErrorMsgParameterHasAnInvalidValue = "{0}-{1} : this parameter has an invalid value : \"{2}\" = \"{3}\".";
    #endregion

    #region Fields

    private readonly string id = string.Empty;
    
    //privates
    private DataToPrintManager dataToPrintManager;
    private bool isEnabled;

    private bool inHierarchy;

    /// <summary>
    /// childs and childsDatas are parallel: the same index describes the same child. AddChild,
    /// RemoveChild and RemoveChilds keep them aligned.
    /// </summary>
    private readonly List<PrintableDataSet> childs = new List<PrintableDataSet>();
    private readonly List<ChildData> childsDatas = new List<ChildData>();

    private bool isRegistered = false;

    private PrintableDataSet parent = null;
    /// <summary>
    /// True while the parent's root element is meant to hold this set's root element.
    /// </summary>
    private bool isLinkedToParent = false;

    /// <summary>
    /// One slot per RootPrintableDataElementType; the current type selects the slot in use.
    /// </summary>
    private readonly RootPrintableDataElementData[] rootPrintableDataElementDatas = new RootPrintableDataElementData[(int)RootPrintableDataElementType.Count];

    private RootPrintableDataElementType currentRootPrintableDataElementType = RootPrintableDataElementType.Default;
    private readonly ChildMatcher childMatcher = new ChildMatcher();

    #endregion

    #region Constructor

    public PrintableDataSet(string myId)
    {
      this.id = myId;
    }

    #endregion
    #region Properties
    #region Public Properties

    public string Id
    {
      get
      {
        return this.id;
      }
    }

    public bool IsEnabled
    {
      get { return this.isEnabled; }
      set { this.isEnabled = value; }
    }

    public DataToPrintManager MyDataToPrintManager
    {
      get { return this.dataToPrintManager; }
      set { this.dataToPrintManager = value; }
    }

    public PrintableDataSet Parent
    {
      get { return this.parent; }
      // Setting the parent marks the set as linked only when it already has a current root. The
      // parent's link flags in ChildData are the ones actually checked when relinking.
      set
      {
        this.parent = value;
        this.isLinkedToParent = this.GetRootPrintableDataElement(this.currentRootPrintableDataElementType) != null;
      }
    }
    public IList<PrintableDataSet> Childs
    {
      // A read-only wrapper, so callers must go through AddChild and RemoveChild, which keep the
      // link state consistent.
      get { return this.childs.AsReadOnly(); }
    }

    public bool InHierarchy
    {
      get { return this.inHierarchy; }
      set { this.inHierarchy = value; }
    }

    public bool IsRegistered
    {
      get { return this.isRegistered; }
    }
    #endregion

    #region Private Properties

    private PrintableDataElement GetRootPrintableDataElement(RootPrintableDataElementType rootType)
    {
      return this.rootPrintableDataElementDatas[(int)rootType].RootElement;
    }
    /// <summary>
    /// Assigning the same reference already in the slot is a no-op. Otherwise, typeRootChange is
    /// true when the slot being set is the current one, or when a non-null root arrives and there
    /// is no current root or the new type ranks higher. For example, with Default holding D,
    /// setting Registered to R unlinks the children from D and this set from its parent, stores R,
    /// makes Registered current and relinks everything into R. Clearing Registered later does the
    /// reverse, back onto D. Setting Default while Registered is current only stores the value.
    /// </summary>
    private void SetRootPrintableDataElement(RootPrintableDataElementType newRootType, PrintableDataElement newRootElement)
    {
      PrintableDataElement previousRootElement = this.rootPrintableDataElementDatas[(int)this.currentRootPrintableDataElementType].RootElement;
      PrintableDataElement newRootEitherTypeElement = this.rootPrintableDataElementDatas[(int)newRootType].RootElement;

      if (!ReferenceEquals(newRootElement, newRootEitherTypeElement))
      {
        bool typeRootChange = this.currentRootPrintableDataElementType == newRootType || (newRootElement != null && (previousRootElement == null || newRootType > this.currentRootPrintableDataElementType));

        // Unlinking has to happen before the slot is overwritten, because the unlink methods read
        // the current root, and the parent reads this set's RootPrintableDataElement, to know
        // which element to remove.
        if (typeRootChange && previousRootElement != null)
        {
          //on est interressé si on modifie le root actuel

          //on retire les childs
          if (this.parent != null && this.isLinkedToParent)
          {//si on est déjà relié au parent
            this.parent.UnlinkPrintableDataElementsFromChild(this);
            this.isLinkedToParent = false;
          }

          int nbChilds = this.childsDatas.Count;
          for (int i = 0; i < nbChilds; i++)
          {
            this.UnlinkPrintableDataElementsFromChild(i);
          }
        }

        //on update le root
        this.rootPrintableDataElementDatas[(int)newRootType].RootElement = newRootElement;

        if (typeRootChange)
        {
          //on ajuste puis on reaffecte les childs
          this.currentRootPrintableDataElementType = RootPrintableDataElementType.Default;
          for (int i = (int)newRootType; i >= 0; i--)
          {
            if (this.rootPrintableDataElementDatas[i].RootElement != null)
            {
              this.currentRootPrintableDataElementType = (RootPrintableDataElementType)i;
              break;
            }
          }

          previousRootElement = this.rootPrintableDataElementDatas[(int)this.currentRootPrintableDataElementType].RootElement;
          // Relinking runs only after the current type is updated, so children and the parent see
          // the new root element.
          if (previousRootElement != null)
          {
            int nbChilds = this.childsDatas.Count;
            for (int i = 0; i < nbChilds; i++)
            {
              this.LinkPrintableDataElementsFromChild(i);
            }
            if (this.parent != null && !this.isLinkedToParent)
            {
              this.parent.LinkPrintableDataElementsFromChild(this);
              this.isLinkedToParent = true;
            }
          }
        }
      }
    }

    public PrintableDataGroup DefaultRootPrintableDataGroup
    {
      get { return (PrintableDataGroup)this.GetRootPrintableDataElement(RootPrintableDataElementType.Default); }
      set { this.SetRootPrintableDataElement(RootPrintableDataElementType.Default, value); }
    }
    public PrintableDataGroup RegisteredRootPrintableDataGroup
    {
      get { return (PrintableDataGroup)this.GetRootPrintableDataElement(RootPrintableDataElementType.Registered); }
      set
      {
        this.SetRootPrintableDataElement(RootPrintableDataElementType.Registered, value);
        if (value == null)
        {
          this.isRegistered = false;
        }
        else
        {
          this.isRegistered = true;
        }
      }
    }
    public PrintableDataGroup RootPrintableDataElement
    {
      get { PrintableDataGroup result = (PrintableDataGroup)this.GetRootPrintableDataElement(this.currentRootPrintableDataElementType); return result; }
    }

    /// <summary>
    /// Inserts the child's root element into this set's current root, keeping child sets in list
    /// order. The last child is appended at the end. Any other child goes at CustomChildsCount plus
    /// the number of earlier children already linked. For example, with 3 own children and only
    /// child 0 linked, child 1 goes at index 4. Nothing happens if this set has no root, if the
    /// child has no root, or if it is already linked.
    /// </summary>
    private void LinkPrintableDataElementsFromChild(int childIndex)
    {
      const int listIndexUnitValue = _ListIndexUnitValue;

      RootPrintableDataElementData rootPrintableDataElementData = this.rootPrintableDataElementDatas[(int)this.currentRootPrintableDataElementType];
      PrintableDataElement rootPrintableDataElement = rootPrintableDataElementData.RootElement;
      if (rootPrintableDataElement != null)
      {
        ChildData childData = this.childsDatas[childIndex];
        if (!childData.PrintableDatasLinked)
        {
          PrintableDataElement childPrintableDataElement = childData.Child.RootPrintableDataElement;
          if (childPrintableDataElement != null)
          {
            int atIndex = rootPrintableDataElementData.CustomChildsCount;
            if (childIndex == this.childs.Count - listIndexUnitValue)
            {
              atIndex = rootPrintableDataElement.Childs.Count;

            }
            else
            {
              for (int i = 0; i < childIndex; i++)
              {
                bool printableDatasLinked = this.childsDatas[i].PrintableDatasLinked;
                if (printableDatasLinked)
                {
                  atIndex++;
                }
              }
            }

            rootPrintableDataElement.InsertChild(childPrintableDataElement, atIndex);
            childData.PrintableDatasLinked = true;
          }
        }
      }
    }
    /// <summary>
    /// A child not found in childsDatas is ignored.
    /// </summary>
    private void LinkPrintableDataElementsFromChild(PrintableDataSet child)
    {
      this.childMatcher.Child = child;
      int childIndex = this.childsDatas.FindIndex(this.childMatcher.ChildDataMatches);
      if (childIndex >= 0)
      {
        this.LinkPrintableDataElementsFromChild(childIndex);
      }
    }

    /// <summary>
    /// Clears the flag only after removing the child's current root element. It does nothing when
    /// this set has no root or the child is not linked.
    /// </summary>
    private void UnlinkPrintableDataElementsFromChild(int childIndex)
    {
      RootPrintableDataElementData rootPrintableDataElementData = this.rootPrintableDataElementDatas[(int)this.currentRootPrintableDataElementType];
      PrintableDataElement rootPrintableDataElement = rootPrintableDataElementData.RootElement;
      if (rootPrintableDataElement != null)
      {
        ChildData childData = this.childsDatas[childIndex];
        if (childData.PrintableDatasLinked)
        {
          PrintableDataElement childPrintableDataElement = childData.Child.RootPrintableDataElement;
          rootPrintableDataElement.RemoveChild(childPrintableDataElement);
          childData.PrintableDatasLinked = false;
        }
      }
    }
    /// <summary>
    /// Used by a child whose root is about to change; a child not found in childsDatas is ignored.
    /// </summary>
    private void UnlinkPrintableDataElementsFromChild(PrintableDataSet child)
    {
      this.childMatcher.Child = child;
      int childIndex = this.childsDatas.FindIndex(this.childMatcher.ChildDataMatches);
      if (childIndex >= 0)
      {
        this.UnlinkPrintableDataElementsFromChild(childIndex);
      }
    }

    /// <summary>
    /// True as soon as the current root is the registered one. Otherwise, it is true only if some
    /// descendant's HasPrintableDatas is, so a leaf without a registered root gives false.
    /// </summary>
    public bool HasPrintableDatas
    {
      get
      {
        bool result = true;

        if (this.currentRootPrintableDataElementType != RootPrintableDataElementType.Registered)
        {
          result = false;
          int nbChilds = this.childs.Count;
          for (int i = 0; i < nbChilds; i++)
          {
            if (this.childs[i].HasPrintableDatas)
            {
              result = true;
              break;
            }
          }
        }
        return result;
      }
    }
    #endregion

    #endregion

    #region Public Methods

    /// <summary>
    /// A child already in the list is ignored. The lists are extended before linking, because
    /// LinkPrintableDataElementsFromChild reads childsDatas by index and compares it with
    /// childs.Count.
    /// </summary>
    public void AddChild(PrintableDataSet child)
    {
      bool isChildAlreadyExist = this.childs.Contains(child);
      if (!isChildAlreadyExist)
      {
        int childIndex = this.childs.Count;
        this.childs.Add(child);
        this.childsDatas.Add(new ChildData(child));
        child.Parent = this;
        this.LinkPrintableDataElementsFromChild(childIndex);
      }
    }

    /// <summary>
    /// Unlinks while the ChildData at childIndex still exists, then clears the parent and removes
    /// both list entries at the same position.
    /// </summary>
    public void RemoveChild(PrintableDataSet child)
    {
      int childIndex = this.childs.IndexOf(child);
      if (childIndex >= 0)
      {
        this.UnlinkPrintableDataElementsFromChild(childIndex);
        child.Parent = null;
        this.childs.Remove(child);
        this.childsDatas.RemoveAt(childIndex);
      }
    }
    
    /// <summary>
    /// Walks from the last index down so that each removal leaves the lower indices valid.
    /// </summary>
    public void RemoveChilds()
    {
      for (int i = this.childs.Count - _ListIndexUnitValue; i >= 0; i--)
      {
        this.RemoveChild(this.childs[i]);
      }
    }
    #endregion

    #region DataToPrint

    public string GetDataToPrint()
    {
      StringBuilder datasToPrintBuffer = new StringBuilder(_DatasToPrintBufferDefaultLength);
      this.GetDataToPrint(datasToPrintBuffer);
      return datasToPrintBuffer.ToString();
    }

    /// <summary>
    /// Appends this set's own data first, then each child's output in list order. Each child builds
    /// its own buffer through the public overload, so the recursion covers the whole subtree.
    /// </summary>
    private void GetDataToPrint(StringBuilder datasToPrintBuffer)
    {
      if (this.dataToPrintManager != null)
      {
        datasToPrintBuffer.Append(this.dataToPrintManager.GetDatasToPrint());
      }

      int nbChilds = this.childsDatas.Count;
      for (int i = 0; i < nbChilds; i++)
      {
        datasToPrintBuffer.Append(this.childs[i].GetDataToPrint());
      }
    }

    /// <summary>
    /// Clears this set's id list, if it has a manager, and then recurses into every child.
    /// </summary>
    public void ClearDataToPrintList()
    {
      if (this.dataToPrintManager != null)
      {
        this.dataToPrintManager.ClearDataToPrintIdList();
      }
      int nbChilds = this.childsDatas.Count;
      for (int i = 0; i < nbChilds; i++)
      {
        this.childs[i].ClearDataToPrintList();
      }
    }

    #endregion
  }
  #endregion
}
