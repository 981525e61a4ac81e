/*
 * Turns the linear motor panel's scaling settings and the drive's mechanical inputs into
 * numerator/denominator scaling factors, and sends an apply-scaling request. The three public
 * trafo methods compare the user's units with the motor's units and store each ratio in the shared
 * trafoFactors field. The private factor methods only read that field, so the trafo methods must
 * run before CalculateScalingFactors for its result to reflect the current panel text. Every
 * method keys on "DEVICE_MECHVAR6" to look up the motor's position unit or on "DEVICE_MECHVAR5"
 * for the multiplier. ApplyScaling builds its request from the panel's own values rather than from
 * anything computed here.
 */
using System;
using System.Collections.Generic;
using KernelInterfaces.Techno;
using System.Globalization;
using Servo4CommonUtils;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// LinearMotorHMIPresenter inherits MechanicsBaseHMIPresenter
    /// Contains the scaling specific methods for linear motors
    /// This class is used for the overall HMI interface 'output' of scaling calculations
    /// </summary>
    public class LinearMotorHMIPresenter : MechanicsBaseHMIPresenter
    {
        /// <summary>
        /// The same panel handed to the base class, kept with its concrete type so its scaling
        /// fraction, factor and unit members can be read.
        /// </summary>
        private readonly LinearMotorPanel hmiPanel;
        /// <summary>
        /// Shared state: the trafo methods write its three ratios, and the private factor methods
        /// multiply by them.
        /// </summary>
        private TrafoFactors trafoFactors;

        /// <summary>
        /// LinearMotorHMIPresenter constructor.
        /// </summary>
        /// <param name="panel">LinearMotorPanel view.</param>
        public LinearMotorHMIPresenter(LinearMotorPanel panel)
            : base(panel)
        {
            this.hmiPanel = panel;
            this.trafoFactors = new TrafoFactors();
        }

        #region ApplyScaling

        /// <summary>
        /// Prepare the Apply Scaling request message and send it to the HMI methods.
        /// </summary>
        public void ApplyScaling(IDictionary<string, ushort> mechanicalInputs)
        {
            // Message keys are paired with the fraction strings the panel holds as values, not the
            // display text the trafo methods parse.
            var scalingFractions = new System.Collections.Generic.Dictionary<string, string>()
                                    {
									{"MOTION_USRPMF", this.hmiPanel.ScalingFractionsAsValues.positionMF},
									{"MOTION_USRPPU", this.hmiPanel.ScalingFractionsAsValues.positionUnits},
                                    {"MOTION_USRVMF", this.hmiPanel.ScalingFractionsAsValues.velocityMF},
                                    {"MOTION_USRVPU", this.hmiPanel.ScalingFractionsAsValues.velocityUnits},
                                    {"MOTION_USRAMF", this.hmiPanel.ScalingFractionsAsValues.accelerationMF},
									{"MOTION_USRAPU", this.hmiPanel.ScalingFractionsAsValues.accelerationUnits},
                                    }; 
            // These are the panel's own integer factors; the double factors from
            // CalculateScalingFactors do not feed this request.
            var scalingFactors = new System.Collections.Generic.Dictionary<string, int>() {
                                    {"MOTION_NORMPOSNUM", this.hmiPanel.ScalingFactors.posNumerator},
                                    {"MOTION_NORMPOSDENOM", this.hmiPanel.ScalingFactors.posDenominator},
                                    {"MOTION_SCALSPEEDNUM", this.hmiPanel.ScalingFactors.velNumerator},
                                    {"MOTION_SCALSPEEDDENOM", this.hmiPanel.ScalingFactors.velDenominator},
                                    {"MOTION_SCALRAMPNUM", this.hmiPanel.ScalingFactors.accNumerator},
                                    {"MOTION_SCALRAMPDENOM", this.hmiPanel.ScalingFactors.accDenominator},
                                    };
            // The request is created with the base class's panelId, then cast back from the array
            // element to fill its three dictionaries.
            var reqMsgs = new UiRequestMessage[] { new Servo4UIMessagesLibrary.ScalingSpecificMessages.ApplyScalingRequest(this.panelId) };
            ((Servo4UIMessagesLibrary.ScalingSpecificMessages.ApplyScalingRequest)reqMsgs[0]).scalingFractions = new System.Collections.Generic.Dictionary<string, string>(scalingFractions);
            ((Servo4UIMessagesLibrary.ScalingSpecificMessages.ApplyScalingRequest)reqMsgs[0]).scalingFactors = new System.Collections.Generic.Dictionary<string, int>(scalingFactors);
            ((Servo4UIMessagesLibrary.ScalingSpecificMessages.ApplyScalingRequest)reqMsgs[0]).mechanicalInputs = new System.Collections.Generic.Dictionary<string, ushort>(mechanicalInputs);

            this.SendRequestAsync(reqMsgs);
        }

        #endregion

        #region CalculateScalingFactors

        // HMI Scaling Factors
        public override ScalingFactors<double> CalculateScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            // Each pair is filled only when its array is non-empty, but the three helpers always
            // return two elements, so every pair is set.
            var scaleFactors = new ScalingFactors<double>();
            double[] posScalingFactors = CalculatePositionScalingFactors(mechanicalInputs);
            if (posScalingFactors != null && posScalingFactors.Length > 0)
            {
                scaleFactors.posNumerator = posScalingFactors[0];
                scaleFactors.posDenominator = posScalingFactors[1];
            }
            double[] velScalingFactors = CalculateVelocityScalingFactors(mechanicalInputs);
            if (velScalingFactors != null && velScalingFactors.Length > 0)
            {
                scaleFactors.velNumerator = velScalingFactors[0];
                scaleFactors.velDenominator = velScalingFactors[1];
            }
            double[] accScalingFactors = CalculateAccelerationScalingFactors(mechanicalInputs);
            if (accScalingFactors != null && accScalingFactors.Length > 0)
            {
                scaleFactors.accNumerator = accScalingFactors[0];
                scaleFactors.accDenominator = accScalingFactors[1];
            }
            return scaleFactors;
        }

        /// <summary>
        /// Acceleration uses the same rule as velocity, 60 over MECHVAR5 times the stored trafo;
        /// with MECHVAR5 1000 and a trafo of 0.5 this gives 60/500.
        /// </summary>
        private double[] CalculateAccelerationScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            var factors = new Double[2];
            var accTrafo = this.trafoFactors.accelerationTrafo;
            ushort trafoFactor = 0;
            // If the key is missing, TryGetValue leaves trafoFactor at 0, so the denominator
            // becomes 0.
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR5", out trafoFactor);
            factors[0] = 60.0;
            factors[1] = (trafoFactor * accTrafo);
            return factors;
        }

        /// <summary>
        /// Velocity numerator is 60; the denominator is MECHVAR5 times velocityTrafo, e.g. 200 and
        /// 1.0 give 60/200.
        /// </summary>
        private double[] CalculateVelocityScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            var factors = new Double[2];
            var velTrafo = this.trafoFactors.velocityTrafo;
            ushort trafoFactor = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR5", out trafoFactor);
            factors[0] = 60.0;
            factors[1] = (trafoFactor * velTrafo);
            return factors;
        }

        /// <summary>
        /// Position numerator is 1; the denominator is MECHVAR5 times positionTrafo, e.g. 500 and
        /// 0.1 give 1/50.
        /// </summary>
        private double[] CalculatePositionScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            var factors = new Double[2];
            var posTrafo = this.trafoFactors.positionTrafo;
            ushort trafoFactor = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR5", out trafoFactor);
            factors[0] = 1.0;
            factors[1] = (trafoFactor * posTrafo);
            return factors;
        }

        /// <summary>
        /// The ratio between user position unit (numerator unit) and motor canonical position unit mm
        /// (denominator unit).
        /// </summary>
        /// <param name="mechanicalInputs">Dictionary with mechinical inputs.</param>
        /// <returns>trafoFactor.</returns>
        public double CalculatePositionTrafoFctor(IDictionary<string, ushort> mechanicalInputs)
        {
            // For SMP: The ratio between user defined units and motor units mm/mm = 1
            var trafoFactor = 1.0;
            var posUnits = string.Empty;
            // The indexer requires "DEVICE_MECHVAR6" to be present. Its value, as an invariant
            // string, keys the panel's unit table; when no entry matches, posUnits becomes null
            // and the method falls back to 1.0.
            this.hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs["DEVICE_MECHVAR6"].ToString(CultureInfo.InvariantCulture), out posUnits);

            var mf = 0.0;
            // Text that does not parse leaves mf at 0, which selects the fallback below.
            double.TryParse(this.hmiPanel.ScalingFractionsAsText.positionMF, NumberStyles.Number, CultureInfo.InvariantCulture, out mf);

            // The fallback also writes 1.0 into the shared field, so a later
            // CalculateScalingFactors uses 1.0 as well.
            if (mf == 0 || string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.positionUnits) || string.IsNullOrEmpty(posUnits))
            {
                return this.trafoFactors.positionTrafo = 1.0;
            }

            // The checks compare text: only the exact string "1" with units that match the motor's
            // skips conversion.
            if (this.hmiPanel.ScalingFractionsAsText.positionMF != "1" ||
                this.hmiPanel.ScalingFractionsAsText.positionUnits != posUnits)
            {
                // We need only the ratio between user pos units and motor position units (mm)
                var motorPosUnits = 1.0;
                // Enum.Parse ignores case but throws if either unit name is not in UnitTypes. That
                // exception leaves positionTrafo unchanged.
                var posUnitNum = new Unit(motorPosUnits, (UnitTypes)Enum.Parse(typeof(UnitTypes), posUnits, true));
                double posMotorUnit = posUnitNum.To((UnitTypes)Enum.Parse(typeof(UnitTypes), this.hmiPanel.ScalingFractionsAsText.positionUnits, true)).Value;
                // One motor unit, converted into the user's unit, is divided by the multiplier; a
                // converted value of 0.1 with mf 2 gives 0.05.
                trafoFactor = posMotorUnit / mf;
            }

            return this.trafoFactors.positionTrafo = trafoFactor;
        }

        /// <summary>
        /// The ratio between user velocity unit (numerator unit) and motor canonical velocity unit mm/s
        /// (denominator unit).
        /// </summary>
        /// <param name="mechanicalInputs">Dictionary with mechinical inputs.</param>
        /// <returns>trafoFactor.</returns>
        public double CalculateVelocityTrafoFactor(IDictionary<string, ushort> mechanicalInputs)
        {
            // The default ratio between user defined velocity units and motor velocity units mm/s/mm/s = 1
            var trafoFactor = 1.0;
            var posUnits = string.Empty;
            this.hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs["DEVICE_MECHVAR6"].ToString(CultureInfo.InvariantCulture), out posUnits);

            var mf = 0.0;
            double.TryParse(this.hmiPanel.ScalingFractionsAsText.velocityMF, NumberStyles.Number, CultureInfo.InvariantCulture, out mf);

            // Besides the position checks, the two "(motor)" velocity units also select 1.0.
            if (mf == 0 || string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.velocityUnits) || string.IsNullOrEmpty(posUnits) || this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)" || this.hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)")
            {
                return this.trafoFactors.velocityTrafo = 1.0;
            }

            var velocityUnitString = this.hmiPanel.ScalingFractionsAsText.velocityUnits;
            // Keeps the text before the first "/", e.g. "mm/s" becomes "mm". Text without "/"
            // makes IndexOf return -1, and Substring then throws.
            var velocityCorrectedUnitString = velocityUnitString.Substring(0, velocityUnitString.IndexOf("/"));

            if (this.hmiPanel.ScalingFractionsAsText.velocityMF != "1" ||
                velocityCorrectedUnitString != posUnits)
            {
                // We need only the ratio between user pos units and motor units (mm/s)
                var motorPosUnits = 1.0;
                var posUnitNum = new Unit(motorPosUnits, (UnitTypes)Enum.Parse(typeof(UnitTypes), posUnits, true));
                var posMotorUnit = 1.0;

                try
                {
                    posMotorUnit = posUnitNum.To((UnitTypes)Enum.Parse(
                    typeof(UnitTypes),
                    velocityCorrectedUnitString,
                    true)).Value;
                }
                finally
                {
                    // If conversion failed, posMotorUnit is still 1.0 here, giving 1/mf, but the
                    // result is discarded with the exception.
                    trafoFactor = posMotorUnit / mf;
                }
            }

            return this.trafoFactors.velocityTrafo = trafoFactor;
        }

        /// <summary>
        /// The ratio between user acceleration unit (numerator unit) and motor canonical acceleration unit (denominator unit).
        /// </summary>
        /// <param name="mechanicalInputs">Dictionary from front-end with mechanical inputs.</param>
        /// <returns>trafoFactor.</returns>
        public double CalculateAccelerationTrafoFactor(IDictionary<string, ushort> mechanicalInputs)
        {
            // The default ratio between position and acceleration trafos mm/s2/mm/s2 = 1
            var trafoFactor = 1.0;
            var posUnits = string.Empty;
            this.hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs["DEVICE_MECHVAR6"].ToString(CultureInfo.InvariantCulture), out posUnits);

            var mf = 0.0;
            double.TryParse(this.hmiPanel.ScalingFractionsAsText.accelerationMF, NumberStyles.Number, CultureInfo.InvariantCulture, out mf);

            // Besides the position checks, the "(motor)" acceleration units "rpm/s2" and "deg/s2"
            // also select 1.0.
            if (mf == 0 || string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.accelerationUnits) || string.IsNullOrEmpty(posUnits) || this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)" || this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)" )
            {
                return this.trafoFactors.accelerationTrafo = 1.0;
            }

            var accelerationUnitString = this.hmiPanel.ScalingFractionsAsText.accelerationUnits;
            // Keeps the length unit before the first "/", e.g. "mm/s2" becomes "mm"; a string
            // without "/" makes Substring throw.
            var accelerationCorrectedUnitString = accelerationUnitString.Substring(0, accelerationUnitString.IndexOf("/"));

            if (this.hmiPanel.ScalingFractionsAsText.accelerationMF != "1" ||
                accelerationCorrectedUnitString != posUnits)
            {
                // We need only the ratio between user pos units and motor units (mm/s2)
                var motorPosUnits = 1.0;
                var posUnitNum = new Unit(motorPosUnits, (UnitTypes)Enum.Parse(typeof(UnitTypes), posUnits, true));
                var posMotorUnit = 1.0;

                // As in the velocity method, a failed parse or conversion leaves accelerationTrafo
                // unchanged.
                try
                {
                    posMotorUnit = posUnitNum.To((UnitTypes)Enum.Parse(
                    typeof(UnitTypes),
                    accelerationCorrectedUnitString,
                    true)).Value;
                }
                finally
                {
                    trafoFactor = posMotorUnit / mf;
                }
            }

            return this.trafoFactors.accelerationTrafo = trafoFactor;
        }

        #endregion
    }
}
