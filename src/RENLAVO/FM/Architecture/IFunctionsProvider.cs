namespace RENLAVO.FM.Architecture
{
    using System;
    using System.Collections.Generic;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Architecture.ElementsProvider;

    using GUIManager.Architecture;
    using ArchitectureLayer.Services;

    /// <summary>
    /// Definition of provided functions manager port interface
    /// </summary>
    public interface IFunctionsProvider : IFunctionalPort, IAccessible
    {
        /// <summary>
        /// Fonction for the Functions Manager to change the state of the attribute associated with a function
        /// </summary>
        /// <param name="modelId">Functions model Id</param>
        /// <param name="functionModelId">Associated function Id</param>
        /// <param name="attributePath">Path of the associated attribute</param>
        /// <param name="newState">New state of the attribute</param>
        void ChangeFunctionState(string modelId, string functionModelId, string attributePath, string newState);

        /// <summary>
        /// Fonction for the Functions Manager to get the state of the attribute associated with a function. If the attribute path is not localImport compatible, returns errror
        /// </summary>
        /// <param name="modelId">Functions model Id</param>
        /// <param name="functionModelId">Associated function Id</param>
        /// <param name="attributePath">Path of the associated attribute</param>
        /// <returns>State of the attribute</returns>
        object GetFunctionState(string modelId, string functionModelId, string attributePath);

        /// <summary>
        /// Return the functions list to execute for an operation phase
        /// </summary>
        /// <param name="operationPhase">Operation phase which gives the functions list to execute</param>
        /// <returns>Functions list to execute for a given operation phase</returns>
        string GetFunctionsList(string operationPhase);

        /// <summary>
        /// Load functions model file
        /// </summary>
        /// <param name="functionsModelFilePath">Functions model file path to load</param>
        /// <param name="dependenciesFilePath">Dependencies file, to validate the functions file</param>
        /// <returns>Returns an &quot;empty&quot; string in case of success of file loading, 
        /// file names with load problem in the other cases</returns>
        string LoadFunctionsModelFile(string modelId, string functionsModelFilePath, string dependenciesFilePath);

        /// <summary>
        /// Load functions model buffer
        /// </summary>
        /// <param name="functionsModelFilePath">Functions model buffer to load as text</param>
        /// <param name="dependenciesFilePath">Dependencies buffer, to validate the functions file's content as text</param>
        /// <returns>Returns an &quot;empty&quot; string in case of success of file loading, 
        /// file names with load problem in the other cases</returns>
        string LoadFunctionsModelBuffer(string modelId, string moduleId, string functionsModelFilePath, string dependenciesFilePath);

        /// <summary>
        /// Load functions model File as a buffer
        /// </summary>
        /// <param name="functionsModelBuffer">Functions model path of the file interpreted as a buffer</param>
        /// <param name="dependenciesBuffer">Dependencies file, to validate the functions file as a buffer</param>
        /// <returns>Returns an &quot;empty&quot; string in case of success, 
        /// error phase in the other cases</returns>
        string LoadFunctionsModelBuffer(string modelId, string functionsModelBuffer, string dependenciesBuffer);

        /// <summary>
        /// Register associated service for a function
        /// </summary>
        /// <param name="modelId">Functions model Id</param>
        /// <param name="functionModelId">Associated function Id</param>
        /// <param name="serviceId">Associated service Id</param>
        void RegisterFunctionService(string modelId, string functionModelId, string serviceId);

        /// <summary>
        /// Execute a function
        /// </summary>
        /// <param name="functionDtmId">Function DTM identifier</param>
        /// <param name="operationPhase">Operation phase value</param>
        string RequestFunctionExecution(int functionDtmId, string operationPhase);

        /// <summary>
        /// Set the user profile in functions manager
        /// </summary>
        /// <param name="userProfile">User profile</param>
        void SetUserProfile(string userProfile);

        /// <summary>
        /// Unload functions model
        /// </summary>
        /// <param name="modelId">Model Id</param>
        void UnloadFunctionsModel(string modelId);

        /// <summary>
        /// Unregister associated service for a function
        /// </summary>
        /// <param name="modelId">Functions model Id</param>
        /// <param name="functionModelId">Associated function Id</param>
        void UnregisterFunctionService(string modelId, string functionModelId);

        /// <summary>
        /// Get the service for one function
        /// </summary>
        /// <param name="functionDtmId">Function DTM identifier</param>
        /// <returns>Function service id</returns>
        string GetFunctionService(int functionDtmId);

        /// <summary>
        /// Enable asynchrounous notification from the functions manager to functions service action (called at the beginning of functions manager start)
        /// </summary>
        /// <param name="enabled">True : enable notifications, False : disable notifications</param>
        void EnableNotifications(bool enabled);

        /// <summary>
        /// Disable all functionnal enabled functions 
        /// This method is to be used for Forbidden functions management
        /// </summary>
        void DisableAllFunctions();

        /// <summary>
        /// Prohibit all functionnal enabled functions
        /// This method is to be used for Forbidden functions management
        /// </summary>
        void ProhibitAllFunctions();

        /// <summary>
        /// Register some dialog boxes functions
        /// </summary>
        /// <param name="modelId">Functions model Id</param>
        /// <param name="uiOwner">User Interface owner</param>
        void RegisterDialogBoxFunctions(string modelId, OwnerUI uiOwner);

        /// <summary>
        /// Unregister some dialog boxes functions
        /// </summary>
        /// <param name="modelId">Functions model Id</param>
        /// <param name="uiOwner">User Interface owner</param>
        void UnregisterDialogBoxFunctions(string modelId, OwnerUI uiOwner);

        /// <summary>
        /// Display a complex dialog box into application window.
        /// </summary>
        /// <param name="panelId">Complex panel identifier to display</param>
        /// <param name="userData">User datas</param>
        /// <returns>Return datas of the dialog box execution</returns>
        object[] DisplayComplexDialogBox(String panelId, params object[] userData);

        /// <summary>
        /// Same as DisplayComplexDialogBox, but the dialog is shown without a border. The brick
        /// routes its safety popups through this method.
        /// </summary>
        object[] DisplayComplexDialogBoxNoBorder(String panelId, params object[] userData);

        /// <summary>
        /// Display a dialog box into application window.
        /// </summary>
        /// <param name="settings">Dialogbox settings</param>
        /// <returns>Return datas of the dialog box execution</returns>
        MsgBt DisplayMessageDialogBox(MsgConf settings, List<String> textLinesList);

        /// <summary>
        /// Display a safety popup into application window.
        /// </summary>
        /// <param name="safetyParams">Safety params</param>
        /// <returns>Return datas of the dialog box execution</returns>
        [Obsolete("Use the method object[] DisplaySafetyPopup(object showBorder, SafetyParams safetyParams)")]
        object[] DisplaySafetyPopup(SafetyParams safetyParams);

        /// <summary>
        /// Display a File dialog box into application window.
        /// </summary>
        /// <param name="fileDialogSettings">File dialog box settings.</param>
        /// <returns>Return datas of the dialog box execution</returns>
        object[] DisplayFileDialogBox(GUILibraryInterfaces.DialogBox.FileDialogSettings fileDialogSettings);

        /// <summary>
        /// Display a safety popup into application window.
        /// </summary>
        /// <param name="showBorder">boolean, true to show the border, false to not show border</param>
        /// <param name="safetyParams">Safety params</param>
        /// <returns>Return datas of the dialog box execution</returns>
        object[] DisplaySafetyPopup(object showBorder, SafetyParams safetyParams);

        /// <summary>
        /// Display a safety popup into application window.
        /// </summary>
        /// <param name="safetyMessagesSafetyParameter">Safety Message Safety Param</param>
        /// <param name="ePopupButtonType">Popup button type</param>
        /// <returns>Return datas of the dialog box execution</returns>
        [Obsolete("Use the method object[] DisplaySafetyPopupParameter(object showBorder, SafetyParams safetyParams, object ePopupButtonType)")]
        object[] DisplaySafetyPopupParameter(object safetyMessagesSafetyParameter, object ePopupButtonType);

        /// <summary>
        /// Display a safety popup into application window.
        /// </summary>
        /// <param name="showBorder">boolean, true to show the border, false to not show border</param>
        /// <param name="safetyMessagesSafetyParameter">Safety Message Safety Param</param>
        /// <param name="ePopupButtonType">Popup button type</param>
        /// <returns>Return datas of the dialog box execution</returns>
        object[] DisplaySafetyPopupParameter(object showBorder, object safetyMessagesSafetyParameter, object ePopupButtonType);
        
        /// <summary>
        /// Unlink the given functions from their creating panel
        /// </summary>
        /// <param name="functionsNames">Names of the functions to be updated</param>
        void DisableFunctions(params string[] functionsNames);

        /// <summary>
        /// Link the given functions to their creating panel
        /// </summary>
        /// <param name="functionsNames">Names of the functions to be updated</param>
        void EnableFunctions(params string[] functionsNames);

        /// <summary>
        /// Hide the given functions
        /// </summary>
        /// <param name="functionsNames">Names of the functions to be updated</param>
        void HideFunctions(string[] functionsNames);

        /// <summary>
        /// Show the given functions
        /// </summary>
        /// <param name="functionsNames">Names of the functions to be updated</param>
        void ShowFunctions(string[] functionsNames);

        /// <summary>
        /// Suspend all functionnal enabled functions
        /// This method is to be used for activity shutdown START button
        /// </summary>
        void SuspendAllFunctions();

        /// <summary>
        /// Restore all only functionnal enabled functions
        /// This method is to be used for activity shutdown END button
        /// </summary>
        void RestoreAllFunctions();

        /// <summary>
        /// Execute and authorize the specifics functions given the function id
        /// To call just after shutdown start functions
        /// </summary>
        /// <param name="functionId"> the function or wildcarded functions Id to execute</param>
        /// <param name="asynchronousServiceLauncher">asynchronous service used to execute functions</param>
        /// <returns>Returns true if the function or the wildcarded functions did execute and false if all functions are disabled or unknown to be executed</returns>
        bool ExecuteFunctionId(string functionId, IAsynchronousServiceLauncher asynchronousServiceLauncher);
    }
}
