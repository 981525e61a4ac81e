/*
 * Mirrors the acquisition configuration of the scope. Each attribute is looked up once in
 * LoadModel and its value cached in a field. For most of them a ValueChanged handler refreshes the
 * cache and raises a matching plain event. Run and KeepTrace can also be written, which pushes the
 * value straight into the model attribute, while LastErrorService and LastErrorMessage are not
 * cached at all but read from the model on every get.
 */
using System;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ScopeAcquisition
    {
        /// <summary>
        /// Each event starts with an empty delegate, so the handlers below can raise it without a
        /// null check even when nothing is subscribed.
        /// </summary>
        public event EventHandler RemainingTimeChange = delegate { };
        public event EventHandler StatusChange = delegate { };
        public event EventHandler StartEnableChange = delegate { };
        public event EventHandler StopEnableChange = delegate { };
        public event EventHandler RunChange = delegate { };
        public event EventHandler ScopeStateCurrentChanged = delegate { };

        private readonly IConfiguration scopeAcquisitionConfig;
		private bool keepTrace;
        private BooleanAttribute modelKeepTrace;
        private StringAttribute modelLastErrorMessage;
        private StringAttribute modelLastErrorService;
        private DoubleAttribute modelRemainingTime;
        private BooleanAttribute modelRun;
        private Int32EnumAttribute modelScopeStateCurrent;
        private BooleanAttribute modelStartEnable;
        private StringAttribute modelStatus;
        private BooleanAttribute modelStopEnable;
        private double remainingTime;
        private Boolean run;
        private ScopeStates scopeStateCurrent;
        private Boolean startEnable;
        private string status;
        private Boolean stopEnable;

        public ScopeAcquisition(IConfiguration scopeAcquisitionConfig)
        {
            this.scopeAcquisitionConfig = scopeAcquisitionConfig;
            // Default used when the configuration has no WindowPoints attribute. LoadModel
            // overwrites it otherwise, so it has to be set before that call.
            WindowPoints = 180.0;
            LoadModel();
        }

        public bool Run { 
            get { return run; }
            set
            {
                // Both the cache and the model attribute are updated; if the attribute then
                // reports a change, modelRun_ValueChanged reads the same value back.
                run = value;
                modelRun.Value = run;
            }
        }

        public double RemainingTime { get { return remainingTime; } }

        public bool KeepTrace
        {
            get { return keepTrace; }
            set
            {
                // KeepTrace has no ValueChanged subscription, so a change made elsewhere in the
                // model does not reach this cached field.
                keepTrace = value;
                modelKeepTrace.Value = keepTrace;
            }
        }

        public bool StartEnable { get { return startEnable; } }

        public bool StopEnable { get { return stopEnable; }}

        public string Status
        {
            get { return status; }
        }

        public string LastErrorService
        {
            // Read from the attribute on every call, so it is current without any event.
            get { return modelLastErrorService.Value; }
        }

        public string LastErrorMessage
        {
            get { return modelLastErrorMessage.Value; }
        }

        public ScopeStates ScopeStateCurrent {
            get { return scopeStateCurrent; }
        }

        public double WindowPoints { get; set; }

        private void LoadModel()
        {
            // Required attributes are cast directly, so a missing or differently typed attribute
            // makes construction fail. Each cache is filled before its handler is attached.
            modelRun = (BooleanAttribute) scopeAcquisitionConfig.GetAttribute("Run");
            run = modelRun.Value;
            modelRun.ValueChanged += modelRun_ValueChanged;

            modelRemainingTime = (DoubleAttribute) scopeAcquisitionConfig.GetAttribute("RemainingRecordingTime");
            remainingTime = modelRemainingTime.Value;
            modelRemainingTime.ValueChanged += modelRemainingTime_ValueChanged;

            modelKeepTrace = (BooleanAttribute) scopeAcquisitionConfig.GetAttribute("KeepTraceActivated");
            // Only the initial value is read and no handler is attached.
            keepTrace = modelKeepTrace.Value;

            modelStartEnable = (BooleanAttribute) scopeAcquisitionConfig.GetAttribute("StartEnable");
            startEnable = modelStartEnable.Value;
            modelStartEnable.ValueChanged += modelStartEnable_ValueChanged;

            modelStopEnable = (BooleanAttribute) scopeAcquisitionConfig.GetAttribute("StopEnable");
            stopEnable = modelStopEnable.Value;
            modelStopEnable.ValueChanged += modelStopEnable_ValueChanged;

            modelStatus = (StringAttribute) scopeAcquisitionConfig.GetAttribute("Status");
            status = modelStatus.Value;
            modelStatus.ValueChanged += modelStatus_ValueChanged;

            modelLastErrorMessage = (StringAttribute) scopeAcquisitionConfig.GetAttribute("LastErrorMessage");
            modelLastErrorService = (StringAttribute) scopeAcquisitionConfig.GetAttribute("LastErrorService");

            // ScopeStateCurrent is optional. Because `as` is used, an absent or non-Int32Enum
            // attribute leaves the state at its default value and attaches no handler.
            modelScopeStateCurrent = scopeAcquisitionConfig.GetAttribute("ScopeStateCurrent") as Int32EnumAttribute;
            if (modelScopeStateCurrent != null) {
                scopeStateCurrent = (ScopeStates)modelScopeStateCurrent.AsObject();
                modelScopeStateCurrent.ValueChanged += modelScopeStateCurrent_ValueChanged;
            }

            // WindowPoints is optional too: a null attribute casts to null and the 180.0 default
            // stays.
            var modelWindowPoints =
                (DoubleAttribute) scopeAcquisitionConfig.GetAttribute("WindowPoints");
            if (modelWindowPoints != null)
            {
                WindowPoints = modelWindowPoints.Value;
            }
        }

        private void modelScopeStateCurrent_ValueChanged(object sender, IAttribute attribute)
        {
            // The new value comes from the attribute argument, while the other handlers re-read
            // their stored attribute field.
            scopeStateCurrent = (ScopeStates)attribute.AsObject();
            ScopeStateCurrentChanged(this, EventArgs.Empty);
        }

        private void modelRun_ValueChanged(object sender, IAttribute attribute)
        {
            run = modelRun.Value;
            RunChange(this, EventArgs.Empty);
        }
		
        private void modelStatus_ValueChanged(object sender, IAttribute attribute)
        {
            status = modelStatus.Value;
            StatusChange(this, EventArgs.Empty);
        }

        private void modelStopEnable_ValueChanged(object sender, IAttribute attribute)
        {
            stopEnable = modelStopEnable.Value;
            StopEnableChange(this, EventArgs.Empty);
        }

        private void modelStartEnable_ValueChanged(object sender, IAttribute attribute)
        {
            startEnable = modelStartEnable.Value;
            StartEnableChange(this, EventArgs.Empty);
        }

        private void modelRemainingTime_ValueChanged(object sender, IAttribute attribute)
        {
            remainingTime = modelRemainingTime.Value;
            RemainingTimeChange(this, EventArgs.Empty);
        }
    }
}
