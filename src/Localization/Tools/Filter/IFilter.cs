/*
 * Two predicates decide whether an extended attribute or a parameter is accepted, and each
 * receives an untyped extra argument that the caller supplies.
 */
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;

namespace Localization.Tools.Filter
{
    public interface IAttributeFilter
    {
        bool accepts(IExtendedAttribute filter_p, object customData_p);
    }

    public interface IParameterFilter
    {
        bool accepts(IParameter param_p, object customData_p);
    }
}
