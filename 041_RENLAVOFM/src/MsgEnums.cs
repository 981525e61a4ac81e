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
        YesNoCancel
    }

    /// <summary>
    /// Defines button
    /// </summary>
    public enum MsgBt
    {
        Abort,
        Retry,
        Ignore,
        Ok,
        Cancel,
        Yes,
        No
    }

    /// <summary>
    /// Defines icon
    /// </summary>
    public enum MsgIco
    {
        Exclamation,
        Information,
        Question,
        Stop
    }
}
