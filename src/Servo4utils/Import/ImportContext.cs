namespace Servo4utils.Import
{
    /// <summary>
    /// What an import function is given: the file to import and where to report its progress
    /// and messages.
    /// </summary>
    public class ImportContext
    {
        public string FileToImport { get; set; }

        public ProgressEventHandler ProgressEventHandler { get; set; }

        public MessageEventHandler MessageEventHandler { get; set; }
    }
}
