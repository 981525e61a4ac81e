using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// Class describing a device Capture parameters.
    /// </summary>
    public class CaptureSettings : IParameterModelAware
    {
        #region Fields

        /// <summary>
        /// Attribute and subgroup names looked up in the DeviceParameters model.
        /// </summary>
        private const string _CaptureDataSupported = "CaptureDataSupported";
        private const string _GrpFastCaptureParameters = "FastSupportedCaptureDataParameters";
        private const string _GrpSlowCaptureParameters = "SlowSupportedCaptureDataParameters";

        // ParametersManager nodes names
        private const string _MaxCaptureDataSupported = "MaxCaptureDataSupported";
        private readonly IList<IParameterInfo> captureDataParameters;
        private readonly string deviceName;
        private readonly ScopeType scopeType;
        private int dataCaptureCount;
        private bool dataCaptureSupported;
        private DeviceScopeAttributeMapping scopeMapping;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Class describing a device Capture parameters.
        /// </summary>
        /// <param name="scopeType">An ScopeType value representing scope type.</param>
        /// <param name="deviceName">The device name.</param>
        /// <param name="scopeMapping">An DeviceScopeAttributeMapping instance with device scope attributes mapping.</param>
        public CaptureSettings(ScopeType scopeType, string deviceName, DeviceScopeAttributeMapping scopeMapping)
        {
            if (String.IsNullOrEmpty(deviceName))
                throw new ArgumentNullException("deviceName");
            if (scopeMapping == null)
                throw new ArgumentNullException("scopeMapping");

            this.scopeType = scopeType;
            this.deviceName = deviceName;
            this.scopeMapping = scopeMapping;
            captureDataParameters = new List<IParameterInfo>();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the list of Capture Data parameters.
        /// </summary>
        public IList<IParameterInfo> CaptureDataParameters => captureDataParameters;

        /// <summary>
        /// Gets or sets the maximum capture data supported for device.
        /// </summary>
        public int MaxDataCapture
        {
            get => dataCaptureCount;
            set => dataCaptureCount = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether device support any Capture Data parameters.
        /// </summary>
        public bool DataCaptureSupported
        {
            get => dataCaptureSupported;
            set => dataCaptureSupported = value;
        }

        #endregion Properties

        #region Configuration Methods

        /// <summary>
        /// Method for load Device Capture data settings from ParametersManager model.
        /// </summary>
        /// <param name="parametersManagerPort">An ParametersManager port used to access the Architecture ParametersManager.</param>
        /// <param name="serviceManager">An ServiceManager reference used to access to registered services.</param>
        /// <returns></returns>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager serviceManager)
        {
            IModel deviceModel = parametersManagerPort.GetModel("DeviceParameters");
            IGroup groupScope = deviceModel?.GetGroup("Scope");
            IGroup subGroupScope = groupScope?.GetSubgroup(scopeType.ToString());
            // False means the model or its scope subgroup is missing; true is also returned when
            // capture is unsupported.
            if (subGroupScope == null)
                return false;

            dataCaptureSupported = subGroupScope.GetAttribute(_CaptureDataSupported).AsBoolean();
            // When capture is unsupported, MaxDataCapture and CaptureDataParameters are left
            // unchanged.
            if (!dataCaptureSupported)
                return true;

            // int.Parse throws if the attribute text is not an integer.
            dataCaptureCount = int.Parse(subGroupScope.GetAttribute(_MaxCaptureDataSupported).AsString());

            IGroup groupCaptureParameters;
            // Any scope type other than SlowScope reads the fast subgroup.
            if (scopeType == ScopeType.SlowScope)
                groupCaptureParameters = subGroupScope.GetSubgroup(_GrpSlowCaptureParameters);
            else
                groupCaptureParameters = subGroupScope.GetSubgroup(_GrpFastCaptureParameters);

            // Called again, this appends to the existing list; entries are never cleared here.
            foreach (IParameter parameter in groupCaptureParameters.GetParameters())
            {
                var parameterInfo = new CaptureDataParameterInfo(parameter.Id, parameter, scopeMapping);
                // Mapping parameter from DevicesPM
                captureDataParameters.Add(Utility._GetParameterInfoFromModel<CaptureDataParameterInfo>(parameterInfo, deviceName, parameter, scopeMapping));
            }

            return true;
        }

        #endregion Configuration Methods
    }
}
