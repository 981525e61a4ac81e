/*
 * Builds a valorized model from a model descriptor by reusing or creating the model, then filling
 * it with root configurations, root groups and files. Each root configuration and each root group
 * is valorized on a thread-pool work item wrapped in a ValorizatorThread, which carries its
 * inputs, result, captured exception and a completion event. All configuration workers are started
 * and then joined in descriptor order before any group worker starts, and results are added to the
 * model in descriptor order whatever order the workers finish in. Each worker gets its own cloned
 * valorization context, while the model itself is only changed on the calling thread after each
 * Join.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Threading;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using Model = ParametersManager.Valorizations.Model.Model;
#endregion

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// This class is in charge of valorizing a model from its simple descriptor
    /// 
    /// </summary>
    internal sealed class ModelValorizator : Valorizator
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="myValorizationContext">
        /// Valorization context
        /// </param>
        public ModelValorizator(IValorizationContext myValorizationContext)
            : base(myValorizationContext, null)
        {

        }

        /// <summary>
        /// Valorize a model from its simple descriptor
        /// </summary>
        /// <param name="modelDescriptor"> simple descriptor of the model to be valorized </param>
        /// <returns> valorized model </returns>
        public Model Valorize(IModelDescriptor modelDescriptor)
        {
            // A fresh model is always requested here, stamped with the parameters manager's PMId
            // taken from the valorization context.
            return Valorize(null, modelDescriptor, valorizationContext.ParametersManager.PMId);
        }

        /// <summary>
        /// Valorize a model from its simple descriptor
        /// </summary>
        /// <param name="existingModel">
        /// Model that should be updated or null if we need to create a new one
        /// </param>
        /// <param name="modelDescriptor"> simple descriptor of the model to be valorized </param>
        /// <param name="pmId">Defines the PmId to be built from model descriptor</param>
        /// <returns> valorized model </returns>
        public Model Valorize(Model existingModel, IModelDescriptor modelDescriptor, String pmId)
        {
            // This valorizator becomes the root that the configuration and group workers receive,
            // so nested valorizators can reach it.
            rootValorizator = this;
            Model model = null;
            // The flag is cleared first and set again only once Fill returns, so a thrown worker
            // error or a null descriptor leaves it false.
            isRootValorized = false;
            if (modelDescriptor != null)
            {
                // - get or create a valorized model
                if (existingModel != null)
                {
                    model = existingModel;
                }
                else
                {
                    // Only a newly created model gets the PMId and valorized model ID; an existing
                    // model keeps whatever values it already has.
                    model = new Model(modelDescriptor.Id, modelDescriptor);
                    model.PMId = pmId;
                    model.ChangeValorizedModelId(model.Id);
                }

                // - update the model
                Context.PushModel(model);
                // Fill runs between PushModel and PopModel, so code it calls can reach the model
                // through the context.
                Fill(model, modelDescriptor);
                model.IsRootUpdated = true;
                Context.PopModel();
                isRootValorized = true;
            }

            return model;
        }

        /// <summary>
        /// Carries everything one pool work item needs: the callback, the existing set to update
        /// (or null), its descriptor, the per-worker valorizator, the result and any exception.
        /// Start queues the work, Valorize runs on the pool thread, and Join waits for the result
        /// and rethrows any failure.
        /// </summary>
        internal abstract class ValorizatorThread<TSet, TSetDescriptor, TSetValorizator>
            where TSet : class
            where TSetDescriptor : class
            where TSetValorizator : class
        {
            protected ValorizatorThread(
                WaitCallback start,
                TSet existingConfiguration,
                TSetDescriptor configurationDescriptor,
                IValorizationContext context,
                Valorizator rootValorizator)
            {
                Thread = start;
                ExistingSet = existingConfiguration;
                SetDescriptor = configurationDescriptor;
                ValorizedSet = null;
                // The event starts unsignaled, so Join blocks until the base Valorize signals it.
                WorkFinished = new AutoResetEvent(false);
            }

            WaitCallback Thread
            {
                get;
                set;
            }

            AutoResetEvent WorkFinished
            {
                get;
                set;
            }

            protected TSet ExistingSet
            {
                get;
                private set;
            }

            protected TSetDescriptor SetDescriptor
            {
                get;
                private set;
            }

            protected TSetValorizator SetValorizator
            {
                get;
                set;
            }

            protected Valorizator RootValorizator
            {
                get;
                set;
            }

            public TSet ValorizedSet
            {
                get;
                set;
            }

            protected Exception Error
            {
                get;
                set;
            }

            /// <summary>
            /// The object itself is the callback state; the callback casts it back to the concrete
            /// thread type, so the callback and the object's type must match.
            /// </summary>
            public void Start()
            {
                ThreadPool.QueueUserWorkItem(Thread, this);
            }

            /// <summary>
            /// Overrides must store ValorizedSet or Error before calling this, because signaling
            /// releases Join, which reads them immediately afterwards.
            /// </summary>
            public virtual void Valorize()
            {
                WorkFinished.Set();
            }

            /// <summary>
            /// An AutoResetEvent resets itself when WaitOne returns, so only one Join per Start
            /// returns; a failure captured on the worker surfaces here wrapped in
            /// InvalidOperationException.
            /// </summary>
            public void Join()
            {
                WorkFinished.WaitOne();
                if (Error != null)
                {
                    throw new InvalidOperationException("Valorization failed on a worker thread.", Error);
                }
            }

        }

        internal class ConfigValorizatorThread : ValorizatorThread<Configuration, IConfigurationDescriptor, ConfigurationValorizator>
        {
            public ConfigValorizatorThread(WaitCallback start,
                Configuration existingConfiguration,
                IConfigurationDescriptor configurationDescriptor,
                IValorizationContext context,
                Valorizator rootValorizator)
                :
                base(start, existingConfiguration, configurationDescriptor, context, rootValorizator)
            {
                // A cloned context gives each worker its own copy, so workers running at the same
                // time don't share the push and pop calls that ConfigurationValorizator makes on
                // it.
                this.SetValorizator = new ConfigurationValorizator(context.Clone(), rootValorizator);
            }

            public override void Valorize()
            {
                // If this throws on the pool thread, the exception is kept and rethrown by the
                // matching Join.
                try
                {
                    this.ValorizedSet = SetValorizator.Valorize(ExistingSet, SetDescriptor);
                }
                catch (Exception e)
                {
                    Error = e;
                }
                base.Valorize();
            }
        }

        internal class GroupValorizatorThread : ValorizatorThread<Group, IGroupDescriptor, GroupValorizator>
        {
            public GroupValorizatorThread(WaitCallback start,
                Group existingGroup,
                IGroupDescriptor groupDescriptor,
                IValorizationContext context,
                Valorizator rootValorizator)
                :
                base(start, existingGroup, groupDescriptor, context, rootValorizator)
            {
                // Same per-worker context clone as the configuration worker, here for a
                // GroupValorizator.
                this.SetValorizator = new GroupValorizator(context.Clone(), rootValorizator);
            }

            public override void Valorize()
            {
                try
                {
                    ValorizedSet = SetValorizator.Valorize(ExistingSet, SetDescriptor);
                }
                catch (Exception e)
                {
                    Error = e;
                }
                base.Valorize();
            }
        }

        /// <summary>
        /// Thread-pool entry point that casts the queued state back to its worker and runs it;
        /// handing it a group worker would throw InvalidCastException.
        /// </summary>
        private void ConfigValorizator(object param)
        {
            ConfigValorizatorThread threadObj = (ConfigValorizatorThread)param;
            threadObj.Valorize();
        }
        private void GroupValorizator(object param)
        {
            GroupValorizatorThread threadObj = (GroupValorizatorThread)param;
            threadObj.Valorize();
        }
        /// <summary>
        /// Fill the model with its content
        /// </summary>
        /// <param name="model"> current model </param>
        /// <param name="modelDescriptor"> model simple descriptor </param>
        private void Fill(Model model, IModelDescriptor modelDescriptor)
        {
            // Data types are updated before any configuration or group is valorized, since every
            // later step runs after this call.
            if (model != null)
            {
                model.UpdateDataTypes();
            }

            // -- configs
            IList<IConfigurationDescriptor> configurationDescriptors = modelDescriptor.GetRootConfigurationDescriptors();
            int rootConfigurationsCount = configurationDescriptors.Count;
            List<ConfigValorizatorThread> configThreadObjList = new List<ConfigValorizatorThread>();
            for (int count = 0; count < rootConfigurationsCount; ++count)
            {
                IConfigurationDescriptor configurationDescriptor = configurationDescriptors[count];
                // The existing root configuration is looked up through the context's model, while
                // existing groups below are looked up on the model parameter.
                Configuration existingRootConfiguration = (Configuration)Context.Model.GetConfiguration(configurationDescriptor.Id);
                ConfigValorizatorThread newConfigThreadObj = new ConfigValorizatorThread(new WaitCallback(ConfigValorizator), existingRootConfiguration, configurationDescriptor, this.Context, this);
                configThreadObjList.Add(newConfigThreadObj);
                newConfigThreadObj.Start();
            }

            // Joins run in descriptor order, so if one worker failed, its exception is thrown here
            // and configurations later in the list are not added.
            foreach (ConfigValorizatorThread threadObj in configThreadObjList)
            {
                threadObj.Join();
                model.AddConfiguration(threadObj.ValorizedSet);
            }
            // -- groups
            IList<IGroupDescriptor> groupDescriptors = modelDescriptor.GetRootGroupDescriptors();
            {
                int rootGroupsCount = groupDescriptors.Count;
                List<GroupValorizatorThread> groupValorizatorThreadObjList = new List<GroupValorizatorThread>();


                // Group workers start only after every configuration worker has been joined, so
                // groups never run at the same time as configurations.
                for (int count = 0; count < rootGroupsCount; ++count)
                {
                    IGroupDescriptor groupDescriptor = groupDescriptors[count];
                    Group existingRootGroup = (Group)model.GetGroup(groupDescriptor.Id);
                    // rootValorizator was set to this in Valorize, so groups get the same root
                    // that the configuration workers got.
                    GroupValorizatorThread groupThreadObj = new GroupValorizatorThread(new WaitCallback(this.GroupValorizator), existingRootGroup, groupDescriptor, this.Context, this.rootValorizator);
                    groupValorizatorThreadObjList.Add(groupThreadObj);
                    groupThreadObj.Start();
                }

                foreach (GroupValorizatorThread threadObj in groupValorizatorThreadObjList)
                {
                    threadObj.Join();
                    model.AddGroup(threadObj.ValorizedSet);
                }
            }
            // -- files
            FillFiles(modelDescriptor.GetFileDescriptors(), model);
        }

        /// <summary>
        /// A single FileValorizator handles all file descriptors one after another on the calling
        /// thread.
        /// </summary>
        private void FillFiles(IList<IFileDescriptor> descriptors, Model model)
        {
            FileValorizator valorizator = new FileValorizator(Context, rootValorizator);
            global::ParametersManager.Valorizations.Files.File fileValorized = null;

            foreach (IFileDescriptor fileDescriptor in descriptors)
            {
                fileValorized = valorizator.Valorize(fileDescriptor);

                String fileName = fileValorized.GetName();
                String fileVersion = fileValorized.GetVersion();

                // A valorized file is dropped when the model already reports a file with the same
                // name and version, so for two descriptors that both give name and version
                // "x"/"2", the second is skipped as long as FileExists sees the first one once it
                // has been added.
                if (!model.FileExists(fileName, fileVersion))
                {
                    model.AddFile(fileValorized);
                }
            }
        }
    }
}
