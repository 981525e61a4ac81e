/*
 * Implements an integer-valued command. Values move between text and Int32 with invariant-culture
 * parsing and formatting, and a dedicated integer interface component carries the value. The
 * configuration is checked against the standard value-command schema, which is located through the
 * tool. Conversion errors are reported through the kernel's services manager when a tool is set.
 * Initialize runs the base initialization, then registers the interface component as an internal
 * sender and sets up the title picture.
 */
using System;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using DeviceView.CommandPanel.Commands.Generic.Value;
using DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Standard.Value
{
    public class ValueCommandInteger :
        ValueCommandBase<int>
    {
        /// <summary>
        /// Created in the constructor and handed to the base class through
        /// GetValueCommandInterfaceComponent.
        /// </summary>
        private CommandValueIntegerInterfaceComponentDefault valueInterfaceComponent;

        // FunctionNames
        private const string _FunctionNameGetValueFromStringValue = "GetValueFromStringValue";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        // ErrorMsgs
        private const string _ErrorMsgCanNotGetValueFromStringValue =
            "{0}-{1} : can not get value of type \"{2}\" from string value \"{3}\".";
        private const string _ErrorMsgNoTool =
            "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        /// <summary>
        /// Protected, so derived commands can reuse the standard schema path. The path is relative
        /// and is made absolute through the tool.
        /// </summary>
        protected const string _ValueCommandStandardConfigurationXsdPath =
            @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\Value\ValueCommandStandardConfigurationSchema.xsd";

        // XmlNodeNames
        private const string _RootXmlNodeName = "ValueCommandStandardConfiguration";

        public ValueCommandInteger(string commandId, IKernel kernel)
            :
            base(commandId, kernel)
        {
            valueInterfaceComponent = new CommandValueIntegerInterfaceComponentDefault(kernel);
            ConfigurationRootNodeName = _RootXmlNodeName;
            // Set right after the component is created, before any caller can reach it through
            // ValueCommandInterfaceComponent.
            valueInterfaceComponent.UpdateValueFromNoAttributeAllowed = false;
        }

        protected CommandValueIntegerInterfaceComponentDefault ValueCommandInterfaceComponent
        {
            get { return valueInterfaceComponent; }
        }

        protected override CommandValueInterfaceComponentBase<int> GetValueCommandInterfaceComponent()
        {
            return ValueCommandInterfaceComponent;
        }

        protected override bool StringValueIsValid(string textValue)
        {
            int value;
            // Only checks that the text parses. It uses the current culture and discards the
            // parsed number.
            return Int32.TryParse(textValue, out value);
        }

        /// <summary>
        /// Returns 0 whenever conversion fails. For example, "-42" gives -42 and " 7 " gives 7,
        /// because surrounding spaces are allowed. "2147483648" overflows and "abc" is malformed;
        /// both lead to 0 when a tool is set.
        /// </summary>
        protected override int GetValueFromStringValue(string textValue)
        {
            // Variable Init.
            Int32 tempValue = 0;

            if (!String.IsNullOrEmpty(textValue))
            {
                try
                {
                    tempValue = Int32.Parse(textValue, CultureInfo.InvariantCulture);
                }
                catch (FormatException formatException)
                {
                    // With a tool, the error is reported and 0 is returned; without one, the
                    // exception propagates to the caller.
                    if (Tool != null)
                    {
                        Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, formatException.Message);
                    }
                    else
                    {
                        throw formatException;
                    }
                }
                catch (OverflowException overflowException)
                {
                    if (Tool != null)
                    {
                        Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, overflowException.Message);
                    }
                    else
                    {
                        throw overflowException;
                    }
                }
            }
            else
            {
                // Null or empty text is never parsed. The message is built either way, but it is
                // only reported when a tool exists, and 0 is returned in both cases.
                string errorMessage =
                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueFromStringValue,
                                      GetType().FullName, _FunctionNameGetValueFromStringValue, typeof(Int32).FullName,
                                      textValue);
                if (Tool != null)
                {
                    Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.Error, errorMessage);
                }
            }
            return tempValue;
        }

        protected override string GetStringValueFromValue(Int32 value)
        {
            // Invariant culture matches the parsing above, so for example -1500 becomes "-1500"
            // with no group separators and reads back as the same value.
            return value.ToString(CultureInfo.InvariantCulture);
        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                // Null when no tool has been assigned, so the base class gets no schema path in
                // that case.
                string filePath = null;
                if (Tool != null)
                {
                    filePath = Tool.GetFullAbsoluteDataPath(null, _ValueCommandStandardConfigurationXsdPath);
                }
                return filePath;
            }
        }

        protected override ICommandBaseGraphicalInterface CreateGraphicalInterface()
        {
            return new ValueCommandIntegerDefaultGraphicalInterface();
        }

        public override void Initialize()
        {
            // Base initialization runs first; only then is the interface component registered with
            // the internal sender tool.
            base.Initialize();

            InternalSenderTool.RegisterInternalSender(ValueCommandInterfaceComponent);

            // GraphicalInterface can be null, so the title picture settings are applied only when
            // one exists: the picture is shown but not updated automatically.
            if (GraphicalInterface != null)
            {
                // Message title label not managed.
                GraphicalInterface.TitlePictureAutoUpdate = false;
                GraphicalInterface.TitlePictureVisible = true;
            }
        }
    }
}
