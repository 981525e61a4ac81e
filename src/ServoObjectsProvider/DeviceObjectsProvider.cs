/*
 * Walks a device's parameter hierarchies and indexes what it finds into lookup tables and
 * unit-based lists, which this synchronous service then hands out by string id. The constructor
 * creates every collection and registers it in objectsToProvide. Initialize runs
 * InitializeObjects, which visits the regular parameters manager and then the extra-data one:
 * models, then configurations and groups, then parameters, attributes and properties. Only
 * attribute visits with id mbAddress, COIndex or UnitLabel add to the collections. DoExecute turns
 * an object id into [true, collection] or [false], and ReleaseObjects empties the same collection
 * instances and clears the initialized flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Servo4utils;
using Tools.Collection;

namespace ServoObjectsProvider
{
    /// <summary>
    /// The owner given to the base constructor is also kept as device, which supplies both
    /// parameters managers that get walked.
    /// </summary>
    public class DeviceObjectsProvider : SynchronousService
    {
        // Attributes
        //
        private readonly DeviceBrick device;
        /// <summary>
        /// Set at the start of Initialize, before the walk, and cleared only by ReleaseObjects;
        /// while it is true, Initialize returns at once without walking again.
        /// </summary>
        private bool initialized;
        #region Collections
        /// <summary>
        /// Maps each id accepted by DoExecute to a collection instance; it is filled only through
        /// RegisterAvailableObject and never cleared, so its entries must keep pointing at the live
        /// collections.
        /// </summary>
        protected Dictionary<String, Object> objectsToProvide = new Dictionary<String, Object>();
        #region ParametersManager is powerful, but ... 

        // ... its structure is too complex to explore, 
        // including extra data provided by the PmService.

        // So :
        protected Dictionary<string, IParameter> parametersByMbAddress;
        /// <summary>
        /// Keyed by CO index, then subindex, and holding each parameter's Value attribute rather
        /// than the parameter itself.
        /// </summary>
        protected DoubleDictionnary<uint, uint, IAttribute> parametersByIndexSubindex;

        /// <summary>
        /// Unit lists filled by CheckUnitLabel; each parameter appears at most once per list, in
        /// the order the walk first reaches it.
        /// </summary>
        protected List<IParameter> parametersUsr_p;
        protected List<IParameter> parametersUsr_v;
        protected List<IParameter> parametersUsr_a;
        protected List<IParameter> parametersMotor_v;
        protected List<IParameter> parametersMotor_m;
        protected List<IParameter> parametersMotor_f;
        protected List<IParameter> parametersMotor_u;
        /// <summary>
        /// Filled by a path match on the unit label attribute, whatever the label value, so a
        /// parameter can also sit in one of the unit lists.
        /// </summary>
        protected List<IParameter> parametersAnalogOutputs;
        #endregion
        #endregion

        #region Constructors
        public DeviceObjectsProvider(DeviceBrick serviceOwner)
            : base("GetDeviceObjects", serviceOwner)
        {
            device = serviceOwner;
            // Each collection is created here only once and afterwards only cleared; assigning a
            // new instance would leave objectsToProvide handing out the old one.
            parametersByMbAddress = new Dictionary<string, IParameter>();
            parametersByIndexSubindex = new DoubleDictionnary<uint, uint, IAttribute>();
            // Note : shortcuts must NOT duplicate parameters, because they would be disabled,
            // with only the visible ones updated.
            parametersUsr_p = new List<IParameter>();
            parametersUsr_v = new List<IParameter>();
            parametersUsr_a = new List<IParameter>();
            parametersMotor_v = new List<IParameter>();
            parametersMotor_m = new List<IParameter>();
            parametersMotor_f = new List<IParameter>();
            parametersMotor_u = new List<IParameter>();
            parametersAnalogOutputs = new List<IParameter>();

            // Make available
            RegisterAvailableObject("parametersByMbAddress", parametersByMbAddress);
            RegisterAvailableObject("parametersByIndexSubindex", parametersByIndexSubindex);
            RegisterAvailableObject("parametersUsr_p", parametersUsr_p);
            RegisterAvailableObject("parametersUsr_v", parametersUsr_v);
            RegisterAvailableObject("parametersUsr_a", parametersUsr_a);
            RegisterAvailableObject("parametersMotor_v", parametersMotor_v);
            RegisterAvailableObject("parametersMotor_m", parametersMotor_m);
            RegisterAvailableObject("parametersMotor_f", parametersMotor_f);
            RegisterAvailableObject("parametersMotor_u", parametersMotor_u);
            RegisterAvailableObject("parametersAnalogOutputs", parametersAnalogOutputs);
        }
        #endregion

        #region SynchronousService methods
        public override bool BeforeExecute()
        {
            // A false result means the walk failed, and the collections have already been emptied
            // by then.
            return Initialize();
        }

        public override void EndExecute()
        {
            // After this, the next BeforeExecute or DoExecute walks the hierarchies again; any
            // collection reference handed out earlier is emptied as well, since the same instances
            // are cleared.
            ReleaseObjects();
        }
        #endregion

        #region Intial catching of the objects to provide
        protected virtual void AddToParametersAnalogOutputs(VisitedAttribute visitedAttribute)
        {
            IParameter parameter = visitedAttribute.ParentParameter.Parameter;

            // List.Contains is a linear equality scan; it keeps a parameter once even if the walk
            // reaches it again.
            if ((parameter != null) && !parametersAnalogOutputs.Contains(parameter))
                parametersAnalogOutputs.Add(parameter);
        }

        /// <summary>
        /// Stores the attribute (value) with its CO Index and SubIndex as key,
        /// according to the Control Object Handler rule.
        /// </summary>
        protected virtual void AddToParametersByIndexSubindex(VisitedAttribute visitedAttribute)
        {
            // Runs from the COIndex attribute; the subindex is read from the same parameter, and a
            // parameter without a UInt16 COSubIndex adds nothing and logs nothing.
            UInt16Attribute subIndex = 
                visitedAttribute.ParentParameter.Parameter.GetAttribute("COSubIndex") as UInt16Attribute;

            if (subIndex != null)
            {
                UInt16Attribute index = visitedAttribute.Attribute as UInt16Attribute;
                IAttribute value = visitedAttribute.ParentParameter.Parameter.GetAttribute("Value");

                // Nothing is stored unless the index attribute is a UInt16Attribute and the
                // parameter has a Value attribute.
                if ((index != null) && (value != null))
                {
                    uint indexValue = index.Value;
                    uint subIndexValue = subIndex.Value;
                    // The first owner keeps a key. For example, if two parameters both carry index
                    // 8192 and subindex 1, the second is logged with its path and left out; the
                    // regular manager is walked before the extra data, so its entries win.
                    if (parametersByIndexSubindex.ContainsKeys(indexValue, subIndexValue))
                    {
                        Servo4Debug.DebugOutput.WriteError(
                            indexValue + "." + subIndexValue + " in " + visitedAttribute.ParentParameter.Parameter.Path
                            + " is already used by another parameter");
                        return;
                    }
                    parametersByIndexSubindex.Add(indexValue, subIndexValue, value);
                }
            }
        }

        /// <summary>
        /// Stores the parameter with its mbAddress as key, replicating what the old Subordinate Brick did.
        /// Used typically by the UI, when communicating through absolute addresses.
        /// </summary>
        protected virtual void AddToParametersByMbAddress(VisitedAttribute visitedAttribute)
        {
            // The key is the attribute's text form; when two parameters share an address, the
            // first one reached keeps it and the later one is dropped without any message.
            string mbAddress = visitedAttribute.Attribute.AsString();
            if (!parametersByMbAddress.ContainsKey(mbAddress))
                parametersByMbAddress.Add(mbAddress, visitedAttribute.ParentParameter.Parameter);
        }

        /// <summary>
        /// Same rule as the other unit lists: a null parameter or a repeat is skipped.
        /// </summary>
        protected virtual void AddToParametersMotor_f(VisitedAttribute visitedAttribute)
        {
            IParameter parameter = visitedAttribute.ParentParameter.Parameter;

            if ((parameter != null) && !parametersMotor_f.Contains(parameter))
                parametersMotor_f.Add(parameter);
        }

        protected virtual void AddToParametersMotor_m(VisitedAttribute visitedAttribute)
        {
            IParameter parameter = visitedAttribute.ParentParameter.Parameter;

            if ((parameter != null) && !parametersMotor_m.Contains(parameter))
                parametersMotor_m.Add(parameter);
        }

        protected virtual void AddToParametersMotor_u(VisitedAttribute visitedAttribute)
        {
            IParameter parameter = visitedAttribute.ParentParameter.Parameter;

            if ((parameter != null) && !parametersMotor_u.Contains(parameter))
                parametersMotor_u.Add(parameter);
        }

        protected virtual void AddToParametersMotor_v(VisitedAttribute visitedAttribute)
        {
            IParameter parameter = visitedAttribute.ParentParameter.Parameter;

            if ((parameter != null) && !parametersMotor_v.Contains(parameter))
                parametersMotor_v.Add(parameter);
        }

        protected virtual void AddToParametersUsr_a(VisitedAttribute visitedAttribute)
        {
            IParameter parameter = visitedAttribute.ParentParameter.Parameter;

            if ((parameter != null) && !parametersUsr_a.Contains(parameter))
                parametersUsr_a.Add(parameter);
        }

        protected virtual void AddToParametersUsr_p(VisitedAttribute visitedAttribute)
        {
            IParameter parameter = visitedAttribute.ParentParameter.Parameter;

            if ((parameter != null) && !parametersUsr_p.Contains(parameter))
                parametersUsr_p.Add(parameter);
        }

        protected virtual void AddToParametersUsr_v(VisitedAttribute visitedAttribute)
        {
            IParameter parameter = visitedAttribute.ParentParameter.Parameter;

            if ((parameter != null) && !parametersUsr_v.Contains(parameter))
                parametersUsr_v.Add(parameter);
        }

        /// <summary>
        /// Caches parameters by unit.
        /// Replicates what the old Subordinate Brick did.
        /// </summary>
        protected virtual void CheckUnitLabel(VisitedAttribute visitedAttribute)
        {
            // Called only for UnitLabel attributes that belong to a parameter.
            string unitLabel = visitedAttribute.Attribute.AsString();
            // Labels are compared exactly, with case, and an unmatched label adds nothing to the
            // unit lists; the analog output check that follows still runs, because it tests the
            // attribute's path for ID_IOM_AO12REF or ID_IOM_AO11REF, not the label.
            if (unitLabel != null)
                switch (unitLabel)
                {
                    case "usr_p":
                        AddToParametersUsr_p(visitedAttribute);
                        break;

                    case "usr_v":
                        AddToParametersUsr_v(visitedAttribute);
                        break;

                    case "usr_a":
                        AddToParametersUsr_a(visitedAttribute);
                        break;

                    case "motor_v":
                        AddToParametersMotor_v(visitedAttribute);
                        break;

                    case "motor_m":
                        AddToParametersMotor_m(visitedAttribute);
                        break;

                    case "motor_f":
                        AddToParametersMotor_f(visitedAttribute);
                        break;

                    case "motor_u":
                        AddToParametersMotor_u(visitedAttribute);
                        break;
                }


            // Another meaning of unit (the first if ...)
            if (visitedAttribute.Attribute.Path.Contains("ID_IOM_AO12REF")
                || (visitedAttribute.Attribute.Path.Contains("ID_IOM_AO11REF")))
                AddToParametersAnalogOutputs(visitedAttribute);

        }
        #endregion

        #region Services
        /// <summary>
        /// Runs Initialize itself, which returns at once when the walk is already done, so a call
        /// still works if BeforeExecute reported failure earlier.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Starting from an empty DeviceObject means a failed initialization, an empty id and
            // an unknown id all give [false].
            DeviceObject deviceObject = new DeviceObject();
            // Should always be initialized at this point, but ...
            if (Initialize())
            {
                String objectId = arguments.CheckArgumentAs(String.Empty, 0);
                if (objectId != String.Empty)
                    deviceObject = GetDeviceObject(objectId);
            }

            return deviceObject.ToArray();
        }
        protected virtual DeviceObject GetDeviceObject(String objectId)
        {
            // An id that was never registered gives an empty DeviceObject, and so does an id
            // registered with null once ToArray runs.
            DeviceObject deviceObject = new DeviceObject();

            if (objectsToProvide.ContainsKey(objectId))
                deviceObject = new DeviceObject(objectsToProvide[objectId]);

            return deviceObject;
        }

        #region Initialization
        /// <summary>
        /// Because the flag is set before the walk, any call that arrives during the walk returns
        /// true early.
        /// </summary>
        protected virtual bool Initialize()
        {
            // Useless, but not enough to be sure of reentrancy safety.
            if (initialized)
                return true;

            // There is ever only one thread running this initialization 
            // : no need for the initialized flag to be volatile.
            initialized = true;

            // Decision to have the construction of the parameters/devices hierarchies at the initialization,
            // instead of a lazy way, is based on the assumption that, because the GUI ask for those objects, it will always need to visit these hierarchies.

            bool objectsInitialized = InitializeObjects();
            // Undoes any partial results and clears the flag, so a later call retries the whole
            // walk.
            if (!objectsInitialized)
                ReleaseObjects();

            return objectsInitialized;
        }

        #region Sequences
        /// <summary>
        /// Stops at the first false without visiting the extra data; because the add methods keep
        /// the first entry per key, the regular manager wins any clash with the extra data.
        /// </summary>
        protected virtual bool InitializeObjects()
        {
            // Visits regular PM
            if (!VisitPm(new VisitedPm(device.ParametersManager)))
                return false;

            // Visits extra data, in the trail of regular PM.
            return VisitPm(new VisitedPm(device.ExtraDataParametersManager));

        }
        #endregion

        /// <summary>
        /// Makes an object available, with an unique identifier.
        /// </summary>
        protected void RegisterAvailableObject(String objectId, Object objectToProvide)
        {
            // A repeated id is ignored without any message.
            if (!objectsToProvide.ContainsKey(objectId))
                objectsToProvide.Add(objectId, objectToProvide);
        }
        #endregion

        /// <summary>
        /// Raw reinitialization of the structure allowing an overall reinitialization
        /// and a reentrancy checking
        /// </summary>
        protected virtual void ReleaseObjects()
        {
            // Cleared in place rather than reassigned, because objectsToProvide holds these exact
            // instances.
            parametersByMbAddress.Clear();
            parametersByIndexSubindex.Clear();
            parametersUsr_p.Clear();
            parametersUsr_v.Clear();
            parametersUsr_a.Clear();
            parametersMotor_v.Clear();
            parametersMotor_m.Clear();
            parametersMotor_f.Clear();
            parametersMotor_u.Clear();
            parametersAnalogOutputs.Clear();

            initialized = false;
        }
        #endregion
        
        #region The Visit pattern
        #region Descendant from the ParametersManager
        /// <summary>
        /// Only attributes owned by a parameter are classified; attributes of configurations and
        /// groups are still searched for properties. Any false returned by a property visit aborts
        /// the whole walk up to VisitPm.
        /// </summary>
        protected virtual bool VisitAttribute(VisitedAttribute visitedAttribute)
        {
            if (visitedAttribute.ParentParameter != null)
                switch (visitedAttribute.AttributeId)
                {
                    case "mbAddress":
                        AddToParametersByMbAddress(visitedAttribute);
                        break;

                    case "COIndex":
                        AddToParametersByIndexSubindex(visitedAttribute);
                        break;

                    case "UnitLabel":
                        CheckUnitLabel(visitedAttribute);
                        break;
                }

            foreach (IAttribute property in visitedAttribute.Attribute.GetProperties())
            {
                if (!VisitProperty(new VisitedProperty(property, visitedAttribute)))
                    return false;
            }
            return true;
        }

        protected virtual bool VisitConfiguration(VisitedConfiguration visitedConfiguration)
        {
            // Within a configuration the order is its own attributes, then its subconfigurations
            // depth-first, then its parameters; a null attribute set is skipped, and any false
            // stops at once.
            var attributes = visitedConfiguration.Configuration.GetAttributes();
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    if (!VisitAttribute(new VisitedAttribute(attribute.Key, attribute.Value, visitedConfiguration)))
                        return false;
                }

            foreach (var subconfiguration in visitedConfiguration.Configuration.GetSubConfigurations())
            {
                if (!VisitConfiguration(new VisitedConfiguration(subconfiguration, visitedConfiguration)))
                    return false;
            }

            foreach (var parameter in visitedConfiguration.Configuration.GetParameters())
            {
                // Configuration parameters are identified by their own Id, while group parameters
                // use the key of the group's local-id map.
                if (!VisitParameter(new VisitedParameter(parameter.Id, parameter, visitedConfiguration)))
                    return false;
            }
            return true;
        }

        protected virtual bool VisitGroup(VisitedGroup visitedGroup)
        {
            // Same order and stop rule as for configurations: attributes, subgroups depth-first,
            // then parameters.
            var attributes = visitedGroup.Group.GetAttributes();
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    if (!VisitAttribute(new VisitedAttribute(attribute.Key, attribute.Value, visitedGroup)))
                        return false;
                }

            foreach (var subGroup in visitedGroup.Group.GetSubgroups())
            {
                if (!VisitGroup(new VisitedGroup(subGroup, visitedGroup)))
                    return false;
            }

            foreach (var parameter in visitedGroup.Group.GetParametersByLocalId())
            {
                if (!VisitParameter(new VisitedParameter(parameter.Key, parameter.Value, visitedGroup)))
                    return false;
            }
            return true;
        }

        protected virtual bool VisitModel(VisitedModel visitedModel)
        {
            // All root configurations of a model are walked before any of its root groups.
            foreach (var configuration in visitedModel.Model.GetRootConfigurations())
            {
                if (!VisitConfiguration(new VisitedConfiguration(configuration, visitedModel)))
                    return false;
            }

            foreach (var group in visitedModel.Model.GetRootGroups())
            {
                if (!VisitGroup(new VisitedGroup(group, visitedModel)))
                    return false;
            }
            return true;
        }

        protected virtual bool VisitParameter(VisitedParameter visitedParameter)
        {
            // A parameter's only children here are its attributes.
            var attributes = visitedParameter.Parameter.GetAttributes();
            if (attributes != null)
                foreach (var attribute in attributes)
                {
                    if (!VisitAttribute(new VisitedAttribute(attribute.Key, attribute.Value, visitedParameter)))
                        return false;
                }
            return true;
        }

        protected virtual bool VisitPm(VisitedPm visitedPm)
        {
            foreach (var model in visitedPm.Pm.GetModels())
            {
                if (!VisitModel(new VisitedModel(model, visitedPm)))
                    return false;
            }
            return true;
        }

        protected virtual bool VisitProperty(VisitedProperty visitedProperty)
        {
            // Returns true here; an override that returns false stops the entire walk.
            return true;
        }
        #endregion
        #endregion
    }
}
