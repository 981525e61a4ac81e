/*
 * Compares instance data, in the XML form produced by the GetCurrentInstanceData service, against
 * the current sub device parameters and marks each difference. DoExecute checks that the
 * document's DTM id matches the system device's domain and hands each sub device's node to
 * CompareDeviceData. It then shows a column or a result dialog according to the compare mode.
 * CompareDeviceData walks the RAM and EEPROM configurations, sets each parameter's
 * IsDifferentFromValue flag and writes the displayed form of the compared value into its
 * CompareValue attribute. The flags it sets are what the compare result panel filters on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using ParametersManager.Services;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

namespace TestServices.ConfigurationCompare
{
    /// <summary>
    /// 
    /// this service compares the current device data with the given instance data and marks the differing parameters.
    /// 
    /// </summary>
    public class Servo4CompareCurrentInstanceData : SynchronousService
    {


        private const String COMPARE_INSTACE_DATA_SERVICE_ID = "CompareCurrentInstanceData";

        private const String _SHOW_COLUMN = "ShowColumn";
        private const String _COLUMN_NAME = "CompareValue";

        /// <summary>
        /// Compare modes passed as arguments[1]. Download and upload modes count differences only
        /// for parameters in the Modbus download group and may open a dialog; project compare shows
        /// the CompareValue column.
        /// </summary>
        private const String PROJECT_COMPARE = "PROJECT_COMPARE";
        private const String DOWNLOAD_COMPARE = "DOWNLOAD_COMPARE";
        private const String UPLOAD_COMPARE = "UPLOAD_COMPARE";
        private const String _SET_COLUMN_HEADER = "SetColumnHeader";
        //blocks and panels id :
        private const string DEVICE_GRID_PANEL_ID = "PS3GridPanel";
        private const string DEVICE_MENU_PANEL_ID = "MenuGridPanel";

        private const string DEVICE_OPTION_CARD_GRID_PANEL_ID = "PS3GridPanelCOM";
        private const string DEVICE_OPTION_CARD_MENU_PANEL_ID = "MenuGridPanelCOM";

        private const string DEVICE_OPTION_CARD_SPECIFIC_GRID_PANEL_ID = "PS3GridPanelAPP";
        private const string DEVICE_OPTION_CARD_SPECIFIC_MENU_PANEL_ID = "MenuGridPanelAPP";
        private const string DOWNLOAD_COMPARE_RESULT_PANEL_ID = "DownloadCompareResult";
        private const string UPLOAD_COMPARE_RESULT_PANEL_ID = "LoadCompareResult";
        private const String VALUE_ATT_NAME = "Value";
        private const String MNEMO_ATT_NAME = "Mnemo";
        private const String COMPARE_ATT_NAME = "CompareValue";
        private const String ISDIFFERENT_FROM_VALUE_ATT_NAME = "IsDifferentFromValue";

        private const String EEPROM_CONFIGURATION_ID = "EEPROM";
        private String RAM_CONFIGURATION_ID = "RAM";

        private const String MODBUS_DOWNLOAD_GROUP = "ModbusSL_DownloadDevice";

        List<IParameter> subDeviceParameters;




        /// <summary>
        /// Null when the owner is not a SystemDeviceBrick; DoExecute then finds no differences.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;


        #region ctor & dtor

        /// <summary>
        /// constructor
        /// </summary>
        public Servo4CompareCurrentInstanceData(IServiceOwner serviceOwner)
            : base(COMPARE_INSTACE_DATA_SERVICE_ID, serviceOwner)
        {
            // filter to internal service of DAI
            if (serviceOwner is SystemDeviceBrick)
            {
                this.systemDevice = serviceOwner as SystemDeviceBrick;
            }
        }

        #endregion

        #region execution


        /// <summary>
        /// compares the device data with the given instance data, synchronous service.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params Object[] arguments)
        {
            // Arguments are [0] the XML document, [1] the compare mode, [2] the column header text
            // for project compare, and an optional [3] slot that receives 1 when differences were
            // found and 0 otherwise. The returned array holds true when no difference was found,
            // including when the arguments are invalid.
            Object[] result = null;

            bool hasDifferences = false;
            subDeviceParameters = new List<IParameter>();

            XmlDocument compareData = new XmlDocument();

            //(Core) #FreezableDTM : We add the comparemode in the argument list
            if (arguments != null && arguments.Length > 2 && arguments[0] is String && arguments[1] is String && arguments[2] is String)
            {
                compareData.LoadXml(arguments[0] as String);
                String compareMode = arguments[1] as String;

                // The DTM root id must equal the kernel's domain id; data from another domain is
                // ignored and reported as no difference.
                string dtmId = compareData.SelectSingleNode("DTM").Attributes["id"].Value;

                // check for system device , and for presence of sub devices
                if (this.systemDevice != null && this.systemDevice.Kernel.DomainId.Equals(dtmId) && this.systemDevice.SubDevices != null)
                {
                    //iterates over all devices and get data for them.
                    foreach (IDeviceBrick device in this.systemDevice.SubDevices.Values)
                    {
                        // A sub device absent from the XML is skipped and keeps its existing
                        // flags.
                        var xmlData = compareData.SelectSingleNode("DTM/device[@id='" + device.DeviceId + "']");
                        if (xmlData != null)
                        {
                            // The OR keeps the result true once any device differs.
                            hasDifferences |= CompareDeviceData(device, xmlData.OuterXml, compareMode);
                        }
                    }


                    if (PROJECT_COMPARE.Equals(compareMode))
                    {
                        // Project compare always shows the CompareValue column and sets its header
                        // from arguments[2], whether or not differences exist.
                        this.systemDevice.guiManager.SetFunctionalProperty(DEVICE_GRID_PANEL_ID, _SHOW_COLUMN, _COLUMN_NAME);
                        this.systemDevice.guiManager.SetFunctionalProperty(_SET_COLUMN_HEADER, new object[] { _COLUMN_NAME, arguments[2] });
                    }
                    else if (DOWNLOAD_COMPARE.Equals(compareMode))
                    {
                        // Download and upload compares open their result dialog only when a
                        // difference was found.
                        if (hasDifferences != false)
                        {
                            this.systemDevice.functionManager.DisplayComplexDialogBox(DOWNLOAD_COMPARE_RESULT_PANEL_ID);
                        }
                    }
                    else if (UPLOAD_COMPARE.Equals(compareMode))
                    {
                        if (hasDifferences == true)
                        {
                            this.systemDevice.functionManager.DisplayComplexDialogBox(UPLOAD_COMPARE_RESULT_PANEL_ID);
                        }
                    }


                }
            }

            
            // Writes into the caller's array, so a caller passing a fourth slot reads the outcome
            // back from it.
            if (arguments != null && arguments.Length > 3)
                arguments[3] = (hasDifferences == true) ? 1 : 0;

            result = new object[] { !hasDifferences };


            return result;
        }

        #region compoare

        /// <summary>
        /// Returns true when at least one counted difference was found. It returns false early when
        /// the DeviceParameters model is missing, or, in download and upload modes, when the
        /// download group is missing.
        /// </summary>
        private bool CompareDeviceData(IDeviceBrick device, String compareData, String compareMode)
        {
            bool hasDifferences = false;
            IParametersManagerPort pmPort = device.ParametersManager;
            IList<IParameter> downloadParams = new List<IParameter>();

            if (pmPort != null)
            {
                XmlDocument sourceData = new XmlDocument();
                // The device node is reloaded as its own document so that the absolute
                // /device/configuration paths below resolve against it.
                sourceData.LoadXml(compareData);
                // RAM is processed before EEPROM, each against the model's configuration of the
                // same id; a configuration missing from either side is skipped.
                IList<String> weightedConfigurations = new List<String>() { RAM_CONFIGURATION_ID, EEPROM_CONFIGURATION_ID };


                IModel dataModel = pmPort.GetModel("DeviceParameters");
                if (dataModel == null)
                    return hasDifferences;

                IGroup downloadGroup = dataModel.GetGroup(MODBUS_DOWNLOAD_GROUP);

                //WA to display an error when CommunicationLoss..
                if ((DOWNLOAD_COMPARE.Equals(compareMode)) || (UPLOAD_COMPARE.Equals(compareMode)))
                {
                    if (downloadGroup == null)
                        return hasDifferences;
                }

                // Outside download and upload modes a missing group leaves the list empty, and
                // only those two modes consult it.
                if (downloadGroup != null)
                    downloadParams = downloadGroup.GetParameters();

                XmlNode deviceNode = sourceData.SelectSingleNode("//device[@id='" + device.DeviceId + "']");
                if (deviceNode != null)
                {
                    foreach (String cfgId in weightedConfigurations)
                    {
                        XmlNode cfgNode = sourceData.SelectSingleNode("/device/configuration[@id='" + cfgId + "']");
                        IConfiguration currentConfiguration = dataModel.GetConfiguration(cfgId);
                        if (currentConfiguration != null && cfgNode != null)
                        {
                            foreach (XmlNode paramNode in cfgNode.ChildNodes)
                            {
                                // Each child of a configuration node must be an element with id
                                // and value attributes, as GetCurrentInstanceData writes them.
                                String paramId = paramNode.Attributes["id"].Value;
                                IParameter param = currentConfiguration.GetParameter(paramId);
                                if (param != null)
                                {

                                    IAttribute valueAttribute = param.GetAttribute(VALUE_ATT_NAME);
                                    IAttribute compareAttribute = param.GetAttribute(COMPARE_ATT_NAME);

                                    //check computed attribute with device value
                                    if (compareAttribute != null && valueAttribute != null)
                                    {
                                        String currentValue = paramNode.Attributes["value"].Value;


                                        // Parameters lacking Value or CompareValue are skipped
                                        // entirely. Parameters lacking IsDifferentFromValue still
                                        // get CompareValue but no flag.
                                        IAttribute diffAtt = param.GetAttribute(ISDIFFERENT_FROM_VALUE_ATT_NAME);
                                        if (diffAtt != null)
                                        {
                                            //CheckValues equality: ATTENTION don't use Values, since attribute managed DisplayMode
                                            if (!valueAttribute.AsString().Equals(currentValue, StringComparison.InvariantCulture))
                                            {
                                                // In download and upload modes, a differing
                                                // parameter outside the download group neither
                                                // counts nor changes its flag, so the flag keeps its
                                                // earlier value.
                                                if ((DOWNLOAD_COMPARE.Equals(compareMode)) || (UPLOAD_COMPARE.Equals(compareMode)))
                                                {
                                                    if (downloadParams.Contains(valueAttribute.Parent as IParameter) == true)
                                                    {
                                                        hasDifferences = true;
                                                        diffAtt.ChangeFrom(this, true);
                                                    }
                                                }
                                                else
                                                {
                                                    hasDifferences = true;
                                                    diffAtt.ChangeFrom(this, true);
                                                }
                                            }
                                            else
                                            {
                                                // Equal values clear the flag in every mode; for
                                                // example, Value 10 against an XML value of 10 sets
                                                // it to false.
                                                diffAtt.ChangeFrom(this, false);
                                            }
                                        }

                                       
                                        // for enum : we must map the values index with the strings labels..
                                        String deviceValueDisplayed = "";

                                        // The XML holds raw codes, so an enum code is turned into
                                        // its label, while other types go through the value
                                        // computation service.
                                        if (valueAttribute is IEnumerableAttribute)
                                        {
                                            IEnumerableAttribute enumAtt = valueAttribute as IEnumerableAttribute;
                                            deviceValueDisplayed = enumAtt.GetDisplayedValueFromCode(currentValue);
                                        }
                                        else
                                        {
                                            deviceValueDisplayed = GetDisplayModeValueFromRawValue(currentValue, valueAttribute);
                                        }


                                        compareAttribute.ChangeFrom(this, deviceValueDisplayed);

                                        continue;
                                    }

                                }
                            }
                        }
                    }
                }

            }
            return hasDifferences;
        }

        /// <summary>
        /// Runs the ParametersManagerServices COMPUTE_VALUE service on the raw value for the given
        /// attribute. Any exception, or an empty result, returns the raw value unchanged.
        /// </summary>
        public string GetDisplayModeValueFromRawValue(string comparedValue, IAttribute editAttribute)
        {
            string displayedValue = comparedValue;

            Object[] execResult = null;
            try
            {
                execResult = this.systemDevice.Kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices",
                              PMServicesType.COMPUTE_VALUE, editAttribute, displayedValue);
            }
            catch
            {
                execResult = null;
            }

            if ((execResult != null) && (execResult.Length > 0))
            {
                displayedValue = (String)execResult[0];
            }

            return displayedValue;
        }

        #endregion compare

        #endregion execution

    }
}
