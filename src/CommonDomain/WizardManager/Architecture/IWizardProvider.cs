using System.ComponentModel;
using CommonDomain.WizardManager.Common;

namespace CommonDomain.WizardManager.Architecture
{
    /// <summary>
    /// Implemented by the registering module; its WizardSetId must match a configuration id in the
    /// models.
    /// </summary>
    public interface IWizardProvider
    {
        // Gets your wizard Id
        string WizardSetId
        {
            get;
        }

        // This method allows you to add custom stuff before the action button is performed
        void OnBeforeAction(CancelEventArgs cancelArgs, ACTIONTYPE actionType, string pageId, params object[] userData);

        /// <summary>
        /// This method allows the consumer framework to track the button click. Also allows the Provider framework to send the wizard response to the consumer.
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="pageId"></param>
        /// <param name="userData"></param>
        object[] OnAfterAction(ACTIONTYPE actionType, string pageId, params object[] userData);
    }        
}
