/*
 * Undoes the project compare display by asking the system device's GUI manager to hide the
 * CompareValue column that the project compare mode of CompareCurrentInstanceData shows. It
 * returns { true } whether or not the owner is a system device.
 */
using GUIDeviceLibrary.Compare;
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TestServices.ConfigurationCompare
{
    public class Servo4RemoveProjectCompare : SynchronousService
    {

        #region member
        /// <summary>
        /// service identifier
        /// </summary>
        private const String SERVICE_ID = "RemoveProjectCompare_DTM";

        private const String _HIDE_COLUMN = "HideColumn";
        private const String _COLUMN_NAME = "CompareValue";
        #endregion

        #region instance

        /// <summary>
        /// the system device
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        #endregion

        /// <summary>
	/// initializes a new instance of the Servo4RemoveProjectCompare class.
	/// </summary>
        public Servo4RemoveProjectCompare(IServiceOwner serviceOwner)
		: base(SERVICE_ID, serviceOwner)
	{
		// filter to internal service of DAI
		if (serviceOwner is SystemDeviceBrick)
		{
			 // Left null for other owners, in which case DoExecute changes nothing.
			 this.systemDevice = serviceOwner as SystemDeviceBrick;
		}
	}


    
        protected override object[] DoExecute(params object[] arguments)
	    {
            //PROJECT_COMPARE = false
            bool compareStatus = true;
            if (this.systemDevice != null)
            {
                // Uses the same column name that the compare service shows, so the two services
                // toggle one column.
                this.systemDevice.guiManager.SetFunctionalProperty(_HIDE_COLUMN, _COLUMN_NAME);
            }

            return new Object[] { compareStatus };




	    }






    }
}
