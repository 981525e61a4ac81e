/*
 * Turns the rotary-table panel's gear, radius and unit settings into numerator/denominator scaling
 * pairs, and sends the panel's scaling fractions and factors, with the mechanical inputs, to the
 * device as one asynchronous request. The three trafo methods each compare the user-chosen unit
 * and multiplication factor with the application position unit and store a conversion factor in
 * the shared trafoFactors field. The private position, velocity and acceleration helpers read that
 * stored factor only in their "mathematical units" branch. So a trafo method must run before
 * CalculateScalingFactors whenever the panel's units change, or the pairs use the factor from an
 * earlier call. Relevance types are fetched with a separate synchronous request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using KernelInterfaces;
using KernelInterfaces.Techno;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;
using Servo4CommonUtils;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Presenter for the rotary-table panel; every calculation reads the panel's current text and
    /// value selections at call time, so results follow whatever the panel holds when a method is
    /// called.
    /// </summary>
    public class RotaryTableHMIPresenter : MechanicsBaseHMIPresenter
    {
        /// <summary>
        /// Same panel object handed to the base constructor, kept with its concrete type so the
        /// scaling text, values, factors and unit map can be read.
        /// </summary>
        private readonly RotaryTablePanel hmiPanel;
        /// <summary>
        /// Holds the last position, velocity and acceleration conversion factors written by the
        /// trafo methods; the scaling helpers only read it.
        /// </summary>
        TrafoFactors trafoFactors;

        /// <summary>
        /// The panel passed in is shared with the base presenter, whose panelId and request methods
        /// this class uses.
        /// </summary>
        public RotaryTableHMIPresenter(RotaryTablePanel panel):
            base(panel)
        {
            hmiPanel = panel;
            trafoFactors = new TrafoFactors();
        }

        /// <summary>
        /// Applies the current Scaling Fractions and Mechanical sliders
        /// by sending this information to the target DSP
        /// </summary>
        public void ApplyScaling(IDictionary<string, ushort> mechanicalInputs)
        {

            // Fraction strings are taken from the panel's value form, keyed by the parameter names
            // the request carries; each key is added once, so Add cannot hit a duplicate.
            IDictionary<string, string> scalingFractions = new Dictionary<string, string>();
            scalingFractions.Add("MOTION_USRPMF", this.hmiPanel.ScalingFractionsAsValues.positionMF);
            scalingFractions.Add("MOTION_USRPPU", this.hmiPanel.ScalingFractionsAsValues.positionUnits);
            scalingFractions.Add("MOTION_USRVMF", this.hmiPanel.ScalingFractionsAsValues.velocityMF);
            scalingFractions.Add("MOTION_USRVPU", this.hmiPanel.ScalingFractionsAsValues.velocityUnits);
            scalingFractions.Add("MOTION_USRAMF", this.hmiPanel.ScalingFractionsAsValues.accelerationMF);
            scalingFractions.Add("MOTION_USRAPU", this.hmiPanel.ScalingFractionsAsValues.accelerationUnits);

            // These integer pairs come from the panel's ScalingFactors as they stand; this method
            // does not call CalculateScalingFactors.
            IDictionary<string, int> scalingFactors = new Dictionary<string, int>();
            scalingFactors.Add("MOTION_NORMPOSNUM", this.hmiPanel.ScalingFactors.posNumerator);
            scalingFactors.Add("MOTION_NORMPOSDENOM", this.hmiPanel.ScalingFactors.posDenominator);
            scalingFactors.Add("MOTION_SCALSPEEDNUM", this.hmiPanel.ScalingFactors.velNumerator);
            scalingFactors.Add("MOTION_SCALSPEEDDENOM", this.hmiPanel.ScalingFactors.velDenominator);
            scalingFactors.Add("MOTION_SCALRAMPNUM", this.hmiPanel.ScalingFactors.accNumerator);
            scalingFactors.Add("MOTION_SCALRAMPDENOM", this.hmiPanel.ScalingFactors.accDenominator);

            // One request carries all three maps; the dictionary constructors copy the entries, so
            // later edits to the caller's mechanicalInputs do not change what is sent, and a null
            // mechanicalInputs throws before anything is sent.
            UiRequestMessage[] requests = new UiRequestMessage[] {
                new ApplyScalingRequest(this.panelId)
            };

            ((ApplyScalingRequest)requests[0]).scalingFractions = new Dictionary<string, string>(scalingFractions);
            ((ApplyScalingRequest)requests[0]).scalingFactors = new Dictionary<string, int>(scalingFactors);
            ((ApplyScalingRequest)requests[0]).mechanicalInputs = new Dictionary<string, ushort>(mechanicalInputs);

            // Sent without waiting for a reply; the method returns before the device has applied
            // anything.
            base.SendRequestAsync(requests);
        }

        /// <summary>
        /// Fills each numerator/denominator pair from the matching helper; the helpers always
        /// return two-element arrays, so every pair is set. The mathematical-unit branches use
        /// trafoFactors, so call the trafo methods first.
        /// </summary>
        public override ScalingFactors<double> CalculateScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            ScalingFactors<double> scalingFactors = new ScalingFactors<double>();

            double[] position = this.CalculatePositionScalingFactors(mechanicalInputs);
            if (position != null && position.Length > 0)
            {
                scalingFactors.posNumerator = position[0];
                scalingFactors.posDenominator = position[1];
            }

            double[] velocity = this.CalculateVelocityScalingFactors(mechanicalInputs);
            if (velocity != null && velocity.Length > 0)
            {
                scalingFactors.velNumerator = velocity[0];
                scalingFactors.velDenominator = velocity[1];
            }

            double[] acceleration = this.CalculateAccelerationScalingFactors(mechanicalInputs);
            if (acceleration != null && acceleration.Length > 0)
            {
                scalingFactors.accNumerator = acceleration[0];
                scalingFactors.accDenominator = acceleration[1];
            }

            return scalingFactors;
        }

        /// <summary>
        /// Builds the acceleration pair by unit text; relevance picks which of the two gear inputs
        /// goes on top, and the radius and stored acceleration factor enter only for units outside
        /// the fixed list.
        /// </summary>
        private double[] CalculateAccelerationScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] acceleration = new double[2];

            ushort relevance = 0;
            double unitsTransFctor = this.trafoFactors.accelerationTrafo;

            // Keys are the DEVICE_MECHVAR prefix followed by the enum member's numeric value; a
            // missing key leaves relevance at 0, which selects the non-swapped branches.
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR + ((short)ParameterDeviceMechanical.RELEVANCENUM), out relevance);
            // A relevance of two or more decimal digits is cut to its second digit: 12 becomes 2,
            // and 10 becomes 0 and so takes the non-swapped branch. One-digit values pass
            // unchanged.
            if (relevance.ToString(CultureInfo.InvariantCulture).Length > 1)
            { ushort.TryParse(relevance.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out relevance); /* take just the second digit in case hex representation comes*/ }

            // Gear inputs default to 0 when absent; a 0 in a denominator is passed on as is, not
            // rejected.
            ushort N1 = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                         (short)ParameterDeviceMechanical.MOTORGEARNUM, out N1);

            ushort N2 = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                         (short)ParameterDeviceMechanical.MOTORGEARDENOM, out N2);

            // The load-gear numerator is read as the radius value and the app-unit multiplier
            // numerator as its relevance; GetRadiusByRelevance converts these to a radius.
            ushort radius = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                         (short)ParameterDeviceMechanical.LOADGEARNUM, out radius);

            ushort radiusRelevance = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                         (short)ParameterDeviceMechanical.APPUNITMULTNUM, out radiusRelevance);

            ushort radiusMultiplier = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                         (short)ParameterDeviceMechanical.APPUNITMULT, out radiusMultiplier);

            double scaledRadius = this.GetRadiusByRelevance(radius, radiusRelevance, radiusMultiplier);

            // Unit text is matched exactly, case and spacing included; any text not listed falls
            // to the mathematical-units branch.
            if (this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2")
            {
                // Example: N1 = 3, N2 = 1 gives 3/1 with relevance 0 and 1/3 otherwise.
                if (relevance == 0)
                {
                    acceleration[0] = N1;
                    acceleration[1] = N2;
                }
                else
                {
                    acceleration[0] = N2;
                    acceleration[1] = N1;
                }
            }
            else if (this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)")
            {
                // Motor-side units need no gear ratio, so the pair is the identity 1/1.
                acceleration[0] = 1.0;
                acceleration[1] = 1.0;
            }
            else if (this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2")
            {
                if (relevance == 0)
                {
                    acceleration[0] = N1;
                    // Dividing by 6 follows from one revolution per minute being 6 degrees per
                    // second: N1 = 3, N2 = 1 gives 3/6.
                    acceleration[1] = N2 * 6;
                }
                else
                {
                    acceleration[0] = N2;
                    acceleration[1] = N1 * 6;
                }
            }
            else if (this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)")
            {
                acceleration[0] = 1.0;
                acceleration[1] = 6.0;
            }
            else if (this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rad/s2")
            {
                if (relevance == 0)
                {
                    acceleration[0] = N1 * 60;
                    // Revolutions per minute to radians per second multiplies by 2π/60, so 60 sits
                    // in the numerator and 2π in the denominator; π is the float literal 3.14159F.
                    acceleration[1] = N2 * 2 * 3.14159F;
                }
                else
                {
                    acceleration[0] = N2 * 60;
                    acceleration[1] = N1 * 2 * 3.14159F;
                }
            }
            else //mathematical units
            {
                if (relevance == 0)
                {
                    acceleration[0] = N1 * 60;
                    // Adds the scaled radius and the stored acceleration factor to the rad/s2
                    // form, turning rotation into distance at that radius: N1 = 3, N2 = 1, radius
                    // 50, factor 1 gives 180/(2π·50) ≈ 0.573.
                    acceleration[1] = N2 * 2 * 3.14159F * scaledRadius * unitsTransFctor;
                }
                else
                {
                    acceleration[0] = N2 * 60;
                    acceleration[1] = N1 * 2 * 3.14159F * scaledRadius * unitsTransFctor;
                }
            }
            // Always two elements, and every branch writes both of them.
            return acceleration;
        }

        /// <summary>
        /// Mirrors the acceleration helper with per-second units and the stored velocity factor;
        /// the branch arithmetic is the same.
        /// </summary>
        private double[] CalculateVelocityScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] velocity = new double[2];

            ushort relevance = 0;
            double unitsTransFctor = trafoFactors.velocityTrafo;

            // Same relevance trimming as the other helpers: any value of two or more digits keeps
            // only its second digit.
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR + ((short)ParameterDeviceMechanical.RELEVANCENUM), out relevance);
            if (relevance.ToString(CultureInfo.InvariantCulture).Length > 1)
            { ushort.TryParse(relevance.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out relevance); /* take just the second digit in case hex representation comes*/ }

            ushort N1 = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                         (short)ParameterDeviceMechanical.MOTORGEARNUM, out N1);

            ushort N2 = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                         (short)ParameterDeviceMechanical.MOTORGEARDENOM, out N2);

            ushort radius = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                        (short)ParameterDeviceMechanical.LOADGEARNUM, out radius);

            ushort radiusRelevance = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                        (short)ParameterDeviceMechanical.APPUNITMULTNUM, out radiusRelevance);

            ushort radiusMultiplier = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                        (short)ParameterDeviceMechanical.APPUNITMULT, out radiusMultiplier);

            double scaledRadius = this.GetRadiusByRelevance(radius, radiusRelevance, radiusMultiplier);

            // "rpm" with relevance 0 gives N1/N2; a nonzero relevance swaps them.
            if (this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm")
            {
                if (relevance == 0)
                {
                    velocity[0] = N1;
                    velocity[1] = N2;
                }
                else
                {
                    velocity[0] = N2;
                    velocity[1] = N1;
                }
            }
            else if (this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)")
            {
                velocity[0] = 1.0;
                velocity[1] = 1.0;
            }
            else if (this.hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s")
            {
                if (relevance == 0)
                {
                    velocity[0] = N1;
                    velocity[1] = N2 * 6;
                }
                else
                {
                    velocity[0] = N2;
                    velocity[1] = N1 * 6;
                }
            }
            else if (this.hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)")
            {
                velocity[0] = 1.0;
                velocity[1] = 6.0;
            }
            else if (this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rad/s")
            {
                if (relevance == 0)
                {
                    velocity[0] = N1 * 60;
                    velocity[1] = N2 * 2 * 3.14159F;
                }
                else
                {
                    velocity[0] = N2 * 60;
                    velocity[1] = N1 * 2 * 3.14159F;
                }
            }
            else  //mathematical units
            {
                // Example with N1 = 2, N2 = 1, radius 10 and velocity factor 1000: 120 over
                // 2π·10·1000 ≈ 0.00191.
                if (relevance == 0)
                {
                    velocity[0] = N1 * 60;
                    velocity[1] = N2 * 2 * 3.14159F * scaledRadius * unitsTransFctor;
                }
                else
                {
                    velocity[0] = N2 * 60;
                    velocity[1] = N1 * 2 * 3.14159F * scaledRadius * unitsTransFctor;
                }
            }
            return velocity;
        }

        /// <summary>
        /// Position pair; unlike velocity and acceleration, no branch carries the factor 60, since
        /// position has no per-minute term.
        /// </summary>
        private double[] CalculatePositionScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            double[] position = new double[2];

            ushort relevance = 0;
            double unitsTransFctor = this.trafoFactors.positionTrafo;

            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR + ((short)ParameterDeviceMechanical.RELEVANCENUM), out relevance);
            if (relevance.ToString(CultureInfo.InvariantCulture).Length > 1)
            { ushort.TryParse(relevance.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out relevance); /* take just the second digit in case hex representation comes*/ }

            ushort N1 = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                        (short)ParameterDeviceMechanical.MOTORGEARNUM, out N1);

            ushort N2 = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                        (short)ParameterDeviceMechanical.MOTORGEARDENOM, out N2);

            ushort radius = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                        (short)ParameterDeviceMechanical.LOADGEARNUM, out radius);

            ushort radiusRelevance = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                        (short)ParameterDeviceMechanical.APPUNITMULTNUM, out radiusRelevance);

            ushort radiusMultiplier = 0;
            mechanicalInputs.TryGetValue(TransferParameter.DEVICE_MECHVAR +
                                        (short)ParameterDeviceMechanical.APPUNITMULT, out radiusMultiplier);

            double scaledRadius = this.GetRadiusByRelevance(radius, radiusRelevance, radiusMultiplier);

            // "rad" puts 2π under N1 (or under N2 when swapped): N1 = 3, N2 = 1 gives 3/(2π) ≈
            // 0.477.
            if (this.hmiPanel.ScalingFractionsAsText.positionUnits == "rad")
            {
                if (relevance == 0)
                {
                    position[0] = N1;
                    position[1] = N2 * 2 * 3.14159F;
                }
                else //Belt (relevance = travel distance per motor turn, mm for ex.)
                {
                    position[0] = N2;
                    position[1] = N1 * 2 * 3.14159F;
                }
            }
            else if (this.hmiPanel.ScalingFractionsAsText.positionUnits == "deg")
            {
                if (relevance == 0)
                {
                    position[0] = N1;
                    // One turn is 360 degrees: N1 = 3, N2 = 1 gives 3/360.
                    position[1] = N2 * 360.0;
                }
                else //Belt (relevance = travel distance per motor turn, mm for ex.)
                {
                    position[0] = N2;
                    position[1] = N1 * 360.0;
                }
            }
            else //mathematical units
            {
                if (relevance == 0)
                {
                    position[0] = N1;
                    // Example: N1 = 1, N2 = 1, radius 25, stored position factor 1 gives 1/(2π·25)
                    // ≈ 0.00637.
                    position[1] = N2 * 2 * 3.14159F * scaledRadius * unitsTransFctor;
                }
                else
                {
                    position[0] = N2;
                    position[1] = N1 * 2 * 3.14159F * scaledRadius * unitsTransFctor;
                }
            }
            return position;
        }


        /// <summary>
        /// Turns a stored integer into a radius: the value is divided by the multiplier, then
        /// halved for a diameter or divided by 2π for a circumference; any other relevance keeps it
        /// as a radius.
        /// </summary>
        public double GetRadiusByRelevance(ushort radius, ushort relevance, ushort multiplier)
        {
            double calcRadius = 0.0;
            double scaledRadius = 0.0;

            // A zero multiplier is treated as 1, so an unset multiplier never divides by zero.
            if (multiplier != 0)
            {
                // Example: radius 500, multiplier 10 gives 50.0; as a diameter that is 25.0, as a
                // circumference about 7.96.
                scaledRadius = radius / (double)multiplier;
            }
            else
            {
                scaledRadius = (double)radius;
            }

            if (relevance == (int)RelevanceType.Diameter)
            {
                calcRadius = scaledRadius / 2;
            }
            else if (relevance == (int)RelevanceType.Circumference)
            {
                // 2π uses the float literal 3.14159F, promoted to double.
                calcRadius = scaledRadius / (2.0 * 3.14159F);
            }
            else
            {
                calcRadius = scaledRadius;
            }
            return calcRadius;
        }

        /// <summary>
        /// Computes how many user position units, divided by the typed multiplication factor, make
        /// one application position unit, stores it in trafoFactors.positionTrafo and returns it.
        /// The APPUNITS key must be present: the indexer throws if it is missing.
        /// </summary>
        public double CalculatePositionTrafoFctor(IDictionary<string, ushort> mechanicalInputs)
        {
            double unitsTransFctor = 1.0;

            string appPositionUnitAsText = "";
            // The numeric application unit code is turned into text with the invariant culture and
            // looked up in the panel's unit map; a code not found leaves no unit text.
            this.hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs[TransferParameter.DEVICE_MECHVAR + (short)ParameterDeviceMechanical.APPUNITS].ToString(CultureInfo.InvariantCulture), out appPositionUnitAsText);

            double typedMultFactor = 0.0;
            // An unparsable factor leaves 0, which the next check treats the same as a typed zero.
            double.TryParse(this.hmiPanel.ScalingFractionsAsText.positionMF, NumberStyles.Number, CultureInfo.InvariantCulture, out typedMultFactor);

            // Any of these conditions stores and returns 1.0: factor zero or unparsable, empty
            // unit value, no application unit text, or user unit rad or deg. Checking zero here
            // also keeps the later division from dividing by zero.
            if (typedMultFactor == 0.0 ||
                string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.positionUnits) || //the initial factor was forced "1" so it must not be empty
                string.IsNullOrEmpty(appPositionUnitAsText) ||
                this.hmiPanel.ScalingFractionsAsText.positionUnits == "rad" || this.hmiPanel.ScalingFractionsAsText.positionUnits == "deg") //Rad and Deg are special units (no transfo)
            {
                return this.trafoFactors.positionTrafo = 1.0; //User Mathematical Unit has not changed, no conversion required
            }

            //User multiplication factor or Mathematical Unit differs from the Application Unit:
            if (this.hmiPanel.ScalingFractionsAsText.positionMF != "1" || (this.hmiPanel.ScalingFractionsAsText.positionUnits != appPositionUnitAsText &&
                appPositionUnitAsText != "deg" && appPositionUnitAsText != "rad")) //Rad and Deg are special units (no transfo).
            {
                // Reached when the factor text is not exactly "1" (so "1.0" also enters, giving
                // the conversion divided by 1) or the units differ and the application unit is not
                // deg or rad; otherwise the factor stays 1.0.
                double unitValue = 1.0;
                Unit appUnit = new Unit(unitValue, (UnitTypes)Enum.Parse(typeof(UnitTypes), appPositionUnitAsText, true));
                // Both unit names are parsed case-insensitively into UnitTypes; a name not in that
                // enum throws ArgumentException and nothing is stored.
                double oneAppSysUnitExpressedInThisUserScale = appUnit.To((UnitTypes)Enum.Parse(typeof(UnitTypes), this.hmiPanel.ScalingFractionsAsText.positionUnits, true)).Value;
                // Example: if one application unit equals 1000 user units and the factor is 10,
                // the stored factor is 100.
                unitsTransFctor = oneAppSysUnitExpressedInThisUserScale / typedMultFactor;
            }
            this.trafoFactors.positionTrafo = unitsTransFctor;
            return unitsTransFctor;
        }

        /// <summary>
        /// Velocity version of the position trafo: the listed fixed velocity units and the same
        /// empty or zero cases store 1.0; otherwise the position part of the unit text is
        /// converted.
        /// </summary>
        public double CalculateVelocityTrafoFactor(IDictionary<string, ushort> mechanicalInputs)
        {
            double unitsTransFctor = 1.0;

            string appPositionUnitAsText = "";
            this.hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs[TransferParameter.DEVICE_MECHVAR + (short)ParameterDeviceMechanical.APPUNITS].ToString(CultureInfo.InvariantCulture), out appPositionUnitAsText);

            double typedMultFactor = 0.0;
            double.TryParse(this.hmiPanel.ScalingFractionsAsText.velocityMF, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out typedMultFactor);
            if (typedMultFactor == 0.0 ||
                string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.velocityUnits) || //the initial factor was forced "1" so it must not be empty
                string.IsNullOrEmpty(appPositionUnitAsText) ||
                this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm" ||
                this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)" ||
                this.hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s" ||
                this.hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)" ||
                this.hmiPanel.ScalingFractionsAsText.velocityUnits == "rad/s")//Rad and Deg are special units (no transfo)
            {
                return this.trafoFactors.velocityTrafo = 1.0;//User "Mathematical Unit" has not changed, no conversion required
            }

            string velunit = this.hmiPanel.ScalingFractionsAsText.velocityUnits;
            // Takes the text before the first slash, e.g. "mm/s" gives "mm". Unit text without a
            // slash makes IndexOf return -1 and Substring throw.
            string posunit = velunit.Substring(0, velunit.IndexOf("/"));
            //User multiplication factor or "Mathematical Unit" differs from the Application Unit:
            if (this.hmiPanel.ScalingFractionsAsText.velocityMF != "1" || (posunit != appPositionUnitAsText &&
                appPositionUnitAsText != "deg" && appPositionUnitAsText != "rad"))//Rad and Deg are special units (no transfo)
            {
                double unitValue = 1.0;
                Unit appUnit = new Unit(unitValue, (UnitTypes)Enum.Parse(typeof(UnitTypes), appPositionUnitAsText, true));
                double oneAppSysUnitExpressedInThisUserScale = 1.0;
                // The finally block runs the division even when parsing or conversion throws, but
                // the exception still leaves the method, so velocityTrafo is not updated in that
                // case.
                try
                {
                    // Conversion is between position units only; the time part of the unit text
                    // plays no part.
                    oneAppSysUnitExpressedInThisUserScale = appUnit.To((UnitTypes)Enum.Parse(typeof(UnitTypes), posunit, true)).Value;
                }
                finally
                {
                    unitsTransFctor = oneAppSysUnitExpressedInThisUserScale / typedMultFactor;
                }
            }
            this.trafoFactors.velocityTrafo = unitsTransFctor;
            return unitsTransFctor;
        }

        /// <summary>
        /// Same steps as the velocity trafo for acceleration units, storing into accelerationTrafo;
        /// the position unit is the text before the first slash, so "m/s2" gives "m".
        /// </summary>
        public double CalculateAccelerationTrafoFactor(IDictionary<string, ushort> mechanicalInputs)
        {
            double unitsTransFctor = 1.0;

            string appPositionUnitAsText = "";
            this.hmiPanel.AppPositionUnits.TryGetValue(mechanicalInputs[TransferParameter.DEVICE_MECHVAR + (short)ParameterDeviceMechanical.APPUNITS].ToString(CultureInfo.InvariantCulture), out appPositionUnitAsText);

            double typedMultFactor = 0.0;
            double.TryParse(this.hmiPanel.ScalingFractionsAsText.accelerationMF, NumberStyles.Number, CultureInfo.InvariantCulture, out typedMultFactor);

            if (typedMultFactor == 0.0 ||
                string.IsNullOrEmpty(this.hmiPanel.ScalingFractionsAsValues.accelerationUnits) || //the initial factor was forced "1" so it must not be empty
                string.IsNullOrEmpty(appPositionUnitAsText) ||
                this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2" ||
                this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)" ||
                this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2" ||
                this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)" ||
                this.hmiPanel.ScalingFractionsAsText.accelerationUnits == "rad/s2") //Rad and Deg are special units (no transfo)
            {
                return this.trafoFactors.accelerationTrafo = 1.0; //User Mathematical Unit has not changed, no conversion required
            }

            string accunit = this.hmiPanel.ScalingFractionsAsText.accelerationUnits;
            string posunit = accunit.Substring(0, accunit.IndexOf("/"));
            //User multiplication factor or Mathematical Unit differs from the Application Unit:
            if (this.hmiPanel.ScalingFractionsAsText.accelerationMF != "1" || (posunit != appPositionUnitAsText &&
                appPositionUnitAsText != "deg" && appPositionUnitAsText != "rad")) //Rad and Deg are special units (no transfo).
            {
                double unitValue = 1.0;
                Unit appUnit = new Unit(unitValue, (UnitTypes)Enum.Parse(typeof(UnitTypes), appPositionUnitAsText, true));
                double oneAppSysUnitExpressedInThisUserScale = 1.0;
                try
                {
                    oneAppSysUnitExpressedInThisUserScale = appUnit.To((UnitTypes)Enum.Parse(typeof(UnitTypes), posunit, true)).Value;
                }
                finally
                {
                    // As with velocity, the division runs even if conversion throws, yet the
                    // exception still escapes before the store below.
                    unitsTransFctor = oneAppSysUnitExpressedInThisUserScale / typedMultFactor;
                }
            }
            this.trafoFactors.accelerationTrafo = unitsTransFctor;
            return unitsTransFctor;
        }

        /// <summary>
        /// Asks the device synchronously for relevance types; a null response array yields an empty
        /// dictionary, otherwise the first response must be a GetRelevanceResponse or the cast
        /// throws.
        /// </summary>
        public IDictionary<string, string> GetRelevanceTypes()
        {
            IDictionary<string, string> relevance = new Dictionary<string, string>();

            UiRequestMessage[] requests = new UiRequestMessage[] {
            new GetRelevanceRequest(this.panelId)
            };

            UiResponseMessage[] responses = base.SendRequestsSync(requests);
            if (responses != null)
            {
                // The returned dictionary is the response's own map; no copy is made here.
                relevance = ((GetRelevanceResponse)responses[0]).relevance;
            }
            return relevance;
        }
    }
}
