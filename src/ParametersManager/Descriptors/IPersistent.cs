namespace ParametersManager.Descriptors
{
    //Interface of the structures whose values can be saved
    public interface IPersistent
    {
        //True if the values of the structure are saved
        bool IsPersistent { get; }
    }
}
