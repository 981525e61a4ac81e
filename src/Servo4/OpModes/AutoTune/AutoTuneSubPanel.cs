/*
 * Base panel for auto-tune operating modes that turns presses of the proceed zone's start button
 * into a call of PreCondition followed by OnStart, both handed to MethodStarter as one action.
 * Stop clicks go to OnStop, and subclasses supply all three hooks. Destroy detaches the start
 * handler before the base teardown.
 */
using Servo4CommandServices;
using Servo4GraphicControls.Button;

namespace Servo4.OpModes.AutoTune
{
    public class AutoTuneSubPanel : OpModePanel, IDownloadFinishedHandler
    {
        protected ButtonControl startButton;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Protected, so only subclasses can create the panel.
        /// </summary>
        protected AutoTuneSubPanel()
        {
            InitializeComponent();
        }

        public override void Destroy()
        {
            // The null check lets Destroy run before button initialization, or a second time,
            // without failing.
            if(null != startButton)
            {
            	startButton.button.Pressed -= OnStartPrivate;
                startButton = null;
            }
            base.Destroy();
        }

        public virtual void NotifyDownloadFinished(ParametersManager.Valorizations.Attributes.IAttribute localAttribute, bool downloadSuccessful) { }

        protected override void CompleteProceedButtonsInitialization()
        {
            base.CompleteProceedButtonsInitialization();
            startButton = proceedZone.GetButton(START_BUTTON_NAME);
            // Subscribed only after the base initialization has filled the proceed zone.
            startButton.button.Pressed += OnStartPrivate;
        }

        private void OnStartPrivate()
        {
            // Wrapping both calls in one action makes OnStart run only after PreCondition has
            // returned.
            Servo4utils.Services.MethodStarter.Start(new System.Action(() => 
            {
                PreCondition();
                OnStart();
            }));
        }
        
        protected virtual void PreCondition() {}

        protected virtual void OnStart() {}

        /// <summary>
        /// The default of true is passed back unchanged by StopButtonClicked.
        /// </summary>
        protected virtual bool OnStop() { return true; }
        
        protected override bool StopButtonClicked()
        {
            return OnStop();
        }
        
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
