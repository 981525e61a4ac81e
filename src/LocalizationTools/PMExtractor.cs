/*
 * Walks the XML model files under the DTM data folder and turns each accepted localizable
 * attribute into a CSVElement appended to a list supplied by the caller. ExtractLabelInfo first
 * loads configuration through CfgFile. It then creates a PMLoader with this extractor as its model
 * handler and loads each file. handleModel looks up the file's provider ids and runs an
 * AttributesExtractor once per provider, using this object as both the attribute filter and the
 * parameter filter.
 */
using System;
using System.Collections.Generic;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Informations;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

using Localization.Tools.CSV;
using Localization.Tools.Filter;

using ParametersManager.Valorizations.Model;

using LocalizationTools;

using System.IO;
using System.Windows.Forms;


namespace LocalizationTools
{
    namespace PM.Architecture
    {
        /// <summary>
        /// Answers domain information queries with an empty string and accepts subscriptions and
        /// registrations without storing anything.
        /// </summary>
        class MyInformationsManager : IInformationsManager
        {

            #region IInformationsManager Members

            public void AllowNotifications(bool allow)
            {               
            }

            public string GetDomainInformation(string domainId, string infoId)
            {
                return "";
            }

            public string GetDomainInformationList(string domainId)
            {
                throw new NotImplementedException();
            }

            public void RegisterInformation(Information informationToRegister)
            {
            }

            public bool SubscribeToDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber)
            {               
                return true;
            }

            public void UnregisterInformation(string infoId)
            {
            }

            public void UnregisterInformations(IArchitectureElement owner)
            {
            }

            public bool UnsubscribeFromDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber)
            {
                throw new NotImplementedException();
            }

            public void UnsubscribeInformationChanges(IArchitectureElement owner)
            {
                throw new NotImplementedException();
            }

            public string GetDtmId()
            {
                throw new NotImplementedException();
            }

            #endregion
        }

    }
}


namespace Localization.Tools.PM
{
    #region Description
    /// <summary>
    /// 
    /// Class used for extracting labels from .pml and providing a CSVFile object
    /// </summary>
    #endregion
    public class PMExtractor : IModelHandler
                             , IParameterFilter
                             , IAttributeFilter
    {
        /// <summary>
        /// Used both to find the data folder and, after being replaced by ., to make file paths
        /// relative for provider lookup and reports.
        /// </summary>
        string                              dtmRootDir;
        /// <summary>
        /// The caller's list; handleModel appends to it and never clears it.
        /// </summary>
        List<CSVElement>                    Labels;
        /// <summary>
        /// Set to null in the constructor and passed as is to FileGrabber.
        /// </summary>
        ILog                                logger;
        public string                       driveName = "";


        public PMExtractor(string dtmRootDir_p, List<CSVElement> labels, string driveName)
        {
            logger = null;
            Labels = labels;
            dtmRootDir = dtmRootDir_p;
            this.driveName = driveName;
        }

        /// <summary>
        /// CfgFile.driveName is set before loadCfgFiles runs. If loading fails, the method returns
        /// without reading any model file.
        /// </summary>
        public void ExtractLabelInfo()
        {                                        
            CfgFile.driveName = driveName;
            // récupérer les configs sur lesquels extraire les labels et faire une correspondance entre les ids de modules

            if (!CfgFile.loadCfgFiles())
            {
                return;
            }
            
            // charger tous les pml
            extractDicoDriveStrings();
        }


        #region IModelHandler Members


        /// <summary>
        /// Each provider gets its own AttributesExtractor run, so one attribute appears once per
        /// provider in Labels. FileName keeps the full path, while the provider and module-id
        /// lookups use the relative path.
        /// </summary>
        public void handleModel(IModel model_p, string fileName_p)
        {
            string moduleName = extractModuleName(fileName_p); // extract module_name (ex : DSi or TCVC)

            // The lookup key is the path with dtmRootDir replaced by .; for example,
            // C:\dtm\data\DSi\x.xml becomes .\data\DSi\x.xml.
            List<string> providersId = CfgFile.pmProviderMap.GetListOfProvider(fileName_p.Replace(dtmRootDir, "."));
            if (providersId.Count == 0)
            {
                StatTrad.AddFileNoProviderID(fileName_p.Replace(dtmRootDir, "."));
                return;
            }

            string attModuleId = retrieveAttModuleId(fileName_p.Replace(dtmRootDir, "."));

            CSVElement newItem;

            foreach (string providerId in providersId)
            {
                // Custom data handed to the filters: module name, provider id and module id, in
                // that order. It must be non-null, because both accepts methods throw on null.
                string[] String = new string[3];
                String[0] = moduleName;
                String[1] = providerId;
                String[2] = attModuleId;

                AttributesExtractor attExtractor = new AttributesExtractor(ConsoleLog.INSTANCE, String);

                attExtractor.setAttributeFilter(this);
                attExtractor.setParamFilter(this);
                attExtractor.extractAttributesFromModel(model_p);

                foreach (StringData data in attExtractor.stringDatas)
                {
                    newItem = new CSVElement();

                    newItem.FileName  = fileName_p;
                    newItem.Module    = moduleName;
                    newItem.Provider  = providerId;
                    newItem.Path      = data.Id;
                    newItem.Default   = data.OrgValue;
                    newItem.Comment   = data.Comment;

                    Labels.Add(newItem);
                }
            }
            
        }

        #endregion

        #region IAttributeFilter Members

        /// <summary>
        /// Rejects attributes without a parent. Accepts those whose IsLocalizable property is true,
        /// unless their Category is Drive; a missing IsLocalizable counts as false.
        /// </summary>
        public bool accepts(IExtendedAttribute att_p, object customData_p)
        {
			if (customData_p == null)
			{
				throw new ArgumentNullException("customData_p");
			}
			
			if (att_p.Parent == null)
			{
			    return false;
			}

            // Only attributes flagged with IsLocalizable = true attribute gest handled
            IAttribute localizableAttribute = att_p.GetProperty("IsLocalizable");
            bool isLocalizable = (null != localizableAttribute) && localizableAttribute.AsBoolean();


            if (isLocalizable)
            {
                IAttribute cat = att_p.GetProperty("Category");

                if (cat != null && "Drive".Equals(cat.AsString()))
                {
                    // Do not translate drives which don't have a drive area menu yet...
                    isLocalizable = false;
                }    
            }

            return isLocalizable;
        }

        #endregion

        #region IParameterFilter Members

        /// <summary>
        /// Every parameter passes; only the custom data is checked.
        /// </summary>
        public bool accepts(IParameter param_p, object customData_p)
        {
			if (customData_p == null)
			{
				throw new ArgumentNullException("customData_p");
			}

            return true;                
        }

        #endregion

        /// <summary>
        /// Loads every *.xml file found under dtmRootDir\data except those rejected by
        /// FileExclusion.excludeFile. The first exception stops the remaining files and is shown in
        /// a message box; labels added before it stay.
        /// </summary>
        private void extractDicoDriveStrings()
        {
            PMLoader loader = new PMLoader(this, ConsoleLog.INSTANCE);

            FileGrabber grabber = new FileGrabber(System.IO.Path.Combine(dtmRootDir, "data"), "*.xml", this.logger);
            grabber.FileExclusion = FileExclusion.excludeFile;

            try
            {
                foreach (string file in  grabber.grabFiles())
                {
                    loader.loadModel(file);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString(), "error");
            }
        }

        /// <summary>
        /// Same normalization as SlpLoader.retrieveAttModuleId: .\ becomes \, .4slp is removed and
        /// the result is lower-cased before the lookup. A path with no entry gives an empty string.
        /// </summary>
        private string retrieveAttModuleId(string original4SLPFile)
        {
            // remove ".\", "\" and ".4slp" from original4SLPFile and convert it in lower case
           original4SLPFile = original4SLPFile.Replace(".\\", "\\").Replace(".4slp", "").ToLower();
            if (CfgFile.pmModuleIdMap.ContainsKey(original4SLPFile))
            {
                return CfgFile.pmModuleIdMap[original4SLPFile];
            }
            return "";
        }

        /// <summary>
        /// Unlike SlpLoader.extractModuleName, the result keeps its case. Example:
        /// C:\dtm\data\DSi\x.xml gives DSi; a path without a data segment yields its first segment.
        /// </summary>
        private string extractModuleName(string folderName)
        {
            List<string> folderSplit = new List<string>(folderName.Split(new string[] { "\\" }, StringSplitOptions.None));

            int dataIndex = folderSplit.IndexOf("data");
            return folderSplit[dataIndex + 1];
        }
    }
}
