/*
 * Asynchronous service marked with DefaultServiceAttribute(true) and created under the id
 * CommandAsynchronousService. All of its hooks are placeholders: BeforeRun always returns true,
 * OnRun does nothing and AfterRun returns null.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace DeviceView.CommandPanel.Services
{
    [DefaultServiceAttribute(true)]
    public class CommandAsynchronousService : AsynchronousService
    {
        #region Constants
        public const string _ServiceId = "CommandAsynchronousService";
        #endregion

        #region Constructors
        /// <summary>
        /// Every IArchitectureElement is an IServiceOwner, so the owner is handed to the base
        /// as it is.
        /// </summary>
        public CommandAsynchronousService(IArchitectureElement serviceOwner)
            : base(_ServiceId, serviceOwner)
        {
        }
        #endregion

        #region IAsynchronousService implementation
        public override bool BeforeRun(params Object[] arguments)
        {
            // Initialization phase
            return true;
        }
        /// <summary>
        /// Returns null rather than an empty array, so callers of AfterRun must handle a null
        /// result.
        /// </summary>
        public override Object[] AfterRun(bool interupted, params Object[] arguments)
        {
            // Finalization phase
            return null;
        }
        protected override void OnRun(params Object[] arguments)
        {
        }
        #endregion

    }
}
