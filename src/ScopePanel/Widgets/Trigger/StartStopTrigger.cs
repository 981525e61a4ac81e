/*
 * Hosts a pair of TriggerControl editors, one for the start trigger and one for the stop trigger,
 * each placed in its own group box inside a table. The owner feeds in shared lists of supported
 * trigger types, filters and delays, and each setter pushes them to both editors. Per-side
 * parameters, delays and filters are set through the wrapping properties. Delay, filter and data
 * changes raised by either editor are re-raised from this control tagged with StartStop.Start or
 * StartStop.Stop, and they are dropped while IsLoading is true. Selecting one editor deselects the
 * other, and SelectedTrigger reports the active side.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

//Internal Libraries
using ArchitectureLayer.Architecture;
using ScopeGUI;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using GUILibraryInterfaces.Architecture;
using System.Drawing;
using System.Globalization;
using ScopeGUI.Services;

namespace ScopePanel.Widgets.Trigger
{
    [ToolboxItem(false)]
    public sealed class StartStopTrigger : UserControl, IUICulture
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox grpStart;
        private System.Windows.Forms.GroupBox grpStop;
        private TriggerControl startTrigger;
        private TriggerControl stopTrigger;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Constructor
        /// </summary>
        public StartStopTrigger(IKernel kernel,TriggerParameterInfo startParameter, TriggerParameterInfo stopParameter, DeviceScopeAttributeMapping scopeAttributeMapping, ScopeParameterManagerService parameterManagerService)
        {
            InitializeComponent();

            // The fields are filled before the editors are built, because the editor constructors
            // below are handed these fields as their parameter objects.
            startTriggerParameter = startParameter;
            stopTriggerParameter = stopParameter;


            // Instantiate the Start and Stop Trigger Controls
            startTrigger = new TriggerControl(kernel,startTriggerParameter,scopeAttributeMapping,parameterManagerService);
            stopTrigger = new TriggerControl(kernel, stopTriggerParameter, scopeAttributeMapping, parameterManagerService);

            #region Design
            // The name startTrigger is what Trigger_TriggerSelectedEvent compares against to tell
            // the two editors apart, so it must not change without updating that check.
            startTrigger.Name = "startTrigger";
            startTrigger.Dock = DockStyle.Fill;
            // Both editors start in the standard view with no condition line or condition panel,
            // and the start editor is the one initially selected.
            startTrigger.TrigView = TriggerType.Standard;
            startTrigger.IsSelected = true;
            startTrigger.DrawConditionLine = false;
            startTrigger.ShowConditionPanel = false;

            stopTrigger.Name = "stopTrigger";
            stopTrigger.Dock = DockStyle.Fill;
            stopTrigger.TrigView = TriggerType.Standard;
            stopTrigger.IsSelected = false;
            stopTrigger.DrawConditionLine = false;
            stopTrigger.ShowConditionPanel = false;
            #endregion Design

            // grpStart and grpStop are created by InitializeComponent, so this must run after it.
            grpStart.Controls.Add(startTrigger);
            grpStop.Controls.Add(stopTrigger);

            startTrigger.IsSelected = true;

            // Both editors get the same attribute mapping, both through their constructors and
            // through this property.
            startTrigger.ScopeAttributeMapping = scopeAttributeMapping;
            stopTrigger.ScopeAttributeMapping = scopeAttributeMapping;

            #region Event Subscription
            // Both editors share one selection handler that identifies the sender by name, while
            // data, delay and filter events get separate start and stop handlers so each can stamp
            // its own side.
            startTrigger.TriggerSelected += new EventHandler(Trigger_TriggerSelectedEvent);
            stopTrigger.TriggerSelected += new EventHandler(Trigger_TriggerSelectedEvent);

            startTrigger.TriggerDataChanged += new EventHandler<TriggerInfoUpdatedEventArgs>(startTrigger_TriggerDataChanged);
            stopTrigger.TriggerDataChanged += new EventHandler<TriggerInfoUpdatedEventArgs>(stopTrigger_TriggerDataChanged);

            startTrigger.TriggerControlDelayChanged += new EventHandler(startTrigger_TriggerControlDelayChanged);
            stopTrigger.TriggerControlDelayChanged += new EventHandler(stopTrigger_TriggerControlDelayChanged);
            startTrigger.TriggerControlFilterChanged += new EventHandler(startTrigger_TriggerControlFilterChanged);
            stopTrigger.TriggerControlFilterChanged += new EventHandler(stopTrigger_TriggerControlFilterChanged);
            #endregion
        }

        private void stopTrigger_TriggerControlDelayChanged(object sender, EventArgs e)
        {
            // Events during a parameter load are swallowed so that values pushed into the editor
            // are not reported back as user changes. TriggerDelayChanged starts with an empty
            // delegate, so it can be invoked without a null check.
            if (IsLoading) return;
            TriggerDelayChanged(stopTrigger, new TriggerDelayEventArgs(StartStop.Stop, stopTrigger.SelectedDelay));
        }

        private void startTrigger_TriggerControlDelayChanged(object sender, EventArgs e)
        {
            if (IsLoading) return;
            TriggerDelayChanged(startTrigger, new TriggerDelayEventArgs(StartStop.Start, startTrigger.SelectedDelay));
        }

        private void stopTrigger_TriggerControlFilterChanged(object sender, EventArgs e)
        {
            // Follows the same pattern as the delay handlers: it is skipped while loading, and
            // otherwise it is raised from the stop editor with its current filter value.
            if (IsLoading) return;
            TriggerFilterChanged(stopTrigger, new TriggerFilterEventArgs(StartStop.Stop, stopTrigger.SelectedFilter));
        }

        private void startTrigger_TriggerControlFilterChanged(object sender, EventArgs e)
        {
            if (IsLoading) return;
            TriggerFilterChanged(startTrigger, new TriggerFilterEventArgs(StartStop.Start, startTrigger.SelectedFilter));
        }        

        /// <summary>
        /// Event of Delay Change
        /// </summary>
        public event EventHandler<TriggerDelayEventArgs> TriggerDelayChanged = delegate
        { };

        /// <summary>
        /// Event of Delay Filter
        /// </summary>
        public event EventHandler<TriggerFilterEventArgs> TriggerFilterChanged = delegate
        { };

        public List<EnumDataObject> SupportedTriggerType
        {
            set 
            {
                // The same list reference is stored here and handed to both editors, so both offer
                // an identical set of trigger types.
                supportedTriggerType = value;
                #region update Start
               startTrigger.SupportedTriggerTypes = supportedTriggerType;
               stopTrigger.SupportedTriggerTypes = supportedTriggerType;
                #endregion
            }
            get { return supportedTriggerType; }
        }
        public List<RateDuration> SupportedTriggerFilter
        {
            set
            {
                // Filter and delay lists are shared between the two editors in the same way as
                // trigger types.
                supportedTriggerFilter = value;
                #region update Start
                startTrigger.SupportedTriggerFilter = supportedTriggerFilter;
                stopTrigger.SupportedTriggerFilter = supportedTriggerFilter;
                #endregion
            }
            get { return supportedTriggerFilter; }
        }
        public List<RateDuration> SupportedTriggerDelay
        {
            set
            {
                supportedTriggerDelay = value;
                #region update Start
                startTrigger.SupportedTriggerDelay = supportedTriggerDelay;
                stopTrigger.SupportedTriggerDelay = supportedTriggerDelay;
                #endregion
            }
            get { return supportedTriggerDelay; }
        }

        /// <summary>
        /// Get Start Trigger Control
        /// </summary>
        public TriggerControl StartTriggerControl
        {
            // Exposes the editors directly, so callers can reach members that are not wrapped by
            // this control.
            get { return startTrigger; }
        }

        /// <summary>
        /// Get Stop Trigger Control
        /// </summary>
        public TriggerControl StopTriggerControl
        {
            get { return stopTrigger; }
        }

        /// <summary>
        /// These fields hold the parameters given to the constructor or the setters below; the
        /// getters return these fields rather than reading back from the editors.
        /// </summary>
        TriggerParameterInfo startTriggerParameter = null;
        TriggerParameterInfo stopTriggerParameter = null;

        /// <summary>
        /// The value received here will set the start
        /// parameters
        /// </summary>
        public TriggerParameterInfo StartTriggerParameter
        {
            set
            {
                startTriggerParameter = value;
                // A null value is stored but not forwarded, so the start editor keeps whatever
                // parameter it had before.
                if (startTriggerParameter != null)
                {
                    startTrigger.TriggerParameter = startTriggerParameter;
                }
            }
            get { return startTriggerParameter; }
        }

        /// <summary>
        /// The value received here will set the stop
        /// parameters
        /// </summary>
        public TriggerParameterInfo StopTriggerParameter
        {
            set
            {
                stopTriggerParameter = value;
                if (stopTriggerParameter != null)
                {
                    // Unlike the start setter, assigning a stop parameter also forces the stop
                    // editor back to the standard view.
                    stopTrigger.TriggerParameter = stopTriggerParameter;
                    stopTrigger.TrigView = TriggerType.Standard;
                }
            }
            get { return stopTriggerParameter; }
        }


        bool isLoading = false;
        public bool IsLoading//In loading parameter
        {
            get { return isLoading; }
            set
            {
                // The flag is mirrored into both editors, and every delay, filter and data handler
                // in this class checks it, so the owner sets it true before loading values and
                // false afterwards.
                isLoading = value;
                startTrigger.IsLoading = isLoading;
                stopTrigger.IsLoading = isLoading;
            }
        }

        List<RateDuration> supportedTriggerDelay;
        List<RateDuration> supportedTriggerFilter;
        /// <summary>
        /// These are the backing fields for the Supported* properties; they stay null until the
        /// owner assigns them, and the getters return them as stored.
        /// </summary>
        List<EnumDataObject> supportedTriggerType;

        /// <summary>
        /// To get the value of trigger type
        /// </summary>
        public StartStop SelectedTrigger
        {
            get
            {
                // Only the start editor's flag is read, so the answer is Stop whenever start is
                // not selected, even if the stop editor is not selected either.
                if (!startTrigger.IsSelected)
                {
                    return StartStop.Stop;
                }
                else
                {
                    return StartStop.Start;
                }
            }
        }
        
        /// <summary>
        /// Double value of stop trigger delay and holdoff
        /// </summary>
        public double SelectedStopDelay
        {
            set
            {
                // Each of these wrappers ignores the set and returns 0 from the get when its
                // editor is missing.
                if (stopTrigger != null)
                    stopTrigger.SelectedDelay = value;
            }
            get
            {
                if (stopTrigger != null)
                    return stopTrigger.SelectedDelay;
                return 0;
            }
        }

        /// <summary>
        /// Double value of start trigger filter
        /// </summary>
        public double SelectedStartFilter
        {
            set
            {
                if (startTrigger != null)
                    startTrigger.SelectedFilter = value;
            }
            get
            {
                if (startTrigger != null)
                    return startTrigger.SelectedFilter;
                return 0;
            }
        }

        /// <summary>
        /// Double value of stop trigger filter
        /// </summary>
        public double SelectedStopFilter
        {
            set
            {
                if (stopTrigger != null)
                    stopTrigger.SelectedFilter = value;
            }
            get
            {
                if (stopTrigger != null)
                    return stopTrigger.SelectedFilter;
                return 0;
            }
        }

        /// <summary>
        /// Double value of start trigger delay and holdoff
        /// </summary>
        public double SelectedStartDelay
        {
            set
            {
                if (startTrigger != null)
                {
                    startTrigger.SelectedDelay = value;
                }
            }
            get
            {
                if (startTrigger != null)
                {
                    return startTrigger.SelectedDelay;
                }
                return 0;
            }
        }


        /// <summary>
        /// Event of Data Change
        /// </summary>
        public event EventHandler<TriggerInfoUpdatedEventArgs> TriggerDataChanged;

        #region Trigger Data Change
        private void stopTrigger_TriggerDataChanged(object sender, TriggerInfoUpdatedEventArgs e)
        {
            if (IsLoading) return;
            // TriggerDataChanged has no default handler, so it is checked for subscribers. The
            // editor's own event args object is relabelled with the side and then passed on with
            // this control as sender.
            if (TriggerDataChanged != null)
            {
                e.Type = StartStop.Stop;
                TriggerDataChanged(this, e);

            }
        }

        private void startTrigger_TriggerDataChanged(object sender, TriggerInfoUpdatedEventArgs e)
        {
            if (IsLoading) return;
            if (TriggerDataChanged != null)
            {
                e.Type = StartStop.Start;
                TriggerDataChanged(this, e);
            }
        }
        #endregion

        #region Trigger Enabled
        void Trigger_TriggerEnabled(object sender, EventArgs e)
        {
            TriggerControl tc = sender as TriggerControl;
            if (tc != null)
            {
                if (tc.Name.Equals("Start"))
                {
                    stopTrigger.Enable = tc.Enable;
                }
                else
                    startTrigger.Enable = tc.Enable;
            }
        }
        #endregion
        
        #region Trigger Selection Changed
        void Trigger_TriggerSelectedEvent(object sender, EventArgs e)
        {
            TriggerControl tc = sender as TriggerControl;
            if (tc != null)
            {
                // Any sender not named startTrigger is treated as the stop editor, and the two
                // IsSelected flags are always set opposite, which keeps exactly one side selected.
                if (tc.Name.Equals("startTrigger"))//Start is selected
                {
                    startTrigger.IsSelected = true;
                    stopTrigger.IsSelected = false;
                }
                else
                {
                    startTrigger.IsSelected = false;
                    stopTrigger.IsSelected = true;
                }
            }
        }
        #endregion        

        #region IUICulture Members

        public void ChangeUICulture(CultureInfo newCulture)
        {
            // Top-level controls get their resources by Name and also update themselves if they
            // implement IUICulture. ChangeCulture then handles everything beneath them, and the
            // control's own "$this" resources are applied last.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
            foreach (Control control1 in this.Controls)
            {
                resources.ApplyResources(control1, control1.Name, newCulture);
                if (control1 is IUICulture)
                {
                    ((IUICulture)control1).ChangeUICulture(newCulture);
                }
                ChangeCulture(control1, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
        }

        private void ChangeCulture(Control control1, System.ComponentModel.ComponentResourceManager resources, CultureInfo newCulture)
        {
            foreach (Control c in control1.Controls)
            {
                // Nested IUICulture controls update themselves instead of taking resources from
                // this control's resource file. Other controls get resources by Name, and any
                // exception from that lookup is discarded so the walk carries on. Recursion
                // continues into every child either way.
                if (c is IUICulture)
                {
                    ((IUICulture)c).ChangeUICulture(newCulture);
                }
                else
                {
                    try
                    {
                        resources.ApplyResources(c, c.Name, newCulture);
                    }
                    catch
                    {
                    }
                }
                ChangeCulture(c, resources, newCulture);
            }
        }

        public void SuspendUI()
        {
            this.SuspendLayout();
        }

        /// <summary>
        /// ResumeLayout with no argument performs any layout deferred since SuspendUI.
        /// </summary>
        public void ResumeUI()
        {
            this.ResumeLayout();
        }

        #endregion IUICulture Members


        public void LoadParameterInfo()
        {
            // Asks the start editor, then the stop editor, to load their parameter information.
            startTrigger.LoadParameterInfo();
            stopTrigger.LoadParameterInfo();
        }        

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the two group boxes and places grpStart in row 0 and grpStop in row 1, column 0,
        /// of the table; the trigger editors are added to the groups later by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartStopTrigger));
            this.grpStart = new System.Windows.Forms.GroupBox();
            this.grpStop = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpStart
            // 
            resources.ApplyResources(this.grpStart, "grpStart");
            this.grpStart.Name = "grpStart";
            this.grpStart.TabStop = false;
            // 
            // grpStop
            // 
            resources.ApplyResources(this.grpStop, "grpStop");
            this.grpStop.Name = "grpStop";
            this.grpStop.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.grpStart, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpStop, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // StartStopTrigger
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "StartStopTrigger";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
