/*
 * Exposes the GUI manager's operations to other architecture elements through a port whose every
 * member passes its arguments unchanged to the owning GUIManagerBrick and returns that brick's
 * result. Apart from that brick reference, set once in the constructor, the port keeps no state.
 * All behaviour, such as validation or threading, comes from the brick. Members marked Obsolete
 * still pass their calls on, so existing callers keep working, with a compiler warning or, for
 * GetGraphicalScreen, an error.
 */
using System;
using System.Collections.Generic;

using ArchitectureLayer.Architecture;

using GUILibraryInterfaces.BaseClassContainer;

using GUIManager.Architecture;
using GUIManager.Common;

using KernelInterfaces.Techno;

using CommonDomain.HelpManager.Architecture;
using ParametersManager.Architecture;

namespace GUIManager.Architecture
{
    public class GUIManagerPort : FunctionalPort, IGUIManagerPort
    {
        /// <summary>
        /// Typed reference to the owner, so calls can reach brick members that IArchitectureElement
        /// does not expose.
        /// </summary>
        readonly GUIManagerBrick guiManagerBrick;

        public GUIManagerPort(IArchitectureElement owner) : base(owner)
        {
            // The cast throws InvalidCastException when the owner is any other kind of element, so
            // this port can only sit on a GUIManagerBrick.
            this.guiManagerBrick = (GUIManagerBrick)owner;
        }

        /// <summary>
        /// Nothing is released here; the only state is the brick reference.
        /// </summary>
        protected override void DoRelease()
        {

        }

        #region IGuiManagerPort

        /// <summary>
        /// Takes the views as XML text already in memory, while the overload below takes a module
        /// id and a file path instead.
        /// </summary>
        public bool LoadGraphicalViews(OwnerUI uiOwner, string xmlViewsBuffer)
        {
            return this.guiManagerBrick.LoadGraphicalViews(uiOwner, xmlViewsBuffer);
        }

        public bool LoadGraphicalViews(string moduleId, OwnerUI uiOwner, string xmlViewsFilePath)
        {
            return this.guiManagerBrick.LoadGraphicalViews(moduleId, uiOwner, xmlViewsFilePath);
        }

        public bool UnLoadGraphicalViews(OwnerUI uiOwner)
        {
            return this.guiManagerBrick.UnLoadGraphicalViews(uiOwner);
        }

        /// <summary>
        /// Obsolete without the error flag, so calls compile with a warning; the overloads below
        /// take the same panel and property values without an owner.
        /// </summary>
        [Obsolete]
        public void SetFunctionalProperty(OwnerUI ownerUI, string panelId, string propertyName, object propertyValue)
        {
            this.guiManagerBrick.SetFunctionalProperty(ownerUI, panelId, propertyName, propertyValue);
        }

        public void SetFunctionalProperty(string panelId, string propertyName, object propertyValue)
        {
            this.guiManagerBrick.SetFunctionalProperty(panelId, propertyName, propertyValue);
        }

        /// <summary>
        /// Overload with no panel id; which panels receive the property is left to the brick.
        /// </summary>
        public void SetFunctionalProperty(string propertyName, object propertyValue)
        {
            this.guiManagerBrick.SetFunctionalProperty(propertyName, propertyValue);
        }

        /// <summary>
        /// The true flag turns any call through a GUIManagerPort reference into a compile error;
        /// calls made through the IGUIManagerPort type are checked against the interface's own
        /// declaration instead.
        /// </summary>
        [Obsolete("No more valid in new architecture to get the panel from GuiManger", true)]
        public IPanelContainer GetGraphicalScreen(string panelId)
        {
            return this.guiManagerBrick.GetGraphicalScreen(panelId);
        }

        /// <summary>
        /// The result array comes straight from the brick; this port neither copies nor checks it.
        /// </summary>
        public object[] GetDialogBoxResult(string panelId)
        {
            return this.guiManagerBrick.GetDialogBoxResult(panelId);
        }

        public void SetUserDataToDialogBox(string dialogBoxId, object[] userData)
        {
            this.guiManagerBrick.SetUserDataToDialogBox(dialogBoxId, userData);
        }

        [Obsolete]
        public string GetDialogBoxTitle(string panelId)
        {
            return this.guiManagerBrick.GetDialogBoxTitle(panelId);
        }

        /// <summary>
        /// This method and ReleaseReferencedPanel below take the owner as a string id, unlike the
        /// OwnerUI used by the view loading methods.
        /// </summary>
        [Obsolete("No more valid in new architecture to get the panel from GuiManger")]
        public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            this.guiManagerBrick.GetReferencedPanel(uiOwner, referencedPanelContainer);
        }

        [Obsolete("No more valid in new architecture to get the panel from GuiManger")]
        public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            this.guiManagerBrick.ReleaseReferencedPanel(uiOwner, referencedPanelContainer);
        }

        public void ChangePanelVisibility(string panelId, bool visible)
        {
            this.guiManagerBrick.ChangePanelVisibility(panelId, visible);
        }

        public void ChangePanelEnableState(string panelId, bool enable)
        {
            this.guiManagerBrick.ChangePanelEnableState(panelId, enable);
        }

        public void ChangeAllPanelsState(bool enable)
        {
            this.guiManagerBrick.ChangeAllPanelsState(enable);
        }

        public void DisablePanelsLoading()
        {
            this.guiManagerBrick.DisablePanelsLoading();
        }

        public void ChangeCanBeClosedStatus(string panelId, bool canBeClosed)
        {
            this.guiManagerBrick.ChangeCanBeClosedStatus(panelId, canBeClosed);
        }

        public bool GetCanBeClosedStatus(string panelId)
        {
            return this.guiManagerBrick.GetCanBeClosedStatus(panelId);
        }

        public void ChangeDisplayWarningBeforeClosingStatus(string panelId, bool displayWarningBeforeClosing)
        {
            this.guiManagerBrick.ChangeDisplayWarningBeforeClosingStatus(panelId, displayWarningBeforeClosing);
        }

        public bool GetDisplayWarningBeforeClosingStatus(string panelId)
        {
            return this.guiManagerBrick.GetDisplayWarningBeforeClosingStatus(panelId);
        }

        public bool IsDialogBox(string panelId)
        {
            return this.guiManagerBrick.IsDialogBox(panelId);
        }

        public List<string> GetDialogBoxList(OwnerUI ownerUI)
        {
            return this.guiManagerBrick.GetDialogBoxList(ownerUI);
        }

        /// <summary>
        /// InvokeRequired and the two Invoke overloads pass on the brick's thread-marshalling
        /// members, each marked obsolete with a warning only.
        /// </summary>
        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public bool InvokeRequired
        {
            get { return this.guiManagerBrick.InvokeRequired; }
        }

        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public object Invoke(Delegate method)
        {
            return this.guiManagerBrick.Invoke(method);
        }

        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public object Invoke(Delegate method, params object[] args)
        {
            return this.guiManagerBrick.Invoke(method, args);
        }

        public IAKUIMessaging GetBusinessUiMessaging()
        {
            return this.guiManagerBrick.GetBusinessUiMessaging();
        }

        public PanelData GetPanelData(string panelId)
        {
            return this.guiManagerBrick.GetPanelData(panelId);
        }

        #endregion
        
        /// <summary>
        /// This method and the two setters below sit outside the interface region and give the
        /// brick its help data source and its help and extra-data parameter ports.
        /// </summary>
        public object[] GetHelpData(string deviceID)
        {
                return this.guiManagerBrick.GetHelpData(deviceID);
        }

        /// <summary>
        /// The port keeps no copy of the help port; only the brick holds it.
        /// </summary>
        public void SetHelpManagerPort(IHelpManagerPort helpManagerPort)
        {
            this.guiManagerBrick.SetHelpManagerPort(helpManagerPort);
        }

        /// <summary>
        /// Like the help port, the extra-data parameters manager is stored only in the brick.
        /// </summary>
        public void SetExtraDataParametersManager(IParametersManagerPort extraDataPM)
        {
            this.guiManagerBrick.SetExtraDataParametersManager(extraDataPM);
        }

    }
}
