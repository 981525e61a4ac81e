/*
 * Names one resolution configuration for each of five mechanics kinds (spindle axis, rotary table,
 * linear motion, gear belt and linear motor), plus six keys per kind: three parameters holding the
 * position, velocity and acceleration unit choice, and three attributes for the matching user
 * units. Nothing here computes anything. Only the text of each value reaches callers, so renaming
 * a constant leaves lookups unchanged, while editing a value changes what is looked up.
 */
#region using directives


#endregion using directives

namespace Servo4CommonUtils
{  
    /// <summary>
    /// Mechanics scaling Constants are present here for Mechanics
    /// </summary>
    public class MechanicsInputConstants
    {
       
        /// <summary>
        /// Each resolution configuration name is the kind's name followed by "_Resolution". The
        /// gear belt and linear motor names have no underscore inside the kind name, unlike spindle
        /// axis and rotary table.
        /// </summary>
        public const string _SPINDLE_AXIS_RESOLUTION_CONFIGURATION = "Spindle_Axis_Resolution";

        public const string _ROTARY_TABLE_RESOLUTION_CONFIGURATION = "Rotary_Table_Resolution";

        public const string _LEXIUM_LINEAR_MOTION_RESOLUTION_CONFIGURATION = "Lexium_Linear_Motion_Resolution";

        public const string _GEARBELT1_RESOLUTION_CONFIGURATION = "GearBelt1_Resolution";

        public const string _LINEAR_MOTOR_RESOLUTION_CONFIGURATION = "LinearMotor_Resolution";
        
        /// <summary>
        /// Unit-choice parameter keys follow the pattern kind + "_PosUnits", "_VelUnits" or
        /// "_AccUnits". ForbiddenResolutions groups its unit labels the same way, into position,
        /// velocity and acceleration.
        /// </summary>
        public const string _SPINDLE_AXIS_POSUNITS_PARAMETER = "SpindleAxis_PosUnits";

        public const string _SPINDLE_AXIS_VELUNITS_PARAMETER = "SpindleAxis_VelUnits";

        public const string _SPINDLE_AXIS_ACCUNITS_PARAMETER = "SpindleAxis_AccUnits";

        public const string _ROTARY_TABLE_POSUNITS_PARAMETER = "RotaryTable_PosUnits";

        public const string _ROTARY_TABLE_VELUNITS_PARAMETER = "RotaryTable_VelUnits";

        public const string _ROTARY_TABLE_ACCUNITS_PARAMETER = "RotaryTable_AccUnits";

        /// <summary>
        /// The linear-motion parameter keys separate every word with an underscore, but the
        /// linear-motion attribute keys further down do not, so neither set can be built from the
        /// other's prefix.
        /// </summary>
        public const string _LEXIUM_LINEAR_MOTION_POSUNITS_PARAMETER = "Lexium_Linear_Motion_PosUnits";

        public const string _LEXIUM_LINEAR_MOTION_VELUNITS_PARAMETER = "Lexium_Linear_Motion_VelUnits";

        public const string _LEXIUM_LINEAR_MOTION_ACCUNITS_PARAMETER = "Lexium_Linear_Motion_AccUnits";

        public const string _GEARBELT1_POSUNITS_PARAMETER = "GearBelt1_PosUnits";

        public const string _GEARBELT1_VELUNITS_PARAMETER = "GearBelt1_VelUnits";

        public const string _GEARBELT1_ACCUNITS_PARAMETER = "GearBelt1_AccUnits";

        public const string _LINEAR_MOTOR_POSUNITS_PARAMETER = "LinearMotor_PosUnits";

        public const string _LINEAR_MOTOR_VELUNITS_PARAMETER = "LinearMotor_VelUnits";

        public const string _LINEAR_MOTOR_ACCUNITS_PARAMETER = "LinearMotor_AccUnits";        

        /// <summary>
        /// The attribute suffixes USRPPU, USRVPU and USRAPU match the tails of the ids that
        /// ScalingInputConstants holds in _POSITION_UNT_PARAMETER_ID, _VELOCITY_UNT_PARAMETER_ID
        /// and _ACCELERATION_UNT_PARAMETER_ID.
        /// </summary>
        public const string _SPINDLE_AXIS_USRPPU_ATTRIBUTE = "SpindleAxis_USRPPU";

        public const string _SPINDLE_AXIS_USRVPU_ATTRIBUTE = "SpindleAxis_USRVPU";

        public const string _SPINDLE_AXIS_USRAPU_ATTRIBUTE = "SpindleAxis_USRAPU";

        public const string _ROTARY_TABLE_USRPPU_ATTRIBUTE = "RotaryTable_USRPPU";

        public const string _ROTARY_TABLE_USRVPU_ATTRIBUTE = "RotaryTable_USRVPU";

        public const string _ROTARY_TABLE_USRAPU_ATTRIBUTE = "RotaryTable_USRAPU";

        public const string _LEXIUM_LINEAR_MOTION_USRPPU_ATTRIBUTE = "LexiumLinearMotion_USRPPU";

        public const string _LEXIUM_LINEAR_MOTION_USRVPU_ATTRIBUTE = "LexiumLinearMotion_USRVPU";

        public const string _LEXIUM_LINEAR_MOTION_USRAPU_ATTRIBUTE = "LexiumLinearMotion_USRAPU";

        public const string _GEARBELT1_USRPPU_ATTRIBUTE = "GearBelt1_USRPPU";

        public const string _GEARBELT1_USRVPU_ATTRIBUTE = "GearBelt1_USRVPU";

        public const string _GEARBELT1_USRAPU_ATTRIBUTE = "GearBelt1_USRAPU";

        public const string _LINEAR_MOTOR_USRPPU_ATTRIBUTE = "LinearMotor_USRPPU";

        public const string _LINEAR_MOTOR_USRVPU_ATTRIBUTE = "LinearMotor_USRVPU";

        public const string _LINEAR_MOTOR_USRAPU_ATTRIBUTE = "LinearMotor_USRAPU";
       
    }
}
