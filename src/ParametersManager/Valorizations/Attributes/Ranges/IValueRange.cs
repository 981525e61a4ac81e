namespace ParametersManager.Valorizations.Attributes.Ranges
{
    //Interface of a part of a range: an interval, a set of values or a whole range
    public interface IValueRange
    {
        //True if the value belongs to this part
        bool IsInRange(object valueToCheck);

        //Copy of this part
        IValueRange Clone();
    }
}
