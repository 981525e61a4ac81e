/*
 * Builds a file value from a file descriptor. The file is created from the descriptor's name and
 * version. The elements that each content reference description creates against the context model
 * are added in descriptor order. Last, the encoder that the context's file converter manager
 * returns for that same name and version is attached.
 */
using System.Collections.Generic;

using ParametersManager.Descriptors.Loaders.File;
using ParametersManager.Valorizations.Files;
using ParametersManager.Descriptors.File;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizators
{
  internal sealed class FileValorizator : AttributeSetValorizator
  {
    public FileValorizator( IValorizationContext myValorizationContext,
                            Valorizator rootValorizator )
      : base( myValorizationContext, rootValorizator )
    {
    }

    public Valorizations.Files.File Valorize( IFileDescriptor fileDescriptor )
    {
      string name = fileDescriptor.GetName();
      string version = fileDescriptor.GetVersion();

      Valorizations.Files.File file = new Valorizations.Files.File( name, version );

      IEnumerable< ReferenceDescription > contentDescriptorList = fileDescriptor.GetContent();
      foreach ( var contentDescriptor in contentDescriptorList )
      {
        var newContentList = contentDescriptor.CreateNew( Context.Model );
        file.AddContentElements( newContentList );
      }

      {
        var fileEncoder = Context.FileConverterManager.GetEncoder( name, version );

        file.SetFileEncoder( fileEncoder );

        return file;
      }
    }
  }
}
