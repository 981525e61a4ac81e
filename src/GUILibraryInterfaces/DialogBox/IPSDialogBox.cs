namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>
    /// DialogBox Result choice
    /// </summary>
    public enum DialogBoxResult : int
    {
        /// <summary>
        /// Cancel Result
        /// </summary>
        CancelOrNo = 0,
        Cancel = CancelOrNo,

        /// <summary>
        /// Ok Result
        /// </summary>
        YesOrOK = 1,
        OK = YesOrOK,
        Ok = YesOrOK,

        /// <summary>
        /// Help Result
        /// </summary>
        Help = 2
    }

    /// <summary>
    /// Button sets for the command bar; PSDialogBoxStandard starts with OkCancelHelp. This
    /// numbering is separate from DialogBoxResult: 2 means OkCancelHelp here but Help there.
    /// </summary>
    public enum DialogBoxStyle : int
    {
        /// <summary>
        /// NEW DialogBox 
        /// </summary>
        /// 
        Ok = 0,
        OK = Ok,
        OkHelp = 1,
        OkCancelHelp = 2,
        OkHelpCancel = OkCancelHelp,
        Standard = OkCancelHelp,
        OkCancel = 3,
        YesNo = 4,
        YesNoHelp  = 5,
        ApplyCancel = 6,
        Scrollable = 7
    }

    /// <summary>
    /// Interface for HMI Dialog box.
    /// </summary>
    public interface IPSDialogBox
    {
        /// <summary>
        /// Return the dialog box result. The result is a table of objects.
        /// First object is an integer with the following values :
        ///     - DialogResultKey.Cancel
        ///     - DialogResultKey.Ok
        ///     - DialogResultKey.Help
        /// </summary>
        object[] Result { get; }

        /// <summary>
        /// Return the dialog box title. If it is empty the title bar is not displayed
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Return true if the dialog title must be displayed
        /// </summary>
        bool ShowTitleBar { get;}

    }
}
