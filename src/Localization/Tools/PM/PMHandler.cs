/*
 * Finds XML model files under the data folder of a root directory and loads their Model elements
 * into a parameters manager port. For each file it then writes that file's localizable strings to
 * a sibling .4slp file. The constructor creates the port once and every file shares it. loadModels
 * loads one file's models, reads them back through GetModels, and extracts attribute strings with
 * the configured filters plus enum labels read straight from the XML. It unloads those models
 * before moving to the next file. Filter setters must be called before loadModels to take effect,
 * and it returns the paths of the files it wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using ParametersManager.Architecture;
using Localization.Tools.Filter;

// The goal is to use as minium as possible ParametersManager dependant code.

namespace Localization.Tools.PM
{
    using LocalizationTools;
    using LocalizationTools.PM.Architecture;

    public class PMHandler
    {
        /// <summary>
        /// These relative paths are passed to PmBrickTestInitializer as they stand and are not
        /// combined with rootDir.
        /// </summary>
        private const string _CONFIG_FILE = @".\data\FmkTools\ModelViewer\CD.PM.Config";
        private const string _CONTEXT_FILE = @".\data\FmkTools\ModelViewer\CD.PM.Context.xml";

        /// <summary>
        /// Filters stay null unless set and are handed unchanged to each file's
        /// AttributesExtractor.
        /// </summary>
        private IParameterFilter paramFilter;
        private IGroupFilter groupFilter;
        private IAttributeFilter attFilter;

        private IParametersManagerPort parametersManagerPort;

        private ILog logger;
        private PmBrickTestInitializer pmBrickTestInitializer;
        private string rootDir;

        /// <summary>
        /// Builds the port at once, so GetParametersManagerPort can be used as soon as construction
        /// returns.
        /// </summary>
        public PMHandler(string rootDir_p, ILog logger_p)
        {
            rootDir = rootDir_p;
            logger = logger_p;
            initPM();
        }

        public IParametersManagerPort GetParametersManagerPort()
        {
            return parametersManagerPort;
        }

        public void setParameterFilter(IParameterFilter paramFilter_p)
        {
            this.paramFilter = paramFilter_p;
        }

        public void setGroupFilter(IGroupFilter groupFilter_p)
        {
            groupFilter = groupFilter_p;
        }

        public void setAttributeFilter(IAttributeFilter attFilter_p)
        {
            this.attFilter = attFilter_p;
        }

        private void initPM()
        {
            pmBrickTestInitializer = new PmBrickTestInitializer(_CONFIG_FILE, _CONTEXT_FILE, this.logger);
            parametersManagerPort = pmBrickTestInitializer.parametersManagerPort;
        }

        public System.Collections.Generic.List<string> loadModels()
        {
            System.Collections.Generic.List<string> fileList = new System.Collections.Generic.List<string>();

            System.Collections.Generic.List<string> filteredList = new System.Collections.Generic.List<string>();
            logger.Log("Grabbing model files");
            // Searches rootDir\data and all its subfolders for *.xml; FileGrabber throws
            // DirectoryNotFoundException if that folder is missing.
            FileGrabber grabber = new FileGrabber(System.IO.Path.Combine(rootDir, "data"), "*.xml", this.logger);
            grabber.FileExclusion = new System.Predicate<string>(FileExclusion.excludeFile);
            filteredList.AddRange(grabber.grabFiles());

            // Keeps only files that load as XML and contain at least one Model element; see
            // fileDocument.
            filteredList = filteredList.FindAll(this.fileDocument);
            logger.Log("Found " + filteredList.Count + " model files");
            foreach (string file in filteredList)
            {
                logger.Log("Handling file " + file);


                // Each Model element at any depth goes to the port as its own XML fragment. A load
                // or parse error is only written to the console, and the file is still processed.
                try
                {
                    System.Xml.XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(file);

                    System.Xml.XmlNodeList modelNodeList = doc.SelectNodes(@"//Model");

                    foreach (System.Xml.XmlNode node in modelNodeList)
                    {
                        this.parametersManagerPort.LoadModelFromResource(node.OuterXml, null);
                    }
                }
                catch (System.Exception exc)
                {
                    System.Console.WriteLine("Error during models parsing : " + exc.Message);
                }


                // GetModels returns everything the port currently holds; since every file's models
                // are unloaded at the end of the loop, this is only the current file's models. If
                // none loaded, for example after a parse error above, the exception ends the whole
                // run.
                System.Collections.Generic.IList<ParametersManager.Valorizations.Model.IModel> models = this.parametersManagerPort.GetModels();

                if (models.Count == 0)
                {
                    throw new Exception("File " + file + " contains " + models.Count + " model(s).");
                }

                AttributesExtractor att = new AttributesExtractor(logger, file);
                att.setParamFilter(this.paramFilter);
                att.setGroupFilter(this.groupFilter);
                att.setAttributeFilter(this.attFilter);

                foreach (ParametersManager.Valorizations.Model.IModel model in models)
                {
                    att.extractAttributesFromModel(model);
                }

                // Attribute strings come first, then the enum labels read directly from the file.
                List<LocalizationTools.StringData> contentToLocalize = new System.Collections.Generic.List<LocalizationTools.StringData>();
                contentToLocalize.AddRange(att.stringDatas);
                contentToLocalize.AddRange(extractEnumAndMixedFromFile(file));
                this.logger.Log("File has " + att.stringDatas.Count + " localizable data");
                
                if (contentToLocalize.Count > 0)
                {
                    // For data\x\Foo.xml this writes data\x\Foo.xml.4slp and replaces any existing
                    // file; nothing is written when there is nothing to localize.
                    string modelFileName = file + ".4slp";

                    Stream str = new FileStream(modelFileName, FileMode.Create);
                    StringExporter stringExport = new StringExporter(str);
                    stringExport.exportData(contentToLocalize);
                    str.Flush();
                    str.Close();
                    fileList.Add(modelFileName);
                    this.logger.Log("Saved under " + modelFileName);
                }

                // Unloading here keeps this file's models out of the next file's GetModels result.
                foreach (ParametersManager.Valorizations.Model.IModel model in models)
                {
                    parametersManagerPort.UnloadModel(model.Id);
                }
            }

            return fileList;
        }

        /// <summary>
        /// Builds one entry per Enum child of each EnumDataType or MixedDataType directly under
        /// /Model/DataTypes whose category is not Drive. The model id comes from the first Model
        /// element's id attribute, and both that attribute and each data type's and Enum's id must
        /// exist. Example: model M1, type T1, value E1 gives Id MDL#M1|TYP#T1|ATB#E1_Label,
        /// OrgValue E1 and Comment Type T1 enum value E1. Errors here are not caught and propagate
        /// out of loadModels.
        /// </summary>
        private System.Collections.Generic.IEnumerable<StringData> extractEnumAndMixedFromFile(string fileName)
        {
            System.Collections.Generic.IList<StringData> stringDataList = new System.Collections.Generic.List<StringData>();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileName);

            string modelId = doc.SelectSingleNode("//Model/@id").Value;
            StringData stringData = null;

            System.Xml.XmlNodeList dataTypes = doc.SelectNodes(@"/Model/DataTypes/*[(name()='EnumDataType' or name()='MixedDataType') and not (@category='Drive')]");

            foreach (System.Xml.XmlNode dataTypeNode in dataTypes)
            {
                string dataTypeId = dataTypeNode.Attributes["id"].Value;

                System.Xml.XmlNodeList enumValueNodes = dataTypeNode.SelectNodes("Enum");
                foreach (System.Xml.XmlNode valueNode in enumValueNodes)
                {
                    string id = valueNode.Attributes["id"].Value;
                    string value = id;
                    string pathId = string.Format("MDL#{0}|TYP#{1}|ATB#{2}", modelId, dataTypeId, id + "_Label");
                    string comment = string.Format("Type {0} enum value {1}", dataTypeId, id);

                    stringData = new StringData();
                    stringData.Id = pathId;
                    stringData.OrgValue = value;
                    stringData.Comment = comment;
                    stringDataList.Add(stringData);

                }


            }

            return stringDataList;
        }

        /// <summary>
        /// Predicate used by FindAll: returns true when the file loads as XML and has a Model
        /// element at any depth. Any load error counts as false, and every result is logged.
        /// </summary>
        public bool fileDocument(string filePath)
        {
            bool result = false;

            try
            {

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filePath);

                result = (doc.GetElementsByTagName("Model").Count > 0);
            }
            catch (Exception)
            {
                result = false;
            }

            logger.Log("Model " + result + " for " + filePath);
            return result;
        }
    }
}
