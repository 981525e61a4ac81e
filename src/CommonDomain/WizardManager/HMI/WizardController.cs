/*
 * Turns a wizard set's configuration into a WizardParameters object and keeps it in step with the
 * configuration while the wizard runs. InitializeWizardInfo stores the provider that button
 * actions are forwarded to. InitializeWizardParameters builds the labels, the help settings and
 * one attribute set per page, records each page's panel id in the screen list, and subscribes to
 * ValueChanged on every parameter attribute. When an attribute changes, its path is parsed to find
 * the page and attribute, and the new value is copied into that page's settings. GetPageActionId
 * uses the stored NextPage and PreviousPage ids to navigate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CommonDomain.WizardManager.Architecture;
using CommonDomain.WizardManager.Attributes;
using CommonDomain.WizardManager.Common;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace CommonDomain.WizardManager.HMI
{
    public class WizardController
    {
        /// <summary>
        /// Set by InitializeWizardInfo; until then OnBeforeAction and OnAfterAction throw
        /// NullReferenceException.
        /// </summary>
        IWizardProvider iWizardInfoPage;
        /// <summary>
        /// Null until InitializeWizardParameters runs, and replaced with a new object on each call.
        /// </summary>
        IWizardParameters iWizParams;
        /// <summary>
        /// Maps parameter (page) id to panel id. This class never clears it, so entries from an
        /// earlier initialization remain and the first panel id seen for an id is kept.
        /// </summary>
        private Dictionary<string, string> ScreenList = new Dictionary<string, string>();
        public WizardController()
        {
        }

        public void InitializeWizardInfo(IWizardProvider wizardProvider)
        {
            iWizardInfoPage = wizardProvider;            
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by the caller affect this
        /// controller.
        /// </summary>
        public Dictionary<string, string> GetWizardScreensList()
        {
            return ScreenList;
        }

        public void OnBeforeAction(System.ComponentModel.CancelEventArgs e, ACTIONTYPE actionType, string pageId, params object[] userData)
        {
            iWizardInfoPage.OnBeforeAction(e,actionType,pageId,userData);
        }

        public object[] OnAfterAction(ACTIONTYPE actionType, string pageId, params object[] userData)
        {
            return iWizardInfoPage.OnAfterAction(actionType, pageId, userData);
        }

        // Get the WizardPanel Ids using "PanelId" attribute defined in the Models file
        internal void InitializeWizardParameters(IConfiguration configuration, KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath)
        {            
            // On re-initialization, handlers are removed from the configuration passed in now
            // before new ones are added. This keeps that configuration's attributes from being
            // subscribed twice.
            if (iWizParams != null)
            {
                UnInitializeWizardParameters(configuration);
            }
            
            iWizParams = new WizardParameters();
            iWizParams.BackLabel = configuration.GetAttribute("BackLabel").AsString();
            iWizParams.NextLabel = configuration.GetAttribute("NextLabel").AsString();
            iWizParams.CancelLabel = configuration.GetAttribute("CancelLabel").AsString();
            iWizParams.FinishLabel = configuration.GetAttribute("FinishLabel").AsString();
            iWizParams.HelpLabel = configuration.GetAttribute("HelpLabel").AsString();
            iWizParams.HelpPath = configuration.GetAttribute("HelpPath").AsString();
            // A missing HelpNavigator attribute yields TableOfContents.
            iWizParams.HelpNavigator = GetHelpNavigator(configuration.GetAttribute("HelpNavigator"));

            IWizardAttributes WizParamPageAttr;
            foreach (IParameter param in configuration.GetParameters())
            {
                WizParamPageAttr = new WizardAttributes();
                WizParamPageAttr.PanelId = param.GetAttribute("PanelId").AsString();
                // A duplicate id keeps its first panel id here, but the Add to
                // WizardPageParamterCollection below throws ArgumentException for a duplicate
                // parameter id.
                if (!ScreenList.ContainsKey(param.Id))
                {
                    ScreenList.Add(param.Id, WizParamPageAttr.PanelId);
                }
                // Null when the attribute is missing or the resolved file does not exist.
                WizParamPageAttr.PageBitmap = GetPageBitmap(param.GetAttribute("BitmapPath"), getFullAbsoluteBitmapsPath);
                WizParamPageAttr.Title = param.GetAttribute("Title").AsString();
                WizParamPageAttr.Description = param.GetAttribute("Description").AsString();
                WizParamPageAttr.SequenceLabel = param.GetAttribute("SequenceLabel").AsString();
                WizParamPageAttr.PageType = GetCurrentPageType(param.GetAttribute("PageType"));

                // Initial pages hide Back, and Terminal pages hide Next and show Finish instead.
                // Every other type, None included, shows Back and Next without Finish. Example: a
                // TERMINAL page ends with NextButton false, BackButton true and FinishButton true.
                bool bPrevBtnstatus = true;
                bool bNextBtnstatus = true;
                if (WizParamPageAttr.PageType == PAGETYPE.Initial)
                {
                    bPrevBtnstatus = false;
                    // If several pages are Initial, the last one processed becomes the initial
                    // page.
                    iWizParams.InitialPage = param.Id;
                }else if (WizParamPageAttr.PageType == PAGETYPE.Terminal)
                {
                    bNextBtnstatus = false;                   
                }

                WizParamPageAttr.NextButton = bNextBtnstatus;
                WizParamPageAttr.BackButton = bPrevBtnstatus;
                WizParamPageAttr.CancelButton = true;
                WizParamPageAttr.FinishButton = !bNextBtnstatus;                
                WizParamPageAttr.PreviousPage = param.GetAttribute("PreviousPage").AsString();
                WizParamPageAttr.NextPage = param.GetAttribute("NextPage").AsString();
                WizParamPageAttr.HelpKeyword = param.GetAttribute("HelpKeyword").AsString();                

                iWizParams.WizardPageParamterCollection.Add(param.Id, WizParamPageAttr);

                // Every attribute of every parameter is watched, so a later change to any of them
                // reaches attribute_ValueChanged.
                Dictionary<string, IExtendedAttribute> attributes = param.GetAttributes();
                if (attributes != null)
                {
                    foreach (IAttribute attribute in attributes.Values)
                    {
                        attribute.ValueChanged += new IAttributeValueChangedHandler(attribute_ValueChanged);
                    }
                }
            }
        }

        // Unregister AttributeChanged events
        internal void UnInitializeWizardParameters(IConfiguration configuration)
        {
            // Removing a newly created delegate works because delegates compare equal when they
            // share the same target and method.
            foreach (IParameter param in configuration.GetParameters())
            {
                Dictionary<string, IExtendedAttribute> attributes = param.GetAttributes();
                if (attributes != null)
                {
                    foreach (IAttribute attribute in attributes.Values)
                    {
                        attribute.ValueChanged -= new IAttributeValueChangedHandler(attribute_ValueChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the parameter and attribute ids from the changed attribute's path and passes the
        /// new string value to that page's SetAttributeValue. For the path
        /// "CFG#Wiz1|PRM#Page2|ATB#Title", the Title attribute of page Page2 receives the value. A
        /// parameter id that is not a key of the page collection throws KeyNotFoundException.
        /// </summary>
        private void attribute_ValueChanged(object sender, IAttribute attribute)
        {
            #region Checks

            string sAttributeValue = attribute.AsString();
            string sAttrConfigurationID = Utilities.GetAttributeValue(attribute.Path, "CFG");
            string sAttrParameterID = Utilities.GetAttributeValue(attribute.Path, "PRM");
            string sAttrAttributeID = Utilities.GetAttributeValue(attribute.Path, "ATB");            
            iWizParams.WizardPageParamterCollection[sAttrParameterID].SetAttributeValue(sAttrAttributeID, sAttributeValue);

            #endregion
        }

        /// <summary>
        /// Returns the shared instance, so later attribute changes show up in what the caller
        /// holds.
        /// </summary>
        internal IWizardParameters GetWizardParameterInstance()
        {
            return iWizParams;
        }


        /// <summary>
        /// Supplied by the caller to turn the relative BitmapPath value into an absolute file path.
        /// </summary>
        public delegate string KernelGetFullAbsoluteBitmapsPath(string bitmapRelativePath);

        #region Private methods

        /// <summary>
        /// With no attribute the path stays empty, File.Exists rejects it and the result is null.
        /// With no converter, the attribute value itself is used as the path.
        /// </summary>
        private Image GetPageBitmap(IExtendedAttribute pageBitmapAttribute, KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath)
        {
            string bitmapPath = string.Empty;
            Image bitmap = null;

            if (pageBitmapAttribute != null)
            {
                bitmapPath = pageBitmapAttribute.AsString();
                if (getFullAbsoluteBitmapsPath != null)
                {
                    bitmapPath = getFullAbsoluteBitmapsPath(bitmapPath);
                }
            }
            if (File.Exists(bitmapPath))
            {
                bitmap = Image.FromFile(bitmapPath);
            }
            return bitmap;
        }
        /// <summary>
        /// Returns PAGETYPE.None for a missing attribute or for any value that does not exactly
        /// match one of the four page-type constants.
        /// </summary>
        private PAGETYPE GetCurrentPageType(IExtendedAttribute pageTypeAttribute)
        {
            PAGETYPE pageType = PAGETYPE.None;
            if (pageTypeAttribute != null)
            {
                switch (pageTypeAttribute.AsString())
                {
                    case Constants._PAGETYPE_NONE:
                        pageType = PAGETYPE.None;
                        break;

                    case Constants._PAGETYPE_INITIAL:
                        pageType = PAGETYPE.Initial;
                        break;

                    case Constants._PAGETYPE_CENTRAL:
                        pageType = PAGETYPE.Central;
                        break;

                    case Constants._PAGETYPE_TERMINAL:
                        pageType = PAGETYPE.Terminal;
                        break;

                    default:
                        break;
                }
            }
            return pageType;
        }

        /// <summary>
        /// Defaults to TableOfContents for a missing attribute or an unrecognised value.
        /// </summary>
        private HELPNAVIGATOR GetHelpNavigator(IExtendedAttribute helpNavigateAttribute)
        {
            HELPNAVIGATOR helpNavigatoe = HELPNAVIGATOR.TableOfContents;
            if (helpNavigateAttribute != null)
            {
                switch (helpNavigateAttribute.AsString())
                {
                    case Constants._HELPNAVIG_ASSOCIATEINDEX:
                        helpNavigatoe = HELPNAVIGATOR.AssociateIndex;
                        break;

                    case Constants._HELPNAVIG_FIND:
                        helpNavigatoe = HELPNAVIGATOR.Find;
                        break;

                    case Constants._HELPNAVIG_INDEX:
                        helpNavigatoe = HELPNAVIGATOR.Index;
                        break;

                    case Constants._HELPNAVIG_KEYWORDINDEX:
                        helpNavigatoe = HELPNAVIGATOR.KeywordIndex;
                        break;

                    case Constants._HELPNAVIG_TABLEOFCONTENTS:
                        helpNavigatoe = HELPNAVIGATOR.TableOfContents;
                        break;

                    case Constants._HELPNAVIG_TOPIC:
                        helpNavigatoe = HELPNAVIGATOR.Topic;
                        break;

                    case Constants._HELPNAVIG_TOPICID:
                        helpNavigatoe = HELPNAVIGATOR.TopicId;
                        break;

                    default:
                        break;
                }
            }
            return helpNavigatoe;
        }

        /// <summary>
        /// Looks up the current page's settings and returns its NextPage or PreviousPage id, and
        /// any other action gives an empty string. An unknown page id throws KeyNotFoundException,
        /// and calling this before InitializeWizardParameters throws NullReferenceException.
        /// </summary>
        internal string GetPageActionId(PAGEACTION pageAction, string CurrentPageId)
        {
            IWizardAttributes currentPageAttributes = iWizParams.WizardPageParamterCollection[CurrentPageId];
            switch (pageAction)
            {
                case PAGEACTION.Next:
                    return currentPageAttributes.NextPage;

                case PAGEACTION.Previous:
                    return currentPageAttributes.PreviousPage;

                default:
                    return string.Empty;
            }
        }

        #endregion Private methods

    }
}
