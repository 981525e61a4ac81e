/*
 * Holds parameter and function names, plus two composite format strings for debug error messages
 * about building links and null arguments.
 */
namespace ParametersManager.Valorizations.RemoteAccess
{
  public class ExternalLinkManagerPublicConstants
  {
    public const string _ParameterNameMyLinkData = "myLinkData";
    public const string _ParameterNameMyLinkedAttribute = "myLinkedAttribute";
    public const string _ParameterNameMyLinkToolsProvider = "myLinkToolsProvider";
    public const string _FunctionNameExternalLinkManager = "ExternalLinkManagerPublic";
    public const string _FunctionNameBuildLink = "BuildLink";
    /// <summary>
    /// Needs four format arguments; supplying fewer makes string.Format throw FormatException.
    /// </summary>
    public const string _DebugErrorMsgBuildWithoutRelease = "{0}-{1} : can't build new link for \"{2}\" without releasing the previous from for \"{3}\".";
    public const string _DebugErrorMsgNullArgumentNotAllowed = "{0}-{1} : argument \"{2}\" must not be null.";
  }
}
