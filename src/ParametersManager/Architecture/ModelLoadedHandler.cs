using ParametersManager.Valorizations.Model;

namespace ParametersManager.Architecture
{
    //Handler called when a model has been loaded and valorized
    public delegate void ModelLoadedHandler(IParametersManagerPort sender, IModel model);
}
