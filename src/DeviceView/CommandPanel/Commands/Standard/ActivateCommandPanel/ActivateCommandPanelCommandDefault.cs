/*
 * Default activate-command-panel command. LaunchCommand unpacks a sender and a boolean active
 * state from its argument array by position and passes them to ActivateFirstState.
 */
using System;

using DeviceView.CommandPanel.Commands.Generic;

using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Standard.ActivateCommandPanel
{
    public class ActivateCommandPanelCommandDefault
        : ActivateCommandPanelCommandBase
    {
        /// <summary>
        /// Positions in the LaunchCommand argument array: Sender is index 0 and ActiveState is
        /// index 1.
        /// </summary>
        public enum LaunchCommandArgumentIds
        {
            Sender,
            ActiveState
        }

        private const string _FunctionNameLaunchCommand
            = "LaunchCommand";

        private const string _ErrorMsgBadArgumentsCountForFunction
            = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";

        private const string _ErrorMsgCanNotConvertArgumentToType
            = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";

        /// <summary>
        /// Protected, so only derived commands create instances.
        /// </summary>
        protected ActivateCommandPanelCommandDefault(
            string commandId,
            IKernel kernel
        )
            : base(commandId, kernel)
        {
        }

        public override void LaunchCommand(params object[] arguments)
        {
            object sender = null;
            try
            {
                sender = arguments[(int)LaunchCommandArgumentIds.Sender];
            }
            catch (InvalidCastException)
            {
                throw;
            }

            bool activeState = false;
            try
            {
                // The element must be a boxed bool. Any other type throws InvalidCastException,
                // which is rethrown unchanged, and null throws NullReferenceException on unboxing.
                // Fewer than two arguments throws IndexOutOfRangeException.
                activeState = (bool)arguments[(int)LaunchCommandArgumentIds.ActiveState];
            }
            catch (InvalidCastException)
            {
                throw;
            }

            ActivateFirstState(sender, activeState);
        }
    }
}
