/*
 * Turns a gear-belt panel's mechanical inputs and unit choices into position, velocity and
 * acceleration scaling fractions, and sends the panel's data to the business layer. The three
 * public trafo methods read the panel's unit texts and multiplication factors and convert one
 * application position unit into the chosen unit. They store the result in a shared TrafoFactors
 * object, which the private factor helpers read later. So the trafo methods should run before
 * CalculateScalingFactors; otherwise the helpers see whatever the TrafoFactors constructor set.
 * ApplyScaling packs the panel's current fractions and integer factors, plus the caller's inputs,
 * into one ApplyScalingRequest.
 */
using System;
using System.Collections.Generic;
using KernelInterfaces.Techno;
using System.Globalization;
using Servo4CommonUtils;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;
using Servo4.SketchViews.Properties;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Presenter for the gear belt mechanics panel.
    /// Communicates with the business service and encapsulate the access to the Service.
    /// </summary>
    internal class GearBelt1HMIPresenter : MechanicsBaseHMIPresenter
    {
        /// <summary>
        /// Typed reference to the same panel passed to the base constructor. It is used to read the
        /// fraction texts and values, the integer factors and the AppPositionUnits map.
        /// </summary>
        private readonly GearBelt1Panel hmiPanel;
        /// <summary>
        /// Cache shared by the trafo methods, which write it, and the factor helpers, which read
        /// it. Each trafo method overwrites only its own field.
        /// </summary>
        private TrafoFactors trafoFactors;

        /// <summary>
        /// Constructor for the Gear Belt1 presenter
        /// </summary>
        public GearBelt1HMIPresenter(GearBelt1Panel panel) : base(panel)
        {
            hmiPanel = panel;
            // Created per presenter instance, so cached trafo values are not shared between
            // panels.
            trafoFactors = new TrafoFactors();
        }

        /// <summary>
        /// Sends the Apply CLR Scaling request to the business layer using the UI message passing mechanism
        /// The request contains the scaling fractions and the Id of the Panel.
        /// The response will be "ApplyScalingResponse" which indicates whether
        /// scaling is successfull or not.
        /// </summary>
        public void ApplyScaling(IDictionary<string, ushort> mechanicalInputs)
        {
            // Keys are the enum member names as strings. Values come from
            // ScalingFractionsAsValues, not from the display texts that the calculation methods
            // compare against.
            IDictionary<string, string> scalingFractions = new Dictionary<string, string>();
            scalingFractions.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_USRPMF), hmiPanel.ScalingFractionsAsValues.positionMF);
            scalingFractions.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_USRPPU), hmiPanel.ScalingFractionsAsValues.positionUnits);
            scalingFractions.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_USRVMF), hmiPanel.ScalingFractionsAsValues.velocityMF);
            scalingFractions.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_USRVPU), hmiPanel.ScalingFractionsAsValues.velocityUnits);
            scalingFractions.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_USRAMF), hmiPanel.ScalingFractionsAsValues.accelerationMF);
            scalingFractions.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_USRAPU), hmiPanel.ScalingFractionsAsValues.accelerationUnits);

            // The integer numerators and denominators are taken as the panel currently holds them,
            // not recomputed here. Any newly calculated doubles must already be in the panel's
            // ScalingFactors to reach the request.
            IDictionary<string, int> scalingFactors = new Dictionary<string, int>();
            scalingFactors.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_NORMPOSNUM), hmiPanel.ScalingFactors.posNumerator);
            scalingFactors.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_NORMPOSDENOM), hmiPanel.ScalingFactors.posDenominator);
            scalingFactors.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_SCALSPEEDNUM), hmiPanel.ScalingFactors.velNumerator);
            scalingFactors.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_SCALSPEEDDENOM), hmiPanel.ScalingFactors.velDenominator);
            scalingFactors.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_SCALRAMPNUM), hmiPanel.ScalingFactors.accNumerator);
            scalingFactors.Add(Enum.GetName(typeof(ReductionMechParameters), ReductionMechParameters.MOTION_SCALRAMPDENOM), hmiPanel.ScalingFactors.accDenominator);

            UiRequestMessage[] msgRequests = new UiRequestMessage[]
            {
                new ApplyScalingRequest(panelId)
                {
                    // Each dictionary is copied into a new instance, so later edits to the local
                    // or caller's dictionaries do not change the queued request. A null
                    // mechanicalInputs makes the Dictionary copy constructor throw before anything
                    // is sent.
                    scalingFractions = new Dictionary<string, string>(scalingFractions),
                    scalingFactors = new Dictionary<string, int>(scalingFactors),
                    mechanicalInputs = new Dictionary<string, ushort>(mechanicalInputs)
                }
            };
            SendRequestAsync(msgRequests);
        }

        /// <summary>
        /// Calculates the scaling factors. 
        /// </summary>
        public override ScalingFactors<double> CalculateScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            // A component stays as the new ScalingFactors object leaves it when its helper yields
            // no array. The three helpers here always return two elements, index 0 the numerator
            // and index 1 the denominator, which the [1] reads rely on.
            ScalingFactors<double> scalingFactors = new ScalingFactors<double>();
            // The three calls are independent; each reads only its own cached trafo.
            double[] posFactors = CalculatePositionScalingFactors(mechanicalInputs);
            if (posFactors != null && posFactors.Length > 0)
            {
                scalingFactors.posNumerator = posFactors[0];
                scalingFactors.posDenominator = posFactors[1];
            }

            double[] velFactors = CalculateVelocityScalingFactors(mechanicalInputs);
            if (velFactors != null && velFactors.Length > 0)
            {
                scalingFactors.velNumerator = velFactors[0];
                scalingFactors.velDenominator = velFactors[1];
            }

            double[] accFactors = CalculateAccelerationScalingFactors(mechanicalInputs);
            if (accFactors != null && accFactors.Length > 0)
            {
                scalingFactors.accNumerator = accFactors[0];
                scalingFactors.accDenominator = accFactors[1];
            }
            return scalingFactors;
        }

        /// <summary>
        /// Derives the acceleration fraction. Motor-referenced acceleration units bypass the
        /// mechanics. Otherwise the gear ratios, the pulley diameter and the cached acceleration
        /// trafo form the fraction, with the ratio orientation chosen by the decoded load type.
        /// </summary>
        private double[] CalculateAccelerationScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] temp = new double[2]; //temp[0] is numerator [1] is denominator
            ushort loadType = 0;
            double accTrafo = trafoFactors.accelerationTrafo;

            // A missing key leaves loadType at 0, which selects the motor-side formula below.
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)2), out loadType);
            // Multi-digit codes are reduced to their second decimal digit: 12 becomes "12",
            // Substring(1,1) is "2", so loadType becomes 2, and 103 gives 0. Single-digit codes
            // are used as they are.
            if (loadType.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                // The users have selected a gear and a load type. Use that gear (divider) ratio.
                ushort.TryParse(loadType.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out loadType);
            }
            else if (loadType == 1)
            {
                // The user has not selected any of the load types. Assuming it to be "gearless-motor" hence assign a value of 1
                loadType = 1;
            }

            // A missing key leaves the ratio or diameter at 0, which can make the denominator 0.
            ushort gearDividerRatioMotor;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)3), out gearDividerRatioMotor);
            ushort gearDividerRatioLoad;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)4), out gearDividerRatioLoad);
            ushort beltPulleyDiameter;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)5), out beltPulleyDiameter);

            // Exact, case-sensitive text match. Motor-referenced units ignore the gear data and
            // the trafo and give a fixed 1/1 or 1/6.
            if (hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)")
            {
                temp[0] = 1;
                temp[1] = 1;
            }
            else if (hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)")
            {
                temp[0] = 1;
                temp[1] = 6;
            }
            else if (loadType == 0)
            {
                // Load type 0 puts the motor ratio times 60 over load ratio times diameter times
                // trafo. For example, motor 3, load 1, diameter 50 and trafo 1 give 180/50. The
                // ushort products are computed as int before the double multiply.
                temp[0] = gearDividerRatioMotor * 60;
                temp[1] = gearDividerRatioLoad * beltPulleyDiameter * accTrafo;
            }
            else
            {
                // Any non-zero load type swaps the two gear ratios: the same example gives 60/150.
                temp[0] = gearDividerRatioLoad * 60;
                temp[1] = gearDividerRatioMotor * beltPulleyDiameter * accTrafo;
            }
            return temp;
        }

        /// <summary>
        /// Mirrors the acceleration helper step for step, using the velocity unit texts and the
        /// cached velocity trafo.
        /// </summary>
        private double[] CalculateVelocityScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] temp = new double[2]; //temp[0] is numerator [1] is denominator
            ushort loadType = 0;
            double velTrafo = trafoFactors.velocityTrafo;

            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)2), out loadType);
            if (loadType.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                // The users have selected a gear and a load type. Use that gear (divider) ratio.
                ushort.TryParse(loadType.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out loadType);
            }
            else if (loadType == 1)
            {
                // The user has not selected any of the load types. Assuming it to be "gearless-motor" hence assign a value of 1
                loadType = 1;
            }

            ushort gearDividerRatioMotor;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)3), out gearDividerRatioMotor);
            ushort gearDividerRatioLoad;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)4), out gearDividerRatioLoad);
            ushort beltPulleyDiameter;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)5), out beltPulleyDiameter);

            // These texts match the ones in CalculateVelocityTrafoFactor, which also forces the
            // trafo to 1 for them.
            if (hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)")
            {
                temp[0] = 1;
                temp[1] = 1;
            }
            else if (hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)")
            {
                temp[0] = 1;
                temp[1] = 6;
            }
            else if (loadType == 0)
            {
                temp[0] = gearDividerRatioMotor * 60;
                temp[1] = gearDividerRatioLoad * beltPulleyDiameter * velTrafo;
            }
            else
            {
                temp[0] = gearDividerRatioLoad * 60;
                temp[1] = gearDividerRatioMotor * beltPulleyDiameter * velTrafo;
            }
            return temp;
        }

        /// <summary>
        /// Position has no motor-unit shortcut and no factor 60. The fraction is one bare gear
        /// ratio over the other ratio times diameter times the cached position trafo. For example,
        /// motor 3, load 1, diameter 50, trafo 1 and load type 0 give 3/50.
        /// </summary>
        private double[] CalculatePositionScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] temp = new double[2]; //temp[0] is numerator [1] is denominator
            ushort loadType = 0;
            double posTrafo = trafoFactors.positionTrafo;

            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)2), out loadType);
            if (loadType.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                // The users have selected a gear and a load type. Use that gear (divider) ratio.
                ushort.TryParse(loadType.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out loadType);
            }
            else if (loadType == 1)
            {
                // The user has not selected any of the load types. Assuming it to be "gearless-motor" hence assign a value of 1
                loadType = 1;
            }

            ushort gearDividerRatioMotor;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)3), out gearDividerRatioMotor);
            ushort gearDividerRatioLoad;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)4), out gearDividerRatioLoad);
            ushort beltPulleyDiameter;
            mechanicalInputs.TryGetValue(string.Concat("DEVICE_MECHVAR", (short)5), out beltPulleyDiameter);


            if (loadType == 0)
            {
                temp[0] = gearDividerRatioMotor;
                temp[1] = gearDividerRatioLoad * beltPulleyDiameter * posTrafo;
            }
            else
            {
                temp[0] = gearDividerRatioLoad;
                temp[1] = gearDividerRatioMotor * beltPulleyDiameter * posTrafo;
            }
            return temp;
        }

        /// <summary>
        /// Calculates the position trafo factor which will always be either degree or revolutions 
        /// since we are only dealing with rotary motors
        /// </summary>
        public double CalculatePositionTrafoFctor(IDictionary<string, ushort> mechanicalInputs)
        {
            // The result starts at 1, so when neither the factor nor the unit needs converting,
            // the trafo stays 1.
            double posTrafo = 1;
            string unitFrom = "";

            // This uses the indexer, not TryGetValue, so a missing DEVICE_MECHVAR6 entry throws
            // KeyNotFoundException. Its number, as invariant text, selects the application unit
            // name in AppPositionUnits; an unknown code leaves unitFrom null.
            hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs[string.Concat("DEVICE_MECHVAR", (short)6)].ToString(CultureInfo.InvariantCulture), out unitFrom);
            double denominator = 0;
            // Empty or unparsable factor text leaves the denominator at 0, which the next check
            // turns into a trafo of 1.
            double.TryParse(hmiPanel.ScalingFractionsAsText.positionMF, NumberStyles.Number, CultureInfo.InvariantCulture, out denominator);

            if (denominator == 0 || string.IsNullOrEmpty(hmiPanel.ScalingFractionsAsValues.positionUnits) || string.IsNullOrEmpty(unitFrom))
            {
                // Stores 1 in the cache as well, so the factor helpers never keep a stale value
                // after an early exit.
                return trafoFactors.positionTrafo = 1;
            }

            // Conversion is done only for a factor whose text is not exactly "1", or for a unit
            // different from the application unit; the text "1.0" still counts as different.
            if (hmiPanel.ScalingFractionsAsText.positionMF != "1" || hmiPanel.ScalingFractionsAsText.positionUnits != unitFrom)
            {
                double numerator = 1;
                // Converts one application unit into the target unit. Enum.Parse ignores case and
                // throws ArgumentException for a name that is not a UnitTypes member.
                Unit converted = new Unit(numerator, (UnitTypes)Enum.Parse(typeof(UnitTypes), unitFrom, true));
                double valueTo = converted.To((UnitTypes)Enum.Parse(typeof(UnitTypes), hmiPanel.ScalingFractionsAsText.positionUnits, true)).Value;

                // Dividing by the factor folds it in: if one source unit converts to 360 target
                // units and the factor is 10, the trafo is 36.
                posTrafo = valueTo / denominator;
            }
            // Cached for CalculatePositionScalingFactors.
            trafoFactors.positionTrafo = posTrafo;
            return posTrafo;
        }

        /// <summary>
        /// Calculates the velocity trafo factor.
        /// </summary>
        /// <param name="mechanicalInputs"></param>
		/// <returns>Returns the velocity trafo factor</returns>
        public double CalculateVelocityTrafoFactor(IDictionary<string, ushort> mechanicalInputs)
        {
            double velTrafo = 1;
            string unitFrom = "";

            // Same unit lookup as the position trafo, so velocity is also referenced to the
            // application position unit.
            hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs[string.Concat("DEVICE_MECHVAR", (short)6)].ToString(CultureInfo.InvariantCulture), out unitFrom);
            double denominator = 0;
            double.TryParse(hmiPanel.ScalingFractionsAsText.velocityMF, NumberStyles.Number, CultureInfo.InvariantCulture, out denominator);

            // Motor-referenced velocity texts force 1, in line with the 1/1 and 1/6 shortcuts in
            // CalculateVelocityScalingFactors.
            if (denominator == 0 || string.IsNullOrEmpty(hmiPanel.ScalingFractionsAsValues.velocityUnits) || string.IsNullOrEmpty(unitFrom) ||
            	hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)" || hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)")
            {
                return trafoFactors.velocityTrafo = 1;
            }

            string numeratorText = hmiPanel.ScalingFractionsAsText.velocityUnits;
            // The target unit is the text before the first '/', so "deg/s" gives "deg". The text
            // must contain '/': otherwise IndexOf returns -1 and Substring throws.
            string unitTo = numeratorText.Substring(0, numeratorText.IndexOf("/"));

            if (hmiPanel.ScalingFractionsAsText.velocityMF != "1" || unitTo != unitFrom)
            {
                double numerator = 1;
                Unit converted = new Unit(numerator, (UnitTypes)Enum.Parse(typeof(UnitTypes), unitFrom, true));
                double valueTo = 1;
                // The finally block runs even if the conversion throws, but it only sets the local
                // velTrafo. The exception still leaves the method, so the cached velocityTrafo is
                // not updated.
                try
                {
                    valueTo = converted.To((UnitTypes)Enum.Parse(typeof(UnitTypes), unitTo, true)).Value;
                }
                finally
                {
                    velTrafo = valueTo / denominator;
                }
            }
            // Cached for CalculateVelocityScalingFactors.
            trafoFactors.velocityTrafo = velTrafo;
            return velTrafo;
        }

        /// <summary>
        /// Calculates the acceleration trafo factor.
        /// </summary>
        /// <param name="mechanicalInputs"></param>
		/// <returns>Returns the acc trafo factor</returns>
        public double CalculateAccelerationTrafoFactor(IDictionary<string, ushort> mechanicalInputs)
        {
            // Follows CalculateVelocityTrafoFactor step for step with the acceleration factor and
            // texts; for "deg/s2" the target unit is "deg".
            double accTrafo = 1;
            string unitFrom = "";
            hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs[string.Concat("DEVICE_MECHVAR", (short)6)].ToString(CultureInfo.InvariantCulture), out unitFrom);
            double denominator = 0;
            double.TryParse(hmiPanel.ScalingFractionsAsText.accelerationMF, NumberStyles.Number, CultureInfo.InvariantCulture, out denominator);

            if (denominator == 0 || string.IsNullOrEmpty(hmiPanel.ScalingFractionsAsValues.accelerationUnits) || string.IsNullOrEmpty(unitFrom) ||
           		hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)" || hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)")
            {
                return trafoFactors.accelerationTrafo = 1;
            }

            string numeratorText = hmiPanel.ScalingFractionsAsText.accelerationUnits;
            string unitTo = numeratorText.Substring(0, numeratorText.IndexOf("/"));

            if (hmiPanel.ScalingFractionsAsText.accelerationMF != "1" || unitTo != unitFrom)
            {
                double numerator = 1;
                Unit converted = new Unit(numerator, (UnitTypes)Enum.Parse(typeof(UnitTypes), unitFrom, true));
                double valueTo = 1;
                // As in the velocity method, a failed conversion skips the cache update below.
                try
                {
                    valueTo = converted.To((UnitTypes)Enum.Parse(typeof(UnitTypes), unitTo, true)).Value;
                }
                finally
                {
                    accTrafo = valueTo / denominator;
                }
            }
            // Cached for CalculateAccelerationScalingFactors.
            trafoFactors.accelerationTrafo = accTrafo;
            return accTrafo;
        }
    }
}
