/*
 * Clears the drive's faults by writing 0 to the value of parameter ID_P4_10 and then downloading
 * that parameter to the drive, all in one synchronous call. The result is whatever the
 * DownloadParameter device service returns, or { false } when there is no drive or the parameter
 * is not found.
 */
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;

namespace Servo4.ApplicativeFunctions.ClearFault
{
    /// <summary>
    /// Service that clears all the drive faults.
    /// </summary>
    internal class ClearFaultService : SynchronousService
    {
        /// <summary>
        /// Value attribute of the same parameter whose LongLabel the clear-fault function passes to
        /// its dialog.
        /// </summary>
        private const string _ERRADM_DELALL_Path = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P4_10|ATB#Value";

        private IAttribute ERRADM_DELALL_Attribute;

        /// <summary>
        /// The link to the device brick
        /// </summary>
        private DeviceBrick drive;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ClearFaultService(IServiceOwner serviceOwner)
            : base("ClearFaultService", serviceOwner)
        {
        }


        /// <summary>
        /// Do the job
        /// </summary>
        /// <param name="arguments">Not used.</param>
        /// <returns>The result of the parameter download.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result;
            // Returned as is when nothing is written.
            result = new object[] { false };

            if (this.drive == null)
            {
                this.drive = base.owner as DeviceBrick;
            }

            if (this.drive != null)
            {
                    this.ERRADM_DELALL_Attribute = drive.parametersManager.GetAttribute(_ERRADM_DELALL_Path);
            }

            // Null when the path is not in the drive's parameters manager; the default { false }
            // is then returned.
            if (this.ERRADM_DELALL_Attribute != null)
                                {
                                    // This service is passed as the first argument of the change.
                                    this.ERRADM_DELALL_Attribute.ChangeFrom(this, 0);
                                    // Parent is the parameter that holds the changed value, so the
                                    // whole parameter is downloaded. The array the service returns
                                    // replaces the default result.
                                    result = drive.ExecuteSynchronousDeviceService("DownloadParameter", this.ERRADM_DELALL_Attribute.Parent);
                            }
                
                            return result;
                        }
                    }
                }
