/*
 * Writes and reads the ParametersManagerData element that holds saved model data. Save builds the
 * element with a version attribute and one child per model that ModelSerializer returns. Load
 * walks the children and hands each Model element to ModelSerializer, which restores it into the
 * model of that id already loaded through the port. Save and Load run under lockObject, as does
 * the constructor that registers ModelSerializer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Valorizations.Serializers
{
  internal sealed class ParametersManagerSerializer : Serializer
  {
    public const string _PARAMETERS_MANAGER_XML_VERSION_ATTRIBUTE_NODE_NAME = "version";
    public const string _SERIALIZATOR_NAME = "ParametersManager";
    public const string _XML_PARAMETERS_MANAGER_XML_DATAS_NODE_NAME = "ParametersManagerData";

    public ParametersManagerSerializer( ISerializationContext mySerializationContext )
      : base( _SERIALIZATOR_NAME, mySerializationContext )
    {
      lock( lockObject )
      {
        SerializerXmlNodeName = _XML_PARAMETERS_MANAGER_XML_DATAS_NODE_NAME;

        modelSerializer = new ModelSerializer( mySerializationContext );
        RegisterSerializator( modelSerializer );
      }
    }

    #region Overrided methods

    public XmlElement Save()
    {
      lock( lockObject )
      {
        /* Creation of the serializer node */
        XmlElement myElement = CreateXmlSerializerElement();

        /* Creation of "version" attribute */
        var tmpAttribute = CreateXmlAttribute( _PARAMETERS_MANAGER_XML_VERSION_ATTRIBUTE_NODE_NAME );
        tmpAttribute.Value = serializerCurrentVersion;
        myElement.SetAttributeNode( tmpAttribute );

        // Models come from the port in its order, which becomes the order of the saved children.
        IList<IModel> modelsList = Context.ParameterManagerPort.GetModels();
        int modelCount = modelsList.Count;
        for( int i = 0; i < modelCount; i++ )
        {
          var myModel = modelsList[i];
          var myModelElement = modelSerializer.Save( myModel );
          // A null from ModelSerializer leaves that model out of the saved element.
          if( myModelElement != null )
          {
            myElement.AppendChild( myModelElement );
          }
        }

        return myElement;
      }
    }

    public void Load( XmlNode xmlNode )
    {
      lock( lockObject )
      {
        if( xmlNode != null )
        {
          bool canLoad = CanLoad( xmlNode );
          if( canLoad ) // toute initialisation avant canLoad du manager doit être faîte
          {
            for( XmlNode myNode = xmlNode.FirstChild; myNode != null; myNode = myNode.NextSibling )
            {
              // Children with no matching registered serializer are skipped.
              Serializer loader = FindMatchingRegisteredSerializer( myNode );
              if( loader != null )
              {
                String loaderName = loader.Name;
                switch( loaderName )
                {
                  // The label is compared with the matching serializer's Name, so it must equal
                  // the name ModelSerializer registers under.
                  case "Model":
                    {
                      string modelName = modelSerializer.ReadItemId( myNode );
                      // Data is restored only into a model already loaded under that id. The cast
                      // raises InvalidCastException if the port returns another IModel
                      // implementation.
                      var myModel = (Model.Model)Context.ParameterManagerPort.GetModel( modelName );
                      modelSerializer.Load( myModel, myNode );
                      break;
                    }
                }
              }
            }
          }
        }
      }
    }

    #endregion // Overrided methods

    #region Private fields

    /// <summary>
    /// Written into the version attribute on every Save.
    /// </summary>
    private readonly string serializerCurrentVersion = "1.0.0.0";

    private readonly ModelSerializer modelSerializer;

    #endregion // Private fields
  }
}
