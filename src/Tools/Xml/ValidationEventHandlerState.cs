/*
 * Records whether an XML schema validation reported anything. Each read of ValidationEventHandler
 * resets IsValid to true and returns a new delegate bound to InternalValidationEventHandler, which
 * sets IsValid to false when called. The property must therefore be read before validation starts,
 * and IsValid checked afterwards. Warnings count as well, because the event's severity is not
 * examined.
 */
using System.Xml.Schema;

namespace Tools.Xml
{
    public class ValidationEventHandlerState
    {
        #region Constants for Exceptions' messages
        protected const string _ErrorMessage = "An xml validation has failed.\nUser message : {0}\nException message : {1}";
        #endregion
        #region Attributes
        private string userMessage;
        /// <summary>
        /// Starts false, so IsValid reads false until the handler property has been fetched at
        /// least once.
        /// </summary>
        protected bool isValid;
        #endregion
        #region Properties
        public virtual ValidationEventHandler ValidationEventHandler
        {
            get
            {
                isValid = true;
                return new ValidationEventHandler(InternalValidationEventHandler);
            }
        }

        public bool IsValid
        {
            get { return isValid; }
        }

        public string UserMessage
        {
            get { return userMessage; }
            set { userMessage = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Override to record details; the base only marks the state invalid and does not throw, so
        /// validation continues.
        /// </summary>
        protected virtual void InternalValidationEventHandler(object sender, ValidationEventArgs eventArguments)
        {
            isValid = false;
        }
        #endregion
    }
}
