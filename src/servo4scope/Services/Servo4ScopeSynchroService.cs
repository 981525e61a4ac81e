/*
 * Scope synchronisation service whose wait time follows an attribute of the System device.
 * BeforeRun sets a default of 5000, subscribes to the attribute's ValueChanged event and applies
 * its current value at once. AfterRun unsubscribes before handing over to the base class.
 * DoOneStep only adds a debug trace around the base step.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope;
using ParametersManager.Valorizations.Attributes;
using Servo4Debug;
using Servo4utils;
using System;

namespace servo4scope.Services
{
    public class Servo4ScopeSynchroService: ScopeSynchroService
    {

        private string WaitTimeParameterPath = "MDL#ConnectionDatabase|CFG#Times|PRM#ScopeSynchroService|ATB#WaitTime";
        private IAttribute waitTimeAttribute;

        public Servo4ScopeSynchroService(IDeviceBrick serviceOwner)
           : base(serviceOwner)
           {

           }

        /// <summary>
        /// Unsubscribes so that later changes no longer reach this service. The next BeforeRun adds
        /// the same handler again.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            if (waitTimeAttribute != null)
            {
                waitTimeAttribute.ValueChanged -= waitTimeAttribute_ValueChanged;
            }
            return base.AfterRun(interupted, arguments);
        }

        public override bool BeforeRun(params object[] arguments)
        {
            bool result = base.BeforeRun(arguments);

            // Service default waitTime (changed by attribute)
            ChangeWaitTime(5000);

            // If the System device or its wait-time attribute is missing, the 5000 default stays
            // in force.
            DeviceBrick deviceBrick = ServoUtils.GetDevice(kernel, "System");

            if (deviceBrick != null)
            {
                waitTimeAttribute = deviceBrick.ParametersManager.GetAttribute(WaitTimeParameterPath);
                if (waitTimeAttribute != null)
                {
                    waitTimeAttribute.ValueChanged += waitTimeAttribute_ValueChanged;
                    // Called directly so the attribute's current value replaces the default
                    // without waiting for a change.
                    waitTimeAttribute_ValueChanged(this, waitTimeAttribute);
                }
            }

            return result;
        }


        protected override void DoOneStep()
        {
            DebugOutput.WriteDebug("Servo4ScopeSynchroService::DoOneStep()");
            base.DoOneStep();
        }

        private void waitTimeAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // The attribute text must parse as an Int32, since Convert.ToInt32 throws on anything
            // else.
            DebugOutput.WriteDebug(String.Format("Changing waitTime for {0} to {1}", id, attribute.AsString()));
            // New Value = attribute value
            ChangeWaitTime(Convert.ToInt32(attribute.AsString()));
        }
    }
}
