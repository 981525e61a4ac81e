namespace RENLAVO.FM
{
    /// <summary>
    /// Settings of a message dialog box (see FunctionsManager.DisplayMessageDialogBox)
    /// </summary>
    public class MsgConf
    {
        #region Public fields

        /// <summary>
        /// Icon of the message
        /// </summary>
        public MsgIco iconType;

        /// <summary>
        /// Buttons shown
        /// </summary>
        public MsgStyle buttonsList;

        /// <summary>
        /// Button selected by default
        /// </summary>
        public MsgBt defaultResultButton;

        /// <summary>
        /// Title of the message
        /// </summary>
        public string title;

        #endregion

        /// <summary>
        /// Create the message settings. Callers give the buttons either as a style or, with
        /// MsgStyle.None, as the MsgBt set (e.g. MsgBt.OkCancel); a default that is not one
        /// button becomes the first button of the style.
        /// </summary>
        public MsgConf(MsgIco iconType, MsgStyle buttonsList, MsgBt defaultResultButton, string title)
        {
            if (buttonsList == MsgStyle.None)
            {
                buttonsList = (defaultResultButton & (MsgBt.Yes | MsgBt.No)) != 0
                    ? ((defaultResultButton & MsgBt.Cancel) != 0 ? MsgStyle.YesNoCancel : MsgStyle.YesNo)
                    : (defaultResultButton & (MsgBt.Abort | MsgBt.Ignore)) != 0 ? MsgStyle.AbortRetryIgnore
                    : (defaultResultButton & MsgBt.Retry) != 0 ? MsgStyle.RetryCancel
                    : (defaultResultButton & MsgBt.Cancel) != 0 ? MsgStyle.OkCancel
                    : MsgStyle.Ok;
            }
            int bits = (int)defaultResultButton;
            if (bits == 0 || (bits & (bits - 1)) != 0)
            {
                defaultResultButton = buttonsList == MsgStyle.AbortRetryIgnore ? MsgBt.Abort
                    : buttonsList == MsgStyle.RetryCancel ? MsgBt.Retry
                    : (buttonsList == MsgStyle.YesNo || buttonsList == MsgStyle.YesNoCancel) ? MsgBt.Yes
                    : MsgBt.Ok;
            }

            this.iconType = iconType;
            this.buttonsList = buttonsList;
            this.defaultResultButton = defaultResultButton;
            this.title = title;
        }
    }
}
