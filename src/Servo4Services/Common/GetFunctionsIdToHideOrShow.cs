/*
 * Returns, for the context phase passed in, two string arrays of function IDs: the first lists
 * functions to show and the second lists functions to hide, packed in that order into the result.
 * Each of the three handled phases gets fixed lists. Any other phase value falls through the
 * switch and yields two empty arrays.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace Servo4Services.Common
{
    public class GetFunctionsIdToHideOrShow : SynchronousService
    {
        private const string SERVICE_ID = "GetFunctionsIdToHideOrShow";

        // Constructor
        public GetFunctionsIdToHideOrShow(DeviceBrick serviceOwner) :
            base(SERVICE_ID, serviceOwner)
        {
        }

        /// <summary>
        /// arguments[0] must hold an FdtDtmContextPhase. An empty argument array throws
        /// IndexOutOfRangeException, and a value of another type throws InvalidCastException from
        /// the cast below.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            var fdtPhase = (FdtDtmContextPhase)arguments[0];

            // These start as empty arrays rather than null, so a phase without a case still
            // returns two usable, zero-length lists.
            var functionIdsToShow = new string[0];
            var functionIdsToHide = new string[0];

            switch(fdtPhase)
            {
                case FdtDtmContextPhase.AUTODETECTION:

                    functionIdsToShow = new string[]
                    {
                        "Configuration",
                        "ExportModifiedParametersToCSVFunction"
                    };

                    functionIdsToHide = new string[]
                    {
                        "SetFactorySettings",
                        "SetMacroConfigurations",
                        "SaveEEPROMFunction",
                        "ClearFaultFunction",
                        "GlobalGainAdjFunction",
                        "RstFactoryFunction"
                    };
                    break;

                case FdtDtmContextPhase.EDITION:

                    functionIdsToShow = new string[]
                    {
                        "Factory Settings",
                        "SaveEEPROMFunction",
                        "ClearFaultFunction",
                        "GlobalGainAdjFunction",
                        "RstFactoryFunction",
                        "ExportModifiedParametersToCSVFunction"
                    };

                    functionIdsToHide = new string[]
                    {
                        "SetFactorySettings",
                        "EditTopologyDialog"
                    };
                    break;

                case FdtDtmContextPhase.COMMISSIONING:

                    functionIdsToShow = new string[]
                    {
                        "EditTopologyDialog",
                        "ExportModifiedParametersToCSVFunction"
                    };

                    functionIdsToHide = new string[]
                    {
                        "SetFactorySettings",
                        "Factory Settings",
                        "SaveEEPROMFunction",
                        "ClearFaultFunction",
                        "GlobalGainAdjFunction",
                        "RstFactoryFunction"
                    };
                    break;
            }

            // Index 0 is the show list and index 1 is the hide list. For example, in COMMISSIONING
            // index 0 holds two IDs and index 1 holds six.
            return new object[] 
            {
                functionIdsToShow,
                functionIdsToHide
            };
        }
    }
}
