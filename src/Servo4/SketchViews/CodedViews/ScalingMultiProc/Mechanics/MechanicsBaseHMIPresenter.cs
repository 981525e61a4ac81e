/*
 * Shared presenter logic for mechanics scaling panels: it reacts to scaling and refresh messages
 * and does the arithmetic on scaling factor pairs. After a successful ApplyScalingResponse it
 * calls the panel's OnScalingSuccessful and asks the user whether to refresh. On Yes it calls
 * OnRefreshDeviceData(false) and sends a RefreshDeviceDataRequest, and a later REFRESH_COMPLETED
 * event brings OnRefreshDeviceData(true). Derived classes supply CalculateScalingFactors, while
 * the ratio helpers check, normalize and reduce the position, velocity and acceleration
 * numerator/denominator pairs. GetLoadTypes fetches load types with a blocking request.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using KernelInterfaces.Techno;
using Servo4.SketchViews.Properties;
using Servo4CommonUtils;
using Servo4GraphicControls;
using Servo4UIMessagesLibrary;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;
using Servo4UIMessagesLibrary.UISpecificMessages;
using UIMessagesLibrary;
using UIMessagesLibrary.UISpecificMessages;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Derived presenters must implement CalculateScalingFactors; everything else here works
    /// through the MechanicsBase panel passed to the constructor.
    /// </summary>
    public abstract class MechanicsBaseHMIPresenter : GenericSketchViewHMIPresenter
    {
        /// <summary>
        /// The same panel that is handed to the base presenter, kept typed as MechanicsBase so its
        /// callbacks and message boxes can be reached.
        /// </summary>
        private readonly MechanicsBase hmiPanel;

        protected MechanicsBaseHMIPresenter(MechanicsBase panel)
            : base(panel)
        {
            hmiPanel = panel;
        }

        protected override void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
        {
            base.NotifyAsyncRequestFinish(responseMessages);
            // Only the first response is inspected, after the base class has handled the whole
            // array.
            if (responseMessages[0] is ApplyScalingResponse)
            {
                var scalingResponse = responseMessages[0] as ApplyScalingResponse;
                if (scalingResponse != null && scalingResponse.scalingSuccessful)
                {
                    // The panel callbacks are optional and are invoked only when set.
                    if (hmiPanel.OnScalingSuccessful != null)
                        hmiPanel.OnScalingSuccessful();

                    if (hmiPanel.ShowMessage(Resources.REFRESH_CONFIRMATION_Text, MessageBoxIcon.Question, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // Declining the prompt leaves device data as it is; accepting signals
                        // false to the panel first, then sends the request whose completion
                        // arrives through SetMessagesFromExternal as REFRESH_COMPLETED.
                        if (hmiPanel.OnRefreshDeviceData != null)
                            hmiPanel.OnRefreshDeviceData(false);
                        RefreshDeviceData();
                    }
                }
            }
        }

        private void RefreshDeviceData()
        {
            // The request is sent without waiting for its answer; panelId comes from the base
            // presenter.
            UiRequestMessage[] requests = { new RefreshDeviceDataRequest(panelId) };
            SendRequestAsync(requests);
        }

        /// <summary>
        /// Implemented for each mechanics type, turning named unsigned 16-bit inputs into the six
        /// factors that the helpers below work on.
        /// </summary>
        public abstract ScalingFactors<Double> CalculateScalingFactors(IDictionary<string, ushort> mechanicalInputs);

        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            base.SetMessagesFromExternal(eventMessages);
            // Only the first event is inspected; HMI events other than REFRESH_COMPLETED are
            // ignored here.
            if (eventMessages[0] is HMIEventMessage)
            {
                if (((HMIEventMessage)eventMessages[0]).HmiEvent == "REFRESH_COMPLETED")
                {
                    if (hmiPanel.OnRefreshDeviceData != null)
                        hmiPanel.OnRefreshDeviceData(true);
                }
            }
            else if (eventMessages[0] is ShowErrorEventMessage)
            {
                hmiPanel.ShowErrorMessage(((ShowErrorEventMessage)eventMessages[0]).errorCode, ((ShowErrorEventMessage)eventMessages[0]).errorText);
            }
        }

        public IDictionary<string, string> GetLoadTypes()
        {
            IDictionary<string, string> listLoadTypes = new Dictionary<string, string>();
            UiRequestMessage[] loadRequest = { new GetLoadTypeRequest(panelId) };
            // Blocks until the response arrives; a null response yields an empty dictionary,
            // otherwise the response's own loadTypes instance is returned.
            UiResponseMessage[] senderResponse = SendRequestsSync(loadRequest);
            if (senderResponse != null)
            {
                listLoadTypes = ((GetLoadTypeResponse)senderResponse[0]).loadTypes;
            }
            return listLoadTypes;
        }

        public bool NeedsNormalization(ScalingFactors<double> scalingFactors)
        {
            // True only when no factor is zero and at least one factor lies strictly between 0 and
            // 1; for example, position 0.5/2 gives true, while 0/2 gives false because of the
            // zero.
            return (!HasInvalidFactors(scalingFactors) &&
                    (scalingFactors.posNumerator > 0 && scalingFactors.posNumerator < 1 ||
                     scalingFactors.posDenominator > 0 && scalingFactors.posDenominator < 1 ||
                     scalingFactors.velNumerator > 0 && scalingFactors.velNumerator < 1 ||
                     scalingFactors.velDenominator > 0 && scalingFactors.velDenominator < 1 ||
                     scalingFactors.accNumerator > 0 && scalingFactors.accNumerator < 1 ||
                     scalingFactors.accDenominator > 0 && scalingFactors.accDenominator < 1));
        }

        public bool HasInvalidFactors(ScalingFactors<Double> scalingFactors)
        {
            // Double.Epsilon is the smallest positive double, so this comparison flags only zero
            // as invalid; negative values pass.
            return (Math.Abs(scalingFactors.posNumerator - 0) < Double.Epsilon ||
                    Math.Abs(scalingFactors.posDenominator - 0) < Double.Epsilon ||
                    Math.Abs(scalingFactors.velNumerator - 0) < Double.Epsilon ||
                    Math.Abs(scalingFactors.velDenominator - 0) < Double.Epsilon ||
                    Math.Abs(scalingFactors.accNumerator - 0) < Double.Epsilon ||
                    Math.Abs(scalingFactors.accDenominator - 0) < Double.Epsilon);
        }

        public ScalingFactors<Double> GetNormalizedScalingFactor(ScalingFactors<Double> scalingFactors, out string normalizedFactors)
        {
            // Each pair with a member in (0, 1) is divided through by its smaller member so that
            // member becomes 1, e.g. 0.5/2 becomes 1/4 and 3/0.25 becomes 12/1; normalizedFactors
            // lists the changed pairs joined by "|", such as "Position|Acceleration".
            normalizedFactors = "";
            if (scalingFactors.posNumerator > 0 && scalingFactors.posNumerator < 1 ||
                scalingFactors.posDenominator > 0 && scalingFactors.posDenominator < 1)
            {
                // Equal values take the second branch and both become 1; the pair is named in
                // normalizedFactors.
                if (scalingFactors.posNumerator < scalingFactors.posDenominator)
                {
                    // The other member must be divided before the smaller one is set to 1, or it
                    // would be divided by 1 and stay unchanged; the same order holds in every
                    // branch below.
                    scalingFactors.posDenominator = (scalingFactors.posDenominator / scalingFactors.posNumerator);
                    scalingFactors.posNumerator = (scalingFactors.posNumerator / scalingFactors.posNumerator);
                }
                else
                {
                    scalingFactors.posNumerator = (scalingFactors.posNumerator / scalingFactors.posDenominator);
                    scalingFactors.posDenominator = (scalingFactors.posDenominator / scalingFactors.posDenominator);
                }
                normalizedFactors += normalizedFactors.Length > 0 ? "|Position" : "Position";
            }
            if (scalingFactors.velNumerator > 0 && scalingFactors.velNumerator < 1 ||
                scalingFactors.velDenominator > 0 && scalingFactors.velDenominator < 1)
            {
                if (scalingFactors.velNumerator < scalingFactors.velDenominator)
                {
                    scalingFactors.velDenominator = (scalingFactors.velDenominator / scalingFactors.velNumerator);
                    scalingFactors.velNumerator = (scalingFactors.velNumerator / scalingFactors.velNumerator);
                }
                else
                {
                    scalingFactors.velNumerator = (scalingFactors.velNumerator / scalingFactors.velDenominator);
                    scalingFactors.velDenominator = (scalingFactors.velDenominator / scalingFactors.velDenominator);
                }
                normalizedFactors += normalizedFactors.Length > 0 ? "|Velocity" : "Velocity";
            }
            if (scalingFactors.accNumerator > 0 && scalingFactors.accNumerator < 1 ||
                scalingFactors.accDenominator > 0 && scalingFactors.accDenominator < 1)
            {
                if (scalingFactors.accNumerator < scalingFactors.accDenominator)
                {
                    scalingFactors.accDenominator = (scalingFactors.accDenominator / scalingFactors.accNumerator);
                    scalingFactors.accNumerator = (scalingFactors.accNumerator / scalingFactors.accNumerator);
                }
                else
                {
                    scalingFactors.accNumerator = (scalingFactors.accNumerator / scalingFactors.accDenominator);
                    scalingFactors.accDenominator = (scalingFactors.accDenominator / scalingFactors.accDenominator);
                }
                normalizedFactors += normalizedFactors.Length > 0 ? "|Acceleration" : "Acceleration";
            }
            // The results need not be whole numbers: 0.3/1 becomes 1/3.33…, which
            // GetReducedScalingFactors later truncates to 1/3.
            return scalingFactors;
        }

        public ScalingFactors<int> GetReducedScalingFactors(ScalingFactors<double> actualScalingFactor)
        {
            // Any pair whose reduction yields nothing keeps the int default of 0 in both fields.
            var calculatedScalingFactors = new ScalingFactors<int>();

            // The cast truncates toward zero, so 3.9 becomes 3 and 0.7 becomes 0.
            var posNumerator = (int)actualScalingFactor.posNumerator;
            var posDenominator = (int)actualScalingFactor.posDenominator;
            // Only a pair with both parts positive is handed to PrimeFactors, whose first two
            // returned elements become the numerator and denominator; a null or empty result
            // leaves both at 0.
            if (posNumerator > 0 && posDenominator > 0)
            {
                var primeFactors = new PrimeFactors();
                int[] reducedFactors = (int[]) primeFactors.GetReducedPrimeFactors(posNumerator, posDenominator);
                if (reducedFactors != null && reducedFactors.Length > 0)
                {
                    calculatedScalingFactors.posNumerator = reducedFactors[0];
                    calculatedScalingFactors.posDenominator = reducedFactors[1];
                }
            }
            else
            {
                // A zero or negative part skips reduction, and the truncated values are copied as
                // they are.
                calculatedScalingFactors.posNumerator = posNumerator;
                calculatedScalingFactors.posDenominator = posDenominator;
            }

            // Velocity and acceleration follow the same steps as position, each with its own
            // PrimeFactors instance.
            var velNumerator = (int)actualScalingFactor.velNumerator;
            var velDenominator = (int)actualScalingFactor.velDenominator;
            if (velNumerator > 0 && velDenominator > 0)
            {
                var primeFactors = new PrimeFactors();
                int[] reducedFactors = (int[])primeFactors.GetReducedPrimeFactors(velNumerator, velDenominator);
                if (reducedFactors != null && reducedFactors.Length > 0)
                {
                    calculatedScalingFactors.velNumerator = reducedFactors[0];
                    calculatedScalingFactors.velDenominator = reducedFactors[1];
                }
            }
            else
            {
                calculatedScalingFactors.velNumerator = velNumerator;
                calculatedScalingFactors.velDenominator = velDenominator;
            }

            var accNumerator = (int)actualScalingFactor.accNumerator;
            var accDenominator = (int)actualScalingFactor.accDenominator;
            if (accNumerator > 0 && accDenominator > 0)
            {
                var primeFactors = new PrimeFactors();
                int[] reducedFactors = (int[])primeFactors.GetReducedPrimeFactors(accNumerator, accDenominator);
                if (reducedFactors != null && reducedFactors.Length > 0)
                {
                    calculatedScalingFactors.accNumerator = reducedFactors[0];
                    calculatedScalingFactors.accDenominator = reducedFactors[1];
                }
            }
            else
            {
                calculatedScalingFactors.accNumerator = accNumerator;
                calculatedScalingFactors.accDenominator = accDenominator;
            }
            return calculatedScalingFactors;
        }
    }
}
