namespace ParametersManager.Valorizations
{
    //Interface of a node of a valorization tree (model, configuration, group, parameter, attribute)
    public interface IElement
    {
        //Identifier of the element
        string Id { get; }

        //Full path of the element
        string Path { get; }

        //Parent element
        IElement Parent { get; set; }

        //Identifier of the parameters manager holding the element
        string PMId { get; set; }

        //Get a child element knowing its path relative to this element
        IElement GetChild(string childPath);

        //Build and return the path of the element
        string UpdatePathes();

        //True once the root of the tree has been updated
        bool IsRootUpdated { get; set; }
    }
}
