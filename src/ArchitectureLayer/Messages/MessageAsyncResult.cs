using System;
using System.Diagnostics;

namespace ArchitectureLayer.Messages
{
    /// <summary>
    /// Architecture message that executes a delegate and reports its outcome to a <see cref="CustomAsyncResult"/>.
    /// </summary>
    public class MessageAsyncResult : MessageDel
    {
        CustomAsyncResult asyncResult;

        /// <summary>
        /// Constructor
        /// </summary>
        public MessageAsyncResult(Delegate del, CustomAsyncResult asyncResult, params object[] args)
            : base(del, args)
        {
            this.asyncResult = asyncResult;
        }

        /// <summary>
        /// Execute the delegate and return the function value.
        /// </summary>
        public override object Execute()
        {
            try
            {
                // A cancelled call never runs the delegate, but it still completes, with the
                // string "Cancelled" as its result.
                if (!asyncResult.IsCancelled)
                {
                    returnValue = internalDel.DynamicInvoke(arguments);
                }
                else
                {
                    returnValue = "Cancelled";
                }
                asyncResult.SetCompleted(returnValue);
            }
            catch (Exception e)
            {
                Trace.WriteLine("MessageAsyncResult.Execute Exception=" + e.Message);

                // The result is marked completed with the exception before rethrowing, so waiters
                // wake up. The original is then wrapped, so the caller sees DynamicInvoke's
                // TargetInvocationException inside it.
                asyncResult.SetCompletedException(e);
                throw new Exception("MessageAsyncResult.Execute Failed", e);
            }
            finally
            {
                // Drops the reference on every path, so a second Execute throws
                // NullReferenceException.
                asyncResult = null;
            }

            succeed = true;
            return returnValue;
        }
    }
}
