using System.ComponentModel;

namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>
    /// Base of the dialog box panels. Result[0] holds the clicked button and the user data given
    /// by SetUserData follows from index 1; the HMI manager hands Result back when the dialog
    /// closes.
    /// </summary>
    public class PSDialogBoxGeneric : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel, IPSDialogBox
    {
        private object[] result = new object[1];
        private string title = string.Empty;
        private bool showTitleBar = true;

        /// <summary>
        /// Result of the dialog box: button index then user data
        /// </summary>
        [Browsable(false)]
        public object[] Result
        {
            get { return result; }
        }

        /// <summary>
        /// Title of the dialog box
        /// </summary>
        [Category("PSSettings")]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// True when the title bar is displayed
        /// </summary>
        [Category("PSSettings")]
        public bool ShowTitleBar
        {
            get { return showTitleBar; }
            set { showTitleBar = value; }
        }

        /// <summary>
        /// Sets the initial user data; they are kept from Result[1].
        /// </summary>
        public virtual void SetUserData(params object[] userData)
        {
            if (userData == null || userData.Length == 0)
            {
                result = new object[1];
                return;
            }
            result = new object[userData.Length + 1];
            userData.CopyTo(result, 1);
        }

        /// <summary>
        /// Closes the dialog box through its owner
        /// </summary>
        protected virtual void CloseDialogBox()
        {
            RequestToUnload();
        }
    }
}
