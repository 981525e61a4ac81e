/*
 * Runs as a loop that, while neither stop nor pause is requested, removes from one group every
 * parameter whose Value attribute has a ModifiedFS property that is false. BeforeRun resolves the
 * group from its single path argument and sets the wait time. The loop only removes parameters and
 * never adds any.
 */
using System;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Groups;
using Servo4Debug;

namespace Servo4Services.DefaultValues
{
    public class RefreshModifiedParametersCyclicService : AsynchronousServiceLoop
    {
        private readonly IDeviceBrick _deviceBrick;

        /// <summary>
        /// BeforeRun assigns this group, and every step reads it, so a run must start through a
        /// successful BeforeRun.
        /// </summary>
        private IGroup _modifiedGroup;

        protected readonly object monitorLocker = new object();

        public RefreshModifiedParametersCyclicService(DeviceBrick serviceOwner) :
            base("RefreshModifiedParametersCyclicService", serviceOwner)
        {
            _deviceBrick = serviceOwner;
        }

        #region Override of ArchitectureLayer.Services.AsynchronousServiceLoop

        public override bool BeforeRun(params object[] arguments)
        {
            // Exactly one argument, a path that resolves to an IGroup, is required. Any other
            // input returns false and sets no wait time.
            if (arguments != null
                && arguments.Length == 1)
            {
                string modifiedGroupPath = arguments[0] as string;
                _modifiedGroup = _deviceBrick.ParametersManager.GetElement(modifiedGroupPath) as IGroup;
                if (_modifiedGroup != null)
                {
                    // Passes 1000 to the base class's wait setting used between steps.
                    base.ChangeWaitTime(1000);
                    return true;
                }
            }

            return false;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return null;
        }

        #endregion

        protected override void DoOneStep()
        {
            if (!base.StopRequired() && !base.PauseRequired())
            {
                try
                {
                    // Removal runs under monitorLocker, so code that takes the same lock never
                    // sees the group partway through a pass.
                    lock (monitorLocker)
                    {
                        RemoveParametersReturnedToFSFromModifiedGroup();
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged here, so they do not leave DoOneStep.
                    DebugOutput.WriteException(e);
                }
            }
        }

        private void RemoveParametersReturnedToFSFromModifiedGroup()
        {
            foreach (var parameter in _modifiedGroup.GetParameters())
            {
                var valueAttribute = parameter.GetAttribute("Value");
                if (valueAttribute != null)
                {
                    var modifiedFlag = valueAttribute.GetProperty("ModifiedFS");
                    // Parameters that lack Value or ModifiedFS are kept in the group.
                    if (modifiedFlag != null && !modifiedFlag.AsBoolean())
                    {
                        _modifiedGroup.RemoveParameter(parameter.Id);
                    }
                }
            }
        }
    }
}
