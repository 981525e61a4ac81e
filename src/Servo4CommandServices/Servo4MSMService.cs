/*
 * Runs one data-set maintenance job on the drive asynchronously: copying one data set's values
 * onto another, resetting a data set to factory values, or a teach-in that writes a data-set
 * number to the drive and reads back one of its parameters. BeforeRun must come first, because it
 * finds the drive through the owner and stores the job name from arguments[0] and the data-set
 * numbers that follow. OnRun then dispatches on that name and stores the outcome in succeeded.
 * AfterRun returns that outcome. Data sets are addressed by putting a two-digit number into a
 * parameter path.
 */
using System;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations;
using Servo4Debug;
using Servo4utils;


namespace Servo4CommandServices
{
    public class Servo4MSMService : AsynchronousServiceSingle
    {
        /// <summary>
        /// %2 is replaced by the data-set number formatted "00": 3 gives ...CFG#DataSet03, 12 gives
        /// ...CFG#DataSet12, and numbers of three or more digits stay as they are.
        /// </summary>
        private const string DATASET_CONFIGURATION_EXPRESSION = @"MDL#DeviceParameters|CFG#Main|CFG#DataSets|CFG#DataSet%2";
        private const string MSM_DScopy_SUB_SERVICE_ID = "Copy";
        private const string MSM_DSdelete_SUB_SERVICE_ID = "Delete";
        private const string MSM_TeachIn_SUB_SERVICE_ID = "TeachIn";
        private const string PAR_ID_DATSET_TEACHIN = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DATSET_TEACHIN|ATB#Value";
        private const string PAR_ID_DATSET_SELENTRY = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DATSET_SELENTRY|ATB#Value";
        /// <summary>
        /// Uses a %1 placeholder, filled the same way as %2, so it points at the PARAMINFO3 Value
        /// inside one data set.
        /// </summary>
        private const string PAR_ID_DATSET_PARAMINFO3 = @"MDL#DeviceParameters|CFG#Main|CFG#DataSets|CFG#DataSet%1|PRM#ID_DATSET_PARAMINFO3|ATB#Value";
        
        /// <summary>
        /// Filled by BeforeRun; only the field or pair of fields for the chosen sub-service is set,
        /// and the others keep their earlier values.
        /// </summary>
        private long dataSetSource;
        private long dataSetTarget;
        private long dataSetToDelete;
        private long dataSetToTeachIn;        
        /// <summary>
        /// Taken lazily from the owner in BeforeRun; the public upload and download helpers use it
        /// too, so they need BeforeRun to have found it.
        /// </summary>
        private RENLAVO.SysDev.Architecture.DeviceBrick drive;
        private string subService;
        private bool succeeded;

        public Servo4MSMService(IServiceOwner serviceOwner)
            : base("Servo4MSMService", serviceOwner)
        {
        }

        /// <summary>
        /// Returns a single-element array holding the outcome that OnRun last stored.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { this.succeeded };
        }


        public override bool BeforeRun(params object[] arguments)
        {
            // Ends false when the owner is not a DeviceBrick, when the name is none of the three
            // sub-services, or when reading the arguments throws (too few of them, or not
            // convertible to long).
            Boolean result = false;
            if (this.drive == null)
                this.drive = this.owner as RENLAVO.SysDev.Architecture.DeviceBrick;
            if (this.drive != null)
                result = true;
            if (result)
            {
                try
                {
                    // Copy expects [name, source, target], while Delete and TeachIn expect [name,
                    // dataSet]; e.g. ["Copy", 1, 2] copies data set 01 onto 02.
                    this.subService = arguments[0] as string;
                    switch (this.subService)
                    {

                        case MSM_DScopy_SUB_SERVICE_ID:
                            this.dataSetSource = Convert.ToInt64(arguments[1]);
                            this.dataSetTarget = Convert.ToInt64(arguments[2]);

                            break;

                            case MSM_DSdelete_SUB_SERVICE_ID:
                            this.dataSetToDelete = Convert.ToInt64(arguments[1]);
                            break;

                            case MSM_TeachIn_SUB_SERVICE_ID:
                            this.dataSetToTeachIn = Convert.ToInt64(arguments[1]);
                            break;
                        default:
                            result = false;
                            break;
                    }

                }
                catch (Exception e)
                {
                    result = false;
                    // Cleared so that OnRun's switch matches no case for a half-parsed request.
                    this.subService = String.Empty;
                    DebugOutput.WriteException(e);
                }
            }
            return result;

        }

        /// <summary>
        /// Sends the attribute's parent parameter to the drive's DownloadParameter service and
        /// reads element 0 as a bool. A null, empty or non-bool result is caught and gives false,
        /// but an exception from the service call itself is not caught here.
        /// </summary>
        public bool DownloadParameterSynchronously(IAttribute attributeToDownload)
        {
            bool result;
            object[] returnValues = drive.ExecuteSynchronousDeviceService("DownloadParameter", new object[] { attributeToDownload.Parent });
            try
            {
                result = (bool)returnValues[0];
            }
            catch (Exception exception)
            {
                DebugOutput.WriteException(exception);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Mirrors the download helper, using UploadParameter with the same handling of the result.
        /// </summary>
        public bool UploadParameterSynchronously(IAttribute attributeToUpload)
        {
            
            bool result;
            object[] returnValues = drive.ExecuteSynchronousDeviceService("UploadParameter", new object[] { attributeToUpload.Parent });
            try
            {
                result = (bool)returnValues[0];
            }
            catch (Exception exception)
            {
                DebugOutput.WriteException(exception);
                result = false;
            }
            return result;
        }

        protected override void OnRun(params object[] arguments)
        {
            // Starts as true, so a sub-service name that matches none of the cases leaves the run
            // reported as succeeded.
            this.succeeded = true;
            switch (this.subService)
            {
                case MSM_DScopy_SUB_SERVICE_ID:
                    this.succeeded = this.CopyDataSet(dataSetSource, dataSetTarget);
                    break;
                case MSM_DSdelete_SUB_SERVICE_ID:
                    this.succeeded = this.DeleteDataSet(dataSetToDelete);
                    break;
                case MSM_TeachIn_SUB_SERVICE_ID:
                    this.succeeded = this.ExecuteTeachInDriveService(dataSetToTeachIn);
                        break;
            }
        
        }

        /// <summary>
        /// Copies by parameter Id: each source parameter whose Id also exists in the target has its
        /// Value written into the target's Value through ChangeFrom. Parameters or Value attributes
        /// missing on either side are skipped, and ChangeFrom's outcome is not checked, so true
        /// only means both data-set configurations were found. Nothing is downloaded to the drive
        /// here.
        /// </summary>
        private bool CopyDataSet(long sourceDataSet, long targetDataSet)
        {
            Boolean result = false;

            string parametersToLoadExpression = DATASET_CONFIGURATION_EXPRESSION.Replace("%2", sourceDataSet.ToString("00"));
            string parametersToSaveExpression = DATASET_CONFIGURATION_EXPRESSION.Replace("%2", targetDataSet.ToString("00"));

            IConfiguration configurationToLoad = this.drive.ParametersManager.GetElement(parametersToLoadExpression) as IConfiguration;
            IConfiguration configurationToSave = this.drive.ParametersManager.GetElement(parametersToSaveExpression) as IConfiguration;

            if ((configurationToLoad != null) && (configurationToSave != null))
            {

                foreach (IParameter parameterToLoad in configurationToLoad.GetParameters())
                {
                    IParameter parameterToSave = configurationToSave.GetParameter(parameterToLoad.Id);
                    if (parameterToSave != null)
                    {
                        IExtendedAttribute attributeToLoad = parameterToLoad.GetAttribute("Value");
                        if (attributeToLoad != null)
                        {
                            IExtendedAttribute attributeToSave = parameterToSave.GetAttribute("Value");
                            if (attributeToSave != null)
                            {
                                attributeToSave.ChangeFrom(this, attributeToLoad.AsObject());
                            }
                        }
                    }
                }
                result = true;
            }
            return result;

        }

        /// <summary>
        /// Resets every parameter of the data set that has both a Value and a FactoryValue by
        /// writing the factory value into Value; the rest are left unchanged. True only means the
        /// configuration was found.
        /// </summary>
        private bool DeleteDataSet(long relatedDataSet)
        {
            Boolean result = false;

            string parametersToLoadExpression = DATASET_CONFIGURATION_EXPRESSION.Replace("%2", relatedDataSet.ToString("00"));
      
            IConfiguration configuration = this.drive.ParametersManager.GetElement(parametersToLoadExpression) as IConfiguration;
      
            if (configuration != null)
            {

                foreach (IParameter parameter in configuration.GetParameters())
                {
                        IExtendedAttribute valueAttribute = parameter.GetAttribute("Value");
                        if (valueAttribute != null)
                        {
                            IExtendedAttribute factoryValueAttribute = parameter.GetAttribute("FactoryValue");
                            if (factoryValueAttribute != null)
                            {
                                valueAttribute.ChangeFrom(this, factoryValueAttribute.AsObject());
                            }
                        }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The steps run in order, each only if the previous one succeeded: write the data-set
        /// number to TEACHIN and download it, write the same number to SELENTRY and download it,
        /// then upload that data set's PARAMINFO3. The first failure stops the chain and is
        /// returned, and any of the three attributes being missing also gives false.
        /// </summary>
        private bool ExecuteTeachInDriveService(long relatedDataSet)
        {

            Boolean result = false;

	        IAttribute dsTeachIn = this.drive.ParametersManager.GetAttribute(PAR_ID_DATSET_TEACHIN);
            IAttribute dsSelectEntry = this.drive.ParametersManager.GetAttribute(PAR_ID_DATSET_SELENTRY);
            IAttribute paramInfo3Attribute = this.drive.ParametersManager.GetAttribute(PAR_ID_DATSET_PARAMINFO3.Replace("%1",relatedDataSet.ToString("00")));

            if ((paramInfo3Attribute != null) && (dsSelectEntry != null) && (dsTeachIn != null))
            {

                result = dsTeachIn.ChangeFrom(this, relatedDataSet);

                if (result)
                {
                    result = DownloadParameterSynchronously(dsTeachIn);
                }
                if (result)
                {
                    result = dsSelectEntry.ChangeFrom(this, relatedDataSet);
                }
                if (result)
                {
                    result = DownloadParameterSynchronously(dsSelectEntry);
                }
                if (result)
                {
                    result= UploadParameterSynchronously(paramInfo3Attribute);
                }
            }
            return result;



        }

    }



}
