/*
 * Wraps a drive brick and, once at construction, looks up the position register's
 * availableChannels attribute in that brick's extra-data parameters manager. Both values are then
 * only read through the two properties.
 */
using System.Windows.Forms;
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Operations;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using Linker;

namespace Servo4.ApplicativeFunctions.TabPositionRegisterPanel
{
    class PositionRegisterDataManager
    {

        /// <summary>
        /// Path of the PREG_STATUS parameter. The next two constants give the area1Value attributes
        /// of the RegisterStatusOneLabel and RegisterStatusZeroLabel entries in extra data.
        /// </summary>
        public const string _Id_PREG_STATUS_Path = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_STATUS";
        public const string _RegisterStatusOneLabelPath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister" +
            "|PRM#RegisterStatusOneLabel|ATB#area1Value";
        public const string _RegisterStatusZeroLabelPath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister" +
            "|PRM#RegisterStatusZeroLabel|ATB#area1Value";
        /// <summary>
        /// Same attribute path that the position-register channel check reports.
        /// </summary>
        private const string _AvailableChannelsAttributePath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister|ATB#availableChannels";
        private readonly IAttribute availableChannelsAttribute;
        private readonly IDeviceBrick deviceBrick;


        public PositionRegisterDataManager(IArchitectureElement owner)
        {
            if (owner != null)
            {
                // A non-null owner that is not an IDeviceBrick throws InvalidCastException here; a
                // null owner leaves both fields null.
                this.deviceBrick = (IDeviceBrick)owner;
            }
            if (this.deviceBrick != null)
            {
                // Null when the path is not found. The value is fixed for the life of this object.
                this.availableChannelsAttribute = deviceBrick.ExtraDataParametersManager.GetAttribute(_AvailableChannelsAttributePath);
            }
        }

        public IAttribute AvailableChannelsAttribute
        {
            get { return availableChannelsAttribute; }
        }

        public IDeviceBrick DeviceBrick 
        {
            get { return deviceBrick; }
        }
    }
}
