using System.Collections.Generic;

namespace ParametersManager.Valorizations.Attributes.Enum
{
    //Interface of the attributes whose values are a list of codes with displayed labels
    public interface IEnumerableAttribute : IAttribute
    {
        //All the displayed values
        IEnumerable<string> GetPossibleDisplayedValues();

        //Displayed value of a code
        string GetDisplayedValueFromCode(string code);

        //Code of a displayed value
        string GetCodeValueFromDisplayedValue(string displayedValue);
    }
}
