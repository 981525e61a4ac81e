/*
 * Hosts a message zone docked on the right and, when the owning device has a sub-device keyed
 * "Drive", a drive command panel that fills the rest of the space. The framework first sets
 * ARCHITECTURE_ELEMENT_OWNER through SetPropertyValue and then calls BuildLayout, which
 * initializes the message zone and loads the drive panel. Later, TOPOLOGY_UPDATE values load or
 * unload that panel, and LOG_ERROR values go to the message zone, both only while the layout is
 * built. DestroyLayout tears everything down in reverse order, control changes are marshalled to
 * the UI thread, and each load or resize recomputes how wide the message zone may grow.
 */
using System;
using GUILibraryInterfaces.FunctionalPanel;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using System.Windows.Forms;
using Servo4.Messages;
using System.ComponentModel;
using GUIManager;

namespace Servo4
{
    public class Servo4SystemCommandPanel : FunctionalPanel
    {
        // ########## Constants
        private const string DRIVE_ID = "Drive";
        // ########## Dynamic tag des properties
        private const string TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY = "TOPOLOGY_UPDATE";
        private const string TOPOLOGY_UPDATE_LOAD_DRIVE = "LoadDrive";
        private const string TOPOLOGY_UPDATE_UNLOAD_DRIVE = "UnloadDrive";
        // ############################


        private FunctionalPanel commandPanel;
        /// <summary>
        /// Kept so that a drive panel loaded later by a topology update is built with the same
        /// context as this panel.
        /// </summary>
        private string commandPanelContext;
        /// <summary>
        /// Set by BuildLayout and cleared by DestroyLayout; property updates that touch child
        /// panels are ignored while it is false.
        /// </summary>
        private Boolean systemCommandPanelBuilt = false;
        private MessagesZone messagesZone;
        private SystemDeviceBrick systemDevice;

        private IContainer components;
 
        public Servo4SystemCommandPanel()
        {
            this.InitializeComponent();
        }

        #region IPanel Implementation
        // Invoqué par le Framework lorsque le Panel Principal a chargé son Layout. Utilisez cette méthode pour charger vos panels additionnels (ou visibles dynamiquement) 
        public override void BuildLayout(string context)
        {
            this.commandPanelContext = context;
            base.BuildLayout(commandPanelContext);
            this.systemCommandPanelBuilt = true;

            this.LoadMessagesZone();

            // The drive panel is loaded only when the owner device has a Drive sub-device;
            // otherwise the message zone stands alone and gets no drive.
            if (systemDevice.SubDevices.ContainsKey(DRIVE_ID))
            {
                this.LoadDriveCommandPanel();
                this.messagesZone.SetDrive(this.systemDevice.SubDevices[DRIVE_ID]);
            }

        }

        // Invoqué par le Framework juste avant de détruire le Panel Principal et tous ses panels rattachés. Utilisez cette méthode pour disposer ou libérer vos ressources de votre panel principal
        public override void DestroyLayout()
        {
            // Teardown runs drive panel, then message zone, then base layout, which is
            // BuildLayout's order reversed.
            this.UnloadDriveCommandPanel();

            this.UnloadMessagesZone();
            
            base.DestroyLayout();
            this.systemCommandPanelBuilt = false;
        }
        #endregion

        #region <ObjectPropertyAdapter> Implementation
        // Invoqué par le Framework pour définir une valeur à une propriété dynamiquement
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // The base implementation runs first for every property; the checks below only add
            // behaviour for specific names.
            base.SetPropertyValue(propertyName, propertyValue);

            // Appelé pour la 1ère fois, il s'agît de la propriété de Type : DD.SysDev.Architecture.SystemDeviceBrick
            if (propertyName.Equals("ARCHITECTURE_ELEMENT_OWNER"))
            {
                // Becomes null if the value is not a SystemDeviceBrick; BuildLayout and
                // LoadDriveCommandPanel both read this field.
                systemDevice = propertyValue as SystemDeviceBrick;
            }

            // Dynamic properties
            if (propertyName.Equals(TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY))
            {
                string topologyUpdate = propertyValue as string;

                if (topologyUpdate == TOPOLOGY_UPDATE_LOAD_DRIVE)
                {
                    // Before BuildLayout the update is dropped, but BuildLayout checks for the
                    // Drive sub-device itself, so a drive present at build time is still loaded.
                    if (this.systemCommandPanelBuilt)
                    {
                        this.LoadDriveCommandPanel();
                        this.messagesZone.SetDrive(this.systemDevice.SubDevices[DRIVE_ID]);
                    }
                }
                else if (topologyUpdate == TOPOLOGY_UPDATE_UNLOAD_DRIVE)
                {
                    if (this.systemCommandPanelBuilt)
                    {
                        this.UnloadDriveCommandPanel();
                        // Mirrors the load branch, which hands the Drive sub-device to the message
                        // zone.
                        this.messagesZone.SetDrive(null);
                    }
                }
            }

            // Appelé par le FDT lorsqu'il loggue une erreur
            if (propertyName == "LOG_ERROR" && this.systemCommandPanelBuilt)
            {
                string errorMessage = propertyValue as string;
                this.messagesZone.LogError(errorMessage);
            }

        }
        #endregion

        #region Events capture & Treatment

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A new panel width changes the space left for the message zone, so its maximum width
            // is recomputed.
            ApplyMessagesZoneMaximumWidth();
        } 
        #endregion


        #region Private Methods

        /// <summary>
        /// Calls from another thread are reissued on the UI thread through Invoke, which waits
        /// until the removal has run.
        /// </summary>
        protected void RemoveFromControls(Control.ControlCollection controls, Control control)
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action<Control.ControlCollection, Control>(this.RemoveFromControls), new object[] { controls, control });
            }
            else
            {
                controls.Remove(control);
            }
        }

        private void AddToControls(Control.ControlCollection controls, Control control)
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action<Control.ControlCollection, Control>(this.AddToControls), new object[] { controls, control });
            }
            else
            {
                controls.Add(control);
            }
        }

        /// <summary>
        /// The message zone may use the panel width minus the width the drive panel reserves
        /// through its SafetyWidth property, and nothing is reserved without a drive panel. For
        /// example, a width of 1500 with SafetyWidth 400 gives 1100, and a missing SafetyWidth
        /// falls back to 1000, giving 500.
        /// </summary>
        private void ApplyMessagesZoneMaximumWidth()
        {
            if (this.messagesZone != null)
            {
                var hookWidth = 0;
                if (this.commandPanel != null)
                {
                    // The value is unboxed as Int32, so SafetyWidth must hold an int when it is
                    // set.
                    hookWidth = (Int32)(this.commandPanel.GetPropertyValue("SafetyWidth") ?? 1000);
                }

                this.messagesZone.MaximumWidth = this.Width - hookWidth;
            }
        }

        private void LoadDriveCommandPanel()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.LoadDriveCommandPanel));
            }
            else
            {
                // A second load while a drive panel exists only recomputes the width, so repeated
                // LoadDrive updates add no duplicate panel.
                if (this.commandPanel == null)
                {
                    // If the panel found is null or not a FunctionalPanel, nothing is added and
                    // commandPanel stays null, so a later load tries again.
                    this.commandPanel = base.GetPanel("Servo4CommandPanel") as FunctionalPanel;

                    if (this.commandPanel != null)
                    {
                        // Properties are set before the panel is added and built, so its
                        // BuildLayout already sees the FDT name, the system device and the drive.
                        this.commandPanel.SetPropertyValue("FdtName", this.GetPropertyValue("FdtName"));
                        this.commandPanel.SetPropertyValue("SystemDevice", this.systemDevice);
                        this.commandPanel.SetPropertyValue(DRIVE_ID, this.systemDevice.SubDevices[DRIVE_ID]);

                        // On ajoute notre panel métier
                        this.AddToControls(this.Controls, commandPanel);
                        commandPanel.Show();
                        commandPanel.Dock = DockStyle.Fill;
                        this.commandPanel.BuildLayout(this.commandPanelContext);
                    }
                }

                // Recomputed after loading, since the new panel's SafetyWidth now limits the
                // message zone.
                this.ApplyMessagesZoneMaximumWidth();
            }

        }

        /// <summary>
        /// messagesZone is created in InitializeComponent, so it exists here; systemDevice must
        /// already have been set through SetPropertyValue.
        /// </summary>
        private void LoadMessagesZone()
        {
            this.messagesZone.Initialize(this.systemDevice);
            this.ApplyMessagesZoneMaximumWidth();
        }

        private void UnloadDriveCommandPanel()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(this.UnloadDriveCommandPanel));
                // Returning after the marshalled call keeps the removal from running a second time
                // on the calling thread.
                return;
            }

            if (this.commandPanel != null)
            {
                this.commandPanel.DestroyLayout();
                // Removed directly because by this point the code runs on the UI thread.
                this.Controls.Remove(this.commandPanel);
                // Resetting to null lets a later LoadDriveCommandPanel fetch and build a new
                // panel.
                this.commandPanel = null;
            }
         }

        private void UnloadMessagesZone()
        {
            if (this.messagesZone != null)
            {
                this.messagesZone.Destroy();
            }
        } 
        #endregion

        #region Auto Generated Code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.messagesZone = new MessagesZone();
            this.SuspendLayout();
            // 
            // messagesZone
            // 
            this.messagesZone.Dock = System.Windows.Forms.DockStyle.Right;
            this.messagesZone.Expanded = false;
            this.messagesZone.Location = new System.Drawing.Point(0, 0);
            this.messagesZone.MaximumWidth = 1300;
            this.messagesZone.Name = "messagesZone";
            this.messagesZone.Size = new System.Drawing.Size(1300, 154);
            this.messagesZone.TabIndex = 0;
            // 
            // Servo4SystemCommandPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.messagesZone);
            this.MinimumSize = new System.Drawing.Size(1300, 0);
            this.Name = "Servo4SystemCommandPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Fixed;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Fixed;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Fixed;
            this.Size = new System.Drawing.Size(1300, 154);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
