/*
 * Base for valorizators: it holds the valorization context and builds the external link managers
 * that connect attributes to informations. The constructor copies the informations manager,
 * architecture owner and domain-change manager from the context into two tools providers, one for
 * public links and one for remote links. BuildExternalLinkManager then chooses a manager by the
 * link data's type and hands it the matching provider, so every manager built by one valorizator
 * shares those two providers. The nested ValorizationContext keeps one stack per descriptor level,
 * plus a sets stack fed by both configurations and groups, so the current item at each level is
 * the top of its stack while descriptors are walked. Clone copies all of these stacks and
 * references into a new context.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.Properties;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.RemoteAccess;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Informations;
using ParametersManager.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations.Attributes;
using Model = ParametersManager.Valorizations.Model;

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// A virtual valorizator to define valorizators managers.
    /// </summary>
    internal class Valorizator : IValorizator
    {
        #region Constants

        protected const string _DebugErrorMsgUnexpectedNullParameter = "{0}-{1} : the parameter \"{2}\" can not be null.";

        protected const string _DebugErrorMsgUnexpectedExternalLinkType = "{0}-{1} : can not manage the external link type \"{2}\".";

        protected const string _FunctionNameValorizator = "Valorizator";
        protected const string _FunctionNameBuildExternalLinkManager = "BuildExternalLinkManager";

        protected const string _ParameterNameMyValorizationContext = "myValorizationContext";
        protected const string _ParameterNameLinkData = "linkData";

        #endregion

        #region ExternalPublicLinkToolsProviderClass

        /// <summary>
        /// Public link provider whose informations manager is assigned by the Valorizator
        /// constructor.
        /// </summary>
        protected class ExternalPublicLinkToolsProviderClass : ExternalLinkManagerPublic.ILinkToolsProvider
        {
            #region Properties Block 1

            public IInformationsManager InformationsManager { get; set; }

            #endregion
        }

        #endregion

        #region ExternalRemoteLinkToolsProviderClass

        /// <summary>
        /// Remote link provider whose DomainChangedEvent keeps no handler list: add and remove go
        /// straight to the domain-changed manager, so that manager must be set before a remote link
        /// is built, or Build throws a NullReferenceException when it subscribes.
        /// </summary>
        protected class ExternalRemoteLinkToolsProviderClass : ExternalLinkManagerRemote.ILinkToolsProvider
        {
            #region Attributes Block 1

            private IInformationsManager informationsManager;

            private IArchitectureElement linkOwner; // Holds interface to the object that owns the link.

            private IExternalLinkDomainChangedManager externalLinkDomainChangedManager;

            #endregion

            #region Properties Block 1

            public IExternalLinkDomainChangedManager ExternalLinkDomainChangedManager
            {
                get { return externalLinkDomainChangedManager; }
                set { externalLinkDomainChangedManager = value; }
            }

            public event ExternalLinkManagerRemote.DomainChangedHandler DomainChangedEvent
            {
                add { externalLinkDomainChangedManager.DomainChangedEvent += value;}
                remove { externalLinkDomainChangedManager.DomainChangedEvent -= value; }
            }

            #endregion

            #region Properties Block 2

            public IArchitectureElement LinkOwner
            {
                get { return linkOwner; }
                set { linkOwner = value; }
            }

        	public IInformationsManager InformationsManager
            {
                get { return informationsManager; }
                set { informationsManager = value; }
            }

            #endregion
        }

        #endregion

        #region Attributes Block 1

        /// <summary>
        /// Each created once per valorizator, filled in the constructor and passed to every link
        /// manager it builds.
        /// </summary>
        private readonly ExternalPublicLinkToolsProviderClass externalPublicLinkToolsProvider = new ExternalPublicLinkToolsProviderClass();
        private readonly ExternalRemoteLinkToolsProviderClass externalRemoteLinkToolsProvider = new ExternalRemoteLinkToolsProviderClass();

        protected readonly IValorizationContext valorizationContext;

        /// <summary>
        /// rootValorizator is whatever the derived constructor passes in; nothing in this class
        /// assigns isRootValorized, so it stays false unless a derived class sets it.
        /// </summary>
        protected Valorizator rootValorizator;
        protected bool isRootValorized;

        #endregion

        #region Constructors Block 1

        /// <summary>
        /// myValorizationContext must not be null, since its members are read at once. The
        /// providers keep the references the context holds at this moment; replacing them on the
        /// context later does not reach the providers.
        /// </summary>
        protected Valorizator(IValorizationContext myValorizationContext, Valorizator myRootValorizator)
        {
            valorizationContext = myValorizationContext;
            rootValorizator = myRootValorizator;
            ExternalPublicLinkToolsProvider.InformationsManager = valorizationContext.InformationsManager;
            ExternalRemoteLinkToolsProvider.InformationsManager = valorizationContext.InformationsManager;
            ExternalRemoteLinkToolsProvider.LinkOwner = valorizationContext.ArchitectureOwner;
	        ExternalRemoteLinkToolsProvider.ExternalLinkDomainChangedManager = valorizationContext.ExternalLinkDomainChangedManager;
        }

        #endregion

        #region Properties Block 1

        public IValorizationContext Context
        {
            get { return valorizationContext; }
        }

        public bool IsRootValorized
        {
            get { return isRootValorized; }
        }

        public IServicesManager ServicesManager
        {
            get { return Context.ServicesManager; }
        }

        #endregion

        #region Methods Block 1

        /// <summary>
        /// Returns null for LinkType.None and for any type not listed, and a null linkData throws
        /// at the switch. Each cast requires linkData to be the subclass that matches its Type, or
        /// it throws InvalidCastException.
        /// </summary>
        protected IExternalLinkManager BuildExternalLinkManager(ExternalLinkData linkData)
        {
            IExternalLinkManager externalLinkManager = null;

            switch(linkData.Type)
            {
                case ExternalLinkData.LinkType.None:
                {
                	break;
                }

                case ExternalLinkData.LinkType.Remote:
                {
                    // The new manager does not link anything yet; linking starts only when Build
                    // is later called with an attribute.
                    externalLinkManager = new ExternalLinkManagerRemote(ExternalRemoteLinkToolsProvider, (ExternalLinkDataRemote)linkData);
                    break;
                }

                case ExternalLinkData.LinkType.Public:
                {
                    externalLinkManager = new ExternalLinkManagerPublic(ExternalPublicLinkToolsProvider, (ExternalLinkDataPublic)linkData);
                    break;
                }
            }

            return externalLinkManager;
        }

        #endregion

        #region Properties Block 2

        protected ExternalPublicLinkToolsProviderClass ExternalPublicLinkToolsProvider
        {
            get { return externalPublicLinkToolsProvider; }
        }

        protected ExternalRemoteLinkToolsProviderClass ExternalRemoteLinkToolsProvider
        {
            get { return externalRemoteLinkToolsProvider; }
        }

        #endregion

        #region ValorizationContext

        #region IExternalLinkDomainChangedManager

        /// <summary>
        /// Source of domain change events; the remote tools provider and ValorizationContext both
        /// forward their event subscriptions to it.
        /// </summary>
        public interface IExternalLinkDomainChangedManager
        {
            #region Events

            event ExternalLinkManagerRemote.DomainChangedHandler DomainChangedEvent;

            #endregion
        }

        #endregion

        #region ValorizationContext

        public class ValorizationContext : IValorizationContext
        {
            #region Attributes Block 1

            /// <summary>
            /// One stack per descriptor level. Push and Pop calls must nest like the descriptors
            /// being walked, and each getter peeks, which throws InvalidOperationException on an
            /// empty stack.
            /// </summary>
            private readonly Stack<IAttributeDescriptor> attributesStack = new Stack<IAttributeDescriptor>();
            private readonly Stack<IConfigurationDescriptor> configurationsStack = new Stack<IConfigurationDescriptor>();
            private readonly Stack<IGroupDescriptor> groupsStack = new Stack<IGroupDescriptor>();
            /// <summary>
            /// Shared by configurations and groups, so Set returns whichever of the two was pushed
            /// last. Example: after PushConfiguration(C) and then PushGroup(G), Set is G; after
            /// PopGroup it is C again.
            /// </summary>
            private readonly Stack<IAttributeSetDescriptor> setsStack = new Stack<IAttributeSetDescriptor>();
            private readonly Stack<Model.Model> modelsStack = new Stack<Model.Model>();
            private readonly Stack<IParameterDescriptor> parametersStack = new Stack<IParameterDescriptor>();
            private readonly Stack<IAttributeDescriptor> propertiesStack = new Stack<IAttributeDescriptor>();
            private readonly FileConverterManager fileEncoderManager;

            private IParametersManagerPort parametersManager;
            private IInformationsManager informationsManager;
            private IServicesManager servicesManager;
            private IArchitectureElement architectureOwner; // Holds interface to the object that owns the link.
            private IExternalLinkDomainChangedManager externalLinkDomainChangedManager;

            private bool withoutEncoder = false;
            private bool valorizeWithAllProperties = false;
            /// <summary>
            /// Counts PushModel calls that did not push, so that later PopModel calls use up this
            /// count before they pop anything.
            /// </summary>
            private int skippedModelPushes = 0;

            #endregion

            #region Properties Block 1

            public IParametersManagerPort ParametersManager
            {
                get { return parametersManager; }
                set { parametersManager = value; }
            }

            public IInformationsManager InformationsManager
            {
                get { return informationsManager; }
                set { informationsManager = value; }
            }

            public IServicesManager ServicesManager
            {
                get { return servicesManager; }
                set { servicesManager = value; }
            }

            public IArchitectureElement ArchitectureOwner
            {
                get { return architectureOwner; }
                set { architectureOwner = value; }
            }

            public IExternalLinkDomainChangedManager ExternalLinkDomainChangedManager
            {
                get { return externalLinkDomainChangedManager; }
                set { externalLinkDomainChangedManager = value; }
            }

            public Model.Model Model
            {
                get
                {
                    Model.Model model = null;

                    // With no model pushed, Peek throws InvalidOperationException instead of this
                    // getter returning null.
                    if (modelsStack != null)
                    {
                        model = modelsStack.Peek();
                    }

                    return model;
                }
            }

        	/// <summary>
        	/// Trace: on an empty stack the model is pushed. Once exactly one model is present,
        	/// each further push only increments skippedModelPushes, so the stack keeps that first
        	/// model while the counter tracks the pushes that were skipped.
        	/// </summary>
        	public void PushModel(Model.Model model)
            {
                // Do not consider the first one, it is the descriptor's one.
                if (modelsStack.Count != 1)
                {
                    modelsStack.Push(model);
                }
                else
                {
                    ++skippedModelPushes;
                }
            }

            /// <summary>
            /// Undoes a skipped push without popping, so the descriptor's model stays on the stack.
            /// </summary>
            public void PopModel()
            {
                if (skippedModelPushes > 0)
                {
                    --skippedModelPushes;
                }
                else
                {
                    modelsStack.Pop();
                }
            }

            public IConfigurationDescriptor Configuration
            {
                get { return configurationsStack.Peek(); }
            }

            /// <summary>
            /// Pushes onto both the configurations and sets stacks, and PopConfiguration pops both,
            /// so it has to run after every group pushed inside this configuration has been popped,
            /// or setsStack loses the wrong entry.
            /// </summary>
            public void PushConfiguration(IConfigurationDescriptor configuration)
            {
                configurationsStack.Push(configuration);
                setsStack.Push(configuration);
            }

            public void PopConfiguration()
            {
                configurationsStack.Pop();
                setsStack.Pop();
            }

            public IGroupDescriptor Group
            {
                get { return groupsStack.Peek(); }
            }

            /// <summary>
            /// Paired the same way as configurations: the group is also the current set until
            /// PopGroup.
            /// </summary>
            public void PushGroup(IGroupDescriptor group)
            {
                groupsStack.Push(group);
                setsStack.Push(group);
            }

            public void PopGroup()
            {
                groupsStack.Pop();
                setsStack.Pop();
            }

            public IAttributeSetDescriptor Set
            {
                get { return setsStack.Peek(); }
            }

            public IParameterDescriptor Parameter
            {
                get { return parametersStack.Peek(); }
            }

            public void PushParameter(IParameterDescriptor parameter)
            {
                parametersStack.Push(parameter);
            }

            public void PopParameter()
            {
                parametersStack.Pop();
            }

            public IAttributeDescriptor Attribute
            {
                get { return attributesStack.Peek(); }
            }

            public void PushAttribute(IAttributeDescriptor attribute)
            {
                attributesStack.Push(attribute);
            }

            public void PopAttribute()
            {
                attributesStack.Pop();
            }

            public IAttributeDescriptor Property
            {
                get { return propertiesStack.Peek(); }
            }

            /// <summary>
            /// Forwards subscriptions straight to the domain-changed manager, which must be
            /// assigned before a handler is added.
            /// </summary>
            public event ExternalLinkManagerRemote.DomainChangedHandler externalLinkDomainChangedEvent
            {
                add { externalLinkDomainChangedManager.DomainChangedEvent += value; }
                remove { externalLinkDomainChangedManager.DomainChangedEvent -= value; }
            }

            public void PushProperty(IAttributeDescriptor property)
            {
                propertiesStack.Push(property);
            }

            public void PopProperty()
            {
                propertiesStack.Pop();
            }

            /// <summary>
            /// ToArray lists a stack from top to bottom, so each loop walks its array backwards to
            /// rebuild the same order. Example: pushing A then B gives [B, A]; the loop pushes A
            /// then B, so the clone's Peek returns B as the original does. The clone gets its own
            /// stacks, so pushes and pops on one context leave the other unchanged.
            /// </summary>
            public IValorizationContext Clone()
            {
                int i = 0;

                ValorizationContext newContext = new ValorizationContext(fileEncoderManager);

                IAttributeDescriptor[] attributesArray = attributesStack.ToArray();

                for(i = attributesArray.Length - 1; i >= 0; --i)
                {
                    newContext.attributesStack.Push(attributesArray[i]);
                }

                IConfigurationDescriptor[] configurationsArray = configurationsStack.ToArray();

                for(i = configurationsArray.Length - 1; i >= 0; --i)
                {
                    newContext.configurationsStack.Push(configurationsArray[i]);
                }

                IGroupDescriptor[] groupsArray = groupsStack.ToArray();

                for(i = groupsArray.Length - 1; i >= 0; --i)
                {
                    newContext.groupsStack.Push(groupsArray[i]);
                }

                IAttributeSetDescriptor[] setsArray = setsStack.ToArray();

                for(i = setsArray.Length - 1; i >= 0; --i)
                {
                    newContext.setsStack.Push(setsArray[i]);
                }

                Model.Model[] modelsArray = modelsStack.ToArray();

                for(i = modelsArray.Length - 1; i >= 0; --i)
                {
                    newContext.modelsStack.Push(modelsArray[i]);
                }

                IParameterDescriptor[] parametersArray = parametersStack.ToArray();

                for(i = parametersArray.Length - 1; i >= 0; --i)
                {
                    newContext.parametersStack.Push(parametersArray[i]);
                }

                IAttributeDescriptor[] propertiesArray = propertiesStack.ToArray();

                for(i = propertiesArray.Length - 1; i >= 0; --i)
                {
                    newContext.propertiesStack.Push(propertiesArray[i]);
                }

                newContext.parametersManager = parametersManager;
                newContext.informationsManager = informationsManager;
                newContext.servicesManager = servicesManager;
                newContext.architectureOwner = architectureOwner;
                newContext.externalLinkDomainChangedManager = externalLinkDomainChangedManager;
                // Carried over with the model stack, so PopModel on the clone still uses up
                // skipped pushes before it pops.
                newContext.skippedModelPushes = skippedModelPushes;
                newContext.WithoutEncoder = withoutEncoder;
                newContext.ValorizeWithAllProperties = valorizeWithAllProperties;

                return newContext;
            }

            public FileConverterManager FileConverterManager
            {
                get { return fileEncoderManager; }
            }

            public bool WithoutEncoder
            {
                set { withoutEncoder = value; }
                get { return withoutEncoder; }
            }

            public bool ValorizeWithAllProperties
            {
                get { return valorizeWithAllProperties; }
                set { valorizeWithAllProperties = value; }
            }

            /// <summary>
            /// Only the converter manager is fixed here; every other reference is set through
            /// properties afterwards, and Clone passes the same converter to the copy.
            /// </summary>
            public ValorizationContext(FileConverterManager fileEncoder)
            {
                fileEncoderManager = fileEncoder;
            }

            #endregion
        }

        #endregion

        #region IValorizationContext

        /// <summary>
        /// View used by valorizators: the current item at each level plus the push and pop calls
        /// for walking descriptors. The managers and owner have no setters here, so only the
        /// concrete ValorizationContext can assign them.
        /// </summary>
        public interface IValorizationContext
        {
            #region Properties Block 1

            IParametersManagerPort ParametersManager { get; }

            IInformationsManager InformationsManager { get; }
            IServicesManager ServicesManager { get; }

            IArchitectureElement ArchitectureOwner { get; }

            Model.Model Model { get; }
            IConfigurationDescriptor Configuration { get; }
            IGroupDescriptor Group { get; }
            IParameterDescriptor Parameter { get; }
            IAttributeDescriptor Attribute { get; }
            IAttributeDescriptor Property { get; }

            IExternalLinkDomainChangedManager ExternalLinkDomainChangedManager { get; }
			IAttributeSetDescriptor Set { get; }

            #endregion

            #region Methods Block 1

            void PushModel(Model.Model model);
            void PopModel();

            void PushConfiguration(IConfigurationDescriptor configuration);
            void PopConfiguration();

            void PushGroup(IGroupDescriptor group);
            void PopGroup();

            void PushParameter(IParameterDescriptor parameter);
            void PopParameter();

            void PushAttribute(IAttributeDescriptor attribute);
            void PopAttribute();

            void PushProperty(IAttributeDescriptor property);
            void PopProperty();

            IValorizationContext Clone();

            #endregion

            #region Properties Block 2

            FileConverterManager FileConverterManager { get; }

            bool WithoutEncoder { get; set; }
            bool ValorizeWithAllProperties { get; set; }

            #endregion
        }

        #endregion

        #endregion
    }

}
