namespace ParametersManager.Valorizations.Attributes
{
    //Interface of the attributes whose value can be stepped
    public interface IIncrementable
    {
        //Add a step to the value; false if refused
        bool Increment(object sender, object step);

        //Remove a step from the value; false if refused
        bool Decrement(object sender, object step);
    }
}
