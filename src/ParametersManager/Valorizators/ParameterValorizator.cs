using System.Collections.Generic;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizators
{
  internal sealed class ParameterValorizator : Valorizator
  {
    /// <summary>
    /// Builds or refills a Parameter from its descriptor, using the shared valorization context.
    /// </summary>
    public ParameterValorizator( IValorizationContext myValorizationContext,
                                 Valorizator rootValorizator )
      : base( myValorizationContext, rootValorizator )
    {
    }

    private IParameterSetDatasGetter parameterDataGetter;
    public IParameterSetDatasGetter ParameterDataGetter
    {
      set
      {
        parameterDataGetter = value;
      }
    }

    public Parameter Valorize( IParameterDescriptor parameterDescriptor )
    {
      return Valorize( null, parameterDescriptor );
    }

    /// <summary>
    /// Reuses existingParameter when it is given, otherwise creates one. A null descriptor returns
    /// null.
    /// </summary>
    public Parameter Valorize( Parameter existingParameter, IParameterDescriptor parameterDescriptor )
    {
      Parameter itsParameter = null;

      if ( parameterDescriptor != null )
      {
        if ( existingParameter != null )
        {
          itsParameter = existingParameter;
        }
        else
        {
          itsParameter = new Parameter( parameterDescriptor.Id, parameterDescriptor );
        }

        // The push and the pop must bracket Fill so that nested valorizations see this parameter
        // as current. An exception in Fill skips the pop.
        Context.PushParameter( parameterDescriptor );

        // process the parameter values.
        Fill( itsParameter, parameterDescriptor );

        Context.PopParameter();
      }

      return itsParameter;
    }

    /// <summary>
    /// process the atributes included in the parameter.
    /// </summary>
    /// <param name="parameter">parameter being processed</param>
    /// <param name="parameterDescriptor">parameter descriptor</param>
    private void Fill( Parameter parameter, IParameterDescriptor parameterDescriptor )
    {
      // Locking the descriptor serializes fills that share it, because OwnerOfStaticAttributes is
      // rewritten below.
      lock ( parameterDescriptor )
      {
        IDictionary< IExtendedAttributeDescriptor, IDataType > atributeDescriptorList = parameterDescriptor.GetAttributeDescriptors();
        var attributeValorizator = new AttributeValorizator( Context, rootValorizator );
        attributeValorizator.AttributeDatasGetter = parameterDataGetter;

        //foreach static attribute, we take the value already instancied in static attributes owner.
        foreach ( var attributeDescriptorEntry in atributeDescriptorList )
        {
          // for each attribute value descriptor defined using extended attribute templates
          IExtendedAttributeDescriptor extended = attributeDescriptorEntry.Key;
          Attribute existingAttribute = (Attribute)parameter.GetAttribute( extended.Id );
          Attribute builtAttribute;
          if ( !extended.IsStaticAttribute() )
          {
            // valorise the attribute descriptor and add it in the parameter attribute set
            builtAttribute = attributeValorizator.Valorize( existingAttribute,
                                                            extended, attributeDescriptorEntry.Value );
          }
          else
          {
            // When no owner exists yet, the parameter being filled becomes the owner of static
            // attributes before the lookup, so later parameters reuse the owner's values.
            if ( parameterDescriptor.OwnerOfStaticAttributes == null )
            {
              parameterDescriptor.OwnerOfStaticAttributes = parameter;
            }

            if ( parameterDescriptor.OwnerOfStaticAttributes.GetAttribute( extended.Id ) == null )
            {
              // valorise the attribute descriptor and add it in the parameter attribute set
              builtAttribute = attributeValorizator.Valorize( existingAttribute,
                                                              extended,
                                                              attributeDescriptorEntry.Value );
            }
            else
            {
              // A static attribute already present is reused rather than rebuilt.
              builtAttribute = ( Attribute )parameterDescriptor.OwnerOfStaticAttributes.GetAttribute( extended.Id );
            }
          }

          // Only newly built attributes are added; an attribute that is already in place is left
          // as it is.
          if ( builtAttribute != existingAttribute )
          {
            parameter.AddAttribute( builtAttribute );
          }
        }
      }
    }
  }
}
