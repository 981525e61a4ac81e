/*
 * Reads user-entered scaling values from a panel and sends them out as a scaling request. Factor
 * calculation ignores the mechanical inputs and copies the panel's integer factors into doubles.
 * ApplyScaling packs the fraction strings, the integer factors and the active mechanics id into
 * keyed dictionaries and sends them in one request.
 */
using System.Collections.Generic;
using KernelInterfaces.Techno;
using Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    public class UserDefinitionHMIPresenter : MechanicsBaseHMIPresenter
    {
        /// <summary>
        /// The same panel passed to the base constructor, kept with its own type so its
        /// ScalingFactors can be read.
        /// </summary>
        private readonly UserDefinitonPanel hmiPanel;

        public UserDefinitionHMIPresenter(UserDefinitonPanel panel) : base(panel)
        {
            hmiPanel = panel;
        }

        /// <summary>
        /// The user types the factors themselves, so they are taken as they are.
        /// </summary>
        public override ScalingFactors<double> CalculateScalingFactors(IDictionary<string, ushort> mechanicalInputs)
        {
            // The mechanicalInputs argument is not used. Each int widens to a double, so
            // posNumerator 3 and posDenominator 4 come back as exactly 3.0 and 4.0.
            ScalingFactors<int> factors = hmiPanel.ScalingFactors;
            return new ScalingFactors<double>
            {
                posNumerator = factors.posNumerator, posDenominator = factors.posDenominator,
                velNumerator = factors.velNumerator, velDenominator = factors.velDenominator,
                accNumerator = factors.accNumerator, accDenominator = factors.accDenominator
            };
        }

        public void ApplyScaling(ScalingFractions fractions, ScalingFactors<int> factors, ushort activeMechanicsId)
        {
            // Each fixed key carries one string field of the fractions: a value and a units entry
            // for position, velocity and acceleration.
            var scalingFractions = new Dictionary<string, string>
            {
                {"MOTION_USRPMF", fractions.positionMF},
                {"MOTION_USRPPU", fractions.positionUnits},
                {"MOTION_USRVMF", fractions.velocityMF},
                {"MOTION_USRVPU", fractions.velocityUnits},
                {"MOTION_USRAMF", fractions.accelerationMF},
                {"MOTION_USRAPU", fractions.accelerationUnits}
            };
            var scalingFactors = new Dictionary<string, int>
            {
                {"MOTION_NORMPOSNUM", factors.posNumerator},
                {"MOTION_NORMPOSDENOM", factors.posDenominator},
                {"MOTION_SCALSPEEDNUM", factors.velNumerator},
                {"MOTION_SCALSPEEDDENOM", factors.velDenominator},
                {"MOTION_SCALRAMPNUM", factors.accNumerator},
                {"MOTION_SCALRAMPDENOM", factors.accDenominator}
            };
            // The active mechanics id is the only mechanical input sent, under a single key.
            var mechanicalInputs = new Dictionary<string, ushort>
            {
                {"DEVICE_MECHVAR1", activeMechanicsId}
            };
            SendRequestAsync(new UiRequestMessage[]
            {
                new ApplyScalingRequest(panelId)
                {
                    // Each request field gets its own new dictionary built from the local one.
                    scalingFractions = new Dictionary<string, string>(scalingFractions),
                    scalingFactors = new Dictionary<string, int>(scalingFactors),
                    mechanicalInputs = new Dictionary<string, ushort>(mechanicalInputs)
                }
            });
        }
    }
}
