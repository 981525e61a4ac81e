namespace CommonDomain.WizardManager.Common
{
    /// <summary>
    /// How the wizard help file is opened, read from the HelpNavigator attribute
    /// </summary>
    public enum HELPNAVIGATOR
    {
        TopicId,
        Topic,
        TableOfContents,
        Index,
        KeywordIndex,
        AssociateIndex,
        Find
    }
}
