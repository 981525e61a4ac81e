/*
 * Declares the contract for a component that tracks a drive's command state and synchronization
 * flag, exposes the drive, system device, kernel and parameter manager ports, and moves parameter
 * values to and from the device. State and synchronization changes are published through the two
 * delegate events, and asynchronous downloads can report their outcome through
 * IDownloadFinishedHandler.
 */
using System;
using ParametersManager.Architecture;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes;
using Servo4CommandServices.Constants;
using ParametersManager.Valorizations.Parameters;

namespace Servo4CommandServices
{
    /// <summary>
    /// Because several COMMAND_STATES names share one value, a handler receives only the underlying
    /// state, not which alias was used.
    /// </summary>
    public delegate void CurrentStateChangedEvent(COMMAND_STATES newState);
    public delegate void SynchronizedStateChangedEvent(bool nowSynchronized);
    public interface ICommandManager
    {
        event CurrentStateChangedEvent CurrentStateChanged;
        event SynchronizedStateChangedEvent SynchronizedStateChanged;
        COMMAND_STATES CurrentState { get; }
        UInt16EnumAttribute CurrentStateAttribute { get; }
        DeviceBrick Drive { get; }
        IParametersManagerPort DriveDevicePM { get; }
        string DtmName { get; }
        IKernel Kernel { get; }
        BooleanAttribute SynchronizedAttribute { get; }
        SystemDeviceBrick SystemDevice { get; }
        IParametersManagerPort SystemExtraDataPM { get; }

        /// <summary>
        /// Takes the target state as a string rather than a COMMAND_STATES value.
        /// </summary>
        bool ChangeCommandState(string newState);
        bool DownloadOnlyValue(IAttribute attributeToDownload, object valueToDownload);
        bool DownloadParameterAsynchronously(IAttribute attributeToDownload);
        /// <summary>
        /// Unlike the overload above, this one takes an IDownloadFinishedHandler, which is given
        /// the attribute and whether the download succeeded.
        /// </summary>
        bool DownloadParameterAsynchronously(IAttribute attributeToDownload, IDownloadFinishedHandler launcher);
        bool DownloadParameterSynchronously(IAttribute attributeToDownload);
        /// <summary>
        /// Takes an Int64, while DownloadOnlyValue accepts any object.
        /// </summary>
        bool DownloadValue(IAttribute attributeToDownload, Int64 valueToDownload);
        void UploadOneParameter(IParameter parameter);
    }

    public interface IDownloadFinishedHandler
    {
        void NotifyDownloadFinished(IAttribute localAttribute, bool downloadSuccessful);
    }

}
