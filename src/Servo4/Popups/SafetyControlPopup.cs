/*
 * Fills a safety dialog with title, hazard, avoidance and consequence texts read from a
 * configuration. SetUserData takes that configuration as its first argument, and
 * InitializeFromConf fetches the four attributes by name. InitializeSafetyBox turns them into
 * displayed strings and hands them to the base dialog. Every UI write checks InvokeRequired and,
 * off the UI thread, posts itself again with BeginInvoke.
 */
using static RENLAVO.FM.Architecture.SafetyParams;
using GUIDeviceLibrary.SafetyPopup;
using static GUILibraryInterfaces.Common.PropertyModel;
using Servo4CommandServices;
using Servo4utils;
using System.ComponentModel;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace Servo4.Popups
{
    public class SafetyControlPopup : GenericSafetyDialogBox, IConfigurable
    {
        private readonly RENLAVO.FM.Architecture.SafetyParams.ePopupButtonType buttonType;
        private readonly RENLAVO.FM.Architecture.SafetyParams.eSafetyType safetyType;

        private IAttribute avoidanceAttribute;
        private IAttribute consequenceAttribute;
        private IAttribute hazardAttribute;
        // testo del popup da modificare dinamicamente
        private IAttribute titleAttribute;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Both types are stored because InitializeSafetyBox passes them to the popup control
        /// again.
        /// </summary>
        public SafetyControlPopup(RENLAVO.FM.Architecture.SafetyParams.eSafetyType safetyType, string title, RENLAVO.FM.Architecture.SafetyParams.ePopupButtonType buttonType) : 
            base(safetyType, title, buttonType)
        {
            // leggo la testata
            this.safetyType = safetyType;
            this.buttonType = buttonType;

            // Required by Designer
            InitializeComponent();
        }

        #region IConfigurable Members

        /// <summary>
        /// Only drops the references; a later InitializeSafetyBox without a new configuration shows
        /// empty texts.
        /// </summary>
        public void Destroy()
        {
            titleAttribute = null;
            hazardAttribute = null;
            avoidanceAttribute = null;
            consequenceAttribute = null;
        }

        /// <summary>
        /// Only the configuration is read, so SetUserData can pass null for the panel and manager.
        /// </summary>
        public void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            // ottengo i valori da settare
            titleAttribute = zoneConf.GetAttribute("Title");
            hazardAttribute = zoneConf.GetAttribute("Hazard");
            avoidanceAttribute = zoneConf.GetAttribute("Avoidance");
            consequenceAttribute = zoneConf.GetAttribute("Consequence");
        }

        #endregion

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            if (userData != null && userData.Length > 0 && userData[0] != null && userData[0] is IConfiguration)
            {
                InitializeFromConf(userData[0] as IConfiguration, null, null);
            }
            // Runs with or without a configuration; attributes that are missing show as empty
            // strings.
            InitializeSafetyBox();
        }

        /// <summary>
        /// A null attribute yields an empty string. The three statements are set before the popup
        /// control is initialized. Off the UI thread, each statement is posted separately and the
        /// control setup is posted after them.
        /// </summary>
        protected void InitializeSafetyBox()
        {
            // ottengo i valori da aggiornare
            string VTitle = titleAttribute != null ? titleAttribute.AsDisplayedValue() : string.Empty;
            string VHazard = hazardAttribute != null ? hazardAttribute.AsDisplayedValue() : string.Empty;
            string VAvoidance = avoidanceAttribute != null ? avoidanceAttribute.AsDisplayedValue() : string.Empty;
            string VConsequence = consequenceAttribute != null ? consequenceAttribute.AsDisplayedValue() : string.Empty;

            ChangeHazardStatement(VHazard);
            ChangeAvoidanceStatement(VAvoidance);
            ChangeConsequenceStatement(VConsequence);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Action(() => safetyPopupControl.InitializeSafetyPopup(safetyType, VTitle, buttonType)));
                return;
            }
            safetyPopupControl.InitializeSafetyPopup(safetyType, VTitle, buttonType);
        }

        /// <summary>
        /// Same pattern as the other two Change methods: post again to the UI thread when needed,
        /// then set the matching base property.
        /// </summary>
        private void ChangeAvoidanceStatement(string newStatement)
        {
            // verifico se sono thread safe
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Action<string>(ChangeAvoidanceStatement), newStatement);
                return;
            }

            base.StatementOfAvoidance = newStatement;
        }

        private void ChangeConsequenceStatement(string newStatement)
        {
            // verifico se sono thread safe
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Action<string>(ChangeConsequenceStatement), newStatement);
                return;
            }

            base.StatementOfConsequence = newStatement;
        }

        private void ChangeHazardStatement(string newStatement)
        {
            // verifico se sono thread safe
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Action<string>(ChangeHazardStatement), newStatement);
                return;
            }

            base.StatementOfHazard = newStatement;
        }

        protected override void Dispose(bool disposing)
        {
            // Clean up any resources being used.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SafetyControlPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "GrabControlPopup";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = OperationValue.None;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
