/*
 * Shared base for the parameter services: it maps CANopen index/subindex pairs to the owner's
 * parameters and forwards each call to the subclass's InternalDoExecute. The map is built lazily
 * on the first DoExecute by walking every model's root configurations and their sub-configurations
 * recursively, and it is not rebuilt afterwards. While building, it also subscribes to the Value
 * attribute of each parameter that carries both COIndex and COSubIndex, so a change raises an
 * OnParameterChanged event.
 */
using System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


namespace DefaultServiceCANopen
{
    /// <summary>
    /// Parent for both services "SetParameters" and "GetParameters"
    /// on a device level.
    /// </summary>
    public abstract class ParametersIndex : ArchitectureLayer.Services.SynchronousService
    {
        /// <summary>
        /// Keyed by COIndex, then COSubIndex, and null until the first execution.
        /// </summary>
        protected Tools.Collection.DoubleDictionnary<uint, uint, IParameter> indexDictionary;
        private bool firstExecution;
        protected DeviceBrick deviceOwner;

        protected ParametersIndex(String serviceId, ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
            this.firstExecution = true;
            this.deviceOwner = (DeviceBrick)serviceOwner;
        }

        /// <summary>
        /// BuildDictionnary : This will build CANOpenIndex/CANOpenSubindex to IParameter dictionary
        /// </summary>
        private void BuildDictionary()
        {
            this.indexDictionary = new Tools.Collection.DoubleDictionnary<uint, uint, IParameter>();

            IParametersManagerPort parametersManager = this.deviceOwner.ParametersManager;

            foreach (IModel model in parametersManager.GetModels())
            {
                foreach(IConfiguration rootConfig in model.GetRootConfigurations())
                {
                    this.BuildDictionary(rootConfig);
                }
            }
        }
        /// <summary>
        /// A parameter is indexed only when it has both COIndex and COSubIndex attributes. Both are
        /// parsed with uint.Parse, so a value written as "0x1000" throws FormatException.
        /// </summary>
        private void BuildDictionary(IConfiguration config)
        {
            uint index, subindex;

            foreach (IParameter param in config.GetParameters())
            {
                IAttribute indexAttr = param.GetAttribute("COIndex");
                if (indexAttr != null)
                {
                    IAttribute subIndexAttr = param.GetAttribute("COSubIndex");
                    if (subIndexAttr != null)
                    {
                        IAttribute valueAttr = param.GetAttribute("Value");
                        // The handler is attached before the duplicate check, so a parameter whose
                        // pair is already mapped still raises change events.
                        valueAttr.ValueChanged += new IAttributeValueChangedHandler(this.OnAttributeChanged);
                        index = uint.Parse(indexAttr.AsString());
                        subindex = uint.Parse(subIndexAttr.AsString());
                        // On duplicate pairs the first parameter found wins. For example, two
                        // parameters both at 4096/1 leave the earlier one in the map.
                        if (!this.indexDictionary.ContainsKeys(index, subindex))
                        {
                            this.indexDictionary.Add(index, subindex, param);
                        }
                    }
                }
            }

            foreach (IConfiguration subConfig in config.GetSubConfigurations())
            {
                this.BuildDictionary(subConfig);
            }
        }

        private void OnAttributeChanged(object sender, IAttribute attribute)
        {
            // The event carries an empty payload, so listeners learn only that some subscribed
            // Value attribute changed, not which one.
            this.kernel.ServicesManager.NotifyEvent("OnParameterChanged", "");
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            if (this.firstExecution)
            {
                this.BuildDictionary();
                this.firstExecution = false;
            }
            return this.InternalDoExecute(arguments);
        }

        protected abstract object[] InternalDoExecute(params object[] arguments);
    }
}
