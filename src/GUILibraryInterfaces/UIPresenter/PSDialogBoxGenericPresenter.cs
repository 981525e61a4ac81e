using System;
using System.Collections.Generic;
using UIMessagesLibrary.UISpecificMessages;
using KernelInterfaces.Techno;

namespace GUILibraryInterfaces.UIPresenter
{



    /// <summary>
    /// Base presenter for dialog boxes. It keeps the result array and a name/value table of
    /// functional properties, and passes every request except a DialogResult SetInfoRqst to the
    /// subclass.
    /// </summary>
    public abstract class PSDialogBoxGenericPresenter : BusinessPresenter
    {

        #region Fields
        /// <summary>
        /// Slot 0 holds the button result, and user data from SetUserData starts at slot 1. It
        /// stays null until SetUserData, SetDialogResult or a DialogResult request sets it.
        /// </summary>
        private object[] resultTab = null;  // resultTab[0] =  DialogResult
        #endregion 

        #region Inherited methods from BusinessPresenter


        /// <summary>
        /// Allow to externalize specific treatment of inherited Presenter
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public abstract UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request);


        /// <summary>
        /// Get messages sent to Widget. Callback called by Linker
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            // The GetType comparison below matches SetInfoRqst exactly. A type derived from it
            // falls through to TreatCurrentExternalRequest.
            UiResponseMessage response;
            // Check msg type
            if (request.GetType() == typeof(SetInfoRqst))
            {        
                SetInfoRqst setInfoRqst = request as SetInfoRqst;

                // Check request type
                string sinfoId = setInfoRqst.InfoId;

                switch (sinfoId)
                {
                    case "DialogResult":

                        SetInfoRsp setInfoRsp = new SetInfoRsp(request.PanelId);
                        setInfoRsp.InfoId = setInfoRqst.InfoId;

                        // The sender's array is kept by reference, so later changes by the sender
                        // show through Result. A value that is not an object[] throws
                        // InvalidCastException; null is accepted.
                        resultTab = (object[])setInfoRqst.Value;

                        setInfoRsp.Success = true;
                        response = setInfoRsp;
                        break;

                    default:
                        // external treatment
                        response =  TreatCurrentExternalRequest(request);     
                        break;
                }
            }
            else
            {
                // Specialized behavior  
                response =  TreatCurrentExternalRequest(request);     
            }

             return response;
        }


        /// <summary>
        /// Initialize presenter
        /// </summary>
        /// <param name="panelId"></param>
        /// <returns></returns>
        public override bool InitializePresenter(string panelId)
        {
            //Panel id init
            this.panelId = panelId;
            return true;
        }


        /// <summary>
        /// Release presenter
        /// </summary>
        /// <returns></returns>
        public override bool ReleasePresenter()
        {
            // panelId release in BasePresenter
            return true;
        }

        #endregion


        /// <summary>
        /// Returns the dialog box result. The result is a table of objects.
        /// First object must be an integer:
        ///     0: CancelOrNo
        ///     1: OkOrYes
        ///     2: Help
        /// </summary>
        public object[] Result
        {
            get { return resultTab; }
        }

        /// <summary>
        /// Sets the dialog box initial userdata.
        /// </summary>
        /// <param name="userData"></param>
        public virtual void SetUserData(params object[] userData)
        {
            if (userData == null || userData.Length == 0)
            {
                resultTab = new object[1];
                return;
            }
            // Example: SetUserData("a", 5) gives { null, "a", 5 }, and slot 0 stays null until a
            // result is written. With no arguments or null, the array has a single null slot.
            resultTab = new object[userData.Length + 1];
            userData.CopyTo(resultTab, 1);            
        }	
	
		/// <summary>
        /// Set property value when HMI call this function.
        /// Here event param to update property not present
        /// </summary>
        /// <param name="panelId"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public override void SetPropertyValue(string panelId, string propertyName, object propertyValue)
        {
            // Unknown names are added and known names overwritten, so the last value set wins.
            if (!functionalProperties.ContainsKey(propertyName))
            {
                functionalProperties.Add(propertyName, propertyValue);
            }
            else
            {
                functionalProperties[propertyName] = propertyValue;
            }
        }

        /// <summary>
        /// Get all functional properties of presenter.
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> GetFunctionnalProperties()
        {
            // Returns the live dictionary, not a copy, so changes made by callers change the
            // presenter's properties.
            return functionalProperties;
        }

        private readonly Dictionary<string, object> functionalProperties = new Dictionary<string, object>();

        protected PSDialogBoxGenericPresenter()
        {
        }

        #region Notify

        /// <summary>
        /// notify external that property is changed
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="newValue"></param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            var evt = new NotificationLinkedPropertyChanged(panelId);
            // objectId must be a string property name; any other type throws InvalidCastException.
            evt.PropertyName = (string)objectId;
            evt.PropertyValue = newValue ;

            this.NotifyHMIEventOccured(new NotificationLinkedPropertyChanged[] { evt });
        }
        #endregion

        /// <summary>
        /// Replaces the whole result array by reference; passing null leaves Result null.
        /// </summary>
        public void SetDialogResult(object[] data)
        {
            resultTab = data;
        }
    }
}
