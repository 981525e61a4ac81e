/*
 * Shows a device's fault state as a zone with a text line and a colored light.
 * StatesPathToRegister resolves three states by path, hooks a handler to each one that resolves
 * and returns those states; DestroyLayout later removes the same hooks. The two label states both
 * drive the text, which joins their values as "main : current". The in-fault state switches the
 * title picture between an orange and a green light. Both handlers move to the UI thread with
 * Invoke before they touch any control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DeviceView.ControlPanel.BaseZone;
using DeviceView.ControlPanel.Common;
using GUILibraryInterfaces.Common;

namespace DeviceView.ControlPanel.ATVZones
{
    public class ATVFaultZone : ZoneBase
    {
        /// <summary>
        /// Dispose code
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The base Dispose disposes the child controls held in Controls; components is
            // disposed only when it has been set.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVFaultZone));
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            controlsPanel = new System.Windows.Forms.Panel();
            textPanel = new System.Windows.Forms.Panel();
            textLabel = new System.Windows.Forms.Label();
            tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
            titleLabel = new System.Windows.Forms.Label();
            titlePicturePanel = new System.Windows.Forms.Panel();
            titlePictureBox = new System.Windows.Forms.PictureBox();
            tableLayoutPanel.SuspendLayout();
            controlsPanel.SuspendLayout();
            textPanel.SuspendLayout();
            tableLayoutPanelTitleBar.SuspendLayout();
            titlePicturePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(titlePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
            tableLayoutPanel.Controls.Add(controlsPanel, 0, 1);
            tableLayoutPanel.Controls.Add(tableLayoutPanelTitleBar, 0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // controlsPanel
            // 
            controlsPanel.Controls.Add(textPanel);
            resources.ApplyResources(controlsPanel, "controlsPanel");
            controlsPanel.Name = "controlsPanel";
            // 
            // textPanel
            // 
            textPanel.Controls.Add(textLabel);
            resources.ApplyResources(textPanel, "textPanel");
            textPanel.Name = "textPanel";
            // 
            // textLabel
            // 
            resources.ApplyResources(textLabel, "textLabel");
            textLabel.Name = "textLabel";
           
            //
            // tableLayoutPanelTitleBar
            // 
            resources.ApplyResources(tableLayoutPanelTitleBar, "tableLayoutPanelTitleBar");
            tableLayoutPanelTitleBar.Controls.Add(titleLabel, 1, 0);
            tableLayoutPanelTitleBar.Controls.Add(titlePicturePanel, 0, 0);
            tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
            // 
            // titleLabel
            // 
            resources.ApplyResources(titleLabel, "titleLabel");
            titleLabel.Name = "titleLabel";
            // 
            // titlePicturePanel
            // 
            titlePicturePanel.Controls.Add(titlePictureBox);
            resources.ApplyResources(titlePicturePanel, "titlePicturePanel");
            titlePicturePanel.Name = "titlePicturePanel";
            // 
            // titlePictureBox
            // 
            resources.ApplyResources(titlePictureBox, "titlePictureBox");
            titlePictureBox.Name = "titlePictureBox";
            titlePictureBox.TabStop = false;
            //
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tableLayoutPanel);
            this.Name = "ATVFaultZone";
            PSBackColor.AttributeName = "";
            PSBackColor.AttributeType = "";
            PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            PSVisible.AttributeName = "";
            PSVisible.AttributeType = "";
            PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            tableLayoutPanel.ResumeLayout(false);
            controlsPanel.ResumeLayout(false);
            textPanel.ResumeLayout(false);
            tableLayoutPanelTitleBar.ResumeLayout(false);
            titlePicturePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(titlePictureBox)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        public ATVFaultZone()
        {

            // Only the controls are built here and no state is resolved, so the label keeps its
            // resource text until the first state change arrives.
            InitializeComponent();


        }

        /// <summary>
        /// Free up handlers
        /// </summary>
        public override void DestroyLayout()
        {
            // faultLabel, mainFaultLabel and isInFault are unhooked here when they were resolved
            // in StatesPathToRegister.
            if (faultLabel != null)
                faultLabel.stateChanged -= new ZoneStateValueChangedHandler(NotifyCurrentFaultStateChanged);
            // A new delegate with the same target and method is equal to the one added at
            // registration, so this removes that hook.
            if (mainFaultLabel != null)
                mainFaultLabel.stateChanged -= new ZoneStateValueChangedHandler(NotifyCurrentFaultStateChanged);
            if (isInFault != null)
                isInFault.stateChanged -= new ZoneStateValueChangedHandler(NotifyIsInFaultStateChanged);
        }

        /// <summary>
        /// Register states to the designer tool
        /// </summary>
        /// <returns></returns>
        protected override List<State> StatesPathToRegister()
        {
            // A path that does not resolve leaves its field null, gets no handler and is not
            // added, so the list holds between zero and three states.
            List<State> states = new List<State>();

            // Current-fault label, shown to the right of the separator.
            faultLabel = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentFaultLabel|ATB#command.label");
            if (faultLabel != null)
            {
                faultLabel.stateChanged += new ZoneStateValueChangedHandler(NotifyCurrentFaultStateChanged);
                states.Add(faultLabel);
            }

            // Main-fault label, shown to the left of the separator. It shares the handler with the
            // current-fault label, so a change to either one refreshes both halves.
            mainFaultLabel = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_FaultLabel|ATB#command.label");
            if (mainFaultLabel != null)
            {
                mainFaultLabel.stateChanged += new ZoneStateValueChangedHandler(NotifyCurrentFaultStateChanged);
                states.Add(mainFaultLabel);
            }

            // Its value string selects the light image in NotifyIsInFaultStateChanged.
            isInFault = RetreiveStateFromPath("MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value");
            if (isInFault != null)
            {
                isInFault.stateChanged += new ZoneStateValueChangedHandler(NotifyIsInFaultStateChanged);
                states.Add(isInFault);
            }

            return states;
        }

        /// <summary>
        /// Register commands to the designer tool
        /// </summary>
        /// <returns></returns>
        protected override List<Command> CommandsPathToRegister()
        {
            // This zone only displays values and registers no commands.
            return null;
        }

        
        /// <summary>
        /// These stay null until StatesPathToRegister assigns them, and they remain null for any
        /// path that did not resolve.
        /// </summary>
        private State faultLabel, mainFaultLabel, isInFault;

        public override void Initialize()
        {

        }


        public void NotifyCurrentFaultStateChanged(object sender)
        {
            // Both label states fire this handler, so the text is rebuilt from both values on
            // either change. Like the fault-light handler, it re-enters itself through Invoke when
            // called off the UI thread.
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run the handler. The
                // return keeps the calling thread from setting textLabel itself.
                this.Invoke(new Action<object>(NotifyCurrentFaultStateChanged), new object[] { sender });
                return;
            }
            // A null value joins as an empty string, so when only the main label resolved with
            // "Overload", the text is "Overload : ".
            textLabel.Text = (mainFaultLabel != null ? mainFaultLabel.value : null) + " : " + (faultLabel != null ? faultLabel.value : null);
        }

        private delegate void NotifyIsInFaultStateChangedDelegate(object sender);

        /// <summary>
        /// Makes the same UI-thread hop as the text handler, but through a named delegate instead
        /// of Action.
        /// </summary>
        public void NotifyIsInFaultStateChanged(object sender)
        {
            if (this.InvokeRequired)
            {
                NotifyIsInFaultStateChangedDelegate d = new NotifyIsInFaultStateChangedDelegate(NotifyIsInFaultStateChanged);
                this.Invoke(d, new object[] { sender });
            }
            else
            {

                // The comparison with bool.TrueString ("True") is case-sensitive. Only that exact
                // string shows the orange light; "true", "False", an empty string or null show
                // green.
                this.titlePictureBox.Image = isInFault.value == bool.TrueString ? Properties.Resources.OrangeLight : Properties.Resources.GreenLight;
            }

        }

        #region WINDOWS DISGNER GENERATED CODE
        /// <summary>
        /// controlsPanel sits in row 1 of tableLayoutPanel, below the title bar in row 0, and holds
        /// textPanel, which in turn holds textLabel.
        /// </summary>
        private System.Windows.Forms.Panel controlsPanel;
        private System.Windows.Forms.Label titleLabel;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTitleBar;
        /// <summary>
        /// NotifyIsInFaultStateChanged replaces this image at run time; until the first in-fault
        /// change, the picture comes from resources.
        /// </summary>
        private System.Windows.Forms.PictureBox titlePictureBox;
        private System.Windows.Forms.Panel titlePicturePanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel textPanel;
        private System.Windows.Forms.Label textLabel;
#endregion
    }
}
