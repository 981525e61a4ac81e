/*
 * Routes UI requests for the operate screen to a Servo4OperateBusinessModel that this presenter
 * creates in InitializePresenter and keeps for its lifetime. TreatCurrentRequest sorts each
 * request by message type. Info reads and writes are keyed by a string identifier. Actions are
 * keyed by an action identifier and dispatched according to the shape of their arguments. The
 * model can reach back into the presenter through PanelId, Kernel and the two internal link
 * methods, which wrap the base-class Linker. InitializePresenter must run before any request,
 * release or change notification, since all of them dereference the model it creates.
 */
using System;
using System.Collections.Generic;
using KernelInterfaces.Techno;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using Servo4GraphicsControlsBusinessPresenter;
using UIMessagesLibrary.UISpecificMessages;
using Servo4CommonUtils;
using Servo4UIMessagesLibrary;
using Servo4CommonUtils.Operate;
using RENLAVO.SysDev.Architecture;
using Servo4utils;

namespace Servo4SketchViewBusinessPresenters.Operate
{
    /// <summary>
    /// Responsible of moderating business functions and interaction with model :
    /// Main object of this controler is to trap the UI Control Requests, forward
    /// them to the BusinessModel.
    /// </summary>
    public class Servo4OperateBusinessPresenter : GenericSketchViewBusinessPresenter
    {
        private Servo4OperateBusinessModel _businessModel;

        /// <summary>
        /// Any request type other than the three handled here returns null. The as-casts inside
        /// each branch cannot yield null because the is-check has already matched.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage response = null;
            if (request is SetInfoRqst)
            {
                response = SetInfoIdValue((request as SetInfoRqst).InfoId, (request as SetInfoRqst).Value);
            }
            else if (request is GetInfoRqst)
            {
                response = GetInfoIdValue((request as GetInfoRqst).InfoId);
            }
            else if (request is PerformActionRqst)
            {
                response = PerformAction((request as PerformActionRqst).ActionId, (request as PerformActionRqst).Arguments);
            }
            return response;
        }

        private UiResponseMessage GetInfoIdValue(string infoId)
        {
            // The response carries the requested InfoId even when the identifier matches no case
            // below; in that case Value is left unassigned and the response is still returned.
            GetInfoRsp response = new GetInfoRsp(panelId) { InfoId = infoId };
            switch (infoId)
            {
                // Used to get user rights !
                case "UserIsObserver":
                    response.Value = _businessModel.UserIsObserver;
                    break;
                case "GetCurrentMonitoringParameters":
                    response.Value = _businessModel.GetCurrentMonitoringParameters();
                    break;
                case "GetCurrentSettingParameters":
                    response.Value = _businessModel.GetCurrentSettingParameters();
                    break;
                case "GetCurrentInputOutputTerminalParameters":
                    response.Value = _businessModel.GetCurrentIoParameters();
                    break;
                case "GetCurrentDirectAccessParameters":
                    response.Value = _businessModel.GetCurrentDirectAccessParameters();
                    break;
                case "GetSupportedMonitoringParameters":
                    response.Value = _businessModel.GetSupportedMonitoringParameters();
                    break;
                case "GetSupportedSettingParameters":
                    response.Value = _businessModel.GetSupportedSettingsParameters();
                    break;
                case "GetSupportedIOParameters":
                    response.Value = _businessModel.GetSupportedIoParameters();
                    break;
            }
            return response;
        }

        private UiResponseMessage SetInfoIdValue(string infoId, object newValue)
        {
            // Success starts false and is set true only when the value is a
            // SettingParamControlInfo and the identifier matches one of the two cases. Any other
            // combination answers with a failed response rather than null.
            SetInfoRsp response = new SetInfoRsp(panelId)
            {
                InfoId = infoId,
                Success = false
            };

            if (newValue is SettingParamControlInfo)
            {
                var parameter = newValue as SettingParamControlInfo;
                switch (infoId)
                {
                    case "MarkParameterValidatedStatusChanged":
                        _businessModel.MarkParameterValidatedStatusChanged(parameter.Code, parameter.ControlNotValidated);
                        response.Success = true;
                        break;
                    case "RestorePreviouslyValidatedNumericValue":
                        _businessModel.RestorePreviouslyValidatedNumericValue(parameter.Code);
                        response.Success = true;
                        break;

                    default:
                        break;
                }
            }

            return response;
        }

        private UiResponseMessage PerformAction(string actionId, object arguments)
        {
            // Success defaults to true, so only the default branches of the two switches report
            // failure. Cases that compute nothing leave Result at its default.
            PerformActionRspExt response = new PerformActionRspExt(panelId) { Success = true };
            // monitoring panel parameter links
            if (arguments is ParamControlInfo)
            {
                var parameter = arguments as ParamControlInfo;

                // An action from the second switch, such as Initialize, that is sent with a
                // ParamControlInfo argument lands here and falls to default. The argument type
                // therefore decides which set of action identifiers is accepted.
                switch (actionId)
                {
                    case "UnlinkMonitoringParameterNotifications":
                        _businessModel.UnlinkMonitoringParameterNotifications(parameter.Id);
                        break;

                    // setting panel parameter links
                    case "UnlinkSettingParameterNotifications":
                        _businessModel.UnlinkSettingParameterNotifications(parameter.Id);
                        break;

                    // I/O's panel parameter links
                    case "UnregisterInputOutputTerminalParametersNotifications":
                        _businessModel.UnlinkIoParameterNotifications(parameter.Id);
                        break;

                    // Direct access panel parameter links
                    case "UnlinkDirectAccessParameterNotifications":
                        _businessModel.UnlinkDirectAccessParameterNotifications(parameter.Id);
                        break;

                    // Generic link functions
                    case "GetIncrementedEditModeValue":
                        // The increment and decrement cases pass the code, the value currently
                        // held by the control and its display mode, and return the model's result
                        // in Result.
                        response.Result = _businessModel.GetIncrementedEditModeValue(parameter.Code, parameter.Value, parameter.DisplayMode);
                        break;
                    case "GetDecrementedEditModeValue":
                        response.Result = _businessModel.GetDecrementedEditModeValue(parameter.Code, parameter.Value, parameter.DisplayMode);
                        break;
                    case "GetEditModeValue":
                        response.Result = _businessModel.GetEditModeValue(parameter.Code);
                        break;
                    case "SetDisplayMode":
                        _businessModel.SetDisplayMode(parameter.Id, parameter.DisplayMode);
                        break;

                    default:
                        response.Success = false;
                        break;
                }
            }
            else
            {
                // Here arguments is anything other than a ParamControlInfo, including null; each
                // case casts it to the type it needs.
                switch (actionId)
                {
                    case "Initialize":
                        _businessModel.Initialize();
                        break;

                    case "MonitoringAddButtonClick":
                        // A non-list argument reaches the model as null through the as-cast. The
                        // updated current list is returned so the caller gets the new panel
                        // contents in the same reply.
                        _businessModel.AddMonitoringParameter(arguments as List<string>);
                        response.Result = _businessModel.GetCurrentMonitoringParameters();
                        break;

                    case "SettingAddButtonClick":
                        _businessModel.AddSettingParameter(arguments as List<string>);
                        response.Result = _businessModel.GetCurrentSettingParameters();
                        break;

                    case "IoAddButtonClick":
                        _businessModel.AddIoParameter(arguments as List<string>);
                        response.Result = _businessModel.GetCurrentIoParameters();
                        break;

                    // setting panel specific function
                    case "WriteEditModeValue":
                        var writeArguments = arguments as object[];
                        // Expects exactly two elements: a SettingParamControlInfo and a bool. Any
                        // other shape exits the case with Success still true and Result unset.
                        if (writeArguments == null || writeArguments.Length != 2 || !(writeArguments[1] is bool))
                            break;
                        if (writeArguments[0] as SettingParamControlInfo == null)
                            break;
                        var parameterInfo = (writeArguments[0] as SettingParamControlInfo);
                        response.Result = _businessModel.WriteEditModeValue(parameterInfo, (bool)writeArguments[1]);
                        break;

                    // This event is fired when user leave operate screen
                    case "UnlinkAllParameterNotifications":
                        // IO parameter event registration is switched off first, then the model's
                        // remaining event registrations are removed.
                        _businessModel.RegisterOrUnRegisterIoParameterEvents(false);
                        _businessModel.UnRegisterEvents();
                        break;

                    case "GetModbusAddressParameter":
                        {
                            // The whole argument is taken as the address identifier; a non-string
                            // argument is passed on as null.
                            string addressId = arguments as string;
                            response.Result = _businessModel.GetModbusAddressParameterInfo(addressId);
                        }
                        break;

                    case "ReadDirectAccessParameterValue":
                        {
                            string addressId = arguments as string;
                            response.Result = _businessModel.ReadModbusParameterValue(addressId);
                        }
                        break;

                    case "WriteDirectAccessParameterValue":
                        {
                            var args = arguments as Object[];
                            // Expects an object array of exactly two elements, address then value,
                            // both converted to text with ToString before the write.
                            if (args == null || args.Length != 2)
                                break;
                            response.Result = _businessModel.WriteModbusParameterValue(args[0].ToString(), args[1].ToString());
                        }
                        break;

                    case "MonitorDirectAccessParameter":
                        {
                            string addressId = arguments as string;
                            response.Result = _businessModel.MonitorModbusParameter(addressId);
                        }
                        break;

                    default:
                        response.Success = false;
                        break;
                }
            }
            return response;
        }


        /// <summary>
        ///     Initialize is Call at creation
        /// </summary>
        /// <returns></returns>
        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;
            // panelId is assigned before the model is built, so PanelId already returns it when
            // the model receives this presenter.
            _businessModel = new Servo4OperateBusinessModel(this);
            return true;
        }

        /// <summary>
        ///     Function called just befor desallocation
        /// </summary>
        public override bool ReleasePresenter()
        {
            // Ends the model's monitor service. There is no null check, so InitializePresenter
            // must have run first.
            _businessModel.EndMonitorService();
            return true;
        }

        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Forwards every linked-data change to the model unchanged.
            _businessModel.NotificationLinkedDataHasChanged(objectId, newValue);
        }


        /// <summary>
        /// Gives read-only access to the base-class panelId and kernel fields from outside the
        /// class hierarchy.
        /// </summary>
        public string PanelId
        {
            get
            {
                return panelId;
            }
        }


        public IKernel Kernel
        {
            get
            {
                return kernel;
            }
        }


        /// <summary>
        /// These are internal wrappers over the base Linker, so code in this assembly can register
        /// and remove links to global data paths through this presenter.
        /// </summary>
        internal void RegisterLink(object objectId, string globalDataPath)
        {
            base.Linker.RegisterLink(objectId, globalDataPath);
        }

        internal void UnRegisterLink(object objectToUnlink)
        {
            base.Linker.UnRegisterLink(objectToUnlink);
        }
    }
}
