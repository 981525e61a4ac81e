namespace ParametersManager.Valorizators
{
    /// <summary>
    /// Attribute data of the parameter being valorized inside a configuration.
    /// </summary>
    interface IParameterSetDatasGetter : IAttributeDatasGetter
    {
    }
}
