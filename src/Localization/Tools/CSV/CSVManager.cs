/*
 * Keeps a list of CSVElement labels tied to one file path. Import appends rows parsed from that
 * file, and Generate writes a header line and every label back to it. DeleteIfPresent and Concat
 * compare this manager's list with another manager's. Read and write failures are shown in a
 * message box rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Localization.Tools.CSV
{
    public class CSVManager
    {
        public List<CSVElement> Labels
        {
            get
            {
                return labels;
            }
        }

        /// <summary>
        /// Callers get this same list through Labels, so labels they add there are written by
        /// Generate.
        /// </summary>
        private List<CSVElement> labels = new List<CSVElement>();
        public string fileName = "";

        public CSVManager(string _fileName)
        {
            fileName = _fileName;
        }

        /// <summary>
        /// Overwrites fileName with the CfgFile header line followed by one ToString line per
        /// label. True selects UTF-16 (Encoding.Unicode) and false selects UTF-8.
        /// </summary>
        public void Generate(bool uniCodeEncoding)
        {
            try
            {                
                Encoding enc = uniCodeEncoding ? Encoding.Unicode : Encoding.UTF8;
                StreamWriter sw = new StreamWriter(fileName, false, enc);

                sw.WriteLine(CfgFile.FirstCSVLine);

                foreach (CSVElement element in labels)
                {
                    sw.WriteLine(element.ToString());
                }
                sw.Close();
            }
            catch (Exception)
            {
                MessageBox.Show("Problem to generate : " + fileName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }



        /// <summary>
        /// Appends to labels without clearing them, so importing twice yields duplicates. Returns
        /// false on a missing file or any other read error; labels parsed before the error stay in
        /// the list.
        /// </summary>
        public bool Import(CSVElement.TypeImport type)
        {
            try
            {
                // The reader is closed when reading ends, whether it succeeds or fails.
                using (StreamReader csvReader = new StreamReader(fileName))
                {
                String newLine = "";
                // read first line
                csvReader.ReadLine();
                while ((newLine = csvReader.ReadLine()) != null)
                {
                    CSVElement elt = new CSVElement(type, newLine);
                    labels.Add(elt);
                }
                }
            }
            catch (FileNotFoundException)
            {
                MessageBox.Show("Impossible to find : " + fileName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            catch (Exception)
            {
                MessageBox.Show("Problem to read : " + fileName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Removes from dtmFile every label that matches one of this manager's labels on file name,
        /// path and default together; this manager's own list is not changed. Example: if dtmFile
        /// holds two entries equal to one label here, both are removed.
        /// </summary>
        public void DeleteIfPresent(CSVManager dtmFile)
        {
            foreach (CSVElement fmkElt in labels)
            {
                List<CSVElement> toRemove = new List<CSVElement>();
                CSVElement temp = null;
                foreach (CSVElement dtmElt in dtmFile.labels)
                {
                    if (dtmElt.FileName == fmkElt.FileName && dtmElt.Path == fmkElt.Path && dtmElt.Default == fmkElt.Default)
                    {
                        temp = dtmElt;
                        if (toRemove.Contains(temp) == false)
                            toRemove.Add(temp);
                    }
                }

                foreach (CSVElement elt in toRemove)
                {
                    dtmFile.labels.Remove(elt);
                }
            }
        }

        /// <summary>
        /// For each label here, copies the translations of the first label in fmkFile with the same
        /// default text. Only the default is compared, and labels with no match keep their own
        /// translations.
        /// </summary>
        public void Concat(CSVManager fmkFile)
        {
            foreach (CSVElement destElement in labels)
            {                
                foreach (CSVElement sourceElement in fmkFile.labels)
                {
                    if (sourceElement.Default == destElement.Default)
                    {
                        destElement.CopyTranslation(sourceElement);
                        break;
                    }
                }                               
            }
        } 
    }
}
