/*
 * The port through which other bricks use the GUI manager. Views are loaded from an XML buffer or
 * file and released per UI owner, and functional properties are set on panels. Dialog box results,
 * titles and user data are exchanged by panel id. The port can also enable, show and mark panels
 * as closable. It exposes an Invoke pair for running delegates, and receives the help and
 * extra-data ports it depends on.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using CommonDomain.HelpManager.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using GUIManager.Common;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;

namespace GUIManager.Architecture
{
    /// <summary>
    /// The "GUIManagerPort" of the GUI manager brick: the bricks load their views through it,
    /// give functional properties to their panels and read the results of their dialog boxes.
    /// </summary>
    public interface IGUIManagerPort : IFunctionalPort
    {
        /// <summary>
        /// Takes the views as XML text; the overload below takes a module id and a file path
        /// instead.
        /// </summary>
        bool LoadGraphicalViews(OwnerUI uiOwner, string xmlViewsBuffer);

        bool LoadGraphicalViews(string moduleId, OwnerUI uiOwner, string xmlViewsFilePath);

        bool UnLoadGraphicalViews(OwnerUI uiOwner);

        /// <summary>
        /// The three overloads differ only in how the target is named: by owner and panel, by panel
        /// alone, or by property name alone.
        /// </summary>
        void SetFunctionalProperty(OwnerUI ownerUI, string panelId, string propertyName, object propertyValue);

        void SetFunctionalProperty(string panelId, string propertyName, object propertyValue);

        void SetFunctionalProperty(string propertyName, object propertyValue);

        object[] GetDialogBoxResult(string panelId);

        void SetUserDataToDialogBox(string dialogBoxId, object[] userData);

        string GetDialogBoxTitle(string panelId);

        void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer);

        void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer);

        void ChangePanelVisibility(string panelId, bool visible);

        void ChangePanelEnableState(string panelId, bool enable);

        void ChangeAllPanelsState(bool enable);

        void DisablePanelsLoading();

        void ChangeCanBeClosedStatus(string panelId, bool canBeClosed);

        bool GetCanBeClosedStatus(string panelId);

        void ChangeDisplayWarningBeforeClosingStatus(string panelId, bool displayWarningBeforeClosing);

        bool GetDisplayWarningBeforeClosingStatus(string panelId);

        bool IsDialogBox(string panelId);

        List<string> GetDialogBoxList(OwnerUI ownerUI);

        /// <summary>
        /// InvokeRequired and the two Invoke methods have the same shape as Control.InvokeRequired
        /// and Control.Invoke.
        /// </summary>
        bool InvokeRequired { get; }

        object Invoke(Delegate method);

        object Invoke(Delegate method, params object[] args);

        IAKUIMessaging GetBusinessUiMessaging();

        PanelData GetPanelData(string panelId);

        object[] GetHelpData(string deviceID);

        /// <summary>
        /// The help manager port and the extra-data parameters manager are handed in through these
        /// setters rather than at construction.
        /// </summary>
        void SetHelpManagerPort(IHelpManagerPort helpManagerPort);

        void SetExtraDataParametersManager(IParametersManagerPort extraDataPM);
    }
}
