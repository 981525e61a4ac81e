/*
 * Defines the COM-visible data types passed from the DTM to the UI: an abstract base that cannot
 * be created directly, and a progress report carrying a percentage.
 */
using System;
using System.Runtime.InteropServices;

namespace IDTMUIMessaging
{
    [ComVisible(true)]
    [Guid("67649E8E-B750-43e6-9A4F-5333C08BE50E")]
    public abstract class FdtDatatype
    {
        protected FdtDatatype()
        {
            // No instances of this type allowed
        }
    }

    [ComVisible(true)]
    [Guid("A4F8B2E8-29E5-4102-BB9B-5166041596CB")]
    public class ProgressInfo : FdtDatatype
    {
        private readonly int percentComplete; //0-100

        /// <summary>
        /// Leaves the percentage at zero, and because the field is readonly it cannot be set
        /// afterwards.
        /// </summary>
        public ProgressInfo()
        {
            // Needed by com activex, not needed in c#, use the other constructor
        }

        public ProgressInfo(int percentComplete)
        {
            this.percentComplete = percentComplete;
        }

        public int PercentComplete
        {
            get { return percentComplete; }
        }
    }
}
