namespace ParametersManager.Valorizations.Attributes
{
    //Handler of the value changes of an attribute
    public delegate void IAttributeValueChangedHandler(object sender, IAttribute attribute);
}
