/*
 * Wraps each node reached while walking a parameters manager together with the wrapper of the node
 * that led to it, so visit code can climb from an attribute back to its parameter, group or
 * configuration, model and manager. Each wrapper passes its parent to the VisitedElement base and
 * also keeps it in a typed field. A class with several constructors sets only the field for the
 * kind of parent given and leaves the others null. Callers therefore tell where a node sits by
 * testing which parent property is non-null, as DeviceObjectsProvider does with ParentParameter.
 */
using System;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;

namespace ServoObjectsProvider
{
    public enum VisitStatus
    {
        StopVisiting,
        NextSibling,
        NextParent
    }

    #region VisitedPm
    /// <summary>
    /// Root of every chain: its base constructor gets no parent.
    /// </summary>
    public class VisitedPm : VisitedElement
    {
        // Attributes
        //
        #region View
        protected IParametersManagerPort pm;
        #endregion

        #region Constructors
        /// <summary>
        /// Stored as given; DeviceObjectsProvider builds one for the device's regular manager and
        /// one for its extra-data manager.
        /// </summary>
        public VisitedPm(IParametersManagerPort pm)
            : base()
        {
            this.pm = pm;
        }

        #endregion

        #region Properties
        public IParametersManagerPort Pm
        {
            get { return pm; }
        }

        #endregion
    }
    #endregion

    #region VisitedModel
    public class VisitedModel : VisitedElement
    {
        // Attributes
        //
        #region Views
        protected IModel model;
        /// <summary>
        /// The same object that was handed to the base constructor, kept here with its concrete
        /// type.
        /// </summary>
        protected VisitedPm parentPm;
        #endregion

        #region Constructors
        public VisitedModel(IModel model, VisitedPm parentPm)
            : base(parentPm)
        {
            this.model = model;
            this.parentPm = parentPm;
        }
        #endregion

        #region Properties
        public IModel Model
        {
            get { return model; }
        }

        public VisitedPm ParentPm
        {
            get { return parentPm; }
        }
        #endregion
    }
    #endregion

    #region VisitedConfiguration
    /// <summary>
    /// Either a root configuration under a model or a nested one under another configuration; the
    /// constructor used sets one parent field and leaves the other null.
    /// </summary>
    public class VisitedConfiguration : VisitedElement
    {
        // Attributes
        //
        #region Views
        protected IConfiguration configuration;
        protected VisitedConfiguration parentConfiguration;
        protected VisitedModel parentModel;
        #endregion

        #region Constructors
        public VisitedConfiguration(IConfiguration configuration, VisitedModel parentModel)
            : base(parentModel)
        {
            this.configuration = configuration;
            this.parentModel = parentModel;
        }

        public VisitedConfiguration(IConfiguration configuration, VisitedConfiguration parentConfiguration)
            : base(parentConfiguration)
        {
            this.configuration = configuration;
            this.parentConfiguration = parentConfiguration;
        }
        #endregion

        #region Properties
        public IConfiguration Configuration
        {
            get { return configuration; }
        }

        /// <summary>
        /// To reach the model of a nested configuration, follow ParentConfiguration until
        /// ParentModel is non-null.
        /// </summary>
        public VisitedConfiguration ParentConfiguration
        {
            get { return parentConfiguration; }
        }

        public VisitedModel ParentModel
        {
            get { return parentModel; }
        }
        #endregion
    }
    #endregion

    #region VisitedGroup
    /// <summary>
    /// A root group under a model or a subgroup under another group; only the parent field matching
    /// the constructor used is set.
    /// </summary>
    public class VisitedGroup : VisitedElement
    {
        // Attributes
        //
        #region Views
        protected IGroup group;
        protected VisitedGroup parentGroup;
        protected VisitedModel parentModel;
        #endregion

        #region Constructors
        public VisitedGroup(IGroup group, VisitedModel parentModel)
            : base(parentModel)
        {
            this.group = group;
            this.parentModel = parentModel;
        }

        public VisitedGroup(IGroup group, VisitedGroup parentGroup)
            : base(parentGroup)
        {
            this.group = group;
            this.parentGroup = parentGroup;
        }
        #endregion

        #region Properties
        public IGroup Group
        {
            get { return group; }
        }

        public VisitedGroup ParentGroup
        {
            get { return parentGroup; }
        }

        public VisitedModel ParentModel
        {
            get { return parentModel; }
        }
        #endregion
    }
    #endregion

    #region VisitedParameter
    /// <summary>
    /// Reached from either a configuration or a group, and the parent property for the other kind
    /// stays null.
    /// </summary>
    public class VisitedParameter : VisitedElement
    {
        // Attributes
        //
        #region Views
        protected IParameter parameter;
        protected VisitedConfiguration parentConfiguration;
        protected VisitedGroup parentGroup;
        #endregion

        #region Datas
        /// <summary>
        /// Kept apart from the parameter because the id comes from its container: the parameter's
        /// own Id when walked from a configuration, the local-id key when walked from a group.
        /// </summary>
        private readonly String parameterId;
        #endregion

        #region Constructors
        public VisitedParameter(String parameterId, IParameter parameter, VisitedConfiguration parentConfiguration)
            : base(parentConfiguration)
        {
            this.parameterId = parameterId;
            this.parameter = parameter;
            this.parentConfiguration = parentConfiguration;
        }

        public VisitedParameter(String parameterId, IParameter parameter, VisitedGroup parentGroup)
            : base(parentGroup)
        {
            this.parameterId = parameterId;
            this.parameter = parameter;
            this.parentGroup = parentGroup;
        }
        #endregion

        #region Properties
        public IParameter Parameter
        {
            get { return parameter; }
        }

        public String ParameterId
        {
            get { return parameterId; }
        }

        public VisitedConfiguration ParentConfiguration
        {
            get { return parentConfiguration; }
        }

        public VisitedGroup ParentGroup
        {
            get { return parentGroup; }
        }
        #endregion
    }
    #endregion

    #region VisitedAttribute
    /// <summary>
    /// Attributes can belong to a configuration, a group or a parameter; only the parent matching
    /// the constructor used is set.
    /// </summary>
    public class VisitedAttribute : VisitedElement
    {
        // Attributes
        //
        #region Views
        protected IExtendedAttribute attribute;
        protected VisitedConfiguration parentConfiguration;
        protected VisitedGroup parentGroup;
        protected VisitedParameter parentParameter;
        #endregion

        #region Data
        /// <summary>
        /// The key under which the owner lists this attribute; DeviceObjectsProvider switches on
        /// this id (mbAddress, COIndex, UnitLabel), not on the attribute object.
        /// </summary>
        private readonly String attributeId;
        #endregion

        #region Constructors
        public VisitedAttribute(String attributeId, 
                                IExtendedAttribute attribute, VisitedConfiguration parentConfiguration)
            : base(parentConfiguration)
        {
            this.attributeId = attributeId;
            this.attribute = attribute;
            this.parentConfiguration = parentConfiguration;
        }

        public VisitedAttribute(String attributeId, 
                    IExtendedAttribute attribute, VisitedGroup parentGroup)
            : base(parentGroup)
        {
            this.attributeId = attributeId;
            this.attribute = attribute;
            this.parentGroup = parentGroup;
        }

        public VisitedAttribute(String attributeId, 
                    IExtendedAttribute attribute, VisitedParameter parentParameter)
            : base(parentParameter)
        {
            this.attributeId = attributeId;
            this.attribute = attribute;
            this.parentParameter = parentParameter;
        }
        #endregion

        #region Properties
        public IExtendedAttribute Attribute
        {
            get { return attribute; }
        }

        public String AttributeId
        {
            get { return attributeId; }
        }


        public VisitedConfiguration ParentConfiguration
        {
            get { return parentConfiguration; }
        }

        public VisitedGroup ParentGroup
        {
            get { return parentGroup; }
        }

        /// <summary>
        /// Non-null only for attributes of a parameter, and DeviceObjectsProvider classifies an
        /// attribute only when this is set.
        /// </summary>
        public VisitedParameter ParentParameter
        {
            get { return parentParameter; }
        }
        #endregion
    }
    #endregion

    #region VisitedProperty
    /// <summary>
    /// Leaf of the chain, wrapping one entry of an attribute's GetProperties; nothing below it is
    /// visited.
    /// </summary>
    public class VisitedProperty : VisitedElement
    {
        // Attributes
        //
        #region Views
        protected VisitedAttribute parentAttribute;
        /// <summary>
        /// Typed as a plain IAttribute, whereas the attribute being visited is an
        /// IExtendedAttribute.
        /// </summary>
        protected IAttribute property;
        #endregion

        #region Constructors
        public VisitedProperty(IAttribute property, VisitedAttribute parentAttribute)
            : base(parentAttribute)
        {
            this.property = property;
            this.parentAttribute = parentAttribute;
        }
        #endregion

        #region Properties
        public VisitedAttribute ParentAttribute
        {
            get { return parentAttribute; }
        }

        public IAttribute Property
        {
            get { return property; }
        }
        #endregion
    }
    #endregion
}
