namespace ParametersManager.Valorizations.Files
{
    //Interface of a file of a model, encoded from and decoded to its attributes
    public interface IFile
    {
        //Encode the values of the attributes into the file content
        byte[] EncodeFileContent();

        //Decode a file content into the attributes; false if refused
        bool SetFileContent(byte[] content);

        //Name of the file
        string GetName();

        //Version of the file
        string GetVersion();
    }
}
