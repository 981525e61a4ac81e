using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using Servo4utils.Services;

namespace Servo4CommandServices.Processors
{
    /// <summary>
    /// Base for the state services run on a drive. It resolves the shared drive attributes once,
    /// then lets a subclass compute a derived state in DoCalculate.
    /// </summary>
    public abstract class Servo4Processor : SynchronousService
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceId">id of service</param>
        /// <param name="serviceOwner">device brick which is owner of this service</param>
        protected Servo4Processor(string serviceId, DeviceBrick serviceOwner)
            : base(serviceId, serviceOwner)
        {
            drive = serviceOwner;
            drivePm = drive.ParametersManager;
        }

        #endregion

        #region Members

        /// <summary>
        /// The Synchronized attribute
        /// </summary>
        protected BooleanAttribute DriveSynchronized_Attribute;

        /// <summary>
        /// SVSTS attribute
        /// </summary>
        protected IAttribute SVSTS_Attribute;
        /// <summary>
        /// DRIVECOM_Status_Attribute attribute
        /// </summary>
        protected IAttribute DRIVECOM_Status_Attribute;

        /// <summary>
        /// REFERENCE_OK_Attribute attribute
        /// </summary>
        protected BooleanAttribute Ref_OKBit_Attribute;
        /// <summary>
        /// Halt bit attribute : if drive is in halt mode
        /// </summary>
        protected BooleanAttribute HaltActiveBit_Attribute;

        /// <summary>
        /// MAND_ACCESSEXCL attribute
        /// </summary>
        protected IAttribute MAND_ACCESSEXCL_Attribute;
        /// <summary>
        /// MAND_ACCESSINFO attribute
        /// </summary>
        protected IAttribute MAND_ACCESSINFO_Attribute;

        protected DeviceBrick drive;
        protected IParametersManagerPort drivePm;
        /// <summary>
        /// Set only once the lookups and the subclass initialisation have succeeded, so a failed
        /// initialisation is tried again on the next call.
        /// </summary>
        protected volatile bool isInitialized;

        #endregion


        #region Public Methods

        /// <summary>
        /// Verify that we can try to calculate drive state
        /// </summary>
        /// <returns></returns>
        public override bool BeforeExecute()
        {
            return InitializeProcessor();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// calculate drive state
        /// </summary>
        /// <returns></returns>
        protected virtual bool DoCalculate()
        {
            return true;
        }
        
        /// <summary>
        /// Called when the synchronous execution begins.
        /// </summary>
        /// <param name="arguments">list of arguments</param>
        /// <returns>is initialized and calculated or not</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // DoExecute always returns a single boxed bool, which is the shape
            // DownloadParameterHandler also expects from its results.
            bool initialized = InitializeProcessor();
            if (initialized)
            {
                initialized = DoCalculate();
            }

            object[] result = new object[1];
            result[0] = initialized;
            return result;
        }

        /// <summary>
        /// initialize processor
        /// </summary>
        /// <returns></returns>
        protected virtual bool DoInitializeProcessor()
        {
            return true;
        }

        /// <summary>
        /// Initialize processor.
        /// </summary>
        /// <returns></returns>
        protected bool InitializeProcessor()
        {
            bool result = true;
            if (isInitialized)
                return true;

            // Only devices in slot "Drive" resolve the shared attributes; on other devices those
            // fields stay null while result stays true.

            // initialize processor specific to drive
            if (drive.SlotId == "Drive")
            {
                DriveSynchronized_Attribute =
                    drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Synchronized|ATB#Value") as BooleanAttribute;

                SVSTS_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value");
                DRIVECOM_Status_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#DRIVECOM|ATB#Value");

                // Bit 3 of the same ID_P0_46 register that SVSTS_Attribute reads.
                Ref_OKBit_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value|BIT#ID_P0_46_3") as BooleanAttribute;

                MAND_ACCESSINFO_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_31|ATB#Value");
                MAND_ACCESSEXCL_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_32|ATB#Value");

                result = ((DriveSynchronized_Attribute != null) &&
                    (SVSTS_Attribute != null) &&
                    (DRIVECOM_Status_Attribute != null) &&
                    (Ref_OKBit_Attribute != null) &&
                    (MAND_ACCESSINFO_Attribute != null) &&
                    (MAND_ACCESSEXCL_Attribute != null));
                
            }

            // Subclass initialisation runs even when the shared lookups failed; both must succeed
            // for the method to return true.
            if (DoInitializeProcessor())
            {
                isInitialized = result;
                return result;
            }

            return false;

        }

        #endregion
    }
}
