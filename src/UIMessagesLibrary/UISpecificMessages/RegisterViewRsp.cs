/*
 * Carries the registration data of one view as a serializable response: eleven settable properties
 * on top of the panel id handed to the base constructor. The public constructor leaves those
 * properties at their defaults for the sender to fill, and the protected one serves
 * deserialization by forwarding to the base. BuildSerializedSpecificData writes each property
 * under its own name and UnbuildSerializedSpecificData reads the same names back, so the two must
 * change together.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Describes the registered view: where its panel class is and how the HMI manager shows it.
    /// PanelId is the id of the view.
    /// </summary>
    [Serializable]
    public class RegisterViewRsp : UIDtmResponseMessage
    {
        public string BinaryPath { get; set; }
        public string AssemblyPath { get; set; }
        public string PanelFullNameType { get; set; }
        public string OwnerUIModule { get; set; }
        public string ViewId { get; set; }
        public bool IsMultiProcPanel { get; set; }
        public bool IsDialogBox { get; set; }
        public string DomainId { get; set; }
        public string Configuration { get; set; }
        public bool IsEnabled { get; set; }
        public bool Visible { get; set; }

        public RegisterViewRsp(string panelId)
            : base(panelId)
        {
        }

        protected RegisterViewRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Keys and value types here must match the reads in UnbuildSerializedSpecificData,
            // since GetString and GetBoolean throw SerializationException for a key that was never
            // written.
            info.AddValue("BinaryPath", this.BinaryPath);
            info.AddValue("AssemblyPath", this.AssemblyPath);
            info.AddValue("PanelFullNameType", this.PanelFullNameType);
            info.AddValue("OwnerUIModule", this.OwnerUIModule);
            info.AddValue("ViewId", this.ViewId);
            info.AddValue("IsMultiProcPanel", this.IsMultiProcPanel);
            info.AddValue("IsDialogBox", this.IsDialogBox);
            info.AddValue("DomainId", this.DomainId);
            info.AddValue("Configuration", this.Configuration);
            info.AddValue("IsEnabled", this.IsEnabled);
            info.AddValue("Visible", this.Visible);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // A string property stored as null comes back null, and booleans come back as written.
            this.BinaryPath = info.GetString("BinaryPath");
            this.AssemblyPath = info.GetString("AssemblyPath");
            this.PanelFullNameType = info.GetString("PanelFullNameType");
            this.OwnerUIModule = info.GetString("OwnerUIModule");
            this.ViewId = info.GetString("ViewId");
            this.IsMultiProcPanel = info.GetBoolean("IsMultiProcPanel");
            this.IsDialogBox = info.GetBoolean("IsDialogBox");
            this.DomainId = info.GetString("DomainId");
            this.Configuration = info.GetString("Configuration");
            this.IsEnabled = info.GetBoolean("IsEnabled");
            this.Visible = info.GetBoolean("Visible");
        }
    }
}
