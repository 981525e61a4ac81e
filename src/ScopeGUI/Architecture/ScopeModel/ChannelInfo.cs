/*
 * Wraps one scope channel parameter from the parameter model. It caches the channel id and the
 * device name and path attributes, writes edits of those two back to the attributes, and resolves
 * a ChannelParameterInfo from the root device model through the device parameter service. The
 * constructor loads everything at once, so the parameter must already carry both attributes.
 */
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ChannelInfo
    {
        private readonly IParameter channelParameter;

        private readonly ScopeType scopeType;

        private string channelName;

        private ChannelParameterInfo channelParamInfo;

        private StringAttribute modelChannelParameterDeviceName;

        private StringAttribute modelChannelParameterPath;

        private string parameterDeviceName;

        private string parameterPath;

        private ServiceManager servicesManager;

        public ChannelInfo(ScopeType scopeType, IParameter channelParameter, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            this.scopeType = scopeType;
            this.channelParameter = channelParameter;

            LoadModel();
        }

        public string ChannelName
        {
            get { return channelName; }
        }

        public string DeviceName
        {
            get { return parameterDeviceName; }
            set
            {
                // Writing only on a real change leaves the attribute alone when the same name is
                // assigned again. channelParamInfo is not resolved again here, so it keeps
                // describing the previous device until ReloadParameterList runs.
                if (parameterDeviceName != value)
                {
                    parameterDeviceName = value;
                    modelChannelParameterDeviceName.Value = parameterDeviceName;
                }
            }
        }

        public string ParameterPath
        {
            get { return parameterPath; }
            set
            {
                // Same rule as DeviceName, applied to the path attribute.
                if (parameterPath != value)
                {
                    parameterPath = value;
                    modelChannelParameterPath.Value = parameterPath;
                }
            }
        }

        public ChannelParameterInfo ChannelParamInfo
        {
            get { return channelParamInfo; }
            set { channelParamInfo = value; }
        }

        private void LoadModel()
        {
            var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            channelName = channelParameter.Id;

            // Both attributes are cast directly, so they must be StringAttribute instances.
            modelChannelParameterDeviceName = (StringAttribute) channelParameter.GetAttribute("ParameterDeviceName");
            modelChannelParameterPath = (StringAttribute) channelParameter.GetAttribute("ParameterPath");

            parameterDeviceName = modelChannelParameterDeviceName.Value;
            parameterPath = modelChannelParameterPath.Value;
             
            channelParamInfo = (ChannelParameterInfo)Utility.GetParameterInfoFromDeviceModel<ChannelParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, parameterDeviceName, parameterPath);
        }
        

        internal void ReloadParameterList(ScopeType scopeType)
        {
            var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            // Uses the scope type passed in, not the field stored at construction, together with
            // the current device name and path, so edits made through the setters take effect
            // here.
            channelParamInfo = (ChannelParameterInfo)Utility.GetParameterInfoFromDeviceModel<ChannelParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, parameterDeviceName, parameterPath);
        }
    }
}
