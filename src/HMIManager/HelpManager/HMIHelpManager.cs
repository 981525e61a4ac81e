using System.Diagnostics;
using System;
using System.Windows.Forms;
using HMIManager.Manager;
using GUILibraryInterfaces.Architecture;
using System.IO;
using GUILibraryInterfaces.BaseClassContainer;
using CommonDomain.HelpManager.Common;
using Constants = CommonDomain.HelpManager.Common.Constants;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;

namespace HMIManager.HelpManager
{
    /// <summary>
    /// This class has been created for context sensitive help purpose
    /// </summary>
    public class HMIHelpManager : IHelpManager
    {
        /// <summary>
        /// HMIManager ref
        /// </summary>
        private HMIManager.Manager.HMIManager hmiManager;

        /// <summary>
        /// pdf helper class
        /// </summary>
        private PdfHelper pdfHelper;

        /// <summary>
        /// HMIManager setter to be called during HMIManager initialization
        /// </summary>
        /// <param name="manager">HMIManager ref</param>
        public void SetHMIManager(HMIManager.Manager.HMIManager manager)
        {
            hmiManager = manager;
        }

        /// <summary>
        /// Method to show Help based on the navigation type of current screen/widget/tooltip/status strip
        /// </summary>
        /// <param name="deviceID">will be like HMIId;currentviewid;currentcontrolid</param>
        /// <returns>true if help successfully launched, false otherwise</returns>
        public bool ShowHelp(String deviceID)
        {
            // If deviceID string is not having proper value or empty then just return
            if(String.IsNullOrEmpty(deviceID)) {
                // An empty tag is treated as nothing to show, not as a failure, so this returns
                // true.
                return true;
            }
            String hmiHelpData = SetDisplayHelpParams(deviceID);

            // retreive Help data for this widget from OtherInformationPM
            if(String.IsNullOrEmpty(hmiHelpData)) {
                // No HHID entry in the tag also counts as success; only a missing context below
                // returns false.
                return true;
            }
            // GetHelpContext returns a default struct when no help data is found, so Context is
            // null and the check below catches it.
            HelpContext helpContext = GetHelpContext(hmiHelpData);

            // This is the only path that reports failure to the caller.
            if (String.IsNullOrEmpty(helpContext.Context)) {
                return false;
            }

            // MimeType is lowered before comparing, so "Application/PDF" also matches. An unknown
            // type or navigation type falls through and still returns true.
            if (helpContext.MimeType.ToLower() == Constants._FILE_TYPE_CHM)
            {
                // NavigationType is an int compared against uint constants, so both are promoted
                // to long; a value that failed to parse is 0 and selects the topic-id path.
                if (helpContext.NavigationType == Constants._NAVIGATION_TYPE_TOPICID)
                {
                    // A null parent control lets the help window open without an owner.
                    Help.ShowHelp(null, helpContext.FilePath, HelpNavigator.TopicId, helpContext.Context);
                }
                else if (helpContext.NavigationType == Constants._NAVIGATION_TYPE_TOPIC)
                {
                    Help.ShowHelp(null, helpContext.FilePath, helpContext.Context);
                }
            }
            else if (helpContext.MimeType.ToLower() == Constants._FILE_TYPE_PDF)
            {
                // The PdfHelper is created once and reused for every later PDF request on this
                // manager.
                if(pdfHelper == null)
                {
                    pdfHelper = new PdfHelper();
                }
                try
                {
                    if (helpContext.NavigationType == Constants._NAVIGATION_TYPE_PAGENO)
                    {
                        pdfHelper.OpenPageNo(helpContext.FilePath, helpContext.Context);
                    }
                    else if (helpContext.NavigationType == Constants._NAVIGATION_TYPE_NAMEDDEST)
                    {
                        pdfHelper.OpenNamedDest(helpContext.FilePath, helpContext.Context);
                    }
                }
                catch(Exception ex)
                {
                    // PDF launch errors are only traced; the method still reports success.
                    Trace.WriteLine("Help:: Error launching pdf help. Message=" + ex.Message);
                }
            }
            return true;
        }
        
        /// <summary>
        /// Method to show Help based on the navigation type of current screen/widget/tooltip/status strip
        /// </summary>
        /// <param name="control">Control whose Help to be opened</param>
        /// <param name="deviceID">will be like HMIId;currentviewid;currentcontrolid</param>
        public void ShowHelp(Control control, String deviceID)
        {
            if (String.IsNullOrEmpty(deviceID))
            {
                return;
            }
            String hmiHelpData = SetDisplayHelpParams(deviceID);

            // retreive Help data for this widget from OtherInformationPM
            if (String.IsNullOrEmpty(hmiHelpData))
            {
                return;
            }

            HelpContext helpContext = GetHelpContext(hmiHelpData);
            
            // Unlike the bool overload, this one gives the caller no sign that nothing was shown.
            if (String.IsNullOrEmpty(helpContext.Context))
            {
                return;
            }

            if (helpContext.MimeType.ToLower() == Constants._FILE_TYPE_CHM)
            {
                if (helpContext.NavigationType == Constants._NAVIGATION_TYPE_TOPICID)
                {
                    // Passing the control ties the help window to that control's window.
                    Help.ShowHelp(control, helpContext.FilePath, HelpNavigator.TopicId, helpContext.Context);
                    return;
                }
                else if (helpContext.NavigationType == Constants._NAVIGATION_TYPE_TOPIC)
                {
                    Help.ShowHelp(control, helpContext.FilePath, helpContext.Context);
                    return;
                }
            }
            else if (helpContext.MimeType.ToLower() == Constants._FILE_TYPE_PDF)
            {
                    if (pdfHelper == null)
                    {
                        pdfHelper = new PdfHelper();
                    }
                    try
                    {
                        if (helpContext.NavigationType == Constants._NAVIGATION_TYPE_PAGENO)
                        {
                            pdfHelper.OpenPageNo(helpContext.FilePath, helpContext.Context);
                        }
                        else if (helpContext.NavigationType == Constants._NAVIGATION_TYPE_NAMEDDEST)
                        {
                            pdfHelper.OpenNamedDest(helpContext.FilePath, helpContext.Context);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Help:: Error launching pdf help. Message=" + ex.Message);
                    }
            }
        }

        /// <summary>
        /// HHID;C:\Users\TestUser\Desktop\word_file\Installation%20and%20Commissioning%20Guide.pdf;rep_inst2;application/pdf
        /// </summary>
        /// <param name="TagValue"></param>
        /// <returns></returns>
        private string SetDisplayHelpParams(string TagValue)
        {
            // Example tag: "HHID;C:\docs\guide.pdf;rep_inst2;application/pdf" splits into four
            // entries, and only the one starting with HHID is used.
            string[] TagHelpArray = TagValue.Split(';');

            // Go on all entries and keep the string with HHID
            foreach (var item in TagHelpArray)
            {
                // StartsWith with ordinal comparison already implies Contains, so the match is a
                // case-sensitive prefix test.
                if ((item.Contains(Constants._HHID) == true) && item.StartsWith(Constants._HHID, StringComparison.Ordinal))
                {
                    // Removes five characters, the four of "HHID" plus one separator, so
                    // "HHID:1234" yields "1234". An entry of exactly "HHID" throws because fewer
                    // than five characters remain.
                    return item.Remove(0, 5);
                }
            }

            // Null when no entry carries the HHID prefix; callers treat this like an empty tag.
            return null;
        }

        /// <summary>
        /// Method to retrieve Help context including Help file path, Navigation type, Help Context and Mime Type from device ID
        /// </summary>
        /// <param name="deviceID">device ID of widget/screen/tooltip etc</param>
        /// <returns> HelpContext structure containing all the help context structure</returns>
        private HelpContext GetHelpContext(string deviceID)
        {
            HelpContext helpContext = new HelpContext();

            // Get HHID data
            object[] helpData = hmiManager.RetreiveHelpData(deviceID);

            // Now format the HCID to form the help file path
            if (helpData != null)
            {
                // The stored file name is resolved against the application's bin folder; if it is
                // already absolute, Path.Combine returns it unchanged.
                string filePath = Path.Combine(hmiManager.GetFullAbsoluteBinPath().ToString(), helpData[0].ToString());
                helpContext.FilePath = filePath;

                int navigationType;
                // An unparsable navigation type leaves 0, which is the topic-id value.
                int.TryParse(helpData[1].ToString(), out navigationType);
                helpContext.NavigationType = navigationType;

                // Expects at least four items in order: file, navigation type, context, mime type.
                // A shorter array throws IndexOutOfRangeException.
                helpContext.Context = helpData[2].ToString();

                helpContext.MimeType = helpData[3].ToString();
            }

            return helpContext;
        }

        /// <summary>
        /// Method to get the data from screen manager for the provided attribute full path.
        /// Note that the provided full path will be prefixed with ExtraDataPM model automatically
        /// by HMIManager while retreiving the data.
        /// Ex: if passed path is Help::HelpContext::HelpTopic
        /// then the data will be retreived from
        /// ExtraDataPM::Help::HelpContext::HelpTopic
        /// </summary>
        /// <param name="attributeFullPath">Full path of attribute as Model::Item::AttributeName</param>
        /// <returns></returns>
        public object GetFromExtraDataPM(string attributeFullPath)
        {
            // The path is passed unprefixed; the ExtraDataPM prefix is added by HMIManager.
            return hmiManager.GetFromExtraDataPM(attributeFullPath);
        }

        public bool ShowContextHelp()
        {
            return hmiManager.GetShowHelp();
        }
    }
}
