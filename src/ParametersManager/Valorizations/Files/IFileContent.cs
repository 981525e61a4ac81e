/*
 * Lets callers read a file's content elements as a list.
 */
namespace ParametersManager.Valorizations.Files
{
    using System.Collections.Generic;

    public interface IFileContent
    {
        #region Methods

        IList<FileContentElement> GetContent();

        #endregion Methods
    }
}
