using System;
using System.Diagnostics;
using System.Threading;

namespace ArchitectureLayer.Services
{
    public abstract class SynchronousService : Service
    {
        // ------------
        // METHODES
        // ------------

        /// <summary>
        /// The abstract do and execute method of the service, which you have to implement, if you want to use the SynchronousService.
        /// </summary>
        abstract protected object[] DoExecute(params object[] arguments);


        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="serviceId">Service.Id</param>
        /// <param name="serviceOwner">Provider</param>
        protected SynchronousService(string serviceId, IServiceOwner serviceOwner)
            : base(serviceId, serviceOwner)
        {
        }


        /// <summary>
        /// This method starts a synchronous service and return a result.
        /// </summary>
        /// <param name="arguments">The arguments, which will be given to the doExecute method.</param>
        /// <returns>The result as an object array.</returns>
        public object[] Execute(params object[] arguments)
        {
            object[] result;

            try
            {
                // isRunning is cleared in the finally block, whether or not DoExecute throws.
                isRunning = true;
                result    = DoExecute(arguments);
                isRunning = false;
            }
            catch (ThreadAbortException)
            {
                result = null;
                // Cancels the abort so that this thread continues, and the call returns null
                // instead of propagating the abort.
                Thread.ResetAbort();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error while executing service. Exception=" + e.Message + " Stack Trace=" + e.StackTrace);
                // The arguments array is concatenated directly, so the message shows its type name
                // and not its contents.
                kernel.ServicesManager.NotifyError(ErrorLevel.Warning, "Error while executing service '" + id + "' with arguments '" + arguments + "' : " + GetExceptionMessage(e));
                result = null;
            }
            finally
            {
                isRunning = false;
            }

            return result;
        }

        // Return the full exception, with it stack trace, recursively
        private string GetExceptionMessage(Exception exception)
        {
            string exceptionMessage = string.Empty;

            if (exception != null)
            {
                if (exception.InnerException != null)
                {
                    // Inner exceptions are written first, so the innermost cause appears at the
                    // top of the message.
                    exceptionMessage += GetExceptionMessage(exception.InnerException);
                }
                exceptionMessage += Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;
            }

            return exceptionMessage;
        }

        /// <summary>
        /// A method, which is called before an execute of the service. True = The service can be executed, false = The service can not be executed. (The default return value is true)
        /// </summary>
        public virtual bool BeforeExecute()
        {
            return true;
        }


        /// <summary>
        /// A method, which is called after an execute of the service.
        /// </summary>
        public virtual void EndExecute()
        {
        }
    }
}
