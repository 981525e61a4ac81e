/*
 * Two immutable event-argument types carry data from whoever raises an event to its handlers: a
 * parameter's path, model and value, or a channel's path, device model and enabled flag. Each
 * value is set once in the constructor and only read back through a getter, so handlers cannot
 * change what the sender passed.
 */
using System;

namespace ScopePanel.CommonControls
{
    public class ParameterEventArgs : EventArgs
    {
        private readonly string parameterPath;
        private readonly string parameterValue;
        private readonly string parameterModel;

        /// <summary>
        /// Arguments arrive as path, model, value, which differs from the field order, so
        /// positional callers must pass the model second.
        /// </summary>
        public ParameterEventArgs(string parameterPath, string parameterModel, string value)
        {
            this.parameterPath = parameterPath;
            this.parameterModel = parameterModel;
            parameterValue = value;
        }

        public string ParameterPath
        {
            get { return parameterPath; }
        }

        public string ParameterValue
        {
            get { return parameterValue; }
        }

        public string ParameterModel
        {
            get { return parameterModel; }
        }
    }

    public class ChannelEnableEventArgs : EventArgs
    {
        #region Fields

        private readonly bool enabled;
        private readonly string path;
        private readonly string deviceName;

        #endregion

        #region Constructors

        public ChannelEnableEventArgs(string path, string model, bool enabled)
        {
            this.path = path;
            this.enabled = enabled;
            // The constructor's model argument is what DeviceName later returns.
            deviceName = model;
        }

        #endregion

        #region Properties

        public string Path
        {
            get { return path; }
        }

        public bool Enabled
        {
            get { return enabled; }
        }

        public string DeviceName
        {
            get { return deviceName; }
        }

        #endregion Properties
    }
}
