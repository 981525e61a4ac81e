/*
 * Computes and applies unit scaling for a gear-belt axis panel. Each of position, velocity and
 * acceleration gets a numerator/denominator ratio built from transmission values in a
 * mechanical-input dictionary and a conversion factor between the mechanism's position unit and
 * the unit chosen on the panel. The three public trafo-factor methods compute those conversion
 * factors and store them in the shared TrafoFactors instance. CalculateScalingFactors then reads
 * the stored factors, so it reflects whatever the trafo methods last stored. ApplyScaling sends
 * the panel's current fractions and factors as one asynchronous request, and the two list getters
 * fetch reference data with synchronous requests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using KernelInterfaces.Techno;
using Servo4CommonUtils;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;
using Servo4SketchViewBusinessPresenters.Scaling.Mechanics;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Reads its inputs from the panel it was built with and sends requests under the base class's
    /// panelId.
    /// </summary>
    internal class GearBelt1PASAxisHMIPresenter : MechanicsBaseHMIPresenter
    {
        /// <summary>
        /// Source of every unit text, multiplication factor and scaling factor used below; the
        /// presenter only reads from it.
        /// </summary>
        private readonly GearBelt1PASAxisPanel hmiPanel;
        /// <summary>
        /// Conversion factors shared between the Calculate*Trafo* methods, which write them, and
        /// the Calculate*ScalingFactors helpers, which read them.
        /// </summary>
        private TrafoFactors trafoFactors;
        /// <summary>
        /// Hands the same panel to the base class and keeps a typed reference, so the
        /// panel-specific properties can be read without casting.
        /// </summary>
        public GearBelt1PASAxisHMIPresenter(GearBelt1PASAxisPanel panel)
            : base(panel)
        {
            hmiPanel = panel;
            trafoFactors = new TrafoFactors();
        }

        #region Methods

        /// <summary>
        /// Sends the panel's values without waiting for a reply; mechanicalInputs is forwarded
        /// unchanged alongside them.
        /// </summary>
        public void ApplyScaling(IDictionary<string, UInt16> mechanicalInputs)
        {
            // Keys are drive parameter names; the values are the panel's fraction strings, passed
            // through without parsing.
            IDictionary<string, string> scalingFractions = new Dictionary<string, string>
                                                               {
                                                                   {
                                                                       "MOTION_USRPMF",
                                                                       hmiPanel.ScalingFractionsAsValues
                                                                           .positionMF
                                                                   },
                                                                   {
                                                                       "MOTION_USRPPU",
                                                                       hmiPanel.ScalingFractionsAsValues
                                                                           .positionUnits
                                                                   },
                                                                   {
                                                                       "MOTION_USRVMF",
                                                                       hmiPanel.ScalingFractionsAsValues
                                                                           .velocityMF
                                                                   },
                                                                   {
                                                                       "MOTION_USRVPU",
                                                                       hmiPanel.ScalingFractionsAsValues
                                                                           .velocityUnits
                                                                   },
                                                                   {
                                                                       "MOTION_USRAMF",
                                                                       hmiPanel.ScalingFractionsAsValues
                                                                           .accelerationMF
                                                                   },
                                                                   {
                                                                       "MOTION_USRAPU",
                                                                       hmiPanel.ScalingFractionsAsValues
                                                                           .accelerationUnits
                                                                   }
                                                               };

            // Integer scaling factors taken as they stand from the panel, not from
            // CalculateScalingFactors, whose results are doubles.
            IDictionary<string, int> scalingFactors = new Dictionary<string, int>
                                                          {
                                                              {
                                                                  "MOTION_NORMPOSNUM",
                                                                  hmiPanel.ScalingFactors.posNumerator
                                                              },
                                                              {
                                                                  "MOTION_NORMPOSDENOM",
                                                                  hmiPanel.ScalingFactors.posDenominator
                                                              },
                                                              {
                                                                  "MOTION_SCALSPEEDNUM",
                                                                  hmiPanel.ScalingFactors.velNumerator
                                                              },
                                                              {
                                                                  "MOTION_SCALSPEEDDENOM",
                                                                  hmiPanel.ScalingFactors.velDenominator
                                                              },
                                                              {
                                                                  "MOTION_SCALRAMPNUM",
                                                                  hmiPanel.ScalingFactors.accNumerator
                                                              },
                                                              {
                                                                  "MOTION_SCALRAMPDENOM",
                                                                  hmiPanel.ScalingFactors.accDenominator
                                                              }
                                                          };

            // The request is placed in an array because the send method takes a batch of messages;
            // only this one message is sent.
            UiRequestMessage[] messages = new UiRequestMessage[] { new ApplyScalingRequest(panelId) };

            ((ApplyScalingRequest)messages[0]).scalingFractions = new Dictionary<string, string>(scalingFractions);
            ((ApplyScalingRequest)messages[0]).scalingFactors = new Dictionary<string, int>(scalingFactors);
            ((ApplyScalingRequest)messages[0]).mechanicalInputs = new Dictionary<string, ushort>(mechanicalInputs);

            // Fire-and-forget: the method returns before any response arrives, and no result is
            // checked here.
            SendRequestAsync(messages);
        }

        /// <summary>
        /// Fills the three numerator/denominator pairs from the private helpers. Each helper always
        /// returns a non-null two-element array, so both slots are copied every time. The results
        /// depend on trafoFactors, so the trafo-factor methods should run first whenever the panel
        /// units or multiplication factors change.
        /// </summary>
        public override ScalingFactors<double> CalculateScalingFactors(IDictionary<string, UInt16> mechanicalInputs)
        {
            ScalingFactors<double> scalingFactors = new ScalingFactors<double>();

            // For example, with transmission type 10, numerator 1, denominator 3, engineering unit
            // 100 and position factor 1, this yields 3 / 100.
            Double[] posScalingFactors = CalculatePositionScalingFactors(mechanicalInputs);

            if (posScalingFactors != null && posScalingFactors.Length > 0)
            {
                scalingFactors.posNumerator = posScalingFactors[0];
                scalingFactors.posDenominator = posScalingFactors[1];
            }

            Double[] velocityScalingFactors = CalculateVelocityScalingFactors(mechanicalInputs);

            if (velocityScalingFactors != null && velocityScalingFactors.Length > 0)
            {
                scalingFactors.velNumerator = velocityScalingFactors[0];
                scalingFactors.velDenominator = velocityScalingFactors[1];
            }
            Double[] accelerationScalingFactors = CalculateAccelerationScalingFactors(mechanicalInputs);

            if (accelerationScalingFactors != null && accelerationScalingFactors.Length > 0)
            {
                scalingFactors.accNumerator = accelerationScalingFactors[0];
                scalingFactors.accDenominator = accelerationScalingFactors[1];
            }

            return scalingFactors;
        }

        /// <summary>
        /// Same structure as the velocity helper, but it keys on the acceleration unit text and
        /// uses the acceleration conversion factor.
        /// </summary>
        private Double[] CalculateAccelerationScalingFactors(IDictionary<string, UInt16> mechanicalInputs)
        {
            Double[] accScalingFactors = new Double[2];

            UInt16 motType = 0;

            // Captured before the branch. If CalculateAccelerationTrafoFactor has not run, this is
            // whatever the TrafoFactors instance holds.
            Double accelerationTrafo = trafoFactors.accelerationTrafo;

            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION),
                                         out motType);

            // A transmission value with two or more digits is reduced to its second digit, so 10
            // becomes 0 and 12 becomes 2. A single-digit value is used as it stands. A missing key
            // leaves 0, which selects the denominator-first branch.
            if (motType.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                UInt16.TryParse(motType.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer,
                                CultureInfo.InvariantCulture, out motType);
            }
            else if (motType == 1)
            {
                motType = 1;
            }


            // Any missing key makes TryGetValue leave 0, which can produce a zero numerator or
            // denominator in the result.
            UInt16 deno = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION_DENO),
                                         out deno);

            UInt16 num = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION_NUM),
                                         out num);

            UInt16 engunit = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.ENGINGUNIT),
                                         out engunit);

            // Motor-side units bypass the transmission entirely: rpm maps 1:1, and degrees map 1:6
            // because one revolution per minute is six degrees per second.
            if (hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)")
            {
                accScalingFactors[0] = 1;
                accScalingFactors[1] = 1;
            }

            else if (hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)")
            {
                accScalingFactors[0] = 1;
                accScalingFactors[1] = 6;
            }
            else if (motType == 0)
            {
                // For type 0 with denominator 3, numerator 1, engineering unit 100 and factor 1,
                // this gives 180 / 100.
                accScalingFactors[0] = deno*60;
                accScalingFactors[1] = num*engunit*accelerationTrafo;
            }
            else
            {
                // Every non-zero type swaps the roles of the two transmission values. For
                // numerator 1, denominator 3, engineering unit 100 and factor 1, this gives 60 /
                // 300.
                accScalingFactors[0] = num*60;
                accScalingFactors[1] = deno*engunit*accelerationTrafo;
            }
            return accScalingFactors;
        }

        /// <summary>
        /// Builds the velocity pair from the velocity unit text, the transmission values and the
        /// stored velocity conversion factor. The checks run in order: motor units first, then the
        /// transmission type.
        /// </summary>
        private Double[] CalculateVelocityScalingFactors(IDictionary<string, UInt16> mechanicalInputs)
        {
            Double[] velScalingFactors = new Double[2];

            UInt16 motType = 0;

            Double velocityTrafo = trafoFactors.velocityTrafo;

            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION),
                                         out motType);

            if (motType.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                UInt16.TryParse(motType.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer,
                                CultureInfo.InvariantCulture, out motType);
            }
            else if (motType == 1)
            {
                motType = 1;
            }


            UInt16 deno = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION_DENO),
                                         out deno);

            UInt16 num = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION_NUM),
                                         out num);

            UInt16 engunit = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.ENGINGUNIT),
                                         out engunit);

            // These texts are matched exactly, so any change to the panel's unit labels changes
            // which branch is taken.
            if (hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)")
            {
                velScalingFactors[0] = 1;
                velScalingFactors[1] = 1;
            }
            else if (hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)")
            {
                velScalingFactors[0] = 1;
                velScalingFactors[1] = 6;
            }
            else if (motType == 0)
            {
                // The ×60 applies only here and in the acceleration helper, not to position.
                velScalingFactors[0] = deno*60;
                velScalingFactors[1] = num*engunit*velocityTrafo;
            }
            else
            {
                // As in the type-0 branch, but with numerator and denominator exchanged.
                velScalingFactors[0] = num*60;
                velScalingFactors[1] = deno*engunit*velocityTrafo;
            }

            return velScalingFactors;
        }

        
        /// <summary>
        /// Unlike velocity and acceleration, position has no motor-unit shortcut and no ×60, so the
        /// transmission ratio alone, scaled by the position factor, decides the pair.
        /// </summary>
        private Double[] CalculatePositionScalingFactors(IDictionary<string, UInt16> mechanicalInputs)
        {
            Double[] posScalingFactors = new Double[2];
            // Left unassigned here; TryGetValue assigns it even when the key is absent, giving 0.
            UInt16 motType;

            Double positionTrafo = trafoFactors.positionTrafo;

            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION),
                                         out motType);

            if (motType.ToString(CultureInfo.InvariantCulture).Length > 1)
            {
                UInt16.TryParse(motType.ToString(CultureInfo.InvariantCulture).Substring(1, 1), NumberStyles.Integer,
                                CultureInfo.InvariantCulture, out motType);
            }
            else if (motType == 1)
            {
                motType = 1;
            }

            UInt16 deno = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION_DENO),
                                         out deno);

            UInt16 num = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.TRANSMISSION_NUM),
                                         out num);

            UInt16 engunit = 0;
            mechanicalInputs.TryGetValue("DEVICE_MECHVAR" + ((Int16)MechanicalSubDevices.ENGINGUNIT),
                                         out engunit);

            // The type is decoded by the same second-digit rule as in the other two helpers.
            if (motType == 0)
            {
                // Type 0: for denominator 3, numerator 1, engineering unit 100 and factor 1, this
                // gives 3 / 100.
                posScalingFactors[0] = deno;
                posScalingFactors[1] = (num*engunit*positionTrafo);
            }
            else
            {
                // Any other type: the same inputs give 1 / 300.
                posScalingFactors[0] = num;
                posScalingFactors[1] = (deno*engunit*positionTrafo);
            }

            return posScalingFactors;
        }

        /// <summary>
        /// Computes how many panel position units one mechanism position unit represents, divided
        /// by the panel's position multiplication factor, and stores the result for
        /// CalculatePositionScalingFactors. Every return path also writes the value into
        /// trafoFactors. The mechanicalInputs parameter is not read.
        /// </summary>
        public Double CalculatePositionTrafoFctor(IDictionary<string, UInt16> mechanicalInputs)
        {
            Double positionTrafo = 1;

            String mechPosUnits = "";

            // The mechanism's position unit name is read from the entry under key "2"; if the key
            // is absent, the string is null and the early return below catches it.
            hmiPanel.AppPositionUnits.TryGetValue("2", out mechPosUnits);
            
            Double positionMF = 0;

            // An unparsable or empty factor text leaves 0, which is handled the same way as an
            // explicit zero.
            Double.TryParse(hmiPanel.ScalingFractionsAsText.positionMF, NumberStyles.Number, CultureInfo.InvariantCulture,
                            out positionMF);

            // Returning 1 here also keeps the division below from ever dividing by zero.
            if (positionMF == 0 || string.IsNullOrEmpty(hmiPanel.ScalingFractionsAsValues.positionUnits) ||
                string.IsNullOrEmpty(mechPosUnits))
            {
                return trafoFactors.positionTrafo = 1;
            }

            // Both unit names must name UnitTypes members, ignoring case, or Enum.Parse throws.
            // The factor text is compared as a string, so "1.0" still takes the conversion path;
            // that path gives the same result when the units match.
            if (hmiPanel.ScalingFractionsAsText.positionMF != "1" || hmiPanel.ScalingFractionsAsText.positionUnits != mechPosUnits)
            {
                Double value = 1; 

                Unit sourceUnits = new Unit(value, (UnitTypes)Enum.Parse(typeof(UnitTypes), mechPosUnits, true));
                Double destinationValue = sourceUnits.To((UnitTypes)Enum.Parse(typeof(UnitTypes), hmiPanel.ScalingFractionsAsText.positionUnits, true)).Value;

                // If converting one source unit yields 0.001 and the factor is 2, the stored
                // factor is 0.0005.
                positionTrafo = destinationValue / positionMF;
            }
            else
            {
                positionTrafo = 1;
            }

            trafoFactors.positionTrafo = positionTrafo;
            return positionTrafo;
        }

        /// <summary>
        /// Mirrors the position method for velocity. Motor-based velocity units skip the
        /// conversion, because the scaling helper handles them without a conversion factor. The
        /// unit comparison uses the length part of the velocity unit and the mechanism's position
        /// unit.
        /// </summary>
        public Double CalculateVelocityTrafoFactor(IDictionary<string, UInt16> mechanicalInputs)
        {
            Double velTrafo = 1;

            String mechPosUnits = "";

            hmiPanel.AppPositionUnits.TryGetValue("2", out mechPosUnits);

            Double velMF = 0;

            Double.TryParse(hmiPanel.ScalingFractionsAsText.velocityMF, NumberStyles.Number, CultureInfo.InvariantCulture,
                            out velMF);

            // This check must stay ahead of the Substring below, because the motor labels are the
            // forms this method skips instead of splitting.
            if (velMF == 0 || string.IsNullOrEmpty(hmiPanel.ScalingFractionsAsValues.velocityUnits) ||
                string.IsNullOrEmpty(mechPosUnits) ||
                hmiPanel.ScalingFractionsAsText.velocityUnits == "rpm (motor)" ||
                hmiPanel.ScalingFractionsAsText.velocityUnits == "deg/s (motor)")
            {
                return trafoFactors.velocityTrafo = 1;
            }

            String velocityUnits = hmiPanel.ScalingFractionsAsText.velocityUnits;
            // Takes the text before the first slash, so a unit shaped like length/time yields its
            // length part. Text without a slash makes Substring throw, because IndexOf returns -1.
            String velUnit = velocityUnits.Substring(0, velocityUnits.IndexOf("/"));

            if (hmiPanel.ScalingFractionsAsText.velocityMF != "1" || velUnit != mechPosUnits)
            {
                Double value = 1;

                Unit sourceUnits = new Unit(value, (UnitTypes)Enum.Parse(typeof(UnitTypes), mechPosUnits, true));
                Double destinationValue = 1;

                // If the conversion throws, the finally block still divides using 1, but the
                // exception propagates, so trafoFactors is not updated.
                try
                {
                    destinationValue = sourceUnits.To((UnitTypes)Enum.Parse(typeof(UnitTypes), velUnit, true)).Value;
                }
                finally
                {
                    // velMF is non-zero here because of the early return above.
                    velTrafo = destinationValue / velMF;
                }
            }

            else
            {
                velTrafo = 1;
            }

            trafoFactors.velocityTrafo = velTrafo;

            return velTrafo;
        }

        /// <summary>
        /// Same procedure as for velocity, applied to the acceleration unit text and multiplication
        /// factor, with results stored in accelerationTrafo.
        /// </summary>
        public Double CalculateAccelerationTrafoFactor(IDictionary<string, UInt16> mechanicalInputs)
        {
            Double accTrafo = 1;

            String mechPosUnits = "";

            hmiPanel.AppPositionUnits.TryGetValue("2", out mechPosUnits);

            Double accMF = 0;

            Double.TryParse(hmiPanel.ScalingFractionsAsText.accelerationMF, NumberStyles.Number,
                            CultureInfo.InvariantCulture, out accMF);

            // Skips the conversion for the two motor-based acceleration labels, matching the
            // shortcut in CalculateAccelerationScalingFactors.
            if (accMF == 0 || string.IsNullOrEmpty(hmiPanel.ScalingFractionsAsValues.accelerationUnits) ||
                string.IsNullOrEmpty(mechPosUnits) ||
                hmiPanel.ScalingFractionsAsText.accelerationUnits == "rpm/s2 (motor)" ||
                hmiPanel.ScalingFractionsAsText.accelerationUnits == "deg/s2 (motor)")
            {
                return trafoFactors.accelerationTrafo = 1;
            }

            String accelerationUnits = hmiPanel.ScalingFractionsAsText.accelerationUnits;
            // The part before the first slash is converted from the mechanism's position unit;
            // unit text without a slash throws here.
            String accUnit = accelerationUnits.Substring(0, accelerationUnits.IndexOf("/"));

            if (hmiPanel.ScalingFractionsAsText.accelerationMF != "1" || accUnit != mechPosUnits)
            {
                Double value = 1;

                Unit sourceUnits = new Unit(value, (UnitTypes)Enum.Parse(typeof(UnitTypes), mechPosUnits, true));
                Double destinationValue = 1;

                // A failed conversion still runs the division in finally, but the exception
                // escapes and the stored factor keeps its previous value.
                try
                {
                    destinationValue = sourceUnits.To((UnitTypes)Enum.Parse(typeof(UnitTypes), accUnit, true)).Value;
                }
                finally
                {
                    accTrafo = destinationValue / accMF;
                }
            }
            else
            {
                accTrafo = 1;
            }

            trafoFactors.accelerationTrafo = accTrafo;

            return accTrafo;
        }

        /// <summary>
        /// Blocks until the response arrives. If no response comes back, it returns an empty
        /// dictionary rather than null.
        /// </summary>
        public IDictionary<string, String> GetLinearMotionSystemList()
        {
            IDictionary<string, String> listOfLinearMotionSystem = new Dictionary<string, String>();

            UiRequestMessage[] messages = new UiRequestMessage[] { new GetLinearMotionSystemListRequest(panelId) };
            UiResponseMessage[] responseMessages = SendRequestsSync(messages);

            // Only the first response is read, and it is cast directly, so a response of another
            // type throws InvalidCastException.
            if (responseMessages != null)
            {
                listOfLinearMotionSystem = ((GetLinearMotionSystemListResponse)responseMessages[0]).listOfLinearMotionSystem;
            }

            return listOfLinearMotionSystem;
        }

        /// <summary>
        /// Blocking request like the one above. The result is an empty list when no response
        /// arrives, and null when the response holds a collection that is not a List.
        /// </summary>
        internal List<LinearMotionReference> GetLinearMotionReferenceData()
        {
            var linMotionRef = new List<LinearMotionReference>();

            var messages = new UiRequestMessage[] { new GetLinearMotionReferenceRequest(panelId) };
            var responseMessages = SendRequestsSync(messages);            

            if (responseMessages != null)
            {
                // The 'as' conversion yields null instead of throwing when the collection has
                // another runtime type.
                linMotionRef = ((GetLinearMotionReferenceResponse)responseMessages[0]).LinearMotionReferences as List<LinearMotionReference>;
            }
            
            return linMotionRef;            
        }


        #endregion
    }
}
