/*
 * Shows a device's status as a zone with a title and one line of text. StatesPathToRegister
 * resolves two label states by path, hooks both to a single handler and returns the ones that
 * resolved; DestroyLayout removes those hooks. The handler joins both values as "main : current"
 * on the UI thread. Unlike the fault zone, it has no picture and no in-fault state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DeviceView.ControlPanel.BaseZone;
using DeviceView.ControlPanel.Common;
using GUILibraryInterfaces.Common;

namespace DeviceView.ControlPanel.ATVZones
{
    public class ATVStateZone : ZoneBase
    {
        public ATVStateZone()
        {

            InitializeComponent();


        }

        /// <summary>
        /// Free up handlers
        /// </summary>
        public override void DestroyLayout()
        {
            // Each label state is unhooked from NotifyCurrentStatusStateChanged when its path resolved.
            if (statusLabel != null)
                statusLabel.stateChanged -= new ZoneStateValueChangedHandler(NotifyCurrentStatusStateChanged);
            // A new delegate with the same target and method matches the one added at
            // registration, so this unhooks it.
            if (mainStatusLabel != null)
                mainStatusLabel.stateChanged -= new ZoneStateValueChangedHandler(NotifyCurrentStatusStateChanged);
        }


        /// <summary>
        /// Register states to the designer tool
        /// </summary>
        /// <returns></returns>
        protected override List<State> StatesPathToRegister()
        {
            // A path that does not resolve leaves its field null and is skipped, so the returned
            // list may be empty.
            List<State> states = new List<State>();

            // Current-status label, shown to the right of the separator.
            statusLabel = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentStatusLabel|ATB#command.label");
            if (statusLabel != null)
            {
                statusLabel.stateChanged += new ZoneStateValueChangedHandler(NotifyCurrentStatusStateChanged);
                states.Add(statusLabel);
            }

            // Main-status label, shown to the left of the separator. It shares the handler with
            // the current-status label, so a change to either one refreshes both halves.
            mainStatusLabel = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_StatusLabel|ATB#command.label");
            if (mainStatusLabel != null)
            {
                mainStatusLabel.stateChanged += new ZoneStateValueChangedHandler(NotifyCurrentStatusStateChanged);
                states.Add(mainStatusLabel);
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
        /// These are null until StatesPathToRegister runs, and they stay null when their path does
        /// not resolve.
        /// </summary>
        private State statusLabel, mainStatusLabel;

        public override void Initialize()
        {

        }


        public void NotifyCurrentStatusStateChanged(object sender)
        {
            // Either label state firing rebuilds the whole text from both values, for example
            // "Ready : Idle" built from mainStatusLabel "Ready" and statusLabel "Idle". It reads
            // whichever fields resolved. Called off the UI thread, it re-enters itself through
            // Invoke.
            if (this.InvokeRequired)
            {
                // Invoke waits until the UI thread has run the handler. The return keeps the
                // calling thread off textLabel.
                this.Invoke(new Action<object>(NotifyCurrentStatusStateChanged), new object[] { sender });
                return;
            }
            // A missing state contributes "", so when neither state resolved the text would be " :
            // ".
            textLabel.Text = (mainStatusLabel != null ? mainStatusLabel.value : "") + " : " + (statusLabel != null ? statusLabel.value : "");
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// controlsPanel fills row 1 of tableLayoutPanel, below the title bar, and holds textPanel
        /// with textLabel, the only control the handler updates.
        /// </summary>
        private System.Windows.Forms.Panel controlsPanel;
        private System.Windows.Forms.Label titleLabel;
        /// <summary>
        /// Holds only titleLabel, in column 1.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTitleBar;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel textPanel;
        private System.Windows.Forms.Label textLabel;

        /// <summary>
        /// Dispose code
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The base Dispose disposes the child controls; components is disposed only when it
            // has been set.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVStateZone));
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            controlsPanel = new System.Windows.Forms.Panel();
            textPanel = new System.Windows.Forms.Panel();
            textLabel = new System.Windows.Forms.Label();
            tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
            titleLabel = new System.Windows.Forms.Label();
            tableLayoutPanel.SuspendLayout();
            controlsPanel.SuspendLayout();
            textPanel.SuspendLayout();
            tableLayoutPanelTitleBar.SuspendLayout();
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
            tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
            // 
            // titleLabel
            // 
            resources.ApplyResources(titleLabel, "titleLabel");
            titleLabel.Name = "titleLabel";
            //
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tableLayoutPanel);
            this.Name = "ATVStateZone";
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
            this.ResumeLayout(false);
        }
        #endregion
    }

}
