using System;

namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// A PrintableDataElement subclass that adds nothing, passing its id, title id and owner
    /// straight to the base.
    /// </summary>
    public class PrintableDataGroup : PrintableDataElement
    {
        public PrintableDataGroup(String myId, String myTitleId, PrintableDataSet myOwner)
            : base(myId, myTitleId, myOwner)
        {
        }
    }
}
