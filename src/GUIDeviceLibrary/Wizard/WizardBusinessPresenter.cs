/*
 * Presenter for a wizard panel. InitializePresenter reads the panel's XML configuration, loads the
 * first Model element into the device parameter manager if it is not loaded yet, and keeps that
 * model. TreatCurrentRequest answers only GetInfoRqst requests. For the GetPanels info id, it
 * builds a Wizard from the model's Wizard configuration and attaches pages from AdvancePages to
 * their parent pages. A successful initialization with a Model element must come before any
 * GetPanels request.
 */
using GUIDeviceLibrary;
using GUIManager.Architecture;
using GUIManager.Common;
using System.Xml;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using static UIMessagesLibrary.CommonObjects;
using GUILibraryInterfaces.UIPresenter;

namespace GUIDeviceLibrary.Wizard
{
    /// <summary>
    /// The WizardBusinessPresenter provides business method of the Wizard
    /// </summary>
    public class WizardBusinessPresenter : BusinessPresenter 
    {
        /// <summary>
        /// Set only when the configuration has a Model element with an id; later requests read it.
        /// </summary>
        private IModel wizardModel;

        #region Methods Inherited from GUILibraryInterfaces.UIPresenter.BusinessPresenter
        /// <summary>
        /// Treats the information requests sent by GUILibrary
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override KernelInterfaces.Techno.UiResponseMessage TreatCurrentRequest(KernelInterfaces.Techno.UiRequestMessage request)
        {
            KernelInterfaces.Techno.UiResponseMessage rsp = null;
           
            // The exact-type comparison means a subclass of GetInfoRqst is not matched; any other
            // request gets a null response.
            if (request.GetType() == typeof(GetInfoRqst))
            {
                string infoId = (request as GetInfoRqst).InfoId;
                rsp = GetInfoIdValue(infoId);
               
            }
         
            return rsp;
        }
        /// <summary>
        /// Panel Initialisation
        /// </summary>
        /// <param name="id">Panel Identifier</param>
        /// <returns>Initialisation state</returns>
        public override bool InitializePresenter(string id)
        {
            GUIManagerBrick guiManager = kernel.ElementsProvider.GetElements<GUIManagerBrick>()[0];
            PanelData panel = guiManager.GetPanelData(id);
            // Returns false for an unknown panel or an empty configuration; wizardModel is then
            // left unchanged.
            if (panel == null) { return false; }

            string xml = panel.Configuration;
            if (string.IsNullOrEmpty(xml)) return false;

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities in the configuration are not fetched;
            // malformed XML makes the InnerXml assignment throw.
            doc.XmlResolver = null;
            doc.InnerXml = xml;
            XmlNodeList models = doc.GetElementsByTagName("Model");
  
            // The parameter manager is found by the kernel's domain id followed by a fixed device
            // path.
            string mgrId = kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ExtraData.ParameterModel";
            ParametersManagerBrick parametersManager = kernel.ElementsProvider.
                                         GetElement<ParametersManagerBrick>(mgrId);

            string modelId = "", modelString = "";
            // Only the first Model element is used; if it lacks an id attribute, the attribute
            // lookup returns null and the Value access throws.
            if (models.Count > 0)
            {
                modelId = models[0].Attributes["id"].Value;
                modelString = models[0].OuterXml;
            }

            if (!string.IsNullOrEmpty(modelString) && !string.IsNullOrEmpty(modelId))
            {
                // A model already loaded, for example by another panel, is reused instead of being
                // parsed again.
                if (parametersManager.GetModel(modelId) == null)
                {
                    parametersManager.LoadModelFromResource(modelString, null);
                }
                wizardModel = parametersManager.GetModel(modelId);
            }

            // Returns true even when no Model element was found.
            return true;
        }
        /// <summary>
        /// Releases the presenter
        /// </summary>
        /// <returns>true if the release succeeds</returns>
        public override bool ReleasePresenter()
        {
            return true;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Gets value for an information identifier
        /// </summary>
        /// <param name="infoId">information identifier</param>
        /// <returns></returns>
        private UiResponseMessage GetInfoIdValue(string infoId)
        {
            // Any info id other than GetPanels returns this response with only the panel id set.
            GetInfoRsp rsp = new GetInfoRsp(panelId);
            // Switch the requested information
            switch (infoId)
            {
                case "GetPanels":
                    // Returns panels configured
                    IConfiguration wizardConfiguration = wizardModel.GetConfiguration("Wizard");
                    string context = wizardConfiguration.GetAttribute(
                         "Context").AsString();
                    UIMessagesLibrary.CommonObjects.Wizard wizard = new UIMessagesLibrary.CommonObjects.Wizard(context);
                    // Adds one WizardPage per parameter of the Wizard configuration, in the order
                    // returned. The page's panel comes from its PanelId attribute.
                    foreach (var param in wizardConfiguration.GetParameters())
                    {
                        string id = param.Id;
                        string pageId = param.GetAttribute(
                        "PanelId").AsString();
                        bool hasAdvancePage = false;
                        bool hasMultipleAdvancePage = false;

                        // Gets the "HasAdvancePage" property of the page attribute to check
                        // if the page has an advance page
                        IAttribute hasAdvancePageAttribute = param.GetAttribute("PanelId").GetProperty("HasAdvancePage");
                        IAttribute hasMultipleAdvancePageAttribute = param.GetAttribute("PanelId").GetProperty("HasMultipleAdvancePage");

                        // An absent property or a false value both leave the flag false.
                        if ((hasAdvancePageAttribute != null) && (hasAdvancePageAttribute.AsBoolean() == true))
                        {
                            hasAdvancePage = true;
                        }

                        if ((hasMultipleAdvancePageAttribute != null) && (hasMultipleAdvancePageAttribute.AsBoolean() == true))
                        {
                            hasMultipleAdvancePage = true;
                        }

                        WizardPage page = new WizardPage(id, pageId, hasAdvancePage, hasMultipleAdvancePage);
                        wizard.AddPage(page);
                    }
                    // The AdvancePages configuration is optional; without it the wizard has no
                    // child pages.
                    IConfiguration advancePagesConfiguration = wizardModel.GetConfiguration("AdvancePages");
                    if (advancePagesConfiguration != null)
                    {
                    foreach (var param in advancePagesConfiguration.GetParameters())
                    {
                        string id = param.Id;
                        string pageId = param.GetAttribute(
                            "AdvancePage").AsString();

                            // Gets the "Parent" property of the advance page attribute to set
                            // the advance page to the parent
                            IAttribute parentAttribute = param.GetAttribute("AdvancePage").GetProperty("Parent");
                            // The Parent property names the Id of a Wizard parameter; advance
                            // pages without a Parent are skipped.
                            if (parentAttribute != null)
                            {
                                string parameterId = parentAttribute.AsString();
                                WizardPage page = wizard.GetPage(parameterId);
                                page.AddChild(id, pageId);
                            }
                         }
                    }

                    // The response carries the fully built wizard together with the requested id.
                    rsp.Value = wizard;
                    rsp.InfoId = infoId;
                    break;
            }
            return rsp;
        }

        #endregion
    }    
}
