namespace ParametersManager.Valorizations.Attributes.Ranges
{
    //Interface of an interval of numeric values
    public interface INumericRange : IValueRange
    {
        //Upper bound
        object MaxValue { get; }

        //Lower bound
        object MinValue { get; }
    }
}
