namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    using System.Collections.Generic;
    using System.Globalization;
    using Servo4CommonUtils;
    using Servo4UIMessagesLibrary.ScalingSpecificMessages;
    using Servo4UIMessagesLibrary.SketchViewsMessages;

    /// <summary>
    /// Presenter for the SpindleAxis View.
    /// </summary>
    public class SpindleAxisHMIPresenter : MechanicsBaseHMIPresenter
    {
        /// <summary>
        /// The HMI panel reference, so the settings/restrictions module (or whoever) can
        /// in the future apply some restriction or limitation over a specific panel view.
        /// </summary>
        private readonly SpindleAxisPanel hmiPanel;

        /// <summary>
        /// The trafo factors used for dimensionless conversion.
        /// </summary>
        private TrafoFactors trafoFactors;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpindleAxisHMIPresenter"/> class.
        /// </summary>
        /// <param name="panel">The HMI panel that this presenter is handling.</param>
        public SpindleAxisHMIPresenter(SpindleAxisPanel panel) : base(panel)
        {
            // The panel supplies the unit texts, multipliers and factors that every calculation
            // and ApplyScaling read.
            this.hmiPanel = panel;
            this.trafoFactors = default(TrafoFactors);
        }

        /// <summary>
        /// Request for applying the scaling configured by the user.
        /// </summary>
        /// <param name="mechanicalInputs">The mechanical inputs necessary to apply the scaling, containing
        /// the following keys:
        /// DEVICE_MECHVAR2 - Belt Type UI Index
        /// DEVICE_MECHVAR3 - Axis Load UI Index
        /// DEVICE_MECHVAR4 - Ratio IN
        /// DEVICE_MECHVAR5 - Ratio OUT
        /// DEVICE_MECHVAR6 - Current position units for Settings/Restrictions
        /// DEVICE_MECHFLAG23 = Apply Scaling flag, to Auto/Manual or not
        /// DEVICE_MECHFLAG24 = Cancel Process, Yes or No.
        /// </param>
        public void ApplyScaling(IDictionary<string, ushort> mechanicalInputs)
        {
            // The keys must be distinct. If two key constants had the same value, the collection
            // initializer's Add would throw ArgumentException.
            var scalingFractions = new Dictionary<string, string>
                {
                    { DeviceScalingSpecificStrings.PositionMF, this.hmiPanel.ScalingFractionsAsValues.positionMF },
                    { DeviceScalingSpecificStrings.PositionUnit, this.hmiPanel.ScalingFractionsAsValues.positionUnits },
                    { DeviceScalingSpecificStrings.VelocityMF, this.hmiPanel.ScalingFractionsAsValues.velocityMF },
                    { DeviceScalingSpecificStrings.VelocityUnit, this.hmiPanel.ScalingFractionsAsValues.velocityUnits },
                    { DeviceScalingSpecificStrings.AccelerationMF, this.hmiPanel.ScalingFractionsAsValues.accelerationMF },
                    { DeviceScalingSpecificStrings.AccelerationUnit, this.hmiPanel.ScalingFractionsAsValues.accelerationUnits }
                };

            var scalingFactors = new Dictionary<string, int>
                {
                    { DeviceScalingSpecificStrings.PositionNum, this.hmiPanel.ScalingFactors.posNumerator },
                    { DeviceScalingSpecificStrings.PositionDenom, this.hmiPanel.ScalingFactors.posDenominator },
                    { DeviceScalingSpecificStrings.VelocityNum, this.hmiPanel.ScalingFactors.velNumerator },
                    { DeviceScalingSpecificStrings.VelocityDenom, this.hmiPanel.ScalingFactors.velDenominator },
                    { DeviceScalingSpecificStrings.AccelerationNum, this.hmiPanel.ScalingFactors.accNumerator },
                    { DeviceScalingSpecificStrings.AccelerationDenom, this.hmiPanel.ScalingFactors.accDenominator }
                };

            // The request carries the values currently shown on the panel, not the result of
            // CalculateScalingFactors. The dictionaries are copied, so later changes to the
            // caller's mechanicalInputs do not reach the request. A null mechanicalInputs throws
            // ArgumentNullException here.
            this.SendRequestAsync(new KernelInterfaces.Techno.UiRequestMessage[] { new ApplyScalingRequest(this.panelId)
                {
                    scalingFractions = new Dictionary<string, string>(scalingFractions),
                    scalingFactors = new Dictionary<string, int>(scalingFactors),
                    mechanicalInputs = new Dictionary<string, ushort>(mechanicalInputs) 
                } });
        }

        /// <summary>
        /// Calculates the scaling factors.
        /// </summary>
        /// <param name="mechanicalInputs">The mechanical inputs necessary to calculate the scaling factors, as follows:
        /// DEVICE_MECHVAR2 - Belt Type UI Index.
        /// DEVICE_MECHVAR3 - Axis Load UI Index.
        /// DEVICE_MECHVAR4 - Ratio IN.
        /// DEVICE_MECHVAR5 - Ratio OUT.
        /// DEVICE_MECHVAR6 - Current position units for Settings/Restrictions.
        /// </param>
        /// <returns>The calculated set of scaling factors {{num}, {denom}} that will be applied. 
        /// The fractions are all zero when the calculation is not possible.</returns>
        public override ScalingFactors<double> CalculateScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            // Position scaling factors.
            var scalingFactors = default(ScalingFactors<double>);
            double[] posFactors = this.CalculatePositionScalingFactors(mechanicalInputs);
            // The three helpers always return a two-element array, so these blocks always copy.
            // Fractions are returned as computed, including zero denominators.
            if (posFactors != null && posFactors.Length > 0)
            {
                scalingFactors.posNumerator = posFactors[0];
                scalingFactors.posDenominator = posFactors[1];
            }

            // Velocity scaling factors.
            double[] velFactors = this.CalculateVelocityScalingFactors(mechanicalInputs);
            if (velFactors != null && velFactors.Length > 0)
            {
                scalingFactors.velNumerator = velFactors[0];
                scalingFactors.velDenominator = velFactors[1];
            }

            // Acceleration scaling factors.
            double[] accFactors = this.CalculateAccelerationScalingFactors(mechanicalInputs);
            if (accFactors != null && accFactors.Length > 0)
            {
                scalingFactors.accNumerator = accFactors[0];
                scalingFactors.accDenominator = accFactors[1];
            }

            return scalingFactors;
        }

        /// <summary>
        /// Calculates the acceleration scaling factors.
        /// </summary>
        /// <param name="mechanicalInputs">The mechanical inputs necessary to calculate the scaling factors, as follows:
        /// DEVICE_MECHVAR2 - Belt Type UI Index.
        /// DEVICE_MECHVAR3 - Axis Load UI Index.
        /// DEVICE_MECHVAR4 - Ratio IN.
        /// DEVICE_MECHVAR5 - Ratio OUT.
        /// </param>
        /// <returns>The calculated acceleration scaling factors {{num}, {denom}} that will be applied.</returns>
        private double[] CalculateAccelerationScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] factors = new double[2];
            ushort beltIndex = 0;
            // The stored acceleration trafo factor is read, not recalculated.
            // CalculateAccelerationTrafoFactor must run for the current units first, or the value
            // from its previous call is used.
            double trafoFactor = this.trafoFactors.accelerationTrafo;

            mechanicalInputs.TryGetValue("DEVICE_MECHVAR2", out beltIndex);
            // Belt type codes of two or more digits keep only their second digit, so 12 gives belt
            // index 2 and 105 gives 0. Single-digit codes pass through unchanged. Index 0 selects
            // the rotary formula and any other value the linear one.
            if (beltIndex.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                ushort.TryParse(
                    beltIndex.ToString(CultureInfo.InvariantCulture).Substring(1, 1),
                    NumberStyles.Integer,
                    CultureInfo.InvariantCulture,
                    out beltIndex);
            }
            else if (beltIndex == 1)
            {
                beltIndex = 1;
            }

            ushort ratioIn = 0;
            // TryGetValue leaves 0 for a missing key, so a missing ratio or pitch yields a zero
            // numerator or denominator rather than an exception.
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR3", out ratioIn);
            ushort ratioOut = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR4", out ratioOut);

            ushort pitch = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR5", out pitch);

            // Unit texts must match exactly, including case and spacing. Motor units take
            // precedence over the belt type and ignore the trafo factor.
            if (this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)")
            {
                factors[0] = 1d;
                factors[1] = 1d;
            }
            else if (this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)")
            {
                factors[0] = 1d;
                // One revolution per minute is 360 degrees per 60 seconds, so 1 rpm equals 6 deg/s
                // and the fraction is 1/6.
                factors[1] = 6d;
            }
            else if (beltIndex == 0)          // ROTARY BELT... then, IN / OUT, PITCH (mm) * TRAFO(deg)
            {
                // The 60 turns per-minute into per-second. Example, rotary with ratioIn 3,
                // ratioOut 1, pitch 5 and trafo 1: the fraction is 180 / 5.
                factors[0] = ratioIn * 60;
                // ratioOut * pitch is multiplied as int before it is widened to double. Products
                // beyond int range wrap around in an unchecked context before the trafo factor is
                // applied.
                factors[1] = ratioOut * pitch * trafoFactor;
            }
            else 
            {
                // Linear belts swap the ratio, so ratioOut goes to the numerator.
                factors[0] = ratioOut * 60;
                factors[1] = ratioIn * pitch * trafoFactor;
            }

            return factors;
        }

        /// <summary>
        /// Calculates the velocity scaling factors.
        /// </summary>
        /// <param name="mechanicalInputs">The mechanical inputs necessary to calculate the scaling factors, as follows:
        /// DEVICE_MECHVAR2 - Belt Type UI Index.
        /// DEVICE_MECHVAR3 - Axis Load UI Index.
        /// DEVICE_MECHVAR4 - Ratio IN.
        /// DEVICE_MECHVAR5 - Ratio OUT.
        /// </param>
        /// <returns>The calculated velocity scaling factors {{num}, {denom}} that will be applied.</returns>
        private double[] CalculateVelocityScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] factors = new double[2];
            ushort beltIndex = 0;
            // The stored velocity trafo factor is read, so CalculateVelocityTrafoFactor must run
            // first for the current units.
            double trafoFactor = this.trafoFactors.velocityTrafo;

            mechanicalInputs.TryGetValue("DEVICE_MECHVAR2", out beltIndex);
            // Same belt decoding as in the acceleration and position factors. Keep the three
            // copies identical or the fractions will disagree on the belt type.
            if (beltIndex.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                ushort.TryParse(
                    beltIndex.ToString(CultureInfo.InvariantCulture).Substring(1, 1),
                    NumberStyles.Integer,
                    CultureInfo.InvariantCulture,
                    out beltIndex);
            }
            else if (beltIndex == 1)
            {
                beltIndex = 1;
            }

            ushort ratioIn = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR3", out ratioIn);
            ushort ratioOut = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR4", out ratioOut);

            ushort pitch = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR5", out pitch);

            if (this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)")
            {
                factors[0] = 1d;
                factors[1] = 1d;
            }
            else if (this.hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)")
            {
                factors[0] = 1d;
                factors[1] = 6d;
            }
            else if (beltIndex == 0)          // ROTARY BELT... then, IN / OUT, PITCH (mm) * TRAFO(deg)
            {
                factors[0] = ratioIn * 60;
                factors[1] = ratioOut * pitch * trafoFactor;
            }
            else                              // LINEAR BELT... then OUT / IN, PITCH
            {
                factors[0] = ratioOut * 60;
                factors[1] = ratioIn * pitch * trafoFactor;
            }

            return factors;
        }

        /// <summary>
        /// Calculates the position scaling factors.
        /// </summary>
        /// <param name="mechanicalInputs">The mechanical inputs necessary to calculate the scaling factors, as follows:
        /// DEVICE_MECHVAR2 - Belt Type UI Index.
        /// DEVICE_MECHVAR3 - Axis Load UI Index.
        /// DEVICE_MECHVAR4 - Ratio IN.
        /// DEVICE_MECHVAR5 - Ratio OUT.
        /// </param>
        /// <returns>The calculated position scaling factors {{num}, {denom}} that will be applied.</returns>
        private double[] CalculatePositionScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] factors = new double[2];
            ushort beltIndex = 0;
            // The stored position trafo factor is read, so CalculatePositionTrafoFctor must run
            // first for the current units.
            double trafoFactor = this.trafoFactors.positionTrafo;

            mechanicalInputs.TryGetValue("DEVICE_MECHVAR2", out beltIndex);
            // Same belt decoding as in the velocity and acceleration factors.
            if (beltIndex.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                ushort.TryParse(
                    beltIndex.ToString(CultureInfo.InvariantCulture).Substring(1, 1),
                    NumberStyles.Integer,
                    CultureInfo.InvariantCulture,
                    out beltIndex);
            }
            else if (beltIndex == 1)
            {
                beltIndex = 1;
            }

            ushort ratioIn = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR3", out ratioIn);
            ushort ratioOut = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR4", out ratioOut);

            ushort pitch = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR5", out pitch);

            if (beltIndex == 0)          // ROTARY BELT... then IN / OUT, PITCH (mm) * TRAFO(deg)
            {
                // Position has no factor of 60. With ratioIn 3, ratioOut 1, pitch 5 and trafo 2,
                // the fraction is 3 / 10.
                factors[0] = ratioIn;
                factors[1] = ratioOut * pitch * trafoFactor;
            }
            else                              // LINEAR BELT... then OUT / IN, PITCH (mm) * TRAFO(deg)
            {
                factors[0] = ratioOut;
                factors[1] = ratioIn * pitch * trafoFactor;
            }

            return factors;
        }

        #region Trafo Factors methods

        /// <summary>
        /// Calculates the position trafo factor.
        /// </summary>
        /// <param name="mechanicalInputs">A dictionary of Mechanical Inputs: 
        /// DEVICE_MECHVAR2 - Belt Type UI Index.
        /// DEVICE_MECHVAR3 - Axis Load UI Index.
        /// DEVICE_MECHVAR4 - Ratio IN.
        /// DEVICE_MECHVAR5 - Ratio OUT.
        /// DEVICE_MECHVAR6 - Current position units for Settings/Restrictions.
        /// </param>
        /// <returns>The calculated position trafo factor.</returns>
        public double CalculatePositionTrafoFctor(IDictionary<string, ushort> mechanicalInputs)
        {
            double trafoFactor = 1d;
            string currentPosUnits = string.Empty;
            // The indexer throws KeyNotFoundException if DEVICE_MECHVAR6 is absent. An index with
            // no entry in AppPositionUnits leaves currentPosUnits null, which takes the reset
            // below.
            this.hmiPanel.AppPositionUnits.TryGetValue(
                mechanicalInputs["DEVICE_MECHVAR6"].ToString(
                CultureInfo.InvariantCulture), out currentPosUnits);
            double numberResult = 0d;
            double.TryParse(
                this.hmiPanel.ScalingFractionsAsText.positionMF,
                NumberStyles.Number,
                CultureInfo.InvariantCulture,
                out numberResult);

            // A multiplier that is missing, unparsable or 0 would be divided by further down.
            // Instead the factor resets to 1, and that 1 is also stored.
            if (numberResult == 0d || string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.positionUnits) ||
                string.IsNullOrEmpty(currentPosUnits))
            {
                return this.trafoFactors.positionTrafo = 1d;
            }

            // The multiplier is compared as text: "1" with matching units keeps the factor at 1,
            // but "1.0" still goes through conversion.
            if (this.hmiPanel.ScalingFractionsAsText.positionMF != "1" || 
                this.hmiPanel.ScalingFractionsAsText.positionUnits != currentPosUnits)
            {
                double num = 1d;
                // Enum.Parse ignores case and throws ArgumentException when a unit text is not a
                // UnitTypes name. The exception leaves positionTrafo at its previous value.
                var inputVariable = new Unit(num, (UnitTypes)System.Enum.Parse(typeof(UnitTypes), currentPosUnits, true));
                double result = inputVariable.To(
                    (UnitTypes)System.Enum.Parse(
                    typeof(UnitTypes), 
                    this.hmiPanel.ScalingFractionsAsText.positionUnits,
                    true)).Value;
                // Example: if one current position unit converts to 1000 target units and the
                // multiplier is 10, the factor is 100.
                trafoFactor = result / numberResult;
            }

            this.trafoFactors.positionTrafo = trafoFactor;

            return trafoFactor;
        }

        /// <summary>
        /// Calculates the velocity trafo factor.
        /// </summary>
        /// <param name="mechanicalInputs">A dictionary of Mechanical Inputs: 
        /// DEVICE_MECHVAR2 - Belt Type UI Index.
        /// DEVICE_MECHVAR3 - Axis Load UI Index.
        /// DEVICE_MECHVAR4 - Ratio IN.
        /// DEVICE_MECHVAR5 - Ratio OUT.
        /// DEVICE_MECHVAR6 - Current position units for Settings/Restrictions.
        /// </param>
        /// <returns>The calculated velocity trafo factor.</returns>
        public double CalculateVelocityTrafoFactor(IDictionary<string, ushort> mechanicalInputs)
        {
            double trafoFactor = 1d;
            string currentPosUnits = string.Empty;
            this.hmiPanel.AppPositionUnits.TryGetValue(
                mechanicalInputs["DEVICE_MECHVAR6"].ToString(
                CultureInfo.InvariantCulture), out currentPosUnits);
            double numberResult = 0d;
            double.TryParse(
                this.hmiPanel.ScalingFractionsAsText.velocityMF,
                NumberStyles.Number,
                CultureInfo.InvariantCulture,
                out numberResult);

            // Motor units are scaled without a trafo factor, matching the 1/1 and 1/6 fractions in
            // CalculateVelocityScalingFactors.
            if (numberResult == 0d || string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.velocityUnits) ||
                string.IsNullOrEmpty(currentPosUnits) || 
                this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)" || 
                this.hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)")
            {
                return this.trafoFactors.velocityTrafo = 1d;
            }

            string velocityUnitText = this.hmiPanel.ScalingFractionsAsText.velocityUnits;
            // Only the distance part before the first "/" is compared and converted, so "mm/s"
            // gives "mm". A unit text without "/" makes Substring throw
            // ArgumentOutOfRangeException.
            string velocityUnit = velocityUnitText.Substring(0, velocityUnitText.IndexOf("/"));

            if (this.hmiPanel.ScalingFractionsAsText.velocityMF != "1" || velocityUnit != currentPosUnits)
            {
                double num = 1d;
                var inputVariable = new Unit(num, (UnitTypes)System.Enum.Parse(typeof(UnitTypes), currentPosUnits, true));
                double result = 1d;
                // Exceptions from Enum.Parse or To still propagate after the finally block, and
                // velocityTrafo then keeps its previous value.
                try
                {
                    result = inputVariable.To(
                    (UnitTypes)System.Enum.Parse(
                    typeof(UnitTypes),
                    velocityUnit,
                    true)).Value;
                }
                finally
                {
                    trafoFactor = result / numberResult;
                }
            }

            this.trafoFactors.velocityTrafo = trafoFactor;

            return trafoFactor;
        }

        /// <summary>
        /// Calculates the acceleration trafo factor.
        /// </summary>
        /// <param name="mechanicalInputs">A dictionary of Mechanical Inputs: 
        /// DEVICE_MECHVAR2 - Belt Type UI Index.
        /// DEVICE_MECHVAR3 - Axis Load UI Index.
        /// DEVICE_MECHVAR4 - Ratio IN.
        /// DEVICE_MECHVAR5 - Ratio OUT.
        /// DEVICE_MECHVAR6 - Current position units for Settings/Restrictions.
        /// </param>
        /// <returns>The calculated acceleration trafo factor.</returns>
        public double CalculateAccelerationTrafoFactor(IDictionary<string, ushort> mechanicalInputs)
        {
            double trafoFactor = 1d;
            string currentPosUnits = string.Empty;
            this.hmiPanel.AppPositionUnits.TryGetValue(
                mechanicalInputs["DEVICE_MECHVAR6"].ToString(
                CultureInfo.InvariantCulture), out currentPosUnits);
            double numberResult = 0d;
            double.TryParse(
                this.hmiPanel.ScalingFractionsAsText.accelerationMF,
                NumberStyles.Number,
                CultureInfo.InvariantCulture,
                out numberResult);

            // Motor units are scaled without a trafo factor, matching the 1/1 and 1/6 fractions in
            // CalculateAccelerationScalingFactors.
            if (numberResult == 0d || string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.accelerationUnits) ||
                string.IsNullOrEmpty(currentPosUnits) || 
                this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)" ||
                this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)")
            {
                return this.trafoFactors.accelerationTrafo = 1d;
            }

            string accelerationUnitText = this.hmiPanel.ScalingFractionsAsText.accelerationUnits;
            // Only the distance part before the first "/" is used, so "mm/s2" gives "mm". A unit
            // text without "/" makes Substring throw.
            string accelerationUnit = accelerationUnitText.Substring(0, accelerationUnitText.IndexOf("/"));

            if (this.hmiPanel.ScalingFractionsAsText.accelerationMF != "1" || accelerationUnit != currentPosUnits)
            {
                double num = 1d;
                var inputVariable = new Unit(num, (UnitTypes)System.Enum.Parse(typeof(UnitTypes), currentPosUnits, true));
                double result = 1d;
                // Exceptions from the conversion still propagate after the finally block, and
                // accelerationTrafo then keeps its previous value.
                try
                {
                    result = inputVariable.To(
                    (UnitTypes)System.Enum.Parse(
                    typeof(UnitTypes),
                    accelerationUnit,
                    true)).Value;
                }
                finally
                {
                    trafoFactor = result / numberResult;
                }
            }

            this.trafoFactors.accelerationTrafo = trafoFactor;

            return trafoFactor;
        }
        #endregion
    }
}
