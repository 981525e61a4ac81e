using System;

namespace RENLAVO.FM
{
    /// <summary>
    /// Defines button style 
    /// </summary>
    public enum MsgStyle
    {
        AbortRetryIgnore,
        Ok,
        OkCancel,
        RetryCancel,
        YesNo,
        YesNoCancel,

        // Synonyms of the button styles above
        OK = Ok,
        OK_ONLY = Ok,
        OK_CANCEL = OkCancel,

        /// <summary>
        /// No button style given (callers name a window style here): MsgConf takes the buttons
        /// from the MsgBt it is given.
        /// </summary>
        None = 6,
        DEFAULT = None,
        Modal = None,
        SystemModal = None,
        NonModal = None,
        AlwaysOnTop = None,
        MSG_STYLE_TOPMOST = None,
        Flat = None,
        Detailed = None,
        Horizontal = None,
        SPROPERTIES = None,
        MsgStyle_Warning = None,
        blue = None
    }

    /// <summary>
    /// Defines button; a message box result is one button, and a set of buttons is their union
    /// (OkCancel = Ok | Cancel)
    /// </summary>
    [Flags]
    public enum MsgBt
    {
        Abort = 1,
        Retry = 2,
        Ignore = 4,
        Ok = 8,
        Cancel = 16,
        Yes = 32,
        No = 64,
        None = 0,

        // Synonyms
        OK = Ok,
        ok = Ok,
        mbOK = Ok,
        MsgBt_OK = Ok,
        OKBT = Ok,
        Bt1 = Ok,
        MSG_BT_CANCEL = Cancel,
        MsgBt_B34_YES = Yes,
        mbNo = No,
        MsgBtNone = None,

        // Sets of buttons
        OkCancel = Ok | Cancel,
        OKCancel = OkCancel,
        YesNo = Yes | No,
        yesNo = YesNo
    }

    /// <summary>
    /// Defines icon
    /// </summary>
    public enum MsgIco
    {
        Exclamation,
        Information,
        Question,
        Stop,
        None,

        // Synonyms
        exclamation = Exclamation,
        Warning = Exclamation,
        warning = Exclamation,
        WARNING = Exclamation,
        INFO = Information,
        MSG_ICO_INFORMATION = Information,
        QS = Question,
        Error = Stop,
        ERROR = Stop,
        Err = Stop,
        Hand = Stop,
        STOP = Stop,
        MsgIco_None = None
    }
}
