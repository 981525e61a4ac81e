/*
 * Extends the operation check with an "EditTopology" case. That case shows a
 * hazard/avoidance/consequence warning dialog and allows the edit only when the dialog's first
 * returned value is 1. Any other operation is delegated to the base check.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;

namespace Servo4Modbus
{
    [DefaultService(false)]
    public class Servo4CheckOperationAllowed : DefaultServicesModbus.Common.CheckOperationAllowed
    {
        private DeviceBrick system;

        public Servo4CheckOperationAllowed(IDeviceBrick serviceOwner) : base(serviceOwner)
        {
            // A direct cast, so an owner that is not a DeviceBrick throws here.
            system = (DeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            var result = new object[] { false };
            // The first argument must be non-null, since ToString is called on it before the
            // comparison.
            if (arguments.Length > 0 && arguments[0].ToString() == "EditTopology")
            {
                if (system != null)
                {
                    var valuesListOfDisplayComplexDialogBoxNoBorder = system.functionManager.DisplayComplexDialogBoxNoBorder("EditTopologyWarningDialog",
                        Servo4Modbus.Properties.Resources.ModifyTopology_STATEMENT_OF_HAZARD_Text,
                        Servo4Modbus.Properties.Resources.ModifyTopology_STATEMENT_OF_AVOIDANCE_Text,
                        Servo4Modbus.Properties.Resources.ModifyTopology_STATEMENT_OF_CONSEQUENCE_Text);
                    // A null or empty dialog result leaves the answer false.
                    if (valuesListOfDisplayComplexDialogBoxNoBorder != null && valuesListOfDisplayComplexDialogBoxNoBorder.Length > 0)
                    {
                        // The first value is unboxed as an int, and only 1 grants permission.
                        if ((int)valuesListOfDisplayComplexDialogBoxNoBorder[0] == 1)
                        {
                            result[0] = true;
                        }
                    }
                }
            }
            else 
            {
                result = base.DoExecute(arguments);
            }


            return result;
        }
    }
}
