using ParametersManager.Valorizations.Attributes.Enum;

namespace ParametersManager.Valorizations.Attributes
{
    //Interface of an enumeration attribute
    public interface IEnumAttribute : IEnumerableAttribute
    {
        //True if the last change changed the displayed value
        bool IsDisplayedValueChanged { get; }
    }
}
