// Stands in for Syncfusion's PopupClosedEventArgs and its handler: raised when a popup container closes.
using System;

namespace Syncfusion.Windows.Forms
{
    public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs e);

    public class PopupClosedEventArgs : EventArgs
    {
        public PopupClosedEventArgs(PopupCloseType popupCloseType)
        {
            PopupCloseType = popupCloseType;
        }

        public PopupCloseType PopupCloseType { get; }
    }
}
