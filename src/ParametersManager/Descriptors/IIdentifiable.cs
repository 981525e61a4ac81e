namespace ParametersManager.Descriptors
{
    //Interface of every structure that has a unique identifier
    public interface IIdentifiable
    {
        //Unique identifier
        string Id { get; }
    }
}
