using System;

/// <summary>
/// Attribute used to define the COmpatible DataFormat version of an Architecture Element
/// </summary>
public class FormatCompatibiltyVersion : Attribute
{
    private readonly Version version;

    public FormatCompatibiltyVersion(string version)
    {
        // Version parsing throws on a malformed string, so a bad attribute value fails when the
        // attribute is read, not at compile time.
        this.version = new Version(version);
    }

    public Version Version
    {
        get
        {
            return version;
        }
    }
}
