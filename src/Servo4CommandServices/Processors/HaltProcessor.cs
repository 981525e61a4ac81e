using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using Servo4Debug;

namespace Servo4CommandServices.Processors
{
    ///<summary>
    /// Copies the Ref_OK bit of the drive into the Ref_OK state parameter.
    ///</summary>
    internal class HaltProcessor : Servo4Processor
    {
        private IAttribute Ref_OK_Attribute;

        public HaltProcessor(DeviceBrick serviceOwner)
            : base("HaltProcessor", serviceOwner)
        {
        }


        protected override bool DoCalculate()
        {
            //RefOk not available in local mode.
            if (this.DriveSynchronized_Attribute.AsBoolean() && this.Ref_OK_Attribute != null)
            {
                // Converted to 0 or 1 because the Ref_OK state parameter holds a number, not a
                // bool.
                long val = this.Ref_OKBit_Attribute.AsBoolean() ? 1 : 0;

                return this.Ref_OK_Attribute.ChangeFrom(this, val);
            }
            // Returns false when not synchronized or the state attribute is missing, so the
            // calculation is reported as failed.
            return false;
        }

        protected override bool DoInitializeProcessor()
        {
            // Ref_OK MODEL WORK
            Ref_OK_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Ref_OK|ATB#Value");
            return Ref_OK_Attribute != null;
        }
    }
}
