using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Parameters
{
    //Interface of valorized parameter
    public interface IParameter: IElement
    {
        //Get all the extended attributes of this parameter 
        Dictionary<String, IExtendedAttribute> GetAttributes();

        //Get an attribute knowing its identifier
        IExtendedAttribute GetAttribute(string attributeId);

        //Get the parameter embedded in the current valorized parameter instance
        IParameterDescriptor GetDescriptor();

        //Get or set if the valorized parameter has been persisted
        bool Persisted { get; set;}

        //Template identifier
        string TemplateId { get;}
    }
}
