/*
 * Gives one device a way to read label values and watch them for changes through a set of named
 * parameter providers. A label id's first path node picks a provider registered with
 * AddLabelProvider, and the rest of the path is looked up as an attribute in that provider.
 * Subscriptions go from the public methods to a per-device manager, which keeps one wrapper per
 * label. Each wrapper hooks the attribute's ValueChanged event only while it holds at least one
 * delegate, and forwards changes with the device id, the label id and the attribute's text. The
 * manager calls back into this class through a small tools object. Providers must be registered
 * before subscribing, because a label whose attribute cannot be found is silently not subscribed.
 */
using System.Collections.Generic;
using GroupHierarchyTools.Tools;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.SystemTools
{
  public class GroupHierarchyDeviceDataProvidersDefault: IHierarchyDeviceDataProvider
  {
    #region Constantes

    protected const string _FunctionNameSubscribeToLabelValueChanged = "SubscribeToLabelValueChanged";

    protected const string _FunctionNameUnSubscribeToLabelValueChanged = "UnSubscribeToLabelValueChanged";

    protected const string _ParameterNameLabelId = "labelId";

    protected const string _ParameterNameLabelValueChangedDelegate = "labelValueChangedDelegate";

    protected const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

    protected const string _ErrorMsgParameterCanNotBeNullOrEmpty = "{0}-{1} : parameter \"{2}\" can not be null or empty.";

    #endregion Constantes

    #region Sous-Classes Tools

    /// <summary>
    /// Holds all delegates subscribed to one label of one device and owns the single handler
    /// attached to that label's attribute. The event field doubles as the "has subscribers" flag:
    /// null means no delegate is held and no handler is attached.
    /// </summary>
    protected class LabelValueChangedDelegatesInterface
    {
      #region Constantes

      protected const string _FunctionNameLabelValueChangedDelegatesInterface = "LabelValueChangedDelegatesInterface";

      protected const string _FunctionNameDestructorLabelValueChangedDelegatesInterface = "~LabelValueChangedDelegatesInterface";

      protected const string _FunctionNameAddDelegate = "AddDelegate";

      protected const string _FunctionNameRemoveDelegate = "RemoveDelegate";

      protected const string _ParameterNameMyCommonData = "myCommonData";

      protected const string _ParameterNameMyLabelAttribute = "myLabelAttribute";

      private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

      private const string _ErrorMsgSomeDelegatesHaveNotBeenUnsubscribed = "{0}-{1} : some delegates for the label id \"{2}\" from the device of id \"{3}\" have not been unregistered.";

      private const string _ErrorMsgDelegateAlreadyRegistered = "{0}-{1} : the delegate \"{2}\" for the label id \"{3}\" from the device of id \"{4}\" is already registered.";

      private const string _ErrorMsgDelegateNotRegistered = "{0}-{1} : the delegate \"{2}\" for the label id \"{3}\" from the device of id \"{4}\" is not registered.";

      #endregion Constantes

      #region Sous-Classes Tools

      /// <summary>
      /// Supplies the device id passed to subscribers when the attribute changes, so the wrapper
      /// does not depend directly on the outer provider class.
      /// </summary>
      public interface ITools
      {
        string DeviceId { get; }
      }

      #endregion Sous-Classes Tools

      #region Variables Membres

      private readonly ITools tools;

      private readonly string labelId;

      private readonly IList<HierarchyLabelValueChangedDelegate> hierarchyLabelValueChangedDelegates = new List<HierarchyLabelValueChangedDelegate>();

      private readonly IAttribute labelAttribute;

      #endregion Variables Membres

      #region Evenements

      /// <summary>
      /// Combines every subscribed delegate into one invocation list; it goes back to null when the
      /// last delegate is removed, which AddDelegate, RemoveDelegate and Release rely on to attach
      /// and detach the attribute handler only once.
      /// </summary>
      private event HierarchyLabelValueChangedDelegate hierarchyLabelValueChanged;

      #endregion Evenements

      #region Constructeurs Destructeurs

      public LabelValueChangedDelegatesInterface(ITools myTools, string myLabelId, IAttribute myLabelAttribute)
      {
        tools = myTools;
        labelId = myLabelId;
        labelAttribute = myLabelAttribute;
      }

      /// <summary>
      /// If delegates are still held when the object is finalized, Release detaches the handler
      /// from the attribute.
      /// </summary>
      ~LabelValueChangedDelegatesInterface()
      {
        if(hierarchyLabelValueChanged != null)
        {
          Release();
        }
      }

      #endregion Constructeurs Destructeurs

      #region Methodes Surchargees

      #endregion Methodes Surchargees

      #region Methode Abstraites

      #endregion Methode Abstraites

      #region Accesseurs

      #endregion Accesseurs

      #region Methodes Virtuelles

      /// <summary>
      /// Detaches the handler and drops all subscribed delegates at once, without removing each
      /// one; a second call does nothing because the field is then null.
      /// </summary>
      public void Release()
      {
        if(hierarchyLabelValueChanged != null)
        {
          labelAttribute.ValueChanged -= AttributeValueChangedHandler;
          hierarchyLabelValueChanged = null;
        }
      }

      public bool HasDelegates
      {
        get
        {
          bool result = false;
          if(hierarchyLabelValueChanged != null)
          {
            result = true;
          }
          return result;
        }
      }

      /// <summary>
      /// The attribute handler is attached only on the change from no delegates to one, so the
      /// attribute raises one callback per change however many delegates are subscribed. A null
      /// delegate is ignored. Adding the same delegate twice puts it in the invocation list twice,
      /// so it is then called twice per change.
      /// </summary>
      public void AddDelegate(HierarchyLabelValueChangedDelegate labelValueChangeDelegate)
      {
        if(labelValueChangeDelegate != null)
        {
          if(hierarchyLabelValueChanged == null)
          {
            labelAttribute.ValueChanged += AttributeValueChangedHandler;
          }
          hierarchyLabelValueChanged += labelValueChangeDelegate;
        }
      }

      /// <summary>
      /// When the last delegate is removed the field becomes null and the handler is detached,
      /// matching the attach done in AddDelegate. A null delegate is ignored.
      /// </summary>
      public void RemoveDelegate(HierarchyLabelValueChangedDelegate labelValueChangeDelegate)
      {
        if(labelValueChangeDelegate != null)
        {
          hierarchyLabelValueChanged -= labelValueChangeDelegate;
          if(hierarchyLabelValueChanged == null)
          {
            labelAttribute.ValueChanged -= AttributeValueChangedHandler;
          }
        }
      }

      /// <summary>
      /// Forwards a change as device id, label id and attribute.ToString(); the sender argument is
      /// not passed on.
      /// </summary>
      protected void AttributeValueChangedHandler(object sender, IAttribute attribute)
      {
        if(hierarchyLabelValueChanged != null)
        {
          hierarchyLabelValueChanged(tools.DeviceId, labelId, attribute.ToString());
        }
      }

      #endregion Methodes Virtuelles
    }

    /// <summary>
    /// Maps each label id of one device to its wrapper, creating the wrapper on the first
    /// subscription and dropping it once its last delegate is removed.
    /// </summary>
    protected class DeviceLabelValueChangedDelegatesManager
    {
      #region Constantes

      protected const string _FunctionNameDeviceLabelValueChangedDelegatesManager = "DeviceLabelValueChangedDelegatesManager";

      protected const string _FunctionNameAddDelegate = "AddDelegate";

      protected const string _FunctionNameRemoveDelegate = "RemoveDelegate";

      protected const string _ParameterNameMyCommonData = "myCommonData";

      protected const string _ParameterNameLabelId = "labelId";

      protected const string _ParameterNameHierarchyLabelValueChangedDelegate = "hierarchyLabelValueChangedDelegate";

      private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

      private const string _ErrorMsgCanNotFindAttributeFromLabelId = "{0}-{1} : can not find the attribute from the label id \"{2}\" in the device of id \"{3}\".";

      private const string _ErrorMsgDelegateNotRegistered = "{0}-{1} : the delegate \"{2}\" for the label id \"{3}\" from the device of id \"{4}\" is not registered.";

      #endregion Constantes

      #region Sous-Classes Tools

      /// <summary>
      /// Adds attribute lookup to the wrapper tools, so the manager can turn a label id into the
      /// attribute to watch.
      /// </summary>
      public interface ITools: LabelValueChangedDelegatesInterface.ITools
      {
        IAttribute GetLabelAttribute(string labelId);
      }

      #endregion Sous-Classes Tools

      #region Variables Membres

      private readonly ITools tools;

      /// <summary>
      /// Keyed by the full label id as the caller gave it, provider node included.
      /// </summary>
      private readonly IDictionary<string, LabelValueChangedDelegatesInterface> labelDelegateInterfaces = new Dictionary<string, LabelValueChangedDelegatesInterface>();

      #endregion Variables Membres

      #region Evenements

      #endregion Evenements

      #region Constructeurs Destructeurs

      public DeviceLabelValueChangedDelegatesManager(ITools myTools)
      {
        tools = myTools;
      }

      #endregion Constructeurs Destructeurs

      #region Methodes Surchargees

      #endregion Methodes Surchargees

      #region Methode Abstraites

      #endregion Methode Abstraites

      #region Accesseurs

      #endregion Accesseurs

      #region Methodes Virtuelles

      /// <summary>
      /// Resolves the attribute first; if the lookup returns null (unknown provider or path), the
      /// call does nothing and no wrapper is created. An existing wrapper keeps the attribute it
      /// captured when it was created, even if the provider for that label has been replaced since
      /// then.
      /// </summary>
      public void AddDelegate(string labelId, HierarchyLabelValueChangedDelegate hierarchyLabelValueChangedDelegate)
      {
        IAttribute labelAttribute = tools.GetLabelAttribute(labelId);
        if(labelAttribute != null)
        {
          LabelValueChangedDelegatesInterface labelDelegatesInterface = null;
          bool labelAlreadyRegistered = labelDelegateInterfaces.ContainsKey(labelId);
          if(labelAlreadyRegistered)
          {
            labelDelegatesInterface = labelDelegateInterfaces[labelId];
          }
          else
          {
            labelDelegatesInterface = new LabelValueChangedDelegatesInterface(tools, labelId, labelAttribute);
            labelDelegateInterfaces.Add(labelId, labelDelegatesInterface);
          }
          labelDelegatesInterface.AddDelegate(hierarchyLabelValueChangedDelegate);
        }
      }

      /// <summary>
      /// Unknown label ids are ignored. A wrapper left with no delegates is dropped from the map,
      /// so a later AddDelegate builds a fresh one from the attribute current at that time.
      /// </summary>
      public void RemoveDelegate(string labelId, HierarchyLabelValueChangedDelegate hierarchyLabelValueChangedDelegate)
      {
        LabelValueChangedDelegatesInterface labelDelegatesInterface = null;
        bool labelAlreadyRegistered = labelDelegateInterfaces.ContainsKey(labelId);
        if(labelAlreadyRegistered)
        {
          labelDelegatesInterface = labelDelegateInterfaces[labelId];
          labelDelegatesInterface.RemoveDelegate(hierarchyLabelValueChangedDelegate);
          if(!labelDelegatesInterface.HasDelegates)
          {
            labelDelegateInterfaces.Remove(labelId);
          }
        }
      }

      /// <summary>
      /// Releases each wrapper, then empties the map; the manager can still be used afterwards, and
      /// new subscriptions start from an empty map.
      /// </summary>
      public void Release()
      {
        foreach(LabelValueChangedDelegatesInterface labelDelegatesInterface in labelDelegateInterfaces.Values)
        {
          labelDelegatesInterface.Release();
        }
        labelDelegateInterfaces.Clear();
      }

      #endregion Methodes Virtuelles
    }

    /// <summary>
    /// Lets the manager call back into the owning provider's protected, virtual GetLabelAttribute
    /// and its DeviceId, so overrides in subclasses also apply to subscriptions.
    /// </summary>
    protected class DeviceLabelValueChangedDelegatesManagerTools: DeviceLabelValueChangedDelegatesManager.ITools
    {
      private readonly GroupHierarchyDeviceDataProvidersDefault deviceDataProvider;

      public DeviceLabelValueChangedDelegatesManagerTools(GroupHierarchyDeviceDataProvidersDefault myDeviceDataProvider)
      {
        deviceDataProvider = myDeviceDataProvider;
      }

      public IAttribute GetLabelAttribute(string labelId)
      {
        return deviceDataProvider.GetLabelAttribute(labelId);
      }

      public string DeviceId
      {
        get
        {
          return deviceDataProvider.DeviceId;
        }
      }
    }

    #endregion Sous-Classes Tools

    #region Variables Membres

    private readonly DeviceLabelValueChangedDelegatesManagerTools deviceLabelValueChangedDelegatesManagerTools;

    private readonly DeviceLabelValueChangedDelegatesManager deviceLabelValueChangedDelegatesManager;

    private readonly string deviceId = string.Empty;

    /// <summary>
    /// Providers keyed by the first path node of a label id; see GetLabelAttribute.
    /// </summary>
    private readonly IDictionary<string, IParametersManagerPort> labelProviders = new Dictionary<string, IParametersManagerPort>();

    #endregion Variables Membres

    #region Evenements

    #endregion Evenements

    #region Constructeurs Destructeurs

    /// <summary>
    /// The tools object gets this before construction finishes; it only stores the reference, so
    /// nothing is called on the partly built instance.
    /// </summary>
    public GroupHierarchyDeviceDataProvidersDefault(string myDeviceId)
    {
      deviceId = myDeviceId;
      deviceLabelValueChangedDelegatesManagerTools = new DeviceLabelValueChangedDelegatesManagerTools(this);
      deviceLabelValueChangedDelegatesManager = new DeviceLabelValueChangedDelegatesManager(deviceLabelValueChangedDelegatesManagerTools);
    }

    #endregion Constructeurs Destructeurs

    #region Methodes Surchargees

    #endregion Methodes Surchargees

    #region Methode Abstraites

    #endregion Methode Abstraites

    #region Methodes Statiques

    #endregion Methodes Statiques

    #region Accesseurs

    protected DeviceLabelValueChangedDelegatesManagerTools MyDeviceLabelValueChangedDelegatesManagerTools
    {
      get
      {
        return deviceLabelValueChangedDelegatesManagerTools;
      }
    }

    protected DeviceLabelValueChangedDelegatesManager MyDeviceLabelValueChangedDelegatesManager
    {
      get
      {
        return deviceLabelValueChangedDelegatesManager;
      }
    }

    protected IDictionary<string, IParametersManagerPort> LabelProviders
    {
      get
      {
        return labelProviders;
      }
    }

    #endregion Accesseurs

    #region Methodes Virtuelles

    /// <summary>
    /// Registering an existing provider id replaces the old provider instead of throwing. Later
    /// lookups use the new provider, but labels already subscribed keep the attribute resolved
    /// earlier.
    /// </summary>
    public void AddLabelProvider(string providerId, IParametersManagerPort labelProvider)
    {
      bool labelAlreadyExist = labelProviders.ContainsKey(providerId);
      if(labelAlreadyExist)
      {
        labelProviders[providerId] = labelProvider;
      }
      else
      {
        labelProviders.Add(providerId, labelProvider);
      }
    }

    #endregion Methodes Virtuelles

    #region interface ActiveHierarchyDeviceDataProvider

    /// <summary>
    /// Null delegates and null or empty label ids are ignored without error. Otherwise the call
    /// goes to the manager, which also ignores labels that cannot be resolved, so the caller gets
    /// no sign that nothing was subscribed.
    /// </summary>
    public virtual void SubscribeToLabelValueChanged(string labelId, HierarchyLabelValueChangedDelegate labelValueChangedDelegate)
    {
      bool labelIdIsNotEmpty = !string.IsNullOrEmpty(labelId);
      if(labelValueChangedDelegate != null)
      {
        if(labelIdIsNotEmpty)
        {
          deviceLabelValueChangedDelegatesManager.AddDelegate(labelId, labelValueChangedDelegate);
        }
      }
    }

    /// <summary>
    /// Uses the same guards as SubscribeToLabelValueChanged; removing from a label that was never
    /// subscribed does nothing.
    /// </summary>
    public virtual void UnSubscribeToLabelValueChanged(string labelId, HierarchyLabelValueChangedDelegate labelValueChangedDelegate)
    {
      bool labelIdIsNotEmpty = !string.IsNullOrEmpty(labelId);
      if(labelValueChangedDelegate != null)
      {
        if(labelIdIsNotEmpty)
        {
          deviceLabelValueChangedDelegatesManager.RemoveDelegate(labelId, labelValueChangedDelegate);
        }
      }
    }

    public virtual string DeviceId
    {
      get
      {
        return deviceId;
      }
    }

    /// <summary>
    /// Returns the attribute's string value, or null when the provider or the path is not found.
    /// </summary>
    public virtual string GetLabel(string labelId)
    {
      string label = null;
      IAttribute labelAttribute = GetLabelAttribute(labelId);
      if(labelAttribute != null)
      {
        label = labelAttribute.AsString();
      }
      return label;
    }

    /// <summary>
    /// For a label id whose first node is P and whose remaining path is R, the provider registered
    /// as P is asked for attribute R; if no provider is registered as P, the result is null.
    /// </summary>
    protected virtual IAttribute GetLabelAttribute(string labelId)
    {
      IAttribute labelAttribute = null;
      string providerId = ElementPath._GetFirstNode(labelId);
      bool providerExists = labelProviders.ContainsKey(providerId);
      if(providerExists)
      {
        IParametersManagerPort labelProvider = labelProviders[providerId];
        string attributePath = ElementPath._RemoveFirstNode(labelId);
        labelAttribute = labelProvider.GetAttribute(attributePath);
      }
      return labelAttribute;
    }

    /// <summary>
    /// Detaches every label handler and forgets all subscriptions; registered providers stay in
    /// place.
    /// </summary>
    public virtual void Release()
    {
      deviceLabelValueChangedDelegatesManager.Release();
    }

    #endregion interface ActiveHierarchyDeviceDataProvider
  }
}
